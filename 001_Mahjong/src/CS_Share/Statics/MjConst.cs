using System.Collections.Generic;

namespace Mahjong.CS_Share.Statics
{
	/// <summary>
	/// 麻将常量类
	/// </summary>
	public static class MjConst
	{
		/// <summary>
		/// 总数
		/// </summary>
		public const int TotalCount = 136;

		/// <summary>
		/// 座位数
		/// </summary>
		public const int USER_COUNTS = 4;

		/// <summary>
		/// 各个花色牌数量
		/// </summary>
		public static int[] MjIndexLength = { 0, 9, 9, 9, 4, 3, 4, 4 };

        public static readonly Dictionary<int, string> HuFang = new Dictionary<int, string> {
            { 0, "东" },
            { 1, "南" },
            { 2, "西" },
            { 3, "北" }
        };

		/// <summary>
		/// 中牌这个真实编号
		/// </summary>
		public const int ZhongNum = 51;

		/// <summary>
		/// 发财真实编号
		/// </summary>
		public const int FaNum = 52;

		/// <summary>
		/// 白板真实编号
		/// </summary>
		public const int BaiNum = 53;

		/// <summary>
		/// 神牌展示编号
		/// </summary>
		public const int RascalNum = 8;

		/// <summary>
		/// 发财展示编号
		/// </summary>
		public const int ShowFaNum = 99;

		/// <summary>
		/// 有发是中，无发是发
		/// </summary>
		public static int GetRealFa(int rascal) {
			// When the rascal is the fa itself, the Zhong takes the fa's place.
			return rascal == FaNum ? ZhongNum : FaNum;
		}

		/// <summary>
		/// 生成前一张真实编号
		/// </summary>
		public static int GenePreItemNum(this int itemNum) {
			// Wraps inside the suit using MjIndexLength: 11 -> 19, 41 -> 44.
			var mjTypeNum = itemNum / 10;
			return (itemNum % 10 + MjIndexLength[mjTypeNum] - 2)
			                    % MjIndexLength[mjTypeNum] + 1 + mjTypeNum * 10;
		}

		/// <summary>
		/// 生成下一张真实编号
		/// </summary>
		public static int GeneNextItemNum(int itemNum) {
			// Wraps forward inside the suit: 19 -> 11, 44 -> 41.
			var mjTypeNum = itemNum / 10;
			return itemNum % 10 % MjIndexLength[mjTypeNum] + 1 + mjTypeNum * 10;
		}
	}
}
