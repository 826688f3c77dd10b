// A stand-in for the game server: accounts, their tokens, and the requests of the login screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Google.Protobuf;
using Mahjong.CS_Share;
using Mahjong.CS_Share.Statics;
using Proto.ProtoInterface;
using Proto.ProtoTransfers;
using Proto.ProtoTransfers.Interfaces;

namespace MahjongServer
{
    public class Account
    {
        public Proto_RedisUser RedisUser;
        public string Password;
        public Proto_RoomConfig RoomConfig = RoomConfigEx.DefaultConfig.Clone();
        public Proto_UserInfoEx InfoEx = new Proto_UserInfoEx {Coin = Accounts.StartCoin};

        /// <summary>
        /// The room the user is in, 0 for none.
        /// </summary>
        public ulong JoinedGameId;

        public Session Session;
        public VoiceLink Voice;

        public ulong UserId => RedisUser.UserId;
        public bool Online => Session != null;
        public Proto_User User => RedisUser.ToUser();

        public void Send(IMessage msg)
        {
            Session?.Send(msg);
        }
    }

    public static class Accounts
    {
        /// <summary>
        /// What a new account holds, in hundredths of a coin.
        /// </summary>
        public const int StartCoin = 100000;

        public static readonly Dictionary<ulong, Account> All = new Dictionary<ulong, Account>();

        static ulong _lastUserId = 100000;

        /// <summary>
        /// Raised, with the lock held, when a user's game link comes or goes.
        /// </summary>
        public static event Action<Account> WentOnline, WentOffline;

        /// <summary>
        /// Raised, with the lock held, when what Groups.StateOf says of a user may have changed:
        /// online, offline, into or out of a room.
        /// </summary>
        public static event Action<Account> StateChanged;

        public static void OnStateChanged(Account account)
        {
            StateChanged?.Invoke(account);
        }

        public static Account ByName(string userName)
        {
            return All.Values.FirstOrDefault(a => a.RedisUser.UserName == userName);
        }

        /// <summary>
        /// The sender of a request that needs a login.
        /// </summary>
        public static Account Of(Proto_MsgReqInfo reqInfo)
        {
            if (reqInfo == null || !All.TryGetValue(reqInfo.UserId, out var account) || account.RedisUser.Token != reqInfo.Token)
                throw new ServerError(null, Proto_ErrorIds.AuthFail);
            return account;
        }

        static IMessage Handle(Proto_CheckVersionReq req)
        {
            if (req.Version.Trim() != FileReader.Instance.ReadFromFile("version").Trim())
                throw new ServerError(null, Proto_ErrorIds.VersionNumberError);
            return InterfaceGene.GeneCheckVersionRes();
        }

        static IMessage Handle(Proto_RegistReq req)
        {
            if (string.IsNullOrEmpty(req.UserName) || string.IsNullOrEmpty(req.Password))
                throw new ServerError("用户名或密码为空");
            if (ByName(req.UserName) != null)
                throw new ServerError("用户名已存在");
            var userId = ++_lastUserId;
            All[userId] = new Account
            {
                RedisUser = InterfaceEntityGene.GeneRedisUser(userId, req.UserName, req.Gender, null, null, null),
                Password = req.Password
            };
            return InterfaceGene.GeneRegistRes();
        }

        static IMessage Handle(Proto_LoginReq req)
        {
            var account = ByName(req.UserName);
            if (account == null || account.Password != req.Password)
                throw new ServerError("用户名或密码错误");
            account.RedisUser.Token = Guid.NewGuid().ToString("N");
            return InterfaceGene.GeneLoginRes(account.RedisUser.Clone(), account.RoomConfig, account.InfoEx);
        }

        static void Handle(Session session, Proto_AuthReq req)
        {
            if (!All.TryGetValue(req.UserId, out var account) || account.RedisUser.Token != req.Token)
                throw new ServerError(null, Proto_ErrorIds.AuthFail);
            var old = account.Session;
            if (old != null && old != session)
            {
                old.Account = null;
                old.Close();
            }
            var key = new byte[16];
            RandomNumberGenerator.Create().GetBytes(key);
            var rsa = RSA.Create();
            rsa.FromXmlString(req.RSAKey);
            session.Account = account;
            account.Session = session;
            session.SendThenSwitchKey(InterfaceGene.GeneAuthRes(rsa.Encrypt(key, RSAEncryptionPadding.Pkcs1), account.JoinedGameId), key);
            if (old == null)
            {
                WentOnline?.Invoke(account);
                OnStateChanged(account);
            }
        }

        static void Handle(Session session, Proto_PhoneRegistReq req)
        {
            if (!VoiceLink.All.TryGetValue(req.PhoneSessionId, out var voice))
                throw new ServerError("语音连接不存在");
            voice.Account = session.Account;
            session.Account.Voice = voice;
            session.Send(InterfaceGene.GenePhoneRegistRes());
        }

        /// <summary>
        /// A game link closed, with the lock held.
        /// </summary>
        public static void Closed(Session session)
        {
            var account = session.Account;
            if (account == null || account.Session != session)
                return;
            account.Session = null;
            WentOffline?.Invoke(account);
            OnStateChanged(account);
        }
    }
}
