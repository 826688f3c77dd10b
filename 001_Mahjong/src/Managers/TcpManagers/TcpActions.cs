/*
 * Routes incoming protobuf responses to per-type handler objects and relays game and group
 * notifications from those handlers to subscribers. A static constructor builds the
 * type-to-handler table by reflection and checks it against MsgIdHelper's TcpRes map. After that,
 * OnTcpMsgIn first syncs the clock from each response and then runs the matching handler. Handlers
 * and other code raise the events through the On* methods. Events that return IEnumerator let each
 * subscriber run a coroutine, and these coroutines are yielded one after another.
 */
using Google.Protobuf;
using Google.Protobuf.Collections;
using Mahjong.CS_Share.Entities;
using Proto.ProtoTransfers;
using Proto.ProtoInterface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

using Mahjong.StaticData;
using Mahjong.StaticHelpers;

namespace Mahjong.Managers.TcpManagers
{
    public class TcpActions : Proxy
    {
        /// <summary>
        /// Keyed by the concrete response message type, with one handler instance per key; it is
        /// filled only by the static constructor.
        /// </summary>
        static readonly Dictionary<Type, TcpManagerBase> MsgManagerDict;

        public static TcpActions Instance { get; }

        /// <summary>
        /// Runs once before first use; an exception thrown here surfaces as
        /// TypeInitializationException, and the type then stays unusable for the rest of the
        /// process.
        /// </summary>
        static TcpActions()
        {
            Instance = new TcpActions();
            MsgManagerDict = new Dictionary<Type, TcpManagerBase>();
            foreach (var type in Assembly.GetExecutingAssembly().GetTypes())
            {
                if (!type.IsSubclassOf(typeof(TcpManagerBase))) continue;
                // Only TcpManagerBase subclasses whose names end in "Manager" are registered;
                // other subclasses are ignored silently.
                if (!type.Name.EndsWith("Manager")) continue;

                // The name trimmed by TrimEndEx must be a key in TcpRes, and the value stored
                // under that key is the response type the handler serves.
                var trimName = type.Name.TrimEndEx("Manager");
                if (!MsgIdHelper.Instance.TcpRes.ContainsKey(trimName))
                {
                    throw new Exception("TcpManagerHasNoRes:" + trimName);
                }
                // The indexer overwrites, so if two handler classes resolve to the same response
                // type, the one enumerated last wins without error.
                MsgManagerDict[MsgIdHelper.Instance.TcpRes[trimName]] = (TcpManagerBase)Activator.CreateInstance(type);
            }

            // The reverse check requires that every response type listed in TcpRes has a handler,
            // so the table covers TcpRes completely.
            foreach(var kv in MsgIdHelper.Instance.TcpRes)
            {
                if(!MsgManagerDict.ContainsKey(kv.Value))
                {
                    throw new Exception("TcpManager Not Exist:" + kv.Value.Name);
                }
            }
        }

        /// <summary>
        /// The lookup uses the runtime type of res; a message type missing from the table throws
        /// KeyNotFoundException after the timer has already been synced.
        /// </summary>
        public IEnumerator OnTcpMsgIn(IMessage res)
        {
            // 时间同步
            MjTimer.SyncMjTimer(res.GetResInfo().TimeTick);
            // 执行本次网络返回处理
            yield return MsgManagerDict[res.GetType()].HandleMsg(res);
        }

        /// <summary>
        /// Plain notifications: the On* methods below raise them synchronously, and with no
        /// subscribers raising them does nothing.
        /// </summary>
        public event Action PlayerInfoChanged;
        public event Action ReadyPlayerChanged;
        public event Action SignUpChanged;
        public event Action GameOver;
        public event Action<int> TryDeleteRoom;
        public event Action<int> CancelDeleteRoom;
        public event Action CurPlayerChanged;
        public event Action<ulong, RepeatedField<ulong>> MatchingGroupChanged;
        public event Action MatchCanceled;
        public event Action<int, int> PlayAudio;
        public event Action EnableTouch;
        public event Action<ulong> UpdateUserInfo;
        public event Action<bool> StartMatch;
        public event Action<int> PhoneUserChanged;
        public event Action<Proto_GroupInfo> CreateGroupSucceed;
        public event Action GetGroupInfoSucceed;
        public event Action<ulong, Proto_UserState> GroupUserStateChanged;
        public event Action<ulong> GroupInfoChanged;
        public event Action<ulong> GroupInfoAdd;
        public event Action<ulong> BeFiredFromGroup;
        public event Action RecommendGroupsChanged;

        /// <summary>
        /// Coroutine events: each subscriber returns an IEnumerator, and the matching On* method
        /// yields those enumerators in order so the caller's coroutine driver runs them in
        /// sequence.
        /// </summary>
        public event Func<IEnumerator> StartGame;
        public event Func<int, int, int, int, IEnumerator> PlayOne;
        public event Func<int, int, DealType, IEnumerator> DealOne;
        public event Func<Proto_HuRes, IEnumerator> Hu;
        public event Func<IEnumerator> CardHu;
        public event Func<int, int, int, IEnumerator> Fa;
        public event Func<int, int, IEnumerator> Pen;
        public event Func<int, int, int, Proto_GangType, int, int, IEnumerator> Gang;

        public void OnPlayerInfoChanged()
        {
            PlayerInfoChanged?.Invoke();
        }
        public void OnReadyPlayerChanged()
        {
            ReadyPlayerChanged?.Invoke();
        }
        public void OnSignUpChanged()
        {
            SignUpChanged?.Invoke();
        }
        public void OnCurPlayerChanged()
        {
            CurPlayerChanged?.Invoke();
        }
        /// <summary>
        /// Invoking a multicast Func directly would keep only the last subscriber's return value,
        /// so GetInvocationList is used to get each subscriber's enumerator. They are yielded in
        /// subscription order, e.g. with two subscribers, A's coroutine is yielded before B's.
        /// </summary>
        public IEnumerator OnStartGame()
        {
            if (StartGame == null)
            {
                yield break;
            }

            foreach (Func<IEnumerator> event_ in StartGame.GetInvocationList())
            {
                yield return event_();
            }
        }
        /// <summary>
        /// Same sequential pattern as OnStartGame; the four integers are passed to every subscriber
        /// unchanged.
        /// </summary>
        public IEnumerator OnPlayOne(int userShowIndex, int itemIndex, int insertIndex, int itemShowNum)
        {
            if (PlayOne == null)
            {
                yield break;
            }

            foreach (Func<int, int, int, int, IEnumerator> event_ in PlayOne.GetInvocationList())
            {
                yield return event_(userShowIndex, itemIndex, insertIndex, itemShowNum);
            }

        }
        /// <summary>
        /// Same pattern; dealType is forwarded as given.
        /// </summary>
        public IEnumerator OnDealOne(int userShowIndex, int itemShowNum, DealType dealType)
        {
            if (DealOne == null)
            {
                yield break;
            }

            foreach (Func<int, int, DealType, IEnumerator> event_ in DealOne.GetInvocationList())
            {
                yield return event_(userShowIndex, itemShowNum, dealType);
            }
        }
        /// <summary>
        /// Every subscriber receives the same hRes instance.
        /// </summary>
        public IEnumerator OnHu(Proto_HuRes hRes)
        {
            if (Hu == null)
            {
                yield break;
            }

            foreach (Func<Proto_HuRes, IEnumerator> event_ in Hu.GetInvocationList())
            {
                yield return event_(hRes);
            }
        }
        public IEnumerator OnCardHu()
        {
            if (CardHu == null)
            {
                yield break;
            }

            foreach (Func<IEnumerator> event_ in CardHu.GetInvocationList())
            {
                yield return event_();
            }
        }
        /// <summary>
        /// Same pattern with three integer arguments.
        /// </summary>
        public IEnumerator OnFa(int showUserIndex, int faIndex, int insertIndex)
        {
            if (Fa == null)
            {
                yield break;
            }

            foreach (Func<int, int, int, IEnumerator> event_ in Fa.GetInvocationList())
            {
                yield return event_(showUserIndex, faIndex, insertIndex);
            }
        }
        public IEnumerator OnPen(int showUserIndex, int penIndex)
        {
            if (Pen == null)
            {
                yield break;
            }

            foreach (Func<int, int, IEnumerator> event_ in Pen.GetInvocationList())
            {
                yield return event_(showUserIndex, penIndex);
            }
        }
        /// <summary>
        /// Same pattern; all six arguments are passed to every subscriber in declaration order.
        /// </summary>
        public IEnumerator OnGang(int userShowIndex, int ganIndex, int insertIndex, Proto_GangType gangType, int existPenIndex, int ganShowNum)
        {
            if (Gang == null)
            {
                yield break;
            }

            foreach (Func<int, int, int, Proto_GangType, int, int, IEnumerator> event_ in Gang.GetInvocationList())
            {
                yield return event_(userShowIndex, ganIndex, insertIndex, gangType, existPenIndex, ganShowNum);
            }
        }

        /// <summary>
        /// Fire-and-forget, like the remaining methods; a subscriber that throws stops the
        /// subscribers after it from being called.
        /// </summary>
        public void OnTryDeleteRoom(int realUserIndex)
        {
            TryDeleteRoom?.Invoke(realUserIndex);
        }

        public void OnCancelDeleteRoom(int realUserIndex)
        {
            CancelDeleteRoom?.Invoke(realUserIndex);
        }

        public void OnGameOver()
        {
            GameOver?.Invoke();
        }

        /// <summary>
        /// The players collection is handed over by reference, so all subscribers share one
        /// instance.
        /// </summary>
        public void OnMatchingGroupChanged(ulong groupId, RepeatedField<ulong> players)
        {
            MatchingGroupChanged?.Invoke(groupId, players);
        }

        public void OnMatchCanceled()
        {
            MatchCanceled?.Invoke();
        }

        public void OnPlayAudio(int userShowIndex, int audioEnum)
        {
            PlayAudio?.Invoke(userShowIndex, audioEnum);
        }

        public void OnEnableTouch()
        {
            EnableTouch?.Invoke();
        }

        public void OnUpdateUserInfo(ulong userId)
        {
            UpdateUserInfo?.Invoke(userId);
        }

        /// <summary>
        /// The flag is passed straight through, so one event carries both states of matching.
        /// </summary>
        public void OnStartMatch(bool matching)
        {
            StartMatch?.Invoke(matching);
        }

        public void OnPhoneUserChanged(int obj)
        {
            PhoneUserChanged?.Invoke(obj);
        }

        public void OnCreateGroupSucceed(Proto_GroupInfo obj)
        {
            CreateGroupSucceed?.Invoke(obj);
        }

        public void OnGetGroupInfoSucceed()
        {
            GetGroupInfoSucceed?.Invoke();
        }

        /// <summary>
        /// Forwards both the user id and the new state in one call.
        /// </summary>
        public void OnGroupUserStateChanged(ulong uid, Proto_UserState userState)
        {
            GroupUserStateChanged?.Invoke(uid, userState);
        }

        public void OnGroupInfoChanged(ulong obj)
        {
            GroupInfoChanged?.Invoke(obj);
        }

        public void OnGroupInfoAdd(ulong obj)
        {
            GroupInfoAdd?.Invoke(obj);
        }

        public void OnBeFiredFromGroup(ulong arg1)
        {
            BeFiredFromGroup?.Invoke(arg1);
        }

        /// <summary>
        /// Carries no payload; subscribers must read the current state from elsewhere.
        /// </summary>
        public void OnRecommendGroupsChanged()
        {
            RecommendGroupsChanged?.Invoke();
        }
    }
}
