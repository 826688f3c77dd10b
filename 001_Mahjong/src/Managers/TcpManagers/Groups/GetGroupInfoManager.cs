/*
 * Rebuilds the group caches from a full group-info response, then raises OnGetGroupInfoSucceed.
 */
using System.Collections;
using Google.Protobuf;
using Mahjong.StaticData;
using Proto.ProtoInterface;

namespace Mahjong.Managers.TcpManagers.Groups
{
    public class GetGroupInfoManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            Proto_GetGroupInfoRes curRes = (Proto_GetGroupInfoRes)tcpResBase;
            // Clearing first makes this a replacement rather than a merge, so groups absent from
            // the response do not linger.
            CurUser.Instance.ClearAllGroupUserInfos();
            foreach (var groupInfo in curRes.GroupInfos)
            {
                CurUser.Instance.AllGroupInfos[groupInfo.GroupId] = groupInfo;
            }
            foreach (var kv in curRes.AllUserStates)
            {
                CurUser.Instance.AllUserStates[kv.Key] = kv.Value;
            }
            foreach (var kv in curRes.GroupMatchingUsers)
            {
                // Each group's matching users arrive wrapped; the Uint64 field is unwrapped and
                // stored under its group id.
                CurUser.Instance.AllMatchingData[kv.Key] = kv.Value.Uint64;
            }
            foreach (var kv in curRes.AllUserInfoEx)
            {
                CurUser.Instance.AllUserInfoEx[kv.Key] = kv.Value;
            }
            TcpActions.Instance.OnGetGroupInfoSucceed();
            yield break;
        }
    }
}
