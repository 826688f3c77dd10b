/*
 * Validates, fills and normalizes room configurations. DefaultConfig is built once in the static
 * constructor. CheckValid rejects a config with a disallowed PlayTimes or PenTimes or a forbidden
 * item, then copies any HuGoals keys it lacks from DefaultConfig. SortItems rebuilds HuGoals in
 * ascending key order and de-duplicates both item lists.
 */
using Proto.ProtoInterface;
using System.Collections.Generic;
using System.Linq;

namespace Mahjong.CS_Share.Statics
{
	public static class RoomConfigEx
	{
		/// <summary>
		/// The dictionary indexer throws KeyNotFoundException for any PenTimes outside 0, 1 and 10,
		/// so pass GetPenTimesStr only values that CheckValid accepts.
		/// </summary>
		static readonly Dictionary<uint, string> PenTimesStrDict = new Dictionary<uint, string>{
			{ 0,"不带碰" },{ 1,"碰一次" },{ 10,"随便碰" } };

		static readonly uint[] AvaliablePlayTimes = { 1, 2, 4 };
		static readonly uint[] AvaliablePenTimes = { 0, 1, 10 };

		/// <summary>
		/// Items a config may not list in CanHuItems; CanNotInDouble adds Que for
		/// DoubleGoalHuItems.
		/// </summary>
		public static readonly List<Proto_HuItems> CanNotInCanHu = new List<Proto_HuItems>{
			Proto_HuItems.Hu,Proto_HuItems.Zhuang };

		public static readonly List<Proto_HuItems> CanNotInDouble = new List<Proto_HuItems>{
			Proto_HuItems.Que,Proto_HuItems.Hu,Proto_HuItems.Zhuang };

		public static string GetPenTimesStr(this Proto_RoomConfig rc)
		{
			return PenTimesStrDict[rc.PenTimes];
		}

		public static string GetPenTimesStr(this uint penTimes)
		{
			return PenTimesStrDict[penTimes];
		}

		public static Proto_RoomConfig DefaultConfig { get; } = new Proto_RoomConfig{
			PlayTimes=2,
			PenTimes = 1
		};

		/// <summary>
		/// Keys 0–19 are added once each, out of order, and SortItems at the end puts them in
		/// ascending order. These values are the fallback that CheckValid copies into incomplete
		/// configs.
		/// </summary>
		static RoomConfigEx()
		{
			DefaultConfig.HuGoals.Add(0, 20);
			DefaultConfig.HuGoals.Add(1, 0);
			DefaultConfig.HuGoals.Add(2, 0);
			DefaultConfig.HuGoals.Add(3, 20);
			DefaultConfig.HuGoals.Add(9, 10);
			DefaultConfig.HuGoals.Add(10, 8);
			DefaultConfig.HuGoals.Add(11, 6);
			DefaultConfig.HuGoals.Add(12, 4);
			DefaultConfig.HuGoals.Add(4, 3);
			DefaultConfig.HuGoals.Add(5, 3);
			DefaultConfig.HuGoals.Add(7, 3);
			DefaultConfig.HuGoals.Add(6, 3);
			DefaultConfig.HuGoals.Add(8,1);
			DefaultConfig.HuGoals.Add(13, 1);
			DefaultConfig.HuGoals.Add(14, 1);
			DefaultConfig.HuGoals.Add(18, 1);
			DefaultConfig.HuGoals.Add(19, 1);
			DefaultConfig.HuGoals.Add(15, 1);
			DefaultConfig.HuGoals.Add(16, 1);
			DefaultConfig.HuGoals.Add(17, 2);

			DefaultConfig.DoubleGoalHuItems.Add(Proto_HuItems.FengYiSe);
			DefaultConfig.DoubleGoalHuItems.Add(Proto_HuItems.SiGeZuan);
			DefaultConfig.DoubleGoalHuItems.Add(Proto_HuItems.HaoQi);
			DefaultConfig.DoubleGoalHuItems.Add(Proto_HuItems.ShiSanLan);
			
			DefaultConfig.CanHuItems.Add(Proto_HuItems.MenQing);
			DefaultConfig.CanHuItems.Add(Proto_HuItems.YingDu);
			DefaultConfig.CanHuItems.Add(Proto_HuItems.PaoFen);
			DefaultConfig.CanHuItems.Add(Proto_HuItems.Ghh);
			DefaultConfig.CanHuItems.Add(Proto_HuItems.HaoQi);

			DefaultConfig.CanHuItems.Add(Proto_HuItems.QiDui);
			DefaultConfig.CanHuItems.Add(Proto_HuItems.HunYiSe);
			DefaultConfig.CanHuItems.Add(Proto_HuItems.YiTiaoLong);
			DefaultConfig.CanHuItems.Add(Proto_HuItems.QingYiSe);
			DefaultConfig.CanHuItems.Add(Proto_HuItems.FengYiSe);

			DefaultConfig.CanHuItems.Add(Proto_HuItems.ShiSanLan);

			SortItems(DefaultConfig);
		}

        /// <summary>
        /// Checks the valid.
        /// </summary>
        public static bool CheckValid(this Proto_RoomConfig rc)
		{
			// Checks run in order and return early, so a rejected config is left unmodified.
			if (rc == null) {
				return false;
			}

			if (!AvaliablePlayTimes.Contains(rc.PlayTimes)) {
				return false;
			}

			if (!AvaliablePenTimes.Contains(rc.PenTimes)) {
				return false;
			}
            
			if (rc.DoubleGoalHuItems.Any(s => CanNotInDouble.Contains(s))) {
				return false;
			}

			if (rc.CanHuItems.Any(s => CanNotInCanHu.Contains(s))) {
				return false;
			}

            // A passing config is changed in place: missing HuGoals keys take the DefaultConfig
            // values, existing keys keep theirs, and the map is not re-sorted here.
            foreach (var pair in DefaultConfig.HuGoals)
            {
                if (!rc.HuGoals.ContainsKey(pair.Key))
                {
                    rc.HuGoals[pair.Key] = pair.Value;
                }
            }

            return true;
		}

		public static void SortItems(this Proto_RoomConfig rc)
		{
			// SortedDictionary orders the keys; HuGoals is then cleared and refilled in that
			// order.
			var sorted = new System.Collections.Generic.SortedDictionary<uint, uint>();

			foreach (var pair in rc.HuGoals)
			{
				sorted.Add(pair.Key, pair.Value);
			}

			rc.HuGoals.Clear();

			foreach (var pair in sorted)
			{
				rc.HuGoals.Add(pair.Key, pair.Value);
			}

			// The item lists are only de-duplicated, not sorted; their new order is the HashSet's
			// enumeration order.
			var hashSet = new System.Collections.Generic.HashSet<Proto_HuItems>();

			foreach (var item in rc.DoubleGoalHuItems)
			{
				hashSet.Add(item);
			}

			rc.DoubleGoalHuItems.Clear();

			foreach (var item in hashSet)
			{
				rc.DoubleGoalHuItems.Add(item);
			}

			// The same set is cleared and reused for CanHuItems.
			hashSet.Clear();

			foreach (var item in rc.CanHuItems){
				hashSet.Add(item);
			}

			rc.CanHuItems.Clear();

			foreach (var pair in hashSet){
				rc.CanHuItems.Add(pair);
			}

		}

	}
}
