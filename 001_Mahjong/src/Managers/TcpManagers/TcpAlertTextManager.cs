/*
 * Shows a server alert as floating text, formed by putting the error id's name string directly in
 * front of the content with no separator.
 */
using System.Collections;
using Google.Protobuf;
using Mahjong.UI.StaticUI;
using Proto.ProtoInterface;
using Proto.ProtoTransfers;

namespace Mahjong.Managers.TcpManagers
{
    public class TcpAlertTextManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            Proto_TcpAlertTextRes curRes = (Proto_TcpAlertTextRes)tcpResBase;
            AlertText.Instance.Show($"{curRes.ErrId.GetNameStr()}{curRes.Content}");
            yield break;
        }
    }
}
