/*
 * Forwards a successful response's full rank history to HttpActions' GetRankHistorySucceed event;
 * errors get only the base warning.
 */
using System.Collections;
using Google.Protobuf;
using Proto.ProtoInterface;

namespace Mahjong.Managers.HttpManagers.Managers.NeedLogin
{
    public class GetRankHistoryManager : HttpManagerBase
    {
        protected override IEnumerator HandleSucceedMsg(IMessage req, IMessage res)
        {
            var getRankHistoryRes = res as Proto_GetRankHistoryRes;
            HttpActions.Instance.OnGetRankHistorySucceed(getRankHistoryRes.AllRankHistory);
            yield break;
        }
    }
}
