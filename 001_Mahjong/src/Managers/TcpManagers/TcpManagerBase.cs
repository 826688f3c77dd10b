/*
 * Base for per-message handlers, each run as a coroutine over one message.
 */
using System.Collections;
using Google.Protobuf;

namespace Mahjong.Managers.TcpManagers
{
    public abstract class TcpManagerBase
    {
        public abstract IEnumerator HandleMsg(IMessage tcpResBase);
    }
}
