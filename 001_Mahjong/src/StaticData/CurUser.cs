/*
 * Holds the logged-in user's session as a singleton that can be replaced: the Redis user and room
 * config from the login response, plus dictionaries keyed by id for user infos, group infos,
 * online states and matching data, which other code fills. ReInit builds a logged-in instance from
 * a login response. Clear drops back to an empty instance that is not logged in, closes both TCP
 * connections and returns to the entry scene. The user's own info is stored inside AllUserInfoEx
 * under its own user id.
 */
using System.Collections.Generic;
using Mahjong.CS_Share.Statics;
using Mahjong.Entities;
using Google.Protobuf.Collections;
using Mahjong.Managers.PhoneManagers;
using Mahjong.Managers.TcpManagers;
using Proto.ProtoInterface;
using Mahjong.Scenes;

namespace Mahjong.StaticData
{
    public class CurUser
    {
        public static CurUser Instance { get; private set; } = new CurUser();

        public void ReInit(Proto_LoginRes loginRes)
        {
            Instance = new CurUser(loginRes);
        }
        
        public void Clear()
        {
            Instance = new CurUser();
            Tcps.Instance.Close();
            PhoneTcps.Instance.Close();
            GameController.Instance.SwitchScene(SceneNames.EnterGame);
        }

        private CurUser()
        {
        }

        public bool IsLogin { get; }
        public Proto_RedisUser RedisUser { get; }

        public Proto_UserInfoEx UserInfoEx
        {
            // Both accessors key by RedisUser.UserId, and only the login constructor sets
            // RedisUser, so this property is only usable on an instance made by ReInit.
            get { return AllUserInfoEx[RedisUser.UserId]; }
            set { AllUserInfoEx[RedisUser.UserId] = value; }
        }

        public Proto_RoomConfig RoomConfig { get; set; }


        public void ClearAllGroupUserInfos()
        {
            // Saves the user's own info before clearing, then puts it back and marks the user
            // Online, so lookups by the user's own id still work in GroupInfoEx.
            var infoEx = UserInfoEx;
            AllUserInfoEx.Clear();
            AllGroupInfos.Clear();
            AllUserStates.Clear();
            AllMatchingData.Clear();
            UserInfoEx = infoEx;
            AllUserInfoEx[RedisUser.UserId] = UserInfoEx;
            AllUserStates[RedisUser.UserId] = Proto_UserState.Online;
        }

        public Dictionary<ulong, Proto_UserInfoEx> AllUserInfoEx { get; } = new Dictionary<ulong, Proto_UserInfoEx>();
        public Dictionary<ulong, Proto_GroupInfo> AllGroupInfos { get; } = new Dictionary<ulong, Proto_GroupInfo>();
        /// <summary>
        /// SelfMatchingGroups, RecommendGroupInfos and RankHistory are not emptied by
        /// ClearAllGroupUserInfos.
        /// </summary>
        public RepeatedField<ulong> SelfMatchingGroups = new RepeatedField<ulong>();
        public Dictionary<ulong, Proto_UserState> AllUserStates { get; } = new Dictionary<ulong, Proto_UserState>();
        public SafeDict<ulong, RepeatedField<ulong>> AllMatchingData { get; } = new SafeDict<ulong, RepeatedField<ulong>>();
        public List<Proto_GroupInfo> RecommendGroupInfos { get; } = new List<Proto_GroupInfo>();
        public RepeatedField<Proto_UserGame> RankHistory { get; } = new RepeatedField<Proto_UserGame>();

        private CurUser(Proto_LoginRes loginRes) : this()
        {
            RedisUser = loginRes.RedisUser;
            RoomConfig = loginRes.RoomConfig ?? RoomConfigEx.DefaultConfig;
            // This must come after RedisUser is assigned, because the setter writes into
            // AllUserInfoEx under RedisUser.UserId.
            UserInfoEx = loginRes.UserInfoEx;
            IsLogin = true;
        }
    }
}
