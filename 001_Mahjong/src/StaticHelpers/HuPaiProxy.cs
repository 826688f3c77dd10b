/*
 * Checks whether the local player's current hand wins under the room's rules. It runs the shared
 * ComputeHu routine on the hand, the melds, the last drawn tile and the rascal, then keeps the
 * result on the shared Instance for later reads.
 */
using System.Collections.Generic;
using System.Linq;
using Mahjong.CS_Share.Entities;
using Mahjong.CS_Share.HuPaiHelpers;
using Proto.ProtoInterface;

namespace Mahjong.StaticHelpers
{
    public class HuPaiProxy : Proxy
    {
        private Proto_HuType _huType;
        private List<Proto_HuItems> _huItems;
        private List<int> _result;

        public HuPaiProxy()
        {
        }

        public static HuPaiProxy Instance { get; } = new();
        public Proto_HuType HuType => _huType;
        public List<int> Result => _result;

        public bool CheckHu()
        {
            var normalItems = StaticData.CurRoom.Instance.SelfUsing.NormalItems;
            var unNormalItems = StaticData.CurRoom.Instance.SelfUsing.UnNormalItems;
            var lastGetItem = StaticData.CurRoom.Instance.SelfUsing.LastGetShowNum;
            var rascal = StaticData.CurRoom.Instance.SelfRoomData.RoomData.Rascal;
            var canHuItems = StaticData.CurRoom.Instance.SelfRoomData.RoomData.RoomConfig.CanHuItems;
            // ComputeHu must assign its out values before returning, so HuType and Result are
            // overwritten on every call, even when this returns false.
            if (!ComputeHu.Compute(
                    normalItems.ToList(), unNormalItems.ToList(), lastGetItem, rascal,
                    out _huType, out _huItems, out _result)) return false;

            // When the room's Ghh flag is set, Ghh is added to the win items before the
            // allowed-items check, so it alone can make the hand count.
            if (StaticData.CurRoom.Instance.SelfRoomData.RoomData.Ghh)
            {
                _huItems.Add(Proto_HuItems.Ghh);
            }

            // Returns true at the first win item the room allows; an empty list or no match gives
            // false.
            foreach (Proto_HuItems t in _huItems)
            {
                if (canHuItems.Contains(t))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
