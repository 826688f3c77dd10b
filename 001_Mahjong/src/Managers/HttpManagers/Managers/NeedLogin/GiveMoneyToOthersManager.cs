/*
 * Handles the give-money response in two rounds. When the server asks for confirmation, a yes/no
 * box shows the recipient and amount. On yes, the request is resent with the recipient id and name
 * from the response. Without that flag, the local coin balance is set to the returned amount, user
 * info listeners are updated, and success is announced.
 */
using System.Collections;
using Google.Protobuf;
using Mahjong.CS_Share;
using Mahjong.Managers.TcpManagers;
using Mahjong.UI.StaticUI;
using Proto.ProtoInterface;

namespace Mahjong.Managers.HttpManagers.Managers.NeedLogin
{
    public class GiveMoneyToOthersManager : HttpManagerBase
    {
        protected override IEnumerator HandleSucceedMsg(IMessage req, IMessage res)
        {
            var giveMoneyToOtherReq = req as Proto_GiveMoneyToOthersReq;
            var giveMoneyToOthersRes = res as Proto_GiveMoneyToOthersRes;
            if (!giveMoneyToOthersRes.NeedConfirm)
            {
                StaticData.CurUser.Instance.UserInfoEx.Coin = giveMoneyToOthersRes.LeftMoney;
                TcpActions.Instance.OnUpdateUserInfo(StaticData.CurUser.Instance.RedisUser.UserId);
                MsgBox.Instance.Show("赠与成功", MsgBoxStyle.Ok);
                yield break;
            }
            // Money/100 is integer division, so 250 shows as 2 and 99 shows as 0.
            var msgBox = MsgBox.Instance.Show("赠与",
                "确认赠与用户:[" + giveMoneyToOthersRes.UserName + "]\n"+
                $"(用户ID:[{giveMoneyToOthersRes.UserId}])\n"+
                $"代币:[{giveMoneyToOtherReq.Money/100}]?",
                MsgBoxStyle.YesNo);
            yield return msgBox;
            if (msgBox.Result != MsgBoxResult.Yes)
            {
                yield break;
            }

            // Https accepts this same-type request because its in-flight mark was cleared before
            // this handler ran.
            Https.Instance.SendMsg(InterfaceGene.GeneGiveMoneyToOthersReq(
                giveMoneyToOtherReq.Money, 
                giveMoneyToOthersRes.UserId, 
                giveMoneyToOthersRes.UserName));
        }
    }
}
