/*
 * Decodes the integer encodings used by the hand code. A pen/gang code keeps the tile number from
 * the hundreds up and the PenGangType in the tens digit. GetMjType keeps dividing by 10 until the
 * value is 10 or less.
 */
using Mahjong.CS_Share.Enums;

namespace Mahjong.CS_Share.Statics
{
	/// <summary>
	/// 麻将常量类扩展
	/// </summary>
	public static class MjConstExtension
	{
		public static PenGangType GetPenGangType(this int unNormal) {
			return (PenGangType)(unNormal % 100 / 10);
		}

		public static int GetPenGangNum(this int unNormal) {
			return unNormal / 100;
		}

		public static int GetPenGangItemCount(this int unNormal) {
			return unNormal.GetPenGangType() == PenGangType.Pen ? 3 : 4;
		}

		public static int GetMjType(this int num) {
			do {
				num /= 10;
			} while (num > 10);

			return num;
		}

		/// <summary>
		/// 获取麻将真实编号
		/// </summary>
		public static int ToRealNum(this int showNum, int rascal) {
			if (showNum == rascal) {
				return MjConst.ZhongNum;
			}

			if (showNum == MjConst.RascalNum) {
				return rascal;
			}

			if (showNum == MjConst.ShowFaNum) {
				return MjConst.GetRealFa(rascal);
			}

			return showNum;
		}

		/// <summary>
		/// 获取麻将麻将展示编号
		/// </summary>
		public static int ToShowNum(this int realNum, int rascal) {
			// With rascal 23, real 23 shows as 8, real 52 as 99 and real 51 as 23, so Zhong and
			// the rascal swap numbers; ToRealNum reverses each mapping.
			if (realNum == rascal) {
				return MjConst.RascalNum;
			}

			if (realNum == MjConst.GetRealFa(rascal)) {
				return MjConst.ShowFaNum;
			}

			if (realNum == MjConst.ZhongNum) {
				return rascal;
			}

			return realNum;
		}

		/// <summary>
		/// 获取麻将类型
		/// </summary>
		public static UnUsedType GetMjUnUsedType(this int unUsedNum) {
			return (UnUsedType)(unUsedNum % 10);
		}
	}
}
