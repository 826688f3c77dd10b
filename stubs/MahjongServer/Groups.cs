// A stand-in for the game server: groups, their members, and matching within them.
using System.Collections.Generic;
using System.Linq;
using Mahjong.CS_Share;
using Proto.ProtoInterface;
using Proto.ProtoTransfers;

namespace MahjongServer
{
    public static class Groups
    {
        public static readonly Dictionary<ulong, Proto_GroupInfo> All = new Dictionary<ulong, Proto_GroupInfo>();

        /// <summary>
        /// Who is matching in each group.
        /// </summary>
        public static readonly Dictionary<ulong, List<ulong>> Matching = new Dictionary<ulong, List<ulong>>();

        public static Proto_UserState StateOf(Account account)
        {
            return !account.Online ? Proto_UserState.Outline
                : account.JoinedGameId != 0 ? Proto_UserState.Fighting : Proto_UserState.Online;
        }

        public static IEnumerable<Proto_GroupInfo> GroupsOf(Account account)
        {
            return All.Values.Where(g => g.Users.Any(u => u.UserId == account.UserId));
        }

        static void Handle(Session session, Proto_GetGroupInfoReq req)
        {
            var res = new Proto_GetGroupInfoRes();
            foreach (var group in GroupsOf(session.Account))
            {
                res.GroupInfos.Add(group);
                foreach (var user in group.Users.Concat(group.AskingUsers))
                {
                    res.AllUserStates[user.UserId] = StateOf(Accounts.All[user.UserId]);
                    res.AllUserInfoEx[user.UserId] = Accounts.All[user.UserId].InfoEx;
                }
                if (Matching.TryGetValue(group.GroupId, out var matching))
                {
                    var ids = new _Arr_uint64();
                    ids.Uint64.AddRange(matching);
                    res.GroupMatchingUsers[group.GroupId] = ids;
                }
            }
            session.Send(res.InitMsgInfo());
        }

        static void Handle(Session session, Proto_GetRecommendGroupsReq req)
        {
            var userId = session.Account.UserId;
            session.Send(InterfaceGene.GeneGetRecommendGroupsRes(All.Values
                .Where(g => g.Users.All(u => u.UserId != userId) && g.AskingUsers.All(u => u.UserId != userId))
                .Reverse().Take(6)));
        }
    }
}
