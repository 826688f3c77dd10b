/*
 * Walks the wall stored in Proto_RoomData. A position is encoded as wall index × 100 + slot, with
 * TotalCount / 4 slots per wall. GeneNextPos steps forward for normal draws and GenePrePos steps
 * backward for PopLastOne. Both pops clear each slot they read, skip slots that fail their digit
 * test, decrement CurCount and raise CurCountChanged.
 */
using System;
using Mahjong.CS_Share.Enums;
using Proto.ProtoInterface;

namespace Mahjong.CS_Share.Statics
{
    public static class RoomDataEx
    {
        public static event Action CurCountChanged;

        /// <summary>
        /// 临时用来通过接下来要走的步数生成出牌位置，发完牌后修改NextStep
        /// </summary>
        public static int GeneStartPos(this Proto_RoomData rd)
        {
            //rdm1+rdm2-1 确定出发者
            //A 0 1 B 2 3 C 4 5 D 6 7
            //A=0=1 B=2=3 C=4=5 D=6=7
            return (rd.Rdm1 + rd.Rdm2 - 1)%4*100 + Math.Min(rd.Rdm1 , rd.Rdm2)*2;
        }

        /// <summary>
        /// Example with Rdm1 3, Rdm2 5 and TotalCount 136: (8 % 4) × 100 + 34 − 10 gives 24, wall 0
        /// slot 24.
        /// </summary>
        public static int GeneRascalPos(this Proto_RoomData rd)
        {
            var preIndex = rd.TotalCount/4;
            return (rd.Rdm1 + rd.Rdm2) %4*100 + preIndex - Math.Max(rd.Rdm1 , rd.Rdm2)*2;
        }

        /// <summary>
        /// Advances one slot; from a wall's last slot it jumps to slot 0 of wall (w + 3) % 4, e.g.
        /// 133 → 0 and 33 → 300 with 34 slots.
        /// </summary>
        public static int GeneNextPos(this Proto_RoomData rd, int pos)
        {
            var preIndex = rd.TotalCount / 4;
            if (pos% 100 < preIndex-1)
            {
                return pos+1;
            }

            return (pos/ 100 +3)%4*100;
        }

        /// <summary>
        /// Walks backward in pairs, visiting each pair's even slot and then its odd one: 7 → 4 → 5
        /// → 2 → 3 → 0 → 1, then slot TotalCount / 4 − 2 of wall (w + 1) % 4.
        /// </summary>
        public static int GenePrePos(this Proto_RoomData rd, int pos)
        {
            //偶数 +1
            if (pos % 2 == 0) {return pos + 1;}

            if (pos % 100 - 3 >= 0) {return pos - 3;}

            return (pos / 100 + 1) % 4 * 100 + (rd.TotalCount / 4) - 2;
        }

        public static int PopNextOne(this Proto_RoomData rd)
        {
            int a,b,value;

            // Slots whose type digit is not UnKnow are skipped; every slot read, skipped or not,
            // is zeroed and NextPos moves past it.
            do
            {
                a = rd.NextPos/100;
                b = rd.NextPos%100;

                rd.NextPos = rd.GeneNextPos(rd.NextPos);

                value = rd.UnUsed[a].Sint32[b];

                rd.UnUsed[a].Sint32[b] = 0;
                //被取了的
            } while (value.GetMjUnUsedType() != UnUsedType.UnKnow);

            rd.LastPopRealUserIndex = a;

            rd.CurCount--;
            CurCountChanged?.Invoke();
            // The tile number sits above the type digit.
            return value/10;
        }

        public static int PopLastOne(this Proto_RoomData rd)
        {
            int a, b, value;

            // Walks backward from LastPos and accepts only a slot whose last digit is 1.
            do
            {
                a = rd.LastPos / 100;
                b = rd.LastPos % 100;

                rd.LastPos = rd.GenePrePos(rd.LastPos);

                value = rd.UnUsed[a].Sint32[b];
                rd.UnUsed[a].Sint32[b] = 0;
                //是岭上牌
            } while (value%10 != 1);

            rd.LastPopRealUserIndex = a;

            rd.CurCount--;
            CurCountChanged?.Invoke();
            return value/10;
        }

        public static bool CanPenGang(this Proto_RoomData rd, int index)
        {
            // Example: with config PenTimes 1, a player may pen or gang only while their own count
            // is 0.
            return rd.PenTimes[index] < rd.RoomConfig.PenTimes;
        }

        public static bool CanPenGang(this Proto_SelfRoomData rd)
        {
            return rd.RoomData.CanPenGang(rd.SelfIndex);
        }

        public static bool IsOnLine(this Proto_RoomData rd, int index)
        {
            // Needs both a positive UserId and a set connection flag.
            return rd.RoomUsers[index].UserId > 0 && rd.UserConnects[index];
        }
    }
}
