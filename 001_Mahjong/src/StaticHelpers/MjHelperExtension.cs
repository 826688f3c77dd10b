/*
 * Extension helpers that index per-seat protobuf lists by local-view index and read tile numbers
 * and meld types using the current room or transform names.
 */
using System;
using Google.Protobuf.Collections;
using Mahjong.CS_Share.Enums;
using Mahjong.CS_Share.Statics;
using Mahjong.StaticData;
using Proto.ProtoInterface;
using UnityEngine;

namespace Mahjong.StaticHelpers
{
    public static class MjHelperExtension
    {
        public static T MjGetShow<T>(this RepeatedField<T> arr, int showIndex)
        {
            showIndex = MjHelper.ConvertUserToReal(showIndex);
            return arr[showIndex];
        }

        public static bool IsFaTrsf(this Transform trsf)
        {
            return trsf.name.StartsWith("5");
        }

        public static int ToRealNum(this int showNum) => showNum.ToRealNum(CurRoom.Instance.SelfRoomData.RoomData.Rascal);
        public static int ToShowNum(this int realNum) => realNum.ToShowNum(CurRoom.Instance.SelfRoomData.RoomData.Rascal);

        public static PenGangType GetPenGangType(this Transform trsf)
        {
            // Takes the name up to '(', so "AnGang(Clone)" gives AnGang. A failed parse yields the
            // enum's default value.
            Enum.TryParse(trsf.name.Split('(')[0], out PenGangType result);
            return result;
        }
    }
}
