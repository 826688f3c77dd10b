/*
 * Treats a fixed byte array as a ring buffer. The write position comes from a MemoryStream over
 * the same array, and the read position is kept separately. Bytes enter through Write or
 * WriteFromStream and leave through WriteToStream or ReadToFloats, and each position wraps to 0 at
 * capacity.
 */
using System;
using System.IO;
using Proto.ProtoTransfers.Interfaces;

namespace Mahjong.CS_Share.Entities
{
    public class ReadWriteBuffer
    {
        private MemoryStream Ms { get; }
        private byte[] Buffer { get; }
        private int ReadPos { get; set; }

        /// <summary>
        /// The stream is built over a fixed array, so its capacity equals the array size.
        /// </summary>
        private int Capacity => Ms.Capacity;

        /// <summary>
        /// The write position lives in the stream's Position, so each Ms.Write also advances it.
        /// </summary>
        private int WritePos
        {
            get => (int) Ms.Position;
            set => Ms.Position = value;
        }

        public ReadWriteBuffer(int size)
        {
            Buffer = new byte[size];
            Ms = new MemoryStream(Buffer);
        }

        public void Reset()
        {
            ReadPos = 0;
            WritePos = 0;
        }

        public void Write(byte[] bytes, int len)
        {
            int writeLen = Capacity - WritePos;
            // If the bytes don't fit before the end, the first part fills up to capacity and the
            // rest continues from index 0. With capacity 8, position 6 and len 5, two bytes go to
            // 6..7 and three go to 0..2.
            if (writeLen >= len)
            {
                Ms.Write(bytes, 0, len);
            }
            else
            {
                Ms.Write(bytes, 0, writeLen);
                WritePos = 0;
                Ms.Write(bytes, writeLen, len - writeLen);
            }
        }

        /// <summary>
        /// Equal positions mean nothing is pending.
        /// </summary>
        public bool CanRead => ReadPos != WritePos;

        public void WriteToStream(Stream tcpStream)
        {
            // Takes the write position once, so bytes written after this point are left for the
            // next call.
            int oldWrite = WritePos;
            // A read position ahead of the write position means the data wraps. The tail up to the
            // end of the array is sent first, and the rest from index 0.
            if (ReadPos > oldWrite)
            {
                tcpStream.Write(Buffer, ReadPos, Capacity - ReadPos);
                ReadPos = 0;
            }
            if(ReadPos == oldWrite)
                return;
            tcpStream.Write(Buffer, ReadPos, oldWrite - ReadPos);
            ReadPos = oldWrite;
        }
        
        public void WriteFromStream(Stream tcpStream)
        {
            var len = Capacity - WritePos;
            // Reads at most up to the end of the array, so one call never wraps. The next call
            // continues at 0.
            var readLen = tcpStream.Read(Buffer, WritePos, len);
            // A zero-byte read marks the end of the stream, which is reported by throwing.
            if (readLen == 0)//tcp网关问题读0 解决
            {
                LogEx.Instance.LogNetMsg("user disconnect");
                throw new Exception("user disconnect");
            }
            WritePos += readLen;
            if (WritePos == Capacity)
                WritePos = 0;
        }

        /// <summary>
        /// length为2的整数倍
        /// </summary>
        public float[] ReadToFloats()
        {
            var writeLocal = WritePos;
            // Rounds the write position down to even so that only whole two-byte samples are
            // decoded. A trailing odd byte waits for a later call.
            var lastPos = writeLocal - writeLocal%2;
            if (lastPos == ReadPos)
                return null;
            // Samples are amplified by 3 and clamped to [-1, 1].
            var parts = AudioDataHelper.Convert(Buffer, ReadPos, lastPos, 3f);
            ReadPos = lastPos;
            return parts;
        }
    }
}
