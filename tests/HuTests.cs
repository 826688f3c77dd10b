using System.Collections.Generic;
using System.Linq;
using Mahjong.CS_Share.HuPaiHelpers;
using Mahjong.CS_Share.Statics;
using Proto.ProtoInterface;
using Xunit;
using static Proto.ProtoInterface.Proto_HuItems;

namespace Mahjong.Tests
{
    /// <summary>
    /// The win check, fed as the test scene feeds it: ComputeHu takes show numbers, CheckHu the
    /// real numbers and Compute's arrangement; the last tile is the one drawn.
    /// </summary>
    public class HuTests
    {
        [Theory]
        [InlineData(new[] { 11, 12, 13, 14, 15, 16, 17, 17, 17, 21, 22, 23, 25, 25 }, new int[0], 44,
            Proto_HuType.Normal, new[] { MenQing, YingDu, JiuZhi, Que })]
        [InlineData(new[] { 11, 11, 13, 13, 15, 15, 17, 17, 21, 21, 23, 23, 25, 25 }, new int[0], 44,
            Proto_HuType.QiDui, new[] { MenQing, YingDu, QiDui, Que })]
        [InlineData(new[] { 11, 12, 13, 14, 15, 16, 17, 18, 19, 21, 22, 23, 25, 25 }, new int[0], 44,
            Proto_HuType.YiTiaoLong, new[] { MenQing, YingDu, JiuZhi, YiTiaoLong, Que })]
        [InlineData(new[] { 11, 14, 17, 21, 24, 27, 41, 42, 43, 44, 51, 53, 12, 12 }, new int[0], 12,
            Proto_HuType.ShiSanLan, new[] { ShiSanLan, MenQing, Que })]
        // The wild tile (44) pairs with the drawn 25 as head.
        [InlineData(new[] { 11, 12, 13, 14, 15, 16, 17, 17, 17, 21, 22, 23, 44, 25 }, new int[0], 44,
            Proto_HuType.Normal, new[] { MenQing, PaoFen, JiuZhi, Que })]
        // A pen of 17 beside the loose tiles.
        [InlineData(new[] { 11, 12, 13, 14, 15, 16, 21, 22, 23, 25, 25 }, new[] { 1740 }, 44,
            Proto_HuType.Normal, new[] { YingDu, JiuZhi, Que })]
        // All honours and one suit: the two files name these items differently.
        [InlineData(new[] { 41, 41, 41, 42, 42, 42, 43, 43, 43, 51, 51, 51, 53, 53 }, new int[0], 11,
            Proto_HuType.Normal, new[] { FengYiSe, MenQing, YingDu, JiuZhi, Que, Que, Que, Zhong3 })]
        [InlineData(new[] { 11, 11, 11, 12, 13, 14, 15, 15, 15, 16, 16, 16, 19, 19 }, new int[0], 44,
            Proto_HuType.Normal, new[] { MenQing, YingDu, JiuZhi, QingYiSe, Que, Que })]
        // A concealed kong keeps MenQing; a repeated pair in seven pairs gives HaoQi.
        [InlineData(new[] { 11, 12, 13, 14, 15, 16, 21, 22, 23, 25, 25 }, new[] { 1720 }, 44,
            Proto_HuType.Normal, new[] { MenQing, YingDu, JiuZhi, Que, Gang })]
        [InlineData(new[] { 11, 11, 11, 11, 13, 13, 15, 15, 17, 17, 21, 21, 25, 25 }, new int[0], 44,
            Proto_HuType.QiDui, new[] { MenQing, YingDu, HaoQi, QiDui, JiuZhi, Que })]
        // Three spare wilds beside a Bai triplet: the Bai3 is not lost.
        [InlineData(new[] { 11, 11, 11, 14, 15, 16, 53, 53, 53, 44, 44, 44, 44, 21 }, new int[0], 44,
            Proto_HuType.Normal, new[] { SiGeZuan, MenQing, PaoFen, JiuZhi, Que, Bai3 })]
        // Dragons with zhong shown as the wild (24, 32, 17, 33): a zhong triplet gives Zhong3, but not
        // in QingYiSe, a run ending in a zhong gives none, and a claimed set beside them is no fault.
        [InlineData(new[] { 21, 22, 23, 51, 25, 26, 27, 28, 29, 51, 51, 51, 33, 33 }, new int[0], 24,
            Proto_HuType.YiTiaoLong, new[] { MenQing, YingDu, YiTiaoLong, JiuZhi, Que, Zhong3 })]
        [InlineData(new[] { 33, 34, 35, 36, 37, 38, 39, 39, 39, 51, 51, 51, 32, 31 }, new int[0], 32,
            Proto_HuType.YiTiaoLong, new[] { MenQing, YiTiaoLong, JiuZhi, QingYiSe, Que, Que })]
        [InlineData(new[] { 17, 51, 51, 15, 16, 12, 17, 16, 17, 15, 51, 17, 13, 14 }, new int[0], 17,
            Proto_HuType.YiTiaoLong, new[] { SiGeZuan, MenQing, YiTiaoLong, JiuZhi, QingYiSe, Que, Que })]
        [InlineData(new[] { 51, 51, 34, 33, 33, 51, 32, 36, 33, 35, 37 }, new[] { 3640 }, 33,
            Proto_HuType.YiTiaoLong, new[] { YiTiaoLong, JiuZhi, QingYiSe, Que, Que })]
        public void WinningHandsAgree(int[] real, int[] melds, int rascal, Proto_HuType type, Proto_HuItems[] items)
        {
            var show = real.Select(r => r.ToShowNum(rascal)).ToList();
            Assert.True(ComputeHu.Compute(show, melds.ToList(), show.Last(), rascal,
                out var huType, out var huItems, out var result));
            Assert.Equal(type, huType);
            Assert.Equal(items.OrderBy(i => i), huItems.OrderBy(i => i));

            Assert.True(CheckHu.Check(result, real.ToList(), melds.ToList(), real.Last(), rascal, 0, false, huType,
                out var checkedItems));
            Assert.Equal(items.OrderBy(i => i), checkedItems.OrderBy(i => i));
        }

        [Fact]
        public void LosingHand()
        {
            var show = new List<int> { 11, 12, 13, 14, 15, 16, 17, 17, 17, 21, 22, 23, 25, 26 };
            Assert.False(ComputeHu.Compute(show, new List<int>(), 26, 44, out _, out _, out _));
        }
    }
}
