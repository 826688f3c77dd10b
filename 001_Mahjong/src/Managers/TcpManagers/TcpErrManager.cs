/*
 * Reports a server error in a warning box and hides the waiting and mask overlays. For some error
 * ids it then runs a recovery step once the box's BoxAsyn has been yielded.
 */
using System.Collections;
using Google.Protobuf;
using Mahjong.CS_Share;
using Mahjong.Managers.HttpManagers;
using Mahjong.Managers.PhoneManagers;
using Mahjong.StaticData;
using Mahjong.StaticHelpers;
using Mahjong.UI.StaticUI;
using Proto.ProtoInterface;
using Proto.ProtoTransfers;
using UnityEngine;

namespace Mahjong.Managers.TcpManagers
{
    public class TcpErrManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            BoxAsyn boxAsyn = MsgBox.Instance.ShowWarn(
                "TcpErr",
                $"{tcpResBase.GetResInfo().ErrorId.GetNameStr()}{tcpResBase.GetResInfo().Error}",
                MsgBoxStyle.Ok);

            Waiting.Instance.Hide();
            GlobalMask.Instance.Hide();

            // Each case yields boxAsyn before acting, so the recovery step comes after the box
            // rather than beneath it.
            switch (tcpResBase.GetResInfo().ErrorId)
            {
                case Proto_ErrorIds.AccDiffIp:
                {
                    yield return boxAsyn;
                    CurUser.Instance.Clear();
                    break;
                }
                case Proto_ErrorIds.UserRePasswordErr:
                {
                    yield return boxAsyn;
                    CurUser.Instance.Clear();
                    // After clearing the user, it logs in again over HTTP with the name from
                    // PlayerPrefs and the password from SecretPrefs.
                    Https.Instance.SendMsg(
                        InterfaceGene.GeneLoginReq(PlayerPrefs.GetString("UserName"), SecretPrefs.GetString("Password")));
                    break;
                }
                case Proto_ErrorIds.InvalidOp:
                {
                    yield return boxAsyn;
                    // Rebuilds both the phone and game connections through PhoneTcps, which leads
                    // to a fresh auth request.
                    PhoneTcps.Instance.ReInit();
                    break;
                }
                case Proto_ErrorIds.AuthFail:
                {
                    yield return boxAsyn;
                    // Resets the joined game id to 0 and hides the mask once more after the box.
                    CurRoom.Instance.JoinedGameId = 0;
                    GlobalMask.Instance.Hide();
                    break;
                }
                default:
                {
                    yield return boxAsyn;
                    break;
                }
            }
        }
    }
}
