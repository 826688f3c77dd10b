/*
 * Overwrites the whole cached info for one group with the server's copy and raises
 * OnGroupInfoChanged with its id so views can refresh.
 */
using System.Collections;
using Google.Protobuf;
using Mahjong.StaticData;
using Proto.ProtoInterface;

namespace Mahjong.Managers.TcpManagers.Groups
{
    public class GroupInfoChangedManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            Proto_GroupInfoChangedRes curRes = (Proto_GroupInfoChangedRes)tcpResBase;
            CurUser.Instance.AllGroupInfos[curRes.GroupInfo.GroupId] = curRes.GroupInfo;
            TcpActions.Instance.OnGroupInfoChanged(curRes.GroupInfo.GroupId);
            yield break;
        }
    }
}
