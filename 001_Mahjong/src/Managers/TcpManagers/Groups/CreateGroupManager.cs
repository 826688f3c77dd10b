/*
 * Records a newly created group: its info is cached and its id is added to both the owned and
 * joined lists before OnCreateGroupSucceed receives the full info.
 */
using System.Collections;
using Google.Protobuf;
using Mahjong.StaticData;
using Proto.ProtoInterface;

namespace Mahjong.Managers.TcpManagers.Groups
{
    public class CreateGroupManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            Proto_CreateGroupRes curRes = (Proto_CreateGroupRes)tcpResBase;
            CurUser.Instance.AllGroupInfos[curRes.GroupInfo.GroupId] = curRes.GroupInfo;
            CurUser.Instance.RedisUser.OwnerGroupIds.Add(curRes.GroupInfo.GroupId);
            CurUser.Instance.RedisUser.JoinGroupIds.Add(curRes.GroupInfo.GroupId);

            TcpActions.Instance.OnCreateGroupSucceed(curRes.GroupInfo);
            yield break;
        }
    }
}
