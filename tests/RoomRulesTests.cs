/*
 * These tests check the shared room rules: wall positions and pops, room data construction, room
 * config validation, and tile number encodings. The walls are built by hand so that every slot's
 * position can be read straight off its value. Each test works on its own copies, and
 * RoomConfigEx.DefaultConfig is always cloned before it is changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mahjong.CS_Share;
using Mahjong.CS_Share.Enums;
using Mahjong.CS_Share.Statics;
using Proto.ProtoInterface;
using Xunit;

namespace Mahjong.Tests
{
    public class RoomRulesTests
    {
        /// <summary>
        /// A wall of 4 rows of 34 whose every slot is unknown and holds its own position as the tile.
        /// </summary>
        private static Proto_RoomData Wall(int rdm1, int rdm2)
        {
            // Both counts start at the full 136 slots, so CurCount shows how many pops have
            // happened.
            var rd = new Proto_RoomData { TotalCount = 136, CurCount = 136, Rdm1 = rdm1, Rdm2 = rdm2 };
            for (var row = 0; row < 4; row++)
            {
                var arr = new _Arr_sint32();
                for (var col = 0; col < 34; col++)
                {
                    // Each slot is its position (row * 100 + col) times ten plus the state, so
                    // slot (3, 7) holds 3070 plus UnKnow.
                    arr.Sint32.Add((row * 100 + col) * 10 + (int)UnUsedType.UnKnow);
                }
                rd.UnUsed.Add(arr);
            }
            return rd;
        }

        [Fact]
        public void WallPositions()
        {
            var rd = Wall(3, 5);
            // With Rdm1 3 and Rdm2 5 the deal starts at row 3, column 6.
            Assert.Equal(306, rd.GeneStartPos());
            Assert.Equal(24, rd.GeneRascalPos());
            Assert.Equal(307, rd.GeneNextPos(306));
            // Stepping past the end of a row follows the expected order: from 33 (row 0) to 300
            // (row 3), and from 133 (row 1) back to 0.
            Assert.Equal(300, rd.GeneNextPos(33));
            Assert.Equal(0, rd.GeneNextPos(133));
            // Stepping backward is not a plain minus one. From 306 it goes to 307, from 307 to
            // 304, and from 1 it wraps to 132.
            Assert.Equal(307, rd.GenePrePos(306));
            Assert.Equal(304, rd.GenePrePos(307));
            Assert.Equal(132, rd.GenePrePos(1));
            // The revealed tile is the one before the wild tile, within its suit.
            Assert.Equal(19, 11.GenePreItemNum());
            Assert.Equal(44, 41.GenePreItemNum());
            Assert.Equal(53, 51.GenePreItemNum());
        }

        [Fact]
        public void PopsSkipUsedAndKnownSlots()
        {
            var rd = Wall(3, 5);
            rd.NextPos = 306;
            rd.LastPos = 307;
            // Slot 307 is zeroed, and slot 304 is marked known with tile 19, so pops from either
            // end must pass over them.
            rd.UnUsed[3].Sint32[7] = 0;
            rd.UnUsed[3].Sint32[4] = 19 * 10 + (int)UnUsedType.Know;
            Assert.Equal(306, rd.PopNextOne());
            // The next pop from the front skips the zeroed 307 and yields 308.
            Assert.Equal(308, rd.PopNextOne());
            Assert.Equal(305, rd.PopLastOne());
            Assert.Equal(3, rd.LastPopRealUserIndex);
            Assert.Equal(302, rd.LastPos);
            // Three pops lower CurCount from 136 to 133.
            Assert.Equal(133, rd.CurCount);
        }

        [Fact]
        public void RoomDataKeepsOneWallPerSeat()
        {
            var walls = new[] { new List<int> { 110 }, new List<int> { 120 }, new List<int> { 130 }, new List<int> { 140 } };
            var rd = InterfaceEntityGene.GeneRoomData(1, Proto_RoomType.Friend, Proto_CoinType.Free, RoomConfigEx.DefaultConfig, 100000, 1, walls, 0);
            // The four seat walls land in UnUsed in seat order, one row each.
            Assert.Equal(new[] { 110, 120, 130, 140 }, rd.UnUsed.Select(w => w.Sint32.Single()));
        }

        [Fact]
        public void RoomConfigCheckValid()
        {
            Assert.True(RoomConfigEx.DefaultConfig.Clone().CheckValid());
            // Missing goals are filled from the default.
            var partial = new Proto_RoomConfig { PlayTimes = 4, PenTimes = 10 };
            // Only goal 0 is given. CheckValid must keep that 5 and fill the other 19 goals from
            // the default, so Zhuang gets 2.
            partial.HuGoals.Add(0, 5);
            Assert.True(partial.CheckValid());
            Assert.Equal(20, partial.HuGoals.Count);
            Assert.Equal(5u, partial.HuGoals[0]);
            Assert.Equal(2u, partial.HuGoals[(uint)Proto_HuItems.Zhuang]);

            // A null config is refused instead of throwing.
            Assert.False(((Proto_RoomConfig)null).CheckValid());
            foreach (var spoil in new Action<Proto_RoomConfig>[]
                     {
                         c => c.PlayTimes = 3,
                         c => c.PenTimes = 2,
                         c => c.DoubleGoalHuItems.Add(Proto_HuItems.Que),
                         c => c.DoubleGoalHuItems.Add(Proto_HuItems.Zhuang),
                         c => c.CanHuItems.Add(Proto_HuItems.Hu)
                     })
            {
                // Each spoil gets a fresh clone, so exactly one rule is broken per check and the
                // shared default is never changed.
                var config = RoomConfigEx.DefaultConfig.Clone();
                spoil(config);
                Assert.False(config.CheckValid());
            }
        }

        [Fact]
        public void ShowAndRealNumbers()
        {
            // The wild shows as 8, the real fa (52, or 51 when 52 is wild) as 99, and 51 takes the wild's face.
            Assert.Equal(8, 11.ToShowNum(11));
            Assert.Equal(99, 52.ToShowNum(11));
            Assert.Equal(11, 51.ToShowNum(11));
            Assert.Equal(23, 23.ToShowNum(11));
            // When 52 is the wild, 51 plays the real fa and shows as 99.
            Assert.Equal(99, 51.ToShowNum(52));
            Assert.Equal(8, 52.ToShowNum(52));
            foreach (var rascal in new[] { 11, 44, 51, 52 })
            {
                foreach (var real in new[] { 11, 19, 23, 37, 41, 44, 51, 52, 53 })
                {
                    // For every wild in the list, ToRealNum undoes ToShowNum for each sample tile.
                    Assert.Equal(real, real.ToShowNum(rascal).ToRealNum(rascal));
                }
            }
            // A meld is tile * 100 + kind * 10 + seat.
            Assert.Equal(PenGangType.Pen, 1742.GetPenGangType());
            // 1742 splits into tile 17, kind 4 and seat 2. That kind reads as Pen with three
            // tiles, while kind 2 in 5120 counts four tiles.
            Assert.Equal(17, 1742.GetPenGangNum());
            Assert.Equal(3, 1742.GetPenGangItemCount());
            Assert.Equal(4, 5120.GetPenGangItemCount());
            // The shown wild 8 has type 0, and tile 53 has type 5.
            Assert.Equal(0, 8.GetMjType());
            Assert.Equal(5, 53.GetMjType());
        }
    }
}
