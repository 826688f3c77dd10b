/*
 * Round-trips protobuf messages through length-framed TCP on a loopback socket pair, with and
 * without DES keys, and through HTTP bodies served by HttpListener. It also checks that every
 * message class in the proto assembly is wired to its descriptor and that the MsgIdHelper registry
 * maps each manager name to its response type. Each TCP test gets a fresh, connected stream pair
 * from Connect.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using Google.Protobuf;
using Proto.ProtoInterface;
using Proto.ProtoTransfers;
using Xunit;

namespace Tests
{
    public class WireTests
    {
        public WireTests()
        {
            // xUnit makes a new class instance for each test, so this call runs before every test.
            TestFileReader.Init();
        }

        private static (NetworkStream client, NetworkStream server) Connect()
        {
            // Port 0 lets the OS pick a free port, which is read back from LocalEndpoint below.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var client = new TcpClient();
            client.Connect(IPAddress.Loopback, ((IPEndPoint) listener.LocalEndpoint).Port);
            // The connection is already queued in the backlog, so Accept returns at once; stopping
            // the listener afterwards leaves the accepted socket open.
            var server = listener.AcceptTcpClient();
            listener.Stop();
            // A reader that took more than its frame would wait for ever: fail instead.
            client.ReceiveTimeout = 10000;
            return (client.GetStream(), server.GetStream());
        }

        [Fact]
        public void EveryMessageLinksItsDescriptor()
        {
            // The first commit's classes (GangRes, PassRes, GroupInfo...) and the generated ones alike.
            foreach (var type in typeof(Proto_MsgResInfo).Assembly.GetTypes().Where(t => typeof(IMessage).IsAssignableFrom(t)))
            {
                // A message class without a public parameterless constructor would throw here and
                // fail the test.
                var msg = (IMessage) Activator.CreateInstance(type);
                Assert.Equal(type.Name, msg.Descriptor.Name);
                // Reading each field through its accessor fails if a field's reflection wiring
                // does not match the class.
                foreach (var field in msg.Descriptor.Fields.InDeclarationOrder())
                    field.Accessor.GetValue(msg);
            }
        }

        [Fact]
        public void TcpFramesReadBackWithTheirKeysAndHeartbeatIsNullMsg()
        {
            var (client, server) = Connect();
            var authKey = DES.Create();
            var sessionKey = DES.Create();
            var gangRes = new Proto_GangRes {UserIndex = 2, GangType = Proto_GangType.AnGang, GanItemNum = -31, NextTimer = 5}.InitMsgInfo();
            var roomRes = new Proto_JoinRoomRes {SelfRoomData = new Proto_SelfRoomData {RoomData = new Proto_RoomData {GameId = 9, HuPause = true}, SelfIndex = 3}}.InitMsgInfo();
            roomRes.SelfRoomData.RoomData.RoomConfig = new Proto_RoomConfig {PlayTimes = 4, HuGoals = {{19, 2}}};
            // All frames are in the socket at once: a reader that took more than one frame would
            // lose the one written with the session key.
            MsgToTransfer.SendOneTcpMsg(server, gangRes, authKey.CreateEncryptor());
            MsgToTransfer.SendOneTcpMsg(server, MsgTransferHelper.NullMsg, null);
            MsgToTransfer.SendOneTcpMsg(server, null, sessionKey.CreateEncryptor());
            MsgToTransfer.SendOneTcpMsg(server, roomRes, sessionKey.CreateEncryptor());

            Assert.Equal(gangRes, MsgToTransfer.ReadOneTcpMsg(client, authKey.CreateDecryptor()));
            // Same rather than Equal: the heartbeat must come back as the shared NullMsg instance,
            // even when the reader is given the session decryptor.
            Assert.Same(MsgTransferHelper.NullMsg, MsgToTransfer.ReadOneTcpMsg(client, sessionKey.CreateDecryptor()));
            // Three reads follow four sends, so the null sends must not leave a frame that this
            // read would return instead of roomRes.
            Assert.Equal(roomRes, MsgToTransfer.ReadOneTcpMsg(client, sessionKey.CreateDecryptor()));
        }

        [Fact]
        public async Task TcpReadWaitsForTheWholeFrameAndThrowsWhenThePeerClosesMidFrame()
        {
            var (client, server) = Connect();
            var frame = new MemoryStream();
            var passRes = new Proto_PassRes {GetItem = 7, CurPlayer = {1, 2}}.InitMsgInfo();
            // Writing to a MemoryStream captures the exact frame bytes, so they can be sent to the
            // socket in pieces.
            MsgToTransfer.SendOneTcpMsg(frame, passRes, null);
            var bytes = frame.ToArray();

            // Only a partial frame is sent first; the read starts on another thread and must still
            // be blocked when the rest arrives 100 ms later.
            server.Write(bytes, 0, 6);
            var read = Task.Run(() => MsgToTransfer.ReadOneTcpMsg(client, null));
            Thread.Sleep(100);
            server.Write(bytes, 6, bytes.Length - 6);
            Assert.Equal(passRes, await read);

            // The same partial prefix followed by a close makes the reader hit end of stream
            // mid-frame, which must surface as an IOException or a subclass.
            server.Write(bytes, 0, 6);
            server.Close();
            Assert.ThrowsAny<IOException>(() => MsgToTransfer.ReadOneTcpMsg(client, null));
        }

        [Fact]
        public async Task HttpBodiesRoundTrip()
        {
            // A TcpListener on port 0 finds a free port, then releases it so HttpListener can bind
            // it.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var port = ((IPEndPoint) free.LocalEndpoint).Port;
            free.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            var loginReq = new Proto_LoginReq {UserName = "玩家", Password = "pw"}.InitMsgInfo();
            var loginRes = new Proto_LoginRes {RedisUser = new Proto_RedisUser {UserId = 8, UserName = "玩家", JoinGroupIds = {3}}}.InitMsgInfo();
            // The client runs on its own task because GetContext below blocks this thread until
            // the request arrives.
            var client = Task.Run(() =>
            {
                var request = (HttpWebRequest) WebRequest.Create($"http://127.0.0.1:{port}/");
                request.Method = "POST";
                MsgToTransfer.SendHttpMsgClient(request, loginReq);
                using (var response = request.GetResponse())
                    return MsgToTransfer.ReadOneHttpMsg(response.GetResponseStream(), response.ContentLength);
            });

            var context = listener.GetContext();
            Assert.Equal(loginReq, MsgToTransfer.ReadOneHttpMsg(context.Request.InputStream, context.Request.ContentLength64));
            // A chunked reply has no Content-Length: the client reads it to the end.
            context.Response.SendChunked = true;
            // The body is built by hand: the type's id in BitConverter's machine byte order, then
            // the protobuf bytes, which is the layout ReadOneHttpMsg must parse.
            var body = BitConverter.GetBytes(MsgIdHelper.Instance.Ids[typeof(Proto_LoginRes)]).Concat(loginRes.ToByteArray()).ToArray();
            context.Response.OutputStream.Write(body, 0, body.Length);
            // Closing the response ends the chunked stream, which lets the client's read finish.
            context.Response.Close();
            Assert.Equal(loginRes, await client);
            listener.Stop();
        }

        [Fact]
        public void EveryManagerNameMapsToItsResponse()
        {
            var ids = MsgIdHelper.Instance;
            // Fixed counts: adding or removing a response type changes them.
            Assert.Equal(8, ids.HttpRes.Count);
            Assert.Equal(40, ids.TcpRes.Count);
            foreach (var kv in ids.HttpRes.Concat(ids.TcpRes))
                Assert.Equal("Proto_" + kv.Key + "Res", kv.Value.Name);
            Assert.Equal(typeof(Proto_GetGroupInfoRes), ids.TcpRes["GetGroupInfo"]);
            Assert.Equal(typeof(Proto_LoginRes), ids.HttpRes["Login"]);
            // No two messages share an id (the heartbeat's 0 is not in the file).
            Assert.Equal(ids.Ids.Count - 1, ids.Types.Count);
        }
    }
}
