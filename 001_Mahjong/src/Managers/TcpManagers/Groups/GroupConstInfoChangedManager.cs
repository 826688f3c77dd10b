/*
 * Replaces only the ConstInfo of an already cached group, notifies listeners and hides the global
 * mask. When the user owns that group, a confirmation box is also shown.
 */
using System.Collections;
using Google.Protobuf;
using Mahjong.StaticData;
using Mahjong.UI.StaticUI;
using Proto.ProtoInterface;

namespace Mahjong.Managers.TcpManagers.Groups
{
    public class GroupConstInfoChangedManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            Proto_GroupConstInfoChangedRes curRes = (Proto_GroupConstInfoChangedRes)tcpResBase;
            CurUser.Instance.AllGroupInfos[curRes.GroupId].ConstInfo = curRes.ConstInfo;   
            TcpActions.Instance.OnGroupInfoChanged(curRes.GroupId);
            GlobalMask.Instance.Hide();
            if (CurUser.Instance.RedisUser.OwnerGroupIds.Contains(curRes.GroupId))
            {
                MsgBox.Instance.Show("群设置已修改", MsgBoxStyle.Ok);
            }
            yield break;
        }
    }
}
