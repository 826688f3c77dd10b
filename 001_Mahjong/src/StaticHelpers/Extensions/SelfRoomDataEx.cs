/*
 * Updates the client's copy of room data to match server messages. StartGame marks the room
 * started and copies the dealt hand and random values from the start response. It then derives the
 * start, previous and rascal positions, writes one slot of UnUsed, calls PopNextOne 53 times,
 * makes the dealer the current player and rebuilds CurRoom's hand objects. AddHuRes records a
 * result when one is given and advances the dealer and counters. In every case it resets the
 * per-round lists and refills each UnUsed row with 1s.
 */
using Mahjong.CS_Share;
using Mahjong.CS_Share.Statics;
using Mahjong.StaticData;
using Proto.ProtoInterface;

namespace Mahjong.StaticHelpers.Extensions
{
    public static class SelfRoomDataEx
    {
        public static void StartGame(this Proto_SelfRoomData srd, Proto_StartGameRes bStartGame)
        {
            srd.RoomData.IsStart = true;
            srd.RoomData.HuPause = false;
            srd.RoomData.NextTimerTick = bStartGame.NextTimer;
            srd.RoomData.Rdm1 = bStartGame.Rdm1;
            srd.RoomData.Rdm2 = bStartGame.Rdm2;
            srd.RoomData.Rascal = bStartGame.Rascal;
            
            srd.SelfNUsing.Clear();
            srd.SelfNUsing.AddRange(bStartGame.SelfUsing);

            srd.RoomData.NextPos = srd.RoomData.GeneStartPos();
            srd.RoomData.LastPos = srd.RoomData.GenePrePos(srd.RoomData.NextPos);
            srd.RoomData.RascalPos = srd.RoomData.GeneRascalPos();
            // RascalPos is split into a row (value / 100) and a column (value % 100). For example,
            // 213 writes column 13 of row 2. The value written is GenePreItemNum() * 10 + 2.
            srd.RoomData.UnUsed[srd.RoomData.RascalPos / 100].Sint32[srd.RoomData.RascalPos % 100] = srd.RoomData.Rascal.GenePreItemNum() * 10 + 2;
            
            srd.RoomData.CurCount--;
            for (var i = 0; i < 53; i++)
            {
                srd.RoomData.PopNextOne();
            }
            srd.RoomData.CurPlayer.Clear();
            srd.RoomData.CurPlayer.Add(srd.RoomData.CurDealer);
            // This is passed false so the dealt hand is not sorted. InitUsing builds hands here
            // only because IsStart and HuPause were set just above.
            CurRoom.Instance.InitUsing(false);
        }
        
        public static void AddHuRes(this Proto_SelfRoomData srd, Proto_HuRes huRes = null)
        {
            if (huRes != null)
            {
                // The recorded count is CurHuTimes + 1, read before the counters change below.
                var huInfo = huRes.GeneHuInfo(srd.RoomData.CurDealer, srd.RoomData.CurHuTimes + 1, srd.RoomData.Rascal, srd.RoomData.CurPlayTimes, huRes.UseTime);
                srd.RoomData.HuInfoPerTime.Add(huInfo);
                // When the dealer wins, the seat stays and CurHuTimes grows. Otherwise the dealer
                // moves to the next index modulo USER_COUNTS and CurHuTimes resets. With 4 seats,
                // dealer 3 moves to 0.
                if (huRes.HuUserIndex == srd.RoomData.CurDealer)
                {
                    srd.RoomData.CurHuTimes++;
                }
                else
                {
                    srd.RoomData.CurDealer = (srd.RoomData.CurDealer + 1) % MjConst.USER_COUNTS;
                    srd.RoomData.CurHuTimes = 0;
                }

                // CurPlayTimes grows only when the dealer has just moved to seat 0 with the count
                // reset. If the seat-0 dealer wins, CurHuTimes is at least 1, so CurPlayTimes does
                // not change.
                if (srd.RoomData.CurDealer == 0 && srd.RoomData.CurHuTimes == 0)
                {
                    srd.RoomData.CurPlayTimes++;
                }
            }

            // This reset runs even when huRes is null, so calling AddHuRes() with no result only
            // clears round state.
            srd.SelfSignUp.Clear();
            srd.SelfNUsing.Clear();
            srd.RoomData.CurCount = srd.RoomData.TotalCount;
            srd.RoomData.CurPlayer.Clear();
            for (var i = 0; i < MjConst.USER_COUNTS; i++)
            {
                srd.RoomData.FaCount[i] = 0;
                srd.RoomData.PenTimes[i] = 0;
                srd.RoomData.Used[i].Sint32.Clear();
                
                srd.RoomData.UnUsed[i].Sint32.Clear();
                srd.RoomData.UnNUsing[i].Sint32.Clear();
                srd.RoomData.UnUsed[i].Sint32.Clear();

                // Each UnUsed row gets TotalCount / USER_COUNTS entries. Integer division drops
                // the remainder, so TotalCount 10 with 4 seats gives 2 per row.
                for (var j = 0; j < srd.RoomData.TotalCount / MjConst.USER_COUNTS; j++)
                {
                    srd.RoomData.UnUsed[i].Sint32.Add(1);
                }
            }
        }
    }
}
