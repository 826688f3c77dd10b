/*
 * Keeps a clock aligned with the server. SyncMjTimer stores the offset between a server tick count
 * and local DateTime.Now ticks, and CurTime and CurTimeStamp apply that offset to the local time.
 */
using System;

namespace Mahjong.StaticData
{
    public static class MjTimer
    {
        private static long _diffTick;
        public static void SyncMjTimer(long serverTick)
        {
            var localTick = DateTime.Now.Ticks;

            _diffTick = serverTick - localTick;
        }
        public static int CurTimeStamp{ get{ return (int)(CurTime - new DateTime(1970, 1, 1))
                                                .TotalSeconds; } }
        public static DateTime CurTime
        {
            get { return DateTime.Now.AddTicks(_diffTick); }
        }
    }
}
