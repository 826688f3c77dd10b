/*
 * Displays a server-pushed message box with the title and content it carries and a single OK
 * button.
 */
using System.Collections;
using Google.Protobuf;
using Mahjong.UI.StaticUI;
using Proto.ProtoInterface;

namespace Mahjong.Managers.TcpManagers
{
    public class TcpMsgBoxManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            Proto_TcpMsgBoxRes curRes = (Proto_TcpMsgBoxRes)tcpResBase;
            MsgBox.Instance.Show(curRes.Title, curRes.Content, MsgBoxStyle.Ok);
            yield break;
        }
    }
}
