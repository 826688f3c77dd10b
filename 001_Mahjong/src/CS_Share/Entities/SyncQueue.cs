/*
 * Provides a queue whose Dequeue blocks until an item exists. Each Enqueue releases one count on a
 * semaphore and each Dequeue waits on it, while the object lock guards the base queue. Dispose
 * enqueues a default value to wake one waiting consumer, then marks the queue so later enqueues
 * are dropped.
 */
using System.Collections.Generic;
using System.Threading;

namespace Mahjong.CS_Share.Entities
{
    public class SyncQueue<T> : Queue<T>
    {
        /// <summary>
        /// Its count equals items enqueued but not yet claimed. It starts at 0, so Dequeue blocks
        /// on an empty queue.
        /// </summary>
        private readonly Semaphore _dequeueSemaphore = new Semaphore(0, int.MaxValue);

        private bool _disposed;

        public new void Enqueue(T item)
        {
            // Checked and released under the lock that Dispose takes, so no Release can follow it.
            lock (this)
            {
                if (_disposed)
                    return;
                base.Enqueue(item);
                _dequeueSemaphore.Release(1);
            }
        }

        public new T Dequeue()
        {
            // Waiting outside the lock lets producers keep enqueuing while a consumer is blocked.
            _dequeueSemaphore.WaitOne();
            T obj;
            lock (this)
            {
                obj= base.Dequeue();
            }
            return obj;
        }

        public void Dispose()
        {
            // The default(T) item wakes one blocked Dequeue, which returns it.
            Enqueue(default(T));
            lock (this)
            {
                _disposed = true;
                _dequeueSemaphore.Dispose();
            }
        }
    }
}
