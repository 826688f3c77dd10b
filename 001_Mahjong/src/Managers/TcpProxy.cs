/*
 * Keeps a TCP link to the game server with two pool threads: one sends messages from an outgoing
 * queue with DES encryption, and one reads and decrypts incoming messages into a queue that
 * GetOneMsg polls. Until AuthSucceed runs, only auth requests go out. Other messages wait in a
 * delay queue. The reader is gated by a semaphore. AuthSucceed uses the local RSA private key to
 * decrypt the server's session key, installs the new DES key and IV, starts a heartbeat, frees the
 * reader and flushes the delayed messages. A separate static class posts test info over HTTP and
 * counts the reply bytes 1, 2, 3, 4 as success.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;
using Google.Protobuf;
using Mahjong.CS_Share;
using Mahjong.CS_Share.Entities;
using Mahjong.CS_Share.Statics;
using Mahjong.MonoBases;
using Mahjong.StaticData;
using Mahjong.StaticHelpers;
using Proto.ProtoInterface;
using Proto.ProtoTransfers;
using Proto.ProtoTransfers.Interfaces;
using WaitForFinished = Mahjong.MonoBases.WaitForFinished;

namespace Mahjong.Managers
{
    public class TcpProxy
    {
        /// <summary>
        /// SendThread drains this queue. Messages reach it only once authenticated, or when they
        /// are auth requests.
        /// </summary>
        readonly SyncQueue<IMessage> _sendQueue = new SyncQueue<IMessage>();
        /// <summary>
        /// Plain queue, filled by SendMsg before authentication and emptied into _sendQueue by
        /// AuthSucceed.
        /// </summary>
        readonly Queue<IMessage> _sendDelay = new Queue<IMessage>();
        readonly SyncQueue<IMessage> _getQueue = new SyncQueue<IMessage>();
        /// <summary>
        /// Starts at count 1, so the reader's first WaitOne passes and the first message can be
        /// read. After that, each WaitOne blocks while unauthenticated until AuthSucceed calls
        /// Release.
        /// </summary>
        readonly Semaphore _authSemaphore = new Semaphore(1, 1);

        readonly TcpClient _tcpClient;
        readonly Stream _tcpStream;
        Thread _heartBeaThread;
        Thread _sendThread;
        Thread _getThread;
        bool _isAbord;
        bool _connected;
        bool _authed;
        readonly RSA _rsa;
        DES _des;

        /// <summary>
        /// True only while this proxy has not cleared its own flag and the socket still reports a
        /// connection.
        /// </summary>
        public bool Connected => _connected && _tcpClient.Connected;
        public string RSAKey { get; }
        /// <summary>
        /// A fresh transform is made per message, under a lock on _des, because AuthSucceed swaps
        /// _des from another thread.
        /// </summary>
        ICryptoTransform DesEncryptor
        {
            get
            {
                ICryptoTransform ere;
                lock (_des) ere = _des.CreateEncryptor();
                return ere;
            }
        }
        ICryptoTransform DesDecryptor
        {
            get
            {
                ICryptoTransform de;
                lock (_des) de = _des.CreateDecryptor();
                return de;
            }
        }

        /// <summary>
        /// Connects synchronously, then starts with the shared DES instance from InitDes. It
        /// creates an RSA key pair whose public half is exposed as XML through RSAKey.
        /// </summary>
        public TcpProxy(string address, int port)
        {
            _tcpClient = new TcpClient(address, port);
            _tcpStream = _tcpClient.GetStream();
            _connected = true;
            _des = InitDes.Instance.Des;
            _rsa = RSA.Create();
            RSAKey = _rsa.ToXmlString(false);

            // After Abort, exceptions from the worker are expected and dropped. Any other failure
            // is logged and clears _connected, so every loop stops.
            ThreadPoolEx.StartAction(() =>
            {
                try
                {
                    SendThread();
                }
                catch (Exception e)
                {
                    if (_isAbord)
                    {
                        // Only an abort can be reset; a thread ended by the closed link just returns.
                        if (e is ThreadAbortException) Thread.ResetAbort();
                        return;
                    }

                    LogEx.Instance.LogErr("TcpSendTaskErr", e);
                    _connected = false;
                }
            });
            ThreadPoolEx.StartAction(() =>
            {
                try
                {
                    GetThread();
                }
                catch (Exception e)
                {
                    if (_isAbord)
                    {
                        // Only an abort can be reset; a thread ended by the closed link just returns.
                        if (e is ThreadAbortException) Thread.ResetAbort();
                        return;
                    }

                    LogEx.Instance.LogErr("TcpGetTaskErr", e);
                    _connected = false;
                }
            });
        }

        /// <summary>
        /// The decrypted key is split: the first 8 bytes become the DES key and the rest become the
        /// IV. For example, 16 decrypted bytes give an 8-byte key and an 8-byte IV.
        /// </summary>
        public void AuthSucceed(byte[] secretKey)
        {
            _authed = true;
            var key = _rsa.Decrypt(secretKey, RSAEncryptionPadding.Pkcs1);

            lock (_des)
            {
                _des = new DESCryptoServiceProvider
                {
                    Key = key.Take(8).ToArray(),
                    IV = key.Skip(8).ToArray()
                };
            }

            // The heartbeat starts only after authentication, so nothing is sent on the idle link
            // before then.
            ThreadPoolEx.StartAction(() =>
            {
                try
                {
                    Heartbeat();
                }
                catch (Exception e)
                {
                    if (_isAbord)
                    {
                        // Only an abort can be reset; a thread ended by the closed link just returns.
                        if (e is ThreadAbortException) Thread.ResetAbort();
                        return;
                    }

                    LogEx.Instance.LogErr("HeartbeatErr", e);
                    _connected = false;
                }
            });
             
            // Releasing lets GetThread read again. The delayed messages are queued after the DES
            // swap, so they are encrypted with the new key when SendThread picks them up.
            _authSemaphore.Release();
            while (_sendDelay.Count > 0) _sendQueue.Enqueue(_sendDelay.Dequeue());
            LogEx.Instance.LogWarn("AuthSucceed");
        }

        /// <summary>
        /// Auth requests skip the delay so the handshake can happen. Everything else is held until
        /// authentication.
        /// </summary>
        public void SendMsg(IMessage req)
        {
            if (_authed || req is Proto_AuthReq) _sendQueue.Enqueue(req);
            else _sendDelay.Enqueue(req);
        }
         
        /// <summary>
        /// Never blocks: returns null when nothing has arrived, so the caller can poll each frame.
        /// </summary>
        public IMessage GetOneMsg()
        {
            if (_getQueue.Count == 0) return null;
            var res = _getQueue.Dequeue();
            return res;
        }

        /// <summary>
        /// The flag makes repeated calls do nothing. The queues and semaphore are disposed first,
        /// and the worker threads' catch blocks then treat the resulting exceptions as an expected
        /// shutdown.
        /// </summary>
        public void Abort()
        {
            if (_isAbord) return;
            _connected = false;
            _isAbord = true;
            _sendQueue.Dispose();
            _getQueue.Dispose();
            _authSemaphore.Dispose();
            LogEx.Instance.LogInfo("TcpAbord");
            try
            {
                // Threads are aborted and the client closed once the async disconnect completes.
                // If BeginDisconnect throws, the catch does the same cleanup directly.
                _tcpClient.Client.BeginDisconnect(false,
                    ar =>
                    {
                        _sendThread?.Abort();
                        _getThread?.Abort();
                        _heartBeaThread?.Abort();
                        _tcpClient.Close();
                    },
                    null);
            }
            catch (Exception e)
            {
                _sendThread?.Abort();
                _getThread?.Abort();
                _heartBeaThread?.Abort();
                _tcpClient.Close();
                LogEx.Instance.LogWarn("TcpAbordErr", e);
            }
        }

        /// <summary>
        /// Sends NullMsg every 5 seconds with no encryptor. The reader on this side drops NullMsg,
        /// so heartbeats never reach _getQueue.
        /// </summary>
        void Heartbeat()
        {
            _heartBeaThread = Thread.CurrentThread;
            while (_connected)
            {
                Thread.Sleep(TimeSpan.FromSeconds(5));
                MsgToTransfer.SendOneTcpMsg(_tcpStream, MsgTransferHelper.NullMsg, null);
            }
        }
        
        void SendThread()
        {
            _sendThread = Thread.CurrentThread;
            while (_connected)
            {
                var req = _sendQueue.Dequeue();
                MsgToTransfer.SendOneTcpMsg(_tcpStream, req, DesEncryptor);
            }
        }

        void GetThread()
        {
            _getThread = Thread.CurrentThread;
            while (_connected)
            {
                // Blocks on the semaphore while unauthenticated, so each read waits until
                // AuthSucceed releases it.
                if (!_authed) _authSemaphore.WaitOne();
                var res = MsgToTransfer.ReadOneTcpMsg(_tcpStream, DesDecryptor);
                if (res != MsgTransferHelper.NullMsg) _getQueue.Enqueue(res);
            }
        }

        /// <summary>
        /// Lets callers write if (proxy) as a null check.
        /// </summary>
        public static implicit operator bool(TcpProxy proxy)
        {
            return proxy != null;
        }
    }

    public static class TestInfoProxy
    {
        /// <summary>
        /// Returns at once. Handing stays set until the pool thread finishes, and Msg then holds
        /// true for success or false for any failure, including an exception.
        /// </summary>
        public static WaitForFinished UploadTestInfo(Proto_TestInfo testInfo)
        {
            var result = new WaitForFinished();

            ThreadPoolEx.StartAction(() =>
            {
                // A server that cannot be reached counts as a failed upload.
                try { result.Msg = SendTestInfo(testInfo); }
                catch (Exception) { result.Msg = false; }
                result.Handing = false;
            });

            return result;
        }

        /// <summary>
        /// Posts a single byte and waits up to 80000 ms. Runs synchronously, and exceptions reach
        /// the caller.
        /// </summary>
        public static bool UpdateServerTestInfo()
        {
            var webRequest = (HttpWebRequest) WebRequest.Create(Address.TestInfoAddress);
            webRequest.Method = "POST";
            webRequest.KeepAlive = false;
            webRequest.ProtocolVersion = HttpVersion.Version10;
            webRequest.ServicePoint.Expect100Continue = false;
            webRequest.Timeout = 80000;
            var data = new byte[] {01};
            webRequest.ContentLength = data.Length;
            var newStream = webRequest.GetRequestStream();
            newStream.Write(data, 0, data.Length);
            newStream.Close();
            var stream = webRequest.GetResponse().GetResponseStream();
            if (stream == null) return false;
            // The reply must start with bytes 1, 2, 3, 4. ReadByte returns -1 at end of stream, so
            // a shorter reply fails.
            for (byte i = 0; i < 4; i++)
                if (stream.ReadByte() != i + 1)
                {
                    stream.Close();
                    return false;
                }

            stream.Close();
            return true;
        }

        /// <summary>
        /// Posts the serialized protobuf with an 8000 ms timeout and checks the same 1, 2, 3, 4
        /// reply prefix.
        /// </summary>
        static bool SendTestInfo(Proto_TestInfo testInfo)
        {
            var webRequest = (HttpWebRequest) WebRequest.Create(Address.TestInfoAddress);
            webRequest.Method = "POST";
            webRequest.KeepAlive = false;
            webRequest.ProtocolVersion = HttpVersion.Version10;
            webRequest.ServicePoint.Expect100Continue = false;
            webRequest.Timeout = 8000;
            var data = testInfo.ToByteArray();
            webRequest.ContentLength = data.Length;
            var newStream = webRequest.GetRequestStream();
            newStream.Write(data, 0, data.Length);
            newStream.Close();
            var stream = webRequest.GetResponse().GetResponseStream();
            if (stream == null) return false;
            for (byte i = 0; i < 4; i++)
                if (stream.ReadByte() != i + 1)
                {
                    stream.Close();
                    return false;
                }

            stream.Close();
            return true;
        }
    }
}
