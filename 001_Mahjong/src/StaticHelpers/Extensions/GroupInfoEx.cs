/*
 * Extension helpers that read a group through the current session. Each one looks up member
 * states, infos and matching lists in CurUser.Instance by user id. GroupUserInfo pairs a member
 * with its info and a display status. GetAllUserInfo builds an ordered member list, while
 * SortUserByState reorders the group's own Users in place. Both expect AllUserStates, and for
 * GetAllUserInfo also AllUserInfoEx, to hold an entry for every member they touch.
 */
using System.Collections.Generic;
using System.Linq;
using Mahjong.CS_Share;
using Mahjong.StaticData;
using Proto.ProtoInterface;
using Proto.ProtoTransfers;

namespace Mahjong.StaticHelpers.Extensions
{
    public class GroupUserInfo
    {
        public GroupUserInfo(Proto_User user, Proto_UserInfoEx userInfoEx, GroupUserStatus groupUserStatus)
        {
            User = user;
            UserInfoEx = userInfoEx;
            GroupUserStatus = groupUserStatus;
        }

        public Proto_User User { get; }
        public Proto_UserInfoEx UserInfoEx { get; }
        public GroupUserStatus GroupUserStatus { get; }
    }

    public static class GroupInfoEx
    {
        public static List<Proto_User> GetOnlineUsers(this Proto_GroupInfo groupInfo)
        {
            // A member with no entry in AllUserStates is left out, the same as one marked Outline.
            return groupInfo.Users.Where(
                s => CurUser.Instance.AllUserStates.ContainsKey(s.UserId) &&
                     CurUser.Instance.AllUserStates[s.UserId] != Proto_UserState.Outline).ToList();
        }
        
        public static List<Proto_User> GetMatchingUsers(this Proto_GroupInfo groupInfo)
        {
            // Reads the group's entry in AllMatchingData. Members whose ids appear in that entry
            // are kept, in the group's member order.
            var matchingIds = CurUser.Instance.AllMatchingData[groupInfo.GroupId];
            return groupInfo.Users.Where(
                s => matchingIds.Contains(s.UserId)).ToList();
        }
        
        public static List<GroupUserInfo> GetAllUserInfo(this Proto_GroupInfo groupInfo)
        {
            var onLineInfos = new List<GroupUserInfo>();
            var fightingInfos = new List<GroupUserInfo>();
            var outLineInfos = new List<GroupUserInfo>();
            var askingInfos = new List<GroupUserInfo>();
            // The user is added first from session data, so the user always appears Online and
            // ahead of other online members whatever its stored state is. The loop below skips the
            // user's own id so it is not listed twice.
            onLineInfos.Add(new GroupUserInfo(CurUser.Instance.RedisUser.ToUser(), CurUser.Instance.UserInfoEx, GroupUserStatus.Online));
            
            foreach (var user in groupInfo.Users)
            {
                if (user.UserId == CurUser.Instance.RedisUser.UserId)
                {
                    continue;
                }

                // Each other member must have both a state entry and an info entry here. A state
                // other than the three cases below drops the member from the result.
                switch (CurUser.Instance.AllUserStates[user.UserId])
                {
                    case Proto_UserState.Outline:
                        outLineInfos.Add(new GroupUserInfo(user, CurUser.Instance.AllUserInfoEx[user.UserId], GroupUserStatus.Outline));
                        break;
                    case Proto_UserState.Online:
                        onLineInfos.Add(new GroupUserInfo(user, CurUser.Instance.AllUserInfoEx[user.UserId], GroupUserStatus.Online));
                        break;
                    case Proto_UserState.Fighting:
                        fightingInfos.Add(new GroupUserInfo(user, CurUser.Instance.AllUserInfoEx[user.UserId], GroupUserStatus.Fighting));
                        break;
                }
            }

            // Asking users come from AskingUsers and are added without checking their state. They
            // still need an entry in AllUserInfoEx.
            foreach (var user in groupInfo.AskingUsers)
            {
                askingInfos.Add(new GroupUserInfo(user, CurUser.Instance.AllUserInfoEx[user.UserId], GroupUserStatus.Asking));
            }

            // Final order is fighting, then online with the user first, then offline, then asking.
            // For example, with the user, A Fighting and B Outline, the list is A, the user, B.
            var resList = new List<GroupUserInfo>();
            resList.AddRange(fightingInfos);
            resList.AddRange(onLineInfos);
            resList.AddRange(outLineInfos);
            resList.AddRange(askingInfos);

            return resList;
        }

        public static string GetGroupInfoDeleteStr(this Proto_GroupInfo groupInfo)
        {
            return groupInfo.IsSelfOwnerGroup() ? "删除群组" : "退出群组";
        }
        
        public static bool IsSelfOwnerGroup(this Proto_GroupInfo groupInfo)
        {
            return groupInfo.OwnerId == CurUser.Instance.RedisUser.UserId;
        }
        
        public static void SortUserByState(this Proto_GroupInfo groupInfo)
        {
            // Ascending order here is Outline, then Online, then Fighting, with ties broken by
            // ascending UserId. This puts fighting members last, the opposite of GetAllUserInfo.
            // Example: C Outline id 9, D Online id 1, B Online id 3, A Fighting id 5 sort as C, D,
            // B, A.
            groupInfo.Users.Sort((u1, u2) =>
            {
                var s1 = CurUser.Instance.AllUserStates[u1.UserId];
                var s2 = CurUser.Instance.AllUserStates[u2.UserId];
                if (s1 != s2)
                {
                    if (s1 == Proto_UserState.Fighting)
                    {
                        return 1;
                    }

                    return s2 == Proto_UserState.Fighting ? -1 : s1 == Proto_UserState.Online ? 1 : -1;
                }

                return u1.UserId > u2.UserId ? 1 : -1;
            });
        }
    }
}
