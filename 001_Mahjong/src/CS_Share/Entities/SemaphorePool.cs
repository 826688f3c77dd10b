/*
 * Creates semaphores with GetOne and disposes every entry in the public AllSemaphores set on
 * DisposeAll. GetOne does not add to the set, so only semaphores that callers add are disposed.
 */
using System.Collections.Generic;
using System.Threading;

namespace Mahjong.CS_Share.Entities
{
    public static class SemaphorePool
    {
        public static Semaphore GetOne(int initialCount, int maxCount)
        {
            return new Semaphore(initialCount, maxCount);
        }

        public static HashSet<Semaphore> AllSemaphores = new HashSet<Semaphore>();

        public static void DisposeAll()
        {
            foreach (var semaphore in AllSemaphores)
            {
                semaphore.Dispose();
            }
        }
    }
}
