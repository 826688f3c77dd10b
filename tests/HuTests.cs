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
