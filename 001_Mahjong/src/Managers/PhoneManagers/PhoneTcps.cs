/*
 * Owns the phone-side TCP connection and drives reconnection of both sockets: TryInit and ReInit
 * rebuild the phone proxy first and then hand off to Tcps, so the game connection is reset right
 * after it.
 */
using Mahjong.Managers.TcpManagers;
using Mahjong.MonoBases;
using Mahjong.StaticHelpers;

namespace Mahjong.Managers.PhoneManagers
{
    public class PhoneTcps : MonoBehaviourBase
    {
        public PhoneTcpProxy PhoneTcpProxy;
        public static PhoneTcps Instance { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            Instance = this;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (PhoneTcpProxy)
            {
                PhoneTcpProxy.Abort();
            }
        }

        /// <summary>
        /// A live phone connection is left alone and Tcps is only asked to check its own socket;
        /// otherwise both connections are rebuilt through ReInit.
        /// </summary>
        public void TryInit()
        {
            if (PhoneTcpProxy && PhoneTcpProxy.Connected)
            {
                Tcps.Instance.TryInit();
                return;
            }
            ReInit();
        }

        public void ReInit()
        {
            if (PhoneTcpProxy)
            {
                PhoneTcpProxy.Abort();
            }

            PhoneTcpProxy = new PhoneTcpProxy(Address.Host, 18022);
            Tcps.Instance.ReInit();
        }

        public void Close()
        {
            if (PhoneTcpProxy)
            {
                PhoneTcpProxy.Abort();
            }

            PhoneTcpProxy = null;
        }
    }
}
