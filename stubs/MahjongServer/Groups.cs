// A stand-in for the game server: groups, their members, and matching within them.
using System.Collections.Generic;
using System.Linq;
using Google.Protobuf;
using Google.Protobuf.Collections;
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

        static ulong _lastGroupId = 1000;

        static void Init()
        {
            // The members see a user go online, offline, into or out of a game, and the user's
            // record (coins, games played) as it is then.
            Accounts.StateChanged += account =>
            {
                foreach (var member in GroupsOf(account).SelectMany(Members).Distinct().Where(m => m != account))
                    Introduce(member, account);
            };
            Accounts.WentOffline += account => StopMatching(account, Matching.Keys);
        }

        public static Proto_UserState StateOf(Account account)
        {
            return !account.Online ? Proto_UserState.Outline
                : account.JoinedGameId != 0 ? Proto_UserState.Fighting : Proto_UserState.Online;
        }

        public static IEnumerable<Proto_GroupInfo> GroupsOf(Account account)
        {
            return All.Values.Where(g => g.Users.Any(u => u.UserId == account.UserId));
        }

        static IEnumerable<Account> Members(Proto_GroupInfo group)
        {
            return group.Users.Select(u => Accounts.All[u.UserId]);
        }

        static void SendToMembers(Proto_GroupInfo group, IMessage msg)
        {
            foreach (var member in Members(group))
                member.Send(msg);
        }

        /// <summary>
        /// What a member's lobby needs to know of a user before it lists them.
        /// </summary>
        static void Introduce(Account member, Account account)
        {
            member.Send(InterfaceGene.GeneUpdateUserInfoRes(account.UserId, account.InfoEx));
            member.Send(InterfaceGene.GeneGroupUserStateChangedRes(account.UserId, StateOf(account)));
        }

        static void Changed(Proto_GroupInfo group, Account newcomer)
        {
            foreach (var member in Members(group).Where(m => m != newcomer))
            {
                if (newcomer != null)
                    Introduce(member, newcomer);
                member.Send(InterfaceGene.GeneGroupInfoChangedRes(group));
            }
        }

        static Proto_GroupInfo Group(ulong groupId)
        {
            if (!All.TryGetValue(groupId, out var group))
                throw new ServerError("群组不存在");
            return group;
        }

        static Proto_GroupInfo OwnGroup(Session session, ulong groupId)
        {
            var group = Group(groupId);
            if (group.OwnerId != session.Account.UserId)
                throw new ServerError("只有群主可以修改群组");
            return group;
        }

        static Account Take(RepeatedField<Proto_User> users, ulong userId)
        {
            var user = users.FirstOrDefault(u => u.UserId == userId) ?? throw new ServerError("用户不在群组中");
            users.Remove(user);
            return Accounts.All[userId];
        }

        static void Leave(Proto_GroupInfo group, Account account, Proto_FiredFromGroupType firedType)
        {
            Take(group.Users, account.UserId);
            account.RedisUser.JoinGroupIds.Remove(group.GroupId);
            StopMatching(account, new[] {group.GroupId});
            account.Send(InterfaceGene.GeneBeFiredFromGroupRes(group.GroupId, firedType));
            Changed(group, null);
        }

        static void StopMatching(Account account, IEnumerable<ulong> groupIds)
        {
            foreach (var groupId in groupIds.ToList())
                if (Matching.TryGetValue(groupId, out var ids) && ids.Remove(account.UserId))
                    SendToMembers(All[groupId], InterfaceGene.GeneMatchingUpdateRes(ids, groupId));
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
    
        static void Handle(Session session, Proto_CreateGroupReq req)
        {
            var account = session.Account;
            var group = new Proto_GroupInfo
            {
                GroupId = ++_lastGroupId,
                ConstInfo = req.ConstInfo,
                OwnerId = account.UserId,
                OwnerName = account.RedisUser.UserName,
                Users = {account.User}
            };
            All[group.GroupId] = group;
            account.RedisUser.OwnerGroupIds.Add(group.GroupId);
            account.RedisUser.JoinGroupIds.Add(group.GroupId);
            session.Send(InterfaceGene.GeneCreateGroupRes(group));
        }

        static void Handle(Session session, Proto_ChangeGroupConstInfoReq req)
        {
            var group = OwnGroup(session, req.GroupId);
            group.ConstInfo = req.ConstInfo;
            SendToMembers(group, InterfaceGene.GeneGroupConstInfoChangedRes(group.GroupId, group.ConstInfo));
        }

        /// <summary>
        /// The applicant waits in AskingUsers until the owner decides.
        /// </summary>
        static void Handle(Session session, Proto_JoinGroupReq req)
        {
            var group = Group(req.GroupId);
            if (group.Users.Concat(group.AskingUsers).Any(u => u.UserId == session.Account.UserId))
                throw new ServerError("已申请或已在该群组中");
            group.AskingUsers.Add(session.Account.User);
            Changed(group, session.Account);
        }

        static void Handle(Session session, Proto_ApplyJoinGroupReq req)
        {
            var group = OwnGroup(session, req.GroupId);
            var account = Take(group.AskingUsers, req.UserId);
            group.Users.Add(account.User);
            account.RedisUser.JoinGroupIds.Add(group.GroupId);
            Changed(group, account);
            var everyone = group.Users.Concat(group.AskingUsers).Select(u => Accounts.All[u.UserId]).ToList();
            account.Send(InterfaceGene.GeneBeAppliedByGroupRes(group, Matching.TryGetValue(group.GroupId, out var ids) ? ids : null,
                everyone.ToDictionary(a => a.UserId, StateOf), everyone.ToDictionary(a => a.UserId, a => a.InfoEx)));
        }

        static void Handle(Session session, Proto_RefuseJoinGroupReq req)
        {
            var group = OwnGroup(session, req.GroupId);
            Take(group.AskingUsers, req.UserId);
            Changed(group, null);
        }

        static void Handle(Session session, Proto_FireUserInGroupReq req)
        {
            var group = OwnGroup(session, req.GroupId);
            Leave(group, Accounts.All[req.UserId], Proto_FiredFromGroupType.BeFired);
        }

        static void Handle(Session session, Proto_QuitFromGroupReq req)
        {
            Leave(Group(req.GroupId), session.Account, Proto_FiredFromGroupType.QuitSucceed);
        }

        static void Handle(Session session, Proto_DeleteGroupReq req)
        {
            var group = OwnGroup(session, req.GroupId);
            All.Remove(group.GroupId);
            Matching.Remove(group.GroupId);
            session.Account.RedisUser.OwnerGroupIds.Remove(group.GroupId);
            foreach (var member in Members(group))
            {
                member.RedisUser.JoinGroupIds.Remove(group.GroupId);
                member.Send(InterfaceGene.GeneBeFiredFromGroupRes(group.GroupId, Proto_FiredFromGroupType.GroupDelete));
            }
        }

        /// <summary>
        /// The user matches in the chosen groups they belong to, and only in those.
        /// </summary>
        static void Handle(Session session, Proto_StartMatchReq req)
        {
            var account = session.Account;
            StopMatching(account, Matching.Keys);
            var groupIds = req.GroupIds.Where(id => All.ContainsKey(id) && All[id].Users.Any(u => u.UserId == account.UserId)).ToList();
            session.Send(InterfaceGene.GeneStartMatchRes(groupIds));
            foreach (var groupId in groupIds)
            {
                if (!Matching.TryGetValue(groupId, out var ids))
                    Matching[groupId] = ids = new List<ulong>();
                ids.Add(account.UserId);
                SendToMembers(All[groupId], InterfaceGene.GeneMatchingUpdateRes(ids, groupId));
            }
            // Four matching members of a group play together, in a room with the group's settings.
            var group = groupIds.Select(id => All[id]).FirstOrDefault(g => Matching[g.GroupId].Count >= 4);
            if (group == null)
                return;
            var players = Matching[group.GroupId].Take(4).Select(id => Accounts.All[id]).ToList();
            foreach (var player in players)
                StopMatching(player, Matching.Keys);
            var room = Rooms.Open(players[0].UserId, group.ConstInfo.RoomConfig, Proto_RoomType.Match, group.ConstInfo.CoinType);
            foreach (var player in players)
                player.Send(InterfaceGene.GeneMatchedRes(Rooms.ViewFor(room, Rooms.Seat(room, player))));
        }

        static void Handle(Session session, Proto_CancelMatchReq req)
        {
            StopMatching(session.Account, Matching.Keys);
            session.Send(InterfaceGene.GeneCancelMatchRes());
        }
    }
}
