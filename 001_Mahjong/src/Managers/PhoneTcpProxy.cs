/*
 * Streams audio both ways over one TCP connection. The constructor connects and starts a send loop
 * and a receive loop on pool threads. The receive loop first reads an 8-byte session id, then
 * starts a heartbeat loop, then keeps filling a receive buffer that GetAudio drains as floats.
 * SendMsg converts floats to bytes, stores them in a send buffer and releases a semaphore so the
 * send loop writes them out. All loops stop once _connected turns false, and Abort tears the
 * connection down.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Mahjong.CS_Share.Entities;
using Proto.ProtoTransfers.Interfaces;
using Mahjong.StaticHelpers;

// ReSharper disable InconsistentNaming

namespace Mahjong.Managers
{
    public class PhoneTcpProxy
    {
        #region inner params

        private readonly TcpClient _tcpClient;

        private readonly Stream _tcpStream;

        /// <summary>
        /// Static, so one 352800-byte buffer serves every instance; each constructor empties it.
        /// </summary>
        private static readonly ReadWriteBuffer SendBuffer = new ReadWriteBuffer(352800);

        private static readonly ReadWriteBuffer GetBuffer = new ReadWriteBuffer(352800);

        /// <summary>
        /// Counts SendMsg calls not yet handled. Starting at 0 makes the send loop block until the
        /// first SendMsg.
        /// </summary>
        private readonly Semaphore _sendSemaphore = new Semaphore(0, int.MaxValue);

        private Thread _sendThread;

        private Thread _getThread;

        private Thread _heartBeaThread;

        #endregion

        #region life cycle

        /// <summary>
        /// Set first by Abort so that the loops' catch blocks treat exceptions caused by the
        /// shutdown as expected and return without logging.
        /// </summary>
        private bool _isAbord = false;

        private bool _connected = false;

        /// <summary>
        /// False once a loop fails or Abort runs, and also whenever the socket itself reports it is
        /// no longer connected.
        /// </summary>
        public bool Connected => _connected && _tcpClient.Connected;

        public long? SessionId { get; set; } = null;

        public bool SessionRegistSucceed { get; set; } = false;

        public bool SessionRegistering { get; set; } = false;

        public PhoneTcpProxy(string address, int port)
        {
            // The TcpClient constructor connects synchronously, so a failed connect throws here
            // and no loop is started.
            _tcpClient = new TcpClient(address, port);
            _tcpStream = _tcpClient.GetStream();

            _connected = true;

            SendBuffer.Reset();
            GetBuffer.Reset();

            // send
            ThreadPoolEx.StartAction(() =>
            {
                try
                {
                    SendThread();
                }
                catch (Exception e)
                {
                    // error
                    if (_isAbord)
                    {
                        // Only an abort can be reset; a thread ended by the closed link just returns.
                        if (e is ThreadAbortException) Thread.ResetAbort();
                        return;
                    }

                    // Any other failure is logged and clears _connected, which ends the other
                    // loops at their next check.
                    LogEx.Instance.LogErr("PhoneTcpSendTaskErr", e);
                    _connected = false;
                }
            });

            // get
            ThreadPoolEx.StartAction(() =>
            {
                try
                {
                    GetThread();
                }
                catch (Exception e)
                {
                    // error
                    if (_isAbord)
                    {
                        // Only an abort can be reset; a thread ended by the closed link just returns.
                        if (e is ThreadAbortException) Thread.ResetAbort();
                        return;
                    }

                    LogEx.Instance.LogErr("PhoneTcpSendTaskErr", e);
                    _connected = false;
                }
            });
        }

        /// <summary>
        /// One release per call wakes the send loop once, and that pass writes whatever the buffer
        /// holds at that moment.
        /// </summary>
        public void SendMsg(float[] buffer, int start, int end)
        {
            // to bytes
            var sendBuffer = AudioDataHelper.Convert(buffer, start, end);

            // cache
            SendBuffer.Write(sendBuffer, sendBuffer.Length);

            _sendSemaphore.Release();
        }

        public float[] GetAudio()
        {
            // Returns whatever the receive loop has buffered so far, converted to floats.
            var rst = GetBuffer.ReadToFloats();
            return rst;
        }

        /// <summary>
        /// Repeated calls do nothing. Flags are set before the semaphore is disposed; threads are
        /// aborted and the client closed once the disconnect completes, or at once if it fails to
        /// start.
        /// </summary>
        public void Abort()
        {
            if (_isAbord)
            {
                return;
            }

            _isAbord = true;

            _connected = false;

            _sendSemaphore.Dispose();

            LogEx.Instance.LogInfo("PhoneTcpAbord");

            try
            {
                // reuseSocket is false, so the socket is not kept for a later connect.
                _tcpClient.Client.BeginDisconnect(false, ar =>
                {
                    _sendThread?.Abort();
                    _getThread?.Abort();
                    _heartBeaThread?.Abort();
                    _tcpClient.Close();
                }, null);
            }
            catch (Exception e)
            {
                // error
                _sendThread?.Abort();
                _getThread?.Abort();
                _heartBeaThread?.Abort();
                _tcpClient.Close();

                LogEx.Instance.LogWarn("PhoneTcpAbordErr", e);
            }
        }

        #endregion

        #region heart beat

        private void StartHeartbeat()
        {
            ThreadPoolEx.StartAction(() =>
            {
                try
                {
                    Heartbeat();
                }
                catch (Exception e)
                {
                    // error
                    if (_isAbord)
                    {
                        // Only an abort can be reset; a thread ended by the closed link just returns.
                        if (e is ThreadAbortException) Thread.ResetAbort();
                        return;
                    }

                    LogEx.Instance.LogErr("HeartbeatTaskErr", e);
                    _connected = false;
                }
            });
        }

        private void Heartbeat()
        {
            // Records its pool thread so that Abort can abort it.
            _heartBeaThread = Thread.CurrentThread;

            // Every 5 s it writes one zero byte, but only while PhoneHelper.Instance exists and
            // asks for beats. Otherwise the loop keeps ticking without writing.
            while (_connected)
            {
                Thread.Sleep(5000);
                if (PhoneHelper.Instance != null && PhoneHelper.Instance.ShouldPhoneBeat)
                {
                    _tcpStream.WriteByte(0);
                }
            }
        }

        #endregion

        #region tcp

        private void SendThread()
        {
            _sendThread = Thread.CurrentThread;

            while (_connected)
            {
                // Blocks until SendMsg releases the semaphore. The CanRead check covers a wake-up
                // that finds nothing left to send.
                _sendSemaphore.WaitOne();

                if (SendBuffer.CanRead)
                {
                    SendBuffer.WriteToStream(_tcpStream);
                }
            }
        }

        private void GetThread()
        {
            _getThread = Thread.CurrentThread;

            // read session id long
            var sessionBuffer = new byte[8];
            int sessionDone = 0;
            // Read may return fewer bytes than asked, so it loops until all 8 arrive; 0 means the
            // server closed the link.
            while (sessionDone < sessionBuffer.Length)
            {
                var read = _tcpStream.Read(sessionBuffer, sessionDone, sessionBuffer.Length - sessionDone);
                if (read == 0) throw new EndOfStreamException("server closed before the session id");
                sessionDone += read;
            }

            // BitConverter reads the 8 bytes in the machine's own byte order.
            SessionId = BitConverter.ToInt64(sessionBuffer, 0);

            // The heartbeat starts only after the session id has arrived.
            StartHeartbeat();

            // read and write
            while (_connected)
            {
                // Each pass appends what the stream delivers to the shared receive buffer.
                GetBuffer.WriteFromStream(_tcpStream);
            }
        }

        // ReSharper disable once ArrangeTypeModifiers
        public static implicit operator bool(PhoneTcpProxy proxy)
        {
            // Lets a proxy be used directly as a condition. It is true for any non-null instance,
            // whether or not it is still connected.
            return proxy != null;
        }

        #endregion
    }
}
