/*
 * Pools pairs of a 16 MB send ring buffer and a 2 MB read array so they can be reused instead of
 * allocated each time. GetBuffer pops one of each or allocates when a stack is empty, and
 * ReleaseBuffer pushes both back. A semaphore with a single slot serializes access to the stacks
 * and the counter.
 */
using System.Collections.Generic;
using System.Threading;
using Proto.ProtoTransfers.Interfaces;

namespace Mahjong.CS_Share.Entities
{
    public static class PhoneBufferPool
    {
        private static readonly Stack<ReadWriteBuffer> SendStack = new Stack<ReadWriteBuffer>();
        private static readonly Stack<byte[]> ReadStack = new Stack<byte[]>();
        /// <summary>
        /// Initial and maximum count of 1 let only one thread at a time touch the stacks.
        /// </summary>
        private static readonly Semaphore Semaphore = new Semaphore(1, 1);

        /// <summary>
        /// Number of pairs handed out and not yet released, logged on each get.
        /// </summary>
        private static int _curSize;

        private const int READ_BUFF_SIZE = 1024 * 1024 * 2;
        private const int SEND_BUFFER_SIZE = 1024 * 1024 * 16;

        public static void GetBuffer(out ReadWriteBuffer sendBuffer, out byte[] readBuffer)
        {
            Semaphore.WaitOne();
            _curSize++;
            LogEx.Instance.LogInfo("BufferSize:" + _curSize);
            // A popped buffer keeps its previous read and write positions, because nothing here
            // resets it.
            sendBuffer = SendStack.Count == 0 ? new ReadWriteBuffer(SEND_BUFFER_SIZE) : SendStack.Pop();
            readBuffer = ReadStack.Count == 0 ? new byte[READ_BUFF_SIZE] : ReadStack.Pop();
            Semaphore.Release();
        }

        public static void ReleaseBuffer(ReadWriteBuffer sendBuffer, byte[] readBuffer)
        {
            Semaphore.WaitOne();
            _curSize--;
            SendStack.Push(sendBuffer);
            ReadStack.Push(readBuffer);
            Semaphore.Release();
        }
    }
}
