/*
 * Routes HTTP responses to their handlers and republishes handler results as events. The static
 * constructor scans the executing assembly for HttpManagerBase subclasses whose names end in
 * "Manager". It maps each one to the response type that MsgIdHelper.HttpRes lists under the name
 * without that suffix. It also checks the reverse direction, so a missing match on either side
 * fails type initialization. OnHttpMsgIn syncs MjTimer to the response's time tick, then runs the
 * mapped handler as a nested coroutine. Handlers call the On… methods to raise the events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Google.Protobuf;
using Google.Protobuf.Collections;
using Mahjong.CS_Share.Entities;
using Mahjong.Entities;
using Mahjong.StaticData;
using Proto.ProtoInterface;
using Proto.ProtoTransfers;

namespace Mahjong.Managers.HttpManagers
{
    public class HttpActions : Proxy
    {
        public static HttpActions Instance { get; } = new HttpActions();

        private static readonly Dictionary<Type, HttpManagerBase> MsgManagerDict = new Dictionary<Type, HttpManagerBase>();

        static HttpActions()
        {
            foreach (var type in Assembly.GetExecutingAssembly().GetTypes())
            {
                if (type.IsSubclassOf(typeof(HttpManagerBase)) && type.Name.EndsWith("Manager"))
                {
                    var name = type.Name.TrimEndEx("Manager");
                    if (!MsgIdHelper.Instance.HttpRes.ContainsKey(name))
                        throw new Exception("HttpManagerHasNoRes:" + name);
                    // Activator needs a public parameterless constructor on each handler type.
                    MsgManagerDict[MsgIdHelper.Instance.HttpRes[name]] = (HttpManagerBase)Activator.CreateInstance(type);
                }
            }

            foreach (var keyValue in MsgIdHelper.Instance.HttpRes)
            {
                if (!MsgManagerDict.ContainsKey(keyValue.Value))
                    throw new Exception("HttpManagerNotExist:" + keyValue.Value.Name);
            }
        }

        public IEnumerator OnHttpMsgIn(IMessage req, IMessage res)
        {
            MjTimer.SyncMjTimer(res.GetResInfo().TimeTick);
            // A response type not listed in HttpRes throws KeyNotFoundException here.
            yield return MsgManagerDict[res.GetType()].HandleMsg(req, res);
        }

        public event Action LoginSucceed;
        public event Action RegistSucceed;
        public event Action CheckVersionSucceed;
        public event Action<RepeatedField<Proto_UserGame>> GetRankHistorySucceed;

        public event Action<RepeatedField<Proto_User>, Proto_RoomConfig, RepeatedField<Proto_HuInfo>>
            GetGameInfoSucceed;

        public void OnCheckVersionSucceed()
        {
            CheckVersionSucceed?.Invoke();
        }

        public void OnLoginSucceed()
        {
            LoginSucceed?.Invoke();
        }

        public void OnRegistSucceed()
        {
            RegistSucceed?.Invoke();
        }

        public void OnGetRankHistorySucceed(RepeatedField<Proto_UserGame> userGames)
        {
            GetRankHistorySucceed?.Invoke(userGames);
        }

        public void OnGetGameInfoSucceed(RepeatedField<Proto_User> users, Proto_RoomConfig roomConfig, RepeatedField<Proto_HuInfo> huInfos)
        {
            GetGameInfoSucceed?.Invoke(users,roomConfig,huInfos);
        }
    }
}
