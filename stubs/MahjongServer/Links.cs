// A stand-in for the game server: the HTTP requests, the TCP game link, the voice link and the
// test-info uploads, each on its port, dispatched to the handlers of the other files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using Google.Protobuf;
using Mahjong.CS_Share;
using Mahjong.CS_Share.Statics;
using Newtonsoft.Json;
using Proto.ProtoInterface;
using Proto.ProtoTransfers;
using Proto.ProtoTransfers.Interfaces;

namespace MahjongServer
{
    /// <summary>
    /// Thrown by a handler to refuse a request: HTTP answers the response type with the error,
    /// TCP answers TcpErrRes.
    /// </summary>
    public class ServerError : Exception
    {
        public Proto_ErrorIds ErrorId { get; }

        public ServerError(string message, Proto_ErrorIds errorId = Proto_ErrorIds.RemoteErr) : base(message)
        {
            ErrorId = errorId;
        }
    }

    public static class Links
    {
        /// <summary>
        /// The handlers: static methods named Handle, found by the request type of their last
        /// parameter. HTTP ones take the request and return the response; TCP ones take the session first.
        /// </summary>
        static readonly Dictionary<Type, MethodInfo> Handlers = typeof(Links).Assembly.GetTypes()
            .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(m => m.Name == "Handle")
            .ToDictionary(m => m.GetParameters().Last().ParameterType);

        public static void Start()
        {
            var http = new HttpListener();
            http.Prefixes.Add($"http://{Program.Host}:18020/");
            http.Start();
            Run(() => { while (true) Serve(http.GetContext()); });

            var testInfo = new HttpListener();
            testInfo.Prefixes.Add($"http://{Program.Host}:18031/");
            testInfo.Start();
            Run(() => { while (true) ServeTestInfo(testInfo.GetContext()); });

            Accept(18021, client => new Session(client).Run());
            Accept(18022, client => new VoiceLink(client).Run());
        }

        public static void Run(Action action)
        {
            new Thread(() => action()) {IsBackground = true}.Start();
        }

        static void Accept(int port, Action<TcpClient> serve)
        {
            var listener = new TcpListener(IPAddress.Parse(Program.Host), port);
            listener.Start();
            Run(() =>
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    Run(() => serve(client));
                }
            });
        }

        static void Serve(HttpListenerContext context)
        {
            IMessage res;
            var req = MsgToTransfer.ReadOneHttpMsg(context.Request.InputStream, context.Request.ContentLength64);
            LogEx.Instance.LogNetMsg(req.GetType().Name);
            var resType = req.GetType().Assembly.GetType(req.GetType().FullName.Replace("Req", "Res"));
            try
            {
                lock (Program.Lock) res = (IMessage) Handlers[req.GetType()].Invoke(null, new object[] {req});
            }
            catch (TargetInvocationException e) when (e.InnerException is ServerError error)
            {
                res = error.ErrorId == Proto_ErrorIds.RemoteErr
                    ? InterfaceGene.GeneErrRes(resType, error.Message)
                    : InterfaceGene.GeneErrRes(resType, error.ErrorId);
            }
            var data = BitConverter.GetBytes(MsgIdHelper.Instance.Ids[res.GetType()]).Concat(res.ToByteArray()).ToArray();
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
            context.Response.Close();
        }

        /// <summary>
        /// A TCP request, with the lock held.
        /// </summary>
        public static void Dispatch(Session session, IMessage req)
        {
            LogEx.Instance.LogNetMsg(req.GetType().Name, session.Account?.UserId);
            if (!(req is Proto_AuthReq) && session.Account == null)
                return;
            try
            {
                Handlers[req.GetType()].Invoke(null, new object[] {session, req});
            }
            catch (TargetInvocationException e) when (e.InnerException is ServerError error)
            {
                session.Send(error.ErrorId == Proto_ErrorIds.RemoteErr
                    ? InterfaceGene.GeneTcpErrRes(error.Message)
                    : InterfaceGene.GeneTcpErrRes(error.ErrorId));
            }
        }

        /// <summary>
        /// Each upload is one case: it goes as a JSON line into the right or the wrong file, by the
        /// tester's verdict. Any body is answered 1,2,3,4.
        /// </summary>
        static void ServeTestInfo(HttpListenerContext context)
        {
            var body = new MemoryStream();
            context.Request.InputStream.CopyTo(body);
            if (body.Length > 1)
            {
                var testInfo = Proto_TestInfo.Parser.ParseFrom(body.ToArray());
                var file = testInfo.Right ? "TestInfoRight" : "TestInfoWrong";
                lock (Program.Lock) new ServerFiles().SaveToFile(file, JsonFormatter.Default.Format(testInfo) + Environment.NewLine, true);
            }
            context.Response.ContentLength64 = 4;
            context.Response.OutputStream.Write(new byte[] {1, 2, 3, 4}, 0, 4);
            context.Response.Close();
        }
    }

    /// <summary>
    /// One client's game link. Frames before the auth reply use the shared key of
    /// CS_SharedFiles/secret; the auth reply hands the client a key of its own.
    /// </summary>
    public class Session
    {
        readonly TcpClient _client;
        readonly Stream _stream;
        readonly object _writeLock = new object();
        DES _des;

        public Account Account { get; set; }

        public Session(TcpClient client)
        {
            _client = client;
            _stream = client.GetStream();
            _des = NewDes(InitDes.Instance.Des.Key.Concat(InitDes.Instance.Des.IV).ToArray());
        }

        static DES NewDes(byte[] key)
        {
            var des = DES.Create();
            des.Key = key.Take(8).ToArray();
            des.IV = key.Skip(8).Take(8).ToArray();
            return des;
        }

        /// <summary>
        /// Frames after this one use the new key.
        /// </summary>
        public void SendThenSwitchKey(IMessage msg, byte[] key)
        {
            lock (_writeLock)
            {
                Send(msg);
                _des = NewDes(key);
            }
        }

        public void Send(IMessage msg)
        {
            try
            {
                lock (_writeLock) MsgToTransfer.SendOneTcpMsg(_stream, msg, _des.CreateEncryptor());
            }
            catch (Exception)
            {
                _client.Close();
            }
        }

        public void Run()
        {
            try
            {
                while (true)
                {
                    var req = MsgToTransfer.ReadOneTcpMsg(_stream, _des.CreateDecryptor());
                    if (req == MsgTransferHelper.NullMsg)
                        continue;
                    lock (Program.Lock) Links.Dispatch(this, req);
                }
            }
            catch (Exception e) when (!(e is ServerError))
            {
                _client.Close();
                lock (Program.Lock) Accounts.Closed(this);
            }
        }

        public void Close()
        {
            _client.Close();
        }
    }

    /// <summary>
    /// One client's voice link: it gets its 8-byte session id, PhoneRegistReq binds it to the user,
    /// and what it sends while its user holds the phone goes to the ones Hearers names.
    /// </summary>
    public class VoiceLink
    {
        public static readonly Dictionary<long, VoiceLink> All = new Dictionary<long, VoiceLink>();

        /// <summary>
        /// Who hears the given speaker now; nobody until the rooms say otherwise.
        /// </summary>
        public static Func<Account, IEnumerable<Account>> Hearers = speaker => Enumerable.Empty<Account>();

        readonly TcpClient _client;
        readonly Stream _stream;

        public Account Account { get; set; }

        public VoiceLink(TcpClient client)
        {
            _client = client;
            _stream = client.GetStream();
        }

        public void Run()
        {
            var id = (long) Program.Random.Next() << 31 | (uint) Program.Random.Next();
            lock (Program.Lock) All[id] = this;
            var buffer = new byte[8192];
            try
            {
                _stream.Write(BitConverter.GetBytes(id), 0, 8);
                int count;
                while ((count = _stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    List<Account> hearers;
                    lock (Program.Lock)
                        hearers = Account == null ? new List<Account>() : Hearers(Account).Where(a => a.Voice != null).ToList();
                    foreach (var hearer in hearers)
                        hearer.Voice.Write(buffer, count);
                }
            }
            catch (IOException)
            {
            }
            _client.Close();
            lock (Program.Lock)
            {
                All.Remove(id);
                if (Account != null && Account.Voice == this)
                    Account.Voice = null;
            }
        }

        void Write(byte[] buffer, int count)
        {
            try
            {
                lock (_stream) _stream.Write(buffer, 0, count);
            }
            catch (Exception)
            {
                _client.Close();
            }
        }
    }
}
