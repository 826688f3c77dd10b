using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using Google.Protobuf;

namespace Proto.ProtoTransfers
{
    /// <summary>
    /// The wire format (the server must match it); ints are 4-byte little-endian, ids come from MsgIdHelper.
    /// HTTP body: [msgId][protobuf], its length from Content-Length.
    /// TCP frame: [length = 4 + body length][msgId][body], body = encryptor.TransformFinalBlock(protobuf),
    /// or the protobuf itself when the encryptor is null. The id stays outside the encryption; the
    /// heartbeat is id 0 with an empty unencrypted body. A frame goes out in one Write, and a read
    /// takes exactly one frame from the stream, never more (the key changes after the auth reply).
    /// </summary>
    public static class MsgToTransfer
    {
        public static void SendHttpMsgClient(HttpWebRequest request, IMessage msg)
        {
            var data = BitConverter.GetBytes(MsgIdHelper.Instance.Ids[msg.GetType()]).Concat(msg.ToByteArray()).ToArray();
            request.ContentLength = data.Length;
            using (var stream = request.GetRequestStream())
                stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// contentLength -1 (unknown) reads to the end of the stream.
        /// </summary>
        public static IMessage ReadOneHttpMsg(Stream stream, long contentLength)
        {
            byte[] data;
            if (contentLength < 0)
            {
                var memoryStream = new MemoryStream();
                stream.CopyTo(memoryStream);
                data = memoryStream.ToArray();
            }
            else
                data = ReadBytes(stream, (int) contentLength);
            var msgType = MsgIdHelper.Instance.Types[BitConverter.ToInt32(data, 0)];
            return msgType.GetProtoParser().ParseFrom(data, 4, data.Length - 4);
        }

        /// <summary>
        /// A null msg is ignored.
        /// </summary>
        public static void SendOneTcpMsg(Stream stream, IMessage msg, ICryptoTransform encryptor)
        {
            if (msg == null)
                return;
            var body = msg.ToByteArray();
            if (encryptor != null)
                body = encryptor.TransformFinalBlock(body, 0, body.Length);
            var frame = new byte[8 + body.Length];
            BitConverter.GetBytes(4 + body.Length).CopyTo(frame, 0);
            BitConverter.GetBytes(MsgIdHelper.Instance.Ids[msg.GetType()]).CopyTo(frame, 4);
            body.CopyTo(frame, 8);
            stream.Write(frame, 0, frame.Length);
        }

        /// <summary>
        /// Blocks until one whole frame is read; throws when the peer closes.
        /// </summary>
        public static IMessage ReadOneTcpMsg(Stream stream, ICryptoTransform decryptor)
        {
            var length = BitConverter.ToInt32(ReadBytes(stream, 4), 0);
            var msgId = BitConverter.ToInt32(ReadBytes(stream, 4), 0);
            var body = ReadBytes(stream, length - 4);
            if (msgId == 0)
                return MsgTransferHelper.NullMsg;
            if (decryptor != null)
                body = decryptor.TransformFinalBlock(body, 0, body.Length);
            return MsgIdHelper.Instance.Types[msgId].GetProtoParser().ParseFrom(body);
        }

        private static byte[] ReadBytes(Stream stream, int count)
        {
            var data = new byte[count];
            for (var read = 0; read < count;)
            {
                var n = stream.Read(data, read, count - read);
                if (n == 0)
                    throw new EndOfStreamException();
                read += n;
            }
            return data;
        }
    }
}
