/*
 * A successful registration only raises HttpActions' RegistSucceed event; errors get the base
 * warning.
 */
using System.Collections;
using Google.Protobuf;

namespace Mahjong.Managers.HttpManagers.Managers
{
    public class RegistManager : HttpManagerBase
    {
        protected override IEnumerator HandleSucceedMsg(IMessage req, IMessage res)
        {
            HttpActions.Instance.OnRegistSucceed();
            yield break;
        }
    }
}
