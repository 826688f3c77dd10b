/*
 * Builds the protobuf request and response messages that client and server exchange, with one
 * static factory per message so that field filling lives in one place. Each factory creates the
 * message, copies scalar and message arguments into its fields, and appends sequences to repeated
 * fields or copies them into map fields. It then calls InitMsgInfo on the message and returns that
 * result. The two GeneErrRes overloads start from a runtime Type, so they can produce an error
 * reply for any response class, while the other builders target fixed types. No state is kept
 * between calls, so the factories can be called in any order.
 */
using System;
using System.Collections.Generic;
using Google.Protobuf;
using Proto.ProtoInterface;
using Proto.ProtoTransfers;
using Proto.ProtoTransfers.Interfaces;

namespace Mahjong.CS_Share {
    /// <summary>
    /// 集中握手协议的统一生成函数，便于统一修改
    /// </summary>
    public static class InterfaceGene {
        /// <summary>
        /// Creates an empty instance of the message class named by msgType through its parser, so a
        /// handler can answer with the right response class even when it only knows that class at
        /// run time. The id is fixed to RemoteErr and the caller's text is stored beside it. For
        /// example, GeneErrRes(typeof(Proto_LoginRes), "bad password") yields a login response
        /// whose info holds RemoteErr and that text. The info block is reached through the value
        /// InitMsgInfo returns, and the caller gets msg itself.
        /// </summary>
        public static IMessage GeneErrRes(Type msgType, string err) {
            var msg = msgType.GetProtoParser().GeneNew();
            var info = msg.InitMsgInfo().GetResInfo();
            info.ErrorId = Proto_ErrorIds.RemoteErr;
            info.Error = err;
            return msg;
        }

        /// <summary>
        /// Same construction as the string overload, but the caller chooses the error id and the
        /// Error text is never set, so the receiver has only the id to go on.
        /// </summary>
        public static IMessage GeneErrRes(Type msgType, Proto_ErrorIds errId) {
            var msg = msgType.GetProtoParser().GeneNew();
            var info = msg.InitMsgInfo().GetResInfo();
            info.ErrorId = errId;
            return msg;
        }

        // tcp部分
        public static Proto_TcpErrRes GeneTcpErrRes(Proto_ErrorIds errId) {
            // The concrete class is fixed to Proto_TcpErrRes, so no parser lookup is needed as in
            // GeneErrRes; only the error id is filled.
            var msg = new Proto_TcpErrRes();
            var info = msg.InitMsgInfo().GetResInfo();
            info.ErrorId = errId;
            return msg;
        }

        /// <summary>
        /// Text variant: the id is forced to RemoteErr and the caller's string goes into Error,
        /// matching the string overload of GeneErrRes.
        /// </summary>
        public static Proto_TcpErrRes GeneTcpErrRes(string err) {
            var msg = new Proto_TcpErrRes();
            var info = msg.InitMsgInfo().GetResInfo();
            info.ErrorId = Proto_ErrorIds.RemoteErr;
            info.Error = err;
            return msg;
        }

        public static Proto_TcpMsgBoxRes GeneTcpMsgBoxRes(string title, string content) {
            var msg = new Proto_TcpMsgBoxRes();
            // Null or empty title and content are skipped rather than assigned. Generated protobuf
            // string setters reject null, and an empty string equals the field default, so either
            // way the field stays unset. Example: GeneTcpMsgBoxRes(null, "hi") sets only Content.
            if (!string.IsNullOrEmpty(title))
                msg.Title = title;
            if (!string.IsNullOrEmpty(content))
                msg.Content = content;
            return msg.InitMsgInfo();
        }

        public static Proto_TcpAlertTextRes GeneTcpAlertTextRes(Proto_ErrorIds errId, string str) {
            // ErrId is always set from the argument; only Content gets the same null/empty guard
            // as the message box builder.
            var msg = new Proto_TcpAlertTextRes{ErrId = errId};
            if (!string.IsNullOrEmpty(str))
                msg.Content = str;
            return msg.InitMsgInfo();
        }

        public static Proto_GameOverRes GeneGameOverRes() {
            return new Proto_GameOverRes().InitMsgInfo();
        }

        public static Proto_GetGameInfoReq GeneGetGameInfoReq(ulong gameId) {
            return new Proto_GetGameInfoReq {
                GameId = gameId
            }.InitMsgInfo();
        }

        public static Proto_GiveMoneyToOthersReq GeneGiveMoneyToOthersReq(uint money, ulong otherUserId) {
            return new Proto_GiveMoneyToOthersReq {
                Money = money,
                OtherUserId = otherUserId
            }.InitMsgInfo();
        }

        /// <summary>
        /// Differs from the two-argument overload only by also filling OtherUserName, which the
        /// shorter one leaves at its default.
        /// </summary>
        public static Proto_GiveMoneyToOthersReq GeneGiveMoneyToOthersReq(uint money, ulong otherUserId, string otherUserName) {
            return new Proto_GiveMoneyToOthersReq {
                Money = money,
                OtherUserId = otherUserId,
                OtherUserName = otherUserName
            }.InitMsgInfo();
        }

        public static Proto_SaveRoomConfigReq GeneSaveRoomConfigReq(Proto_RoomConfig roomConfig) {
            return new Proto_SaveRoomConfigReq {
                RoomConfig = roomConfig
            }.InitMsgInfo();
        }

        public static Proto_SaveRoomConfigRes GeneSaveRoomConfigRes() {
            return new Proto_SaveRoomConfigRes().InitMsgInfo();
        }

        public static Proto_CheckVersionReq GeneCheckVersionReq() {
            // The version text is read from the file named "version" through FileReader's shared
            // instance each time a request is built, so the request carries whatever that file
            // holds at that moment.
            return new Proto_CheckVersionReq {
                Version = FileReader.Instance.ReadFromFile("version")
            }.InitMsgInfo();
        }

        public static Proto_CheckVersionRes GeneCheckVersionRes() {
            return new Proto_CheckVersionRes().InitMsgInfo();
        }

        public static Proto_LoginReq GeneLoginReq(string userName, string password) {
            // Credentials are copied as given; because generated protobuf string setters reject
            // null, userName and password must be non-null strings.
            return new Proto_LoginReq {
                UserName = userName,
                Password = password
            }.InitMsgInfo();
        }

        public static Proto_LoginRes GeneLoginRes(Proto_RedisUser redisUser, Proto_RoomConfig roomConfig, Proto_UserInfoEx userInfoEx) {
            // Message-typed fields in generated protobuf code accept null and then stay unset, so
            // any of the three parts may be passed as null without error.
            return new Proto_LoginRes {
                RedisUser = redisUser,
                RoomConfig = roomConfig,
                UserInfoEx = userInfoEx
            }.InitMsgInfo();
        }

        public static Proto_RegistReq GeneRegistReq(string userName, string password, Proto_Gender gender) {
            return new Proto_RegistReq {
                UserName = userName,
                Password = password,
                Gender = gender
            }.InitMsgInfo();
        }

        public static Proto_RegistRes GeneRegistRes() {
            return new Proto_RegistRes().InitMsgInfo();
        }

        public static Proto_CreateRoomReq GeneCreateRoomReq() {
            return new Proto_CreateRoomReq().InitMsgInfo();
        }

        public static Proto_CreateRoomRes GeneCreateRoomRes(ulong gameId) {
            return new Proto_CreateRoomRes { GameId = gameId }.InitMsgInfo();
        }

        public static Proto_GetGameInfoRes GeneGetGameInfoRes(ulong gameId, IEnumerable<Proto_User> users, Proto_RoomConfig roomConfig, IEnumerable<Proto_HuInfo> huInfos) {
            var res = new Proto_GetGameInfoRes {
                GameId = gameId,
                RoomConfig = roomConfig,
            };
            // Users and HuInfos are repeated fields, so the sequences are appended rather than
            // assigned. RepeatedField.AddRange rejects a null sequence, so callers must pass an
            // empty collection when there is nothing to send.
            res.Users.AddRange(users);
            res.HuInfos.AddRange(huInfos);
            return res.InitMsgInfo();
        }

        public static Proto_GetRankHistoryReq GeneGetRankHistoryReq() {
            return new Proto_GetRankHistoryReq().InitMsgInfo();
        }

        public static Proto_GetRankHistoryRes GeneGetRankHistoryRes(IEnumerable<Proto_UserGame> allRankHistory) {
            var res = new Proto_GetRankHistoryRes();
            // Same append rule as above: allRankHistory must be non-null, and an empty sequence
            // yields an empty list.
            res.AllRankHistory.AddRange(allRankHistory);
            return res.InitMsgInfo();
        }

        public static Proto_GiveMoneyToOthersRes GeneGiveMoneyToOthersRes(int leftMoney) {
            // This overload carries leftMoney with NeedConfirm set to false. The overload below
            // carries the other user's id and name plus a caller-chosen NeedConfirm and leaves
            // LeftMoney at its default. A receiver can therefore distinguish them by NeedConfirm
            // only when the caller passes true there.
            return new Proto_GiveMoneyToOthersRes {
                LeftMoney = leftMoney,
                NeedConfirm = false
            }.InitMsgInfo();
        }

        public static Proto_GiveMoneyToOthersRes GeneGiveMoneyToOthersRes(ulong userId, string userName, bool needConfirm) {
            return new Proto_GiveMoneyToOthersRes {
                UserId = userId,
                UserName = userName,
                NeedConfirm = needConfirm
            }.InitMsgInfo();
        }

        public static Proto_AuthReq GeneAuthReq(ulong userId, string token, string rsaKey) {
            return new Proto_AuthReq {
                UserId = userId,
                Token = token,
                RSAKey = rsaKey
            }.InitMsgInfo();
        }

        public static Proto_FaReq GeneFaReq(int faIndex, int insertIndex) {
            return new Proto_FaReq {
                FaIndex = faIndex,
                InsertIndex = insertIndex
            }.InitMsgInfo();
        }

        public static Proto_GangReq GeneGangReq(int ganNum, Proto_GangType gangType, int ganIndex, int insertIndex) {
            // Parameters map one to one onto fields: ganNum to GangNum, ganIndex to GanIndex, and
            // insertIndex to InsertIndex, with gangType copied unchanged.
            return new Proto_GangReq {
                GangNum = ganNum,
                GangType = gangType,
                GanIndex = ganIndex,
                InsertIndex = insertIndex
            }.InitMsgInfo();
        }

        public static Proto_HuReq GeneHuReq(List<int> normals, Proto_HuType huHuType) {
            var res = new Proto_HuReq {
                HuType = huHuType
            };
            // normals is appended in list order and must be non-null; HuType is set before the
            // append but the order does not matter.
            res.Normals.AddRange(normals);
            return res.InitMsgInfo();
        }

        public static Proto_ReturnRoomReq GeneReturnRoomReq() {
            return new Proto_ReturnRoomReq().InitMsgInfo();
        }

        public static Proto_JoinRoomReq GeneJoinRoomReq(uint roomId) {
            return new Proto_JoinRoomReq {
                RoomId = roomId
            }.InitMsgInfo();
        }

        public static Proto_PenReq GenePenReq(int penIndex) {
            return new Proto_PenReq {
                PenIndex = penIndex
            }.InitMsgInfo();
        }

        public static Proto_PhoneRegistReq GenePhoneRegistReq(long phoneSessionId) {
            return new Proto_PhoneRegistReq() {
                PhoneSessionId = phoneSessionId
            }.InitMsgInfo();
        }

        public static Proto_PhoneRegistRes GenePhoneRegistRes() {
            return new Proto_PhoneRegistRes().InitMsgInfo();
        }

        public static Proto_PhoneReq GenePhoneReq(bool startPhone) {
            return new Proto_PhoneReq {
                StartPhone = startPhone
            }.InitMsgInfo();
        }

        public static Proto_PlayAudioReq GenePlayAudioReq(int enumIndex) {
            return new Proto_PlayAudioReq {
                EnumIndex = enumIndex
            }.InitMsgInfo();
        }

        public static Proto_PlayOneReq GenePlayOneReq(int itemNum, int itemIndex, int insertIndex) {
            return new Proto_PlayOneReq {
                ItemNum = itemNum,
                ItemIndex = itemIndex,
                InsertIndex = insertIndex
            }.InitMsgInfo();
        }

        public static Proto_SignUpReq GeneSignUpReq(IEnumerable<int> items) {
            var res = new Proto_SignUpReq();
            // Sign-up and un-sign-up requests share the same shape: a single repeated Items field
            // appended from a non-null sequence.
            res.Items.AddRange(items);
            return res.InitMsgInfo();
        }

        public static Proto_UnSignUpReq GeneUnSignUpReq(IEnumerable<int> items) {
            var res = new Proto_UnSignUpReq();
            res.Items.AddRange(items);
            return res.InitMsgInfo();
        }

        // 是否点击过过
        public static Proto_PassReq GenePassReq() {
            return new Proto_PassReq().InitMsgInfo();
        }

        public static Proto_LeaveRoomReq GeneLeaveRoomReq() {
            return new Proto_LeaveRoomReq().InitMsgInfo();
        }

        // 客户端发，发起解散房间的投票
        public static Proto_DeleteRoomReq GeneDeleteRoomReq() {
            return new Proto_DeleteRoomReq().InitMsgInfo();
        }

        // 客户端发，取消解散
        public static Proto_CancelDeleteReq GeneCancelDeleteReq() {
            return new Proto_CancelDeleteReq().InitMsgInfo();
        }

        // 服务器发，取消解散
        public static Proto_CancelDeleteRes GeneCancelDeleteRes(int userIndex) {
            return new Proto_CancelDeleteRes {
                UserIndex = userIndex
            }.InitMsgInfo();
        }

        // 客户端发，确定解散
        public static Proto_ConfirmDeleteReq GeneConfirmDeleteReq() {
            return new Proto_ConfirmDeleteReq().InitMsgInfo();
        }

        // 服务器发，确定解散
        public static Proto_ConfirmDeleteRes GeneConfirmDeleteRes(ulong gameId) {
            return new Proto_ConfirmDeleteRes {
                GameId = gameId
            }.InitMsgInfo();
        }

        // 服务器发，发起房间解散
        public static Proto_TryDeleteRes GeneTryDeleteRes(int userIndex) {
            return new Proto_TryDeleteRes() {
                UserIndex = userIndex
            }.InitMsgInfo();
        }

        public static Proto_CancelReadyRes GeneCancelReadyRes(int playerIndex) {
            return new Proto_CancelReadyRes {
                PlayerIndex = playerIndex
            }.InitMsgInfo();
        }

        public static Proto_FaRes GeneFaRes(int userIndex, int getItem, bool ghh, int faIndex, int insertIndex) {
            // Every argument is copied straight into the field of the same meaning; ghh lands in
            // GHH and nothing is validated or derived here.
            return new Proto_FaRes {
                UserIndex = userIndex,
                GetItem = getItem,
                GHH = ghh,
                FaIndex = faIndex,
                InsertIndex = insertIndex
            }.InitMsgInfo();
        }

        public static Proto_GangRes GeneGangRes(int userIndex, Proto_GangType gangType, bool ghh, int ganItemNum, int getItem, int ganIndex, int insertIndex,
                                                long nextTimer) {
            // Like the other turn results, this one carries nextTimer as a long in NextTimer, and
            // the values are passed through untouched.
            return new Proto_GangRes {
                UserIndex = userIndex,
                GangType = gangType,
                GHH = ghh,
                GanItemNum = ganItemNum,
                GetItem = getItem,
                GanIndex = ganIndex,
                InsertIndex = insertIndex,
                NextTimer = nextTimer
            }.InitMsgInfo();
        }

        public static Proto_HuRes GeneHuRes(IEnumerable<Proto_HuItems> huItems, int[] huGoals, int huUserIndex, IEnumerable<int> normals,
                                            IEnumerable<int> unNormals, int[] useTime) {
            var res = new Proto_HuRes {
                HuUserIndex = huUserIndex
            };
            // The five sequences are appended in the order shown into separate repeated fields.
            // The arrays huGoals and useTime, like the three enumerables, must be non-null because
            // AddRange rejects null.
            res.HuItems.AddRange(huItems);
            res.HuGoals.AddRange(huGoals);
            res.Normals.AddRange(normals);
            res.UnNormals.AddRange(unNormals);
            res.UseTime.AddRange(useTime);
            return res.InitMsgInfo();
        }

        public static Proto_CardHuRes GeneCardHuRes() {
            return new Proto_CardHuRes().InitMsgInfo();
        }

        public static Proto_OtherJoinRoomRes GeneOtherJoinRoomRes(Proto_User user, int joinedIndex) {
            return new Proto_OtherJoinRoomRes {
                JoinUser = user,
                JoinedIndex = joinedIndex
            }.InitMsgInfo();
        }

        public static Proto_LeaveRoomRes GeneLeaveRoomRes(int userIndex) {
            return new Proto_LeaveRoomRes {
                UserIndex = userIndex
            }.InitMsgInfo();
        }

        public static Proto_StartMatchReq GeneStartMatchReq(IEnumerable<ulong> groupIds) {
            var res = new Proto_StartMatchReq();
            // groupIds must be non-null here, unlike the response builder below, which tolerates
            // null.
            res.GroupIds.AddRange(groupIds);
            return res.InitMsgInfo();
        }

        public static Proto_StartMatchRes GeneStartMatchRes(IEnumerable<ulong> groupIds) {
            var rs = new Proto_StartMatchRes();
            // A null groupIds produces a response with an empty MatchingGroupIds list instead of
            // an exception.
            if (groupIds != null) {
                rs.MatchingGroupIds.AddRange(groupIds);
            }
            return rs.InitMsgInfo();
        }

        public static Proto_CancelMatchReq GeneCancelMatchReq() {
            return new Proto_CancelMatchReq().InitMsgInfo();
        }

        public static Proto_CancelMatchRes GeneCancelMatchRes() {
            return new Proto_CancelMatchRes().InitMsgInfo();
        }

        public static Proto_MatchedRes GeneMatchedRes(Proto_SelfRoomData selfRoomData) {
            return new Proto_MatchedRes {
                SelfRoomData = selfRoomData
            }.InitMsgInfo();
        }

        public static Proto_MatchingUpdateRes GeneMatchingUpdateRes(IEnumerable<ulong> allPlayers, ulong groupId) {
            var rs = new Proto_MatchingUpdateRes {
                GroupId = groupId,
            };
            // A null allPlayers leaves MatchingPlayers empty, while GroupId is always set.
            if (allPlayers != null) {
                rs.MatchingPlayers.AddRange(allPlayers);
            }
            return rs.InitMsgInfo();
        }

        public static Proto_OutLineRes GeneOutLineRes(int index) {
            return new Proto_OutLineRes {
                Index = index
            }.InitMsgInfo();
        }

        public static Proto_GroupUserStateChangedRes GeneGroupUserStateChangedRes(ulong userId, Proto_UserState userState) {
            return new Proto_GroupUserStateChangedRes {
                UserId = userId,
                UserState = userState
            }.InitMsgInfo();
        }

        public static Proto_PassRes GenePassRes(IEnumerable<int> curPlayer, int getItem, long nextTimer) {
            var res = new Proto_PassRes {
                GetItem = getItem,
                NextTimer = nextTimer
            };
            // curPlayer is appended after the scalar fields are set and must be non-null.
            res.CurPlayer.AddRange(curPlayer);
            return res.InitMsgInfo();
        }

        public static Proto_PenRes GenePenRes(int userIndex, int penIndex, long nextTimer) {
            return new Proto_PenRes {
                UserIndex = userIndex,
                PenIndex = penIndex,
                NextTimer = nextTimer
            }.InitMsgInfo();
        }

        public static Proto_PhoneRes GenePhoneRes(int userIndex) {
            return new Proto_PhoneRes {
                UserIndex = userIndex
            }.InitMsgInfo();
        }

        public static Proto_PlayAudioRes GenePlayAudioRes(int userIndex, int enumIndex) {
            return new Proto_PlayAudioRes {
                UserIndex = userIndex,
                EnumIndex = enumIndex
            }.InitMsgInfo();
        }

        public static Proto_PlayOneRes GenePlayOneRes(int itemNum, int itemIndex, int insertIndex, int userIndex, IEnumerable<int> curPlayer, int curCount,
                                                      int getItem, long nextTimer) {
            // Seven scalars are set in the initializer, and the curPlayer sequence is appended
            // afterwards because repeated fields cannot be assigned in an object initializer.
            var res = new Proto_PlayOneRes {
                ItemNum = itemNum,
                ItemIndex = itemIndex,
                InsertIndex = insertIndex,
                UserIndex = userIndex,
                CurCount = curCount,
                GetItem = getItem,
                NextTimer = nextTimer
            };
            res.CurPlayer.AddRange(curPlayer);
            return res.InitMsgInfo();
        }

        public static Proto_CancelReadyReq GeneCancelReadyReq() {
            return new Proto_CancelReadyReq().InitMsgInfo();
        }

        // 客户端发，表明准备开始游戏
        public static Proto_ReadyToStartReq GeneReadyToStartReq() {
            return new Proto_ReadyToStartReq().InitMsgInfo();
        }

        // 服务器发，此人准备开始游戏
        public static Proto_ReadyToStartRes GeneReadyToStartRes(int userIndex) {
            return new Proto_ReadyToStartRes {
                UserIndex = userIndex
            }.InitMsgInfo();
        }

        public static Proto_SignUpRes GeneSignUpRes(List<int> selfSignUp) {
            var res = new Proto_SignUpRes();
            // selfSignUp is a List here but an IEnumerable in the un-sign-up builder; both are
            // appended the same way and must be non-null.
            res.SelfSignUp.AddRange(selfSignUp);
            return res.InitMsgInfo();
        }

        public static Proto_StartGameRes GeneStartGameRes(int rdm1, int rdm2, int rascal, IEnumerable<int> selfUsing, long nextTimer) {
            // The two random values and the rascal value are stored exactly as passed; the
            // selfUsing sequence is appended after construction.
            var res = new Proto_StartGameRes {
                Rdm1 = rdm1,
                Rdm2 = rdm2,
                Rascal = rascal,
                NextTimer = nextTimer
            };
            res.SelfUsing.AddRange(selfUsing);
            return res.InitMsgInfo();
        }

        public static Proto_UnSignUpRes GeneUnSignUpRes(IEnumerable<int> selfSignUp) {
            var res = new Proto_UnSignUpRes();
            res.SelfSignUp.AddRange(selfSignUp);
            return res.InitMsgInfo();
        }

        public static Proto_UpdateUserInfoRes GeneUpdateUserInfoRes(ulong userId, Proto_UserInfoEx userInfoEx) {
            return new Proto_UpdateUserInfoRes {
                UserId = userId,
                UserInfoEx = userInfoEx
            }.InitMsgInfo();
        }

        public static Proto_AuthRes GeneAuthRes(byte[] secretKey, ulong joinedGameId) {
            // ByteString.CopyFrom copies the bytes, so changing the secretKey array after this
            // call does not alter the message.
            return new Proto_AuthRes() {
                SecretKey = ByteString.CopyFrom(secretKey),
                JoinedGameId = joinedGameId
            }.InitMsgInfo();
        }

        public static Proto_JoinRoomRes GeneJoinRoomRes(Proto_SelfRoomData selfRoomData) {
            return new Proto_JoinRoomRes {
                SelfRoomData = selfRoomData
            }.InitMsgInfo();
        }

        public static Proto_GroupInfoChangedRes GeneGroupInfoChangedRes(Proto_GroupInfo groupInfo) {
            return new Proto_GroupInfoChangedRes {
                GroupInfo = groupInfo
            }.InitMsgInfo();
        }

        public static Proto_ChangeGroupConstInfoReq GeneChangeGroupConstInfoReq(ulong groupId, Proto_GroupConstInfo constInfo) {
            return new Proto_ChangeGroupConstInfoReq {
                ConstInfo = constInfo,
                GroupId = groupId
            }.InitMsgInfo();
        }

        public static Proto_GroupConstInfoChangedRes GeneGroupConstInfoChangedRes(ulong groupId, Proto_GroupConstInfo constInfo) {
            return new Proto_GroupConstInfoChangedRes {
                ConstInfo = constInfo,
                GroupId = groupId
            }.InitMsgInfo();
        }

        public static Proto_ApplyJoinGroupReq GeneApplyJoinGroupReq(ulong userId, ulong groupId) {
            return new Proto_ApplyJoinGroupReq {
                UserId = userId,
                GroupId = groupId
            }.InitMsgInfo();
        }

        public static Proto_QuitFromGroupReq GeneQuitFromGroupReq(ulong groupId) {
            return new Proto_QuitFromGroupReq {
                GroupId = groupId
            }.InitMsgInfo();
        }

        public static Proto_DeleteGroupReq GeneDeleteGroupReq(ulong groupId) {
            return new Proto_DeleteGroupReq {
                GroupId = groupId
            }.InitMsgInfo();
        }

        public static Proto_CreateGroupReq GeneCreateGroupReq(Proto_GroupConstInfo constInfo) {
            return new Proto_CreateGroupReq {
                ConstInfo = constInfo
            }.InitMsgInfo();
        }

        public static Proto_FireUserInGroupReq GeneFireUserInGroupReq(ulong userId, ulong groupId) {
            return new Proto_FireUserInGroupReq {
                UserId = userId,
                GroupId = groupId
            }.InitMsgInfo();
        }

        public static Proto_BeFiredFromGroupRes GeneBeFiredFromGroupRes(ulong groupId, Proto_FiredFromGroupType firedType) {
            return new Proto_BeFiredFromGroupRes {
                GroupId = groupId,
                FiredType = firedType
            }.InitMsgInfo();
        }

        public static Proto_CreateGroupRes GeneCreateGroupRes(Proto_GroupInfo groupInfo) {
            return new Proto_CreateGroupRes {
                GroupInfo = groupInfo
            }.InitMsgInfo();
        }

        public static Proto_JoinGroupReq GeneJoinGroupReq(ulong groupId) {
            return new Proto_JoinGroupReq {
                GroupId = groupId
            }.InitMsgInfo();
        }

        public static Proto_RefuseJoinGroupReq GeneRefuseJoinGroupReq(ulong userId, ulong groupId) {
            return new Proto_RefuseJoinGroupReq {
                UserId = userId,
                GroupId = groupId
            }.InitMsgInfo();
        }

        public static Proto_GetGroupInfoReq GeneGetGroupInfoReq() {
            return new Proto_GetGroupInfoReq().InitMsgInfo();
        }

        public static Proto_GetGroupInfoRes GeneGetGroupInfoRes(IEnumerable<Proto_GroupInfo> groupInfos, Dictionary<ulong, Proto_UserState> allUserStates,
                                                                Dictionary<ulong, Proto_UserInfoEx> allUserInfoEx, Dictionary<ulong, List<ulong>> groupMatchingUsers) {
            // Fills a snapshot for several groups: group infos go into a repeated field, and
            // per-user state, per-user info and per-group matching users go into map fields. Every
            // input may be null, in which case that part stays empty.
            var res = new Proto_GetGroupInfoRes();
            if (groupInfos != null) {
                res.GroupInfos.AddRange(groupInfos);
            }
            if (allUserStates != null) {
                // Entries are written through the map indexer. Since the source is a Dictionary,
                // its keys are already unique, and assigning through the indexer overwrites rather
                // than failing as Add would on a repeat.
                foreach (var kv in allUserStates) {
                    res.AllUserStates[kv.Key] = kv.Value;
                }
            }
            if (allUserInfoEx != null) {
                foreach (var kv in allUserInfoEx) {
                    res.AllUserInfoEx[kv.Key] = kv.Value;
                }
            }
            if (groupMatchingUsers != null) {
                // Protobuf map values cannot be repeated fields, so each user id list is wrapped
                // in an _Arr_uint64 message. Example: {7: [1, 2]} becomes
                // GroupMatchingUsers[7].Uint64 = [1, 2].
                foreach (var kv in groupMatchingUsers) {
                    // A null list is skipped, so that group id is absent from the map. An empty
                    // list still creates an entry holding an empty wrapper.
                    if (kv.Value != null) {
                        // The wrapper is stored first and then fetched back through the indexer,
                        // so the ids are appended to the instance that actually sits in the map.
                        res.GroupMatchingUsers[kv.Key] = new _Arr_uint64();
                        res.GroupMatchingUsers[kv.Key].Uint64.AddRange(kv.Value);
                    }
                }
            }
            return res.InitMsgInfo();
        }

        public static Proto_BeAppliedByGroupRes GeneBeAppliedByGroupRes(Proto_GroupInfo groupInfo, IEnumerable<ulong> groupMatchingUsers,
                                                                        Dictionary<ulong, Proto_UserState> allUserStates, Dictionary<ulong, Proto_UserInfoEx> allUserInfoEx) {
            // Same filling rules as GeneGetGroupInfoRes, but for one group. Because only one group
            // is involved, its matching users go into a flat repeated field with no wrapper.
            var res = new Proto_BeAppliedByGroupRes {
                GroupInfo = groupInfo
            };
            if (allUserStates != null) {
                foreach (var kv in allUserStates) {
                    res.AllUserStates[kv.Key] = kv.Value;
                }
            }
            if (allUserInfoEx != null) {
                foreach (var kv in allUserInfoEx) {
                    res.AllUserInfoEx[kv.Key] = kv.Value;
                }
            }
            if (groupMatchingUsers != null) {
                // A null groupMatchingUsers leaves that list empty, while GroupInfo is set even
                // when it is null.
                res.GroupMatchingUsers.AddRange(groupMatchingUsers);
            }
            return res.InitMsgInfo();
        }

        public static Proto_GetRecommendGroupsReq GeneGetRecommendGroupsReq() {
            return new Proto_GetRecommendGroupsReq().InitMsgInfo();
        }

        public static Proto_GetRecommendGroupsRes GeneGetRecommendGroupsRes(IEnumerable<Proto_GroupInfo> recommendInfos) {
            var res = new Proto_GetRecommendGroupsRes();
            // A null recommendInfos yields an empty GroupInfos list rather than an exception.
            if (recommendInfos != null) {
                res.GroupInfos.AddRange(recommendInfos);
            }
            return res.InitMsgInfo();
        }
    }
}
