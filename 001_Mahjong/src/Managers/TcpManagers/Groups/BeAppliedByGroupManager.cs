/*
 * Applies a notice that the user was added to a group. The group info, member states, matching
 * users and extended user infos are merged into the CurUser caches by key, so existing entries are
 * overwritten.
 */
using System.Collections;
using Google.Protobuf;
using Mahjong.StaticData;
using Proto.ProtoInterface;

namespace Mahjong.Managers.TcpManagers.Groups
{
    internal class BeAppliedByGroupManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            Proto_BeAppliedByGroupRes curRes = (Proto_BeAppliedByGroupRes)tcpResBase;
            CurUser.Instance.AllGroupInfos[curRes.GroupInfo.GroupId] = curRes.GroupInfo;
            foreach (var kv in curRes.AllUserStates)
            {
                CurUser.Instance.AllUserStates[kv.Key] = kv.Value;
            }
            CurUser.Instance.AllMatchingData[curRes.GroupInfo.GroupId] = curRes.GroupMatchingUsers;
            foreach (var kv in curRes.AllUserInfoEx)
            {
                CurUser.Instance.AllUserInfoEx[kv.Key] = kv.Value;
            }

            // The group is added to the user's joined list and dropped from the recommendations,
            // so it no longer shows there; listeners are then told its id.
            CurUser.Instance.RedisUser.JoinGroupIds.Add(curRes.GroupInfo.GroupId);
            CurUser.Instance.RecommendGroupInfos.RemoveAll(s => s.GroupId == curRes.GroupInfo.GroupId);
            TcpActions.Instance.OnGroupInfoAdd(curRes.GroupInfo.GroupId);

            yield break;
        }
    }
}
