/*
 * Removes a group the user was fired from out of every CurUser cache and raises
 * OnBeFiredFromGroup. It then warns the user with a text built from the fire type and the group's
 * name.
 */
using System.Collections;
using Google.Protobuf;
using Mahjong.StaticData;
using Mahjong.UI.StaticUI;
using Proto.ProtoInterface;
using Proto.ProtoTransfers;

namespace Mahjong.Managers.TcpManagers.Groups
{
    public class BeFiredFromGroupManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            Proto_BeFiredFromGroupRes curRes = (Proto_BeFiredFromGroupRes)tcpResBase;
            CurUser.Instance.RedisUser.JoinGroupIds.Remove(curRes.GroupId);
            CurUser.Instance.RedisUser.OwnerGroupIds.Remove(curRes.GroupId);

            // The info is read before it is removed because the warning below needs the group
            // name; if the group was never cached, no warning is shown.
            CurUser.Instance.AllGroupInfos.TryGetValue(curRes.GroupId, out Proto_GroupInfo groupInfo);
            CurUser.Instance.AllGroupInfos.Remove(curRes.GroupId);
            CurUser.Instance.AllMatchingData.Remove(curRes.GroupId);
            CurUser.Instance.SelfMatchingGroups.Remove(curRes.GroupId);

            TcpActions.Instance.OnBeFiredFromGroup(curRes.GroupId);

            if (groupInfo != null)
            {
                MsgBox.Instance.ShowWarn(string.Format(curRes.FiredType.GetNameStr(), groupInfo.ConstInfo.GroupName), MsgBoxStyle.Ok);
            }
            yield break;
        }
    }
}
