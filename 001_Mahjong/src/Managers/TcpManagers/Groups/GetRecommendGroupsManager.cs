/*
 * Merges recommended groups into CurUser's list, skipping any GroupId already present, then
 * notifies listeners.
 */
using System.Collections;
using System.Linq;
using Google.Protobuf;
using Mahjong.StaticData;
using Proto.ProtoInterface;

namespace Mahjong.Managers.TcpManagers.Groups
{
    public class GetRecommendGroupsManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {

            Proto_GetRecommendGroupsRes curRes = (Proto_GetRecommendGroupsRes)tcpResBase;
            foreach (Proto_GroupInfo gr in curRes.GroupInfos)
            {
                if (!CurUser.Instance.RecommendGroupInfos.Any(s => s.GroupId == gr.GroupId))
                {
                    CurUser.Instance.RecommendGroupInfos.Add(gr);
                }
            }
            // At most six entries are kept, dropped from the front so the oldest go first. For
            // example, 4 cached plus 5 new unique groups makes 9, and the first 3 are removed.
            while (CurUser.Instance.RecommendGroupInfos.Count > 6)
            {
                CurUser.Instance.RecommendGroupInfos.RemoveAt(0);
            }
            TcpActions.Instance.OnRecommendGroupsChanged();
            yield break;
        }
    }
}
