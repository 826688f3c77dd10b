/*
 * Owns the game TCP connection and pumps its incoming messages each frame into TcpActions, whose
 * result runs through HandleAnimSync. It watches both this socket and the phone socket, masking
 * the screen and periodically rebuilding them when either is down. Once the phone proxy has a
 * session id, it registers that session over this connection. ReInit creates the proxy that
 * SendMsg and AuthSucceed forward to, so it has to run before them.
 */
using Google.Protobuf;
using Mahjong.CS_Share;
using Mahjong.Managers.PhoneManagers;
using Mahjong.MonoBases;
using Mahjong.StaticData;
using Mahjong.StaticHelpers;
using Mahjong.UI.StaticUI;
using UnityEngine;

namespace Mahjong.Managers.TcpManagers
{
    public class Tcps : HandleAnimSyncBase
    {
        /// <summary>
        /// Frames between reconnect attempts: the rebuild runs only when Time.frameCount is a
        /// multiple of 90, for example on frames 90, 180 and 270.
        /// </summary>
        private const int RECONNECT_AFTER_FRAME = 90;

        private TcpProxy _tcpProxy;

        public static Tcps Instance { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            Instance = this;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (_tcpProxy)
            {
                _tcpProxy.Abort();
            }
        }

        protected override void Update()
        {
            base.Update();

            // Nothing is read while no proxy exists, a handler coroutine is still running, or a
            // scene switch is under way.
            if (!_tcpProxy || HandlingCoroutine || GameController.Instance.IsSwitchingScene)
            {
                return;
            }

            if (!_tcpProxy.Connected || !PhoneTcps.Instance.PhoneTcpProxy.Connected)
            {
                GlobalMask.Instance.Show("断线了！\n正在努力重连中...");
                if (Time.frameCount % RECONNECT_AFTER_FRAME == 0)
                {
                    PhoneTcps.Instance.ReInit();
                }
                return;
            }

            if (PhoneTcps.Instance.PhoneTcpProxy)
            {
                // Setting SessionRegistering right after sending stops this block from sending the
                // request again on later frames.
                if (PhoneTcps.Instance.PhoneTcpProxy.SessionId.HasValue &&
                    !PhoneTcps.Instance.PhoneTcpProxy.SessionRegistering)
                {
                    SendMsg(InterfaceGene.GenePhoneRegistReq(PhoneTcps.Instance.PhoneTcpProxy.SessionId.Value));
                    PhoneTcps.Instance.PhoneTcpProxy.SessionRegistering = true;
                }
            }

            // At most one message is taken per frame.
            IMessage curMsg = _tcpProxy.GetOneMsg();
            if (curMsg != null)
            {
                HandleAnimSync(TcpActions.Instance.OnTcpMsgIn(curMsg));
            }
        }

        public void TryInit()
        {
            if (_tcpProxy && _tcpProxy.Connected)
            {
                GlobalMask.Instance.Hide();
                return;
            }
            ReInit();
        }

        public void ReInit()
        {
            // Room state is cleared before reconnecting; AuthManager calls TryReturnRoom once the
            // auth reply arrives.
            CurRoom.Instance.Clear();
            if (_tcpProxy)
            {
                _tcpProxy.Abort();
            }

            _tcpProxy = new TcpProxy(Address.Host, 18021);
            var authReq = InterfaceGene.GeneAuthReq(
                CurUser.Instance.RedisUser.UserId,
                CurUser.Instance.RedisUser.Token,
                _tcpProxy.RSAKey);
            _tcpProxy.SendMsg(authReq);
        }

        public void Close()
        {
            if (_tcpProxy)
            {
                _tcpProxy.Abort();
            }

            _tcpProxy = null;
        }

        public void SendMsg(IMessage msg)
        {
            _tcpProxy.SendMsg(msg);
        }

        public void AuthSucceed(byte[] desKey)
        {
            _tcpProxy.AuthSucceed(desKey);
        }
    }
}
