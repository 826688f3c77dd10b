/*
 * Base class whose Init only logs the concrete type name as a warning, which subclasses may
 * override.
 */
using Proto.ProtoTransfers.Interfaces;

namespace Mahjong.CS_Share.Entities
{
    public abstract class Proxy
    {
        public virtual void Init()
        {
            LogEx.Instance.LogWarn(GetType().Name + "StartInit");
        }
    }
}
