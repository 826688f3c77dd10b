/*
 * Static helpers for the table scene. They keep a registry of tile transforms grouped by real tile
 * number and raise an event when it changes. They also hold layout constants and position math for
 * discard rows, convert seats between real and local-view indexes using SelfIndex, and read tile
 * numbers from transform names. The last played tile and player are cached, with -1 meaning not
 * yet read from room data. The self-hand helpers work on CurSelfUsing, which must be set first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mahjong.CS_Share.Enums;
using Mahjong.CS_Share.Statics;
using Mahjong.MonoBases;
using Mahjong.StaticData;
using Mahjong.StaticHelpers;
using Proto.ProtoInterface;
using Proto.ProtoTransfers.Interfaces;
using UnityEngine;
using _Arr_sint32 = Proto.ProtoInterface._Arr_sint32;

namespace Mahjong.StaticHelpers
{
    public static class MjHelper
    {
        private static readonly Dictionary<int, List<Transform>> AllKnowItems = new();
        public static event Action AllKnowItemChanged;

        private static void OnAllKnowItemChanged()
        {
            AllKnowItemChanged?.Invoke();
        }

        #region Var

        public const int UsedLineCount = 7;
        public const float X = 7.41f;
        public const float LastXAdd = 4f;
        public const float Y = 5.25f;
        public const float Z = 10.22f;
        public const float FaLength = -9.8f;

        public static readonly Dictionary<PenGangType, float> PenGanLength = new()
        {
            { PenGangType.AnGang, -31.41f },
            { PenGangType.MingGang, -34.21f },
            { PenGangType.Pen, -24.3f },
        };

        public static readonly int[] MjIndexLength = { 0, 9, 9, 9, 4, 3, 4, 4 };

        #endregion

        #region Property

        private static int _lastPlayedItemShowNum = -1;

        public static int LastPlayedItemShowNum
        {
            // While the cache holds -1, the first read takes the last entry in the last player's
            // Used list, converts it to a show number and stores it. Set it to -1 to force a fresh
            // read.
            get => _lastPlayedItemShowNum != -1
                ? _lastPlayedItemShowNum
                : (_lastPlayedItemShowNum = CurRoom.Instance.SelfRoomData.RoomData.Used.MjGetShow(LastPlayedUserShowIndex).Sint32.Last().ToShowNum());
            set => _lastPlayedItemShowNum = value;
        }

        private static int _lastPlayedUserShowIndex = -1;

        public static int LastPlayedUserShowIndex
        {
            // (CurPlayer[0] + 3) % 4 is the seat one before CurPlayer[0] in four-seat order; for
            // example, 0 gives 3. The result is then converted to the local view.
            get => _lastPlayedUserShowIndex != -1
                ? _lastPlayedUserShowIndex
                : (_lastPlayedUserShowIndex = ConvertUserToShow((CurRoom.Instance.SelfRoomData.RoomData.CurPlayer[0] + 3) % 4));
            set => _lastPlayedUserShowIndex = value;
        }

        #endregion

        #region 全知道Items

        public static List<Transform> GetAllKnowItems(this int realNum)
        {
            if (!AllKnowItems.ContainsKey(realNum))
            {
                AllKnowItems[realNum] = new();
            }

            // Returns a copy, so callers can iterate while items are added or removed. An unknown
            // number gets an empty entry created.
            return AllKnowItems[realNum].ToList();
        }

        public static void AddKnowItem(int realNum, Transform trsf)
        {
            if (!AllKnowItems.ContainsKey(realNum))
            {
                AllKnowItems[realNum] = new();
            }

            AllKnowItems[realNum].Add(trsf);
            OnAllKnowItemChanged();
        }

        /// <summary>
        /// The key comes from the transform's current name, so a tile renamed after AddKnowItem is
        /// not found. Only one occurrence is removed, and the event fires only when something was
        /// removed.
        /// </summary>
        public static void TryRemoveKnowItem(Transform trsf)
        {
            var realNum = GetItemRealNum(trsf);
            if (!AllKnowItems.ContainsKey(realNum)) return;

            if (AllKnowItems[realNum].Remove(trsf))
            {
                OnAllKnowItemChanged();
            }
        }

        public static void ClearKnowItems()
        {
            AllKnowItems.Clear();
        }

        #endregion

        public static Vector3 GetUsedPos(int index, bool lastLine = false)
        {
            // Each row holds UsedLineCount tiles. Index 9 gives row 1, column 2, so the position
            // is (14.82, 0, -10.22). lastLine forces row 2 but keeps the column.
            var line = lastLine ? 2 : index / UsedLineCount;
            return new(X * (index % UsedLineCount), 0, -Z * line);
        }

        public static int ConvertUserToShow(this int realIndex)
        {
            // Adding 4 keeps the result non-negative. With SelfIndex 2, real seat 1 becomes (1 + 4
            // - 2) % 4 = 3, and ConvertUserToReal maps 3 back to (3 + 2) % 4 = 1.
            return (realIndex + 4 - CurRoom.Instance.SelfRoomData.SelfIndex) % 4;
        }

        public static int ConvertUserToReal(int showIndex)
        {
            return (showIndex + CurRoom.Instance.SelfRoomData.SelfIndex) % 4;
        }

        public static int GetItemRealNum(this Transform itemTrsf)
        {
            // Any name that does not parse as an integer yields -1.
            return int.TryParse(itemTrsf.name, out var i) ? i : -1;
        }

        public static int GetItemShowNum(Transform itemTrsf)
        {
            return GetItemRealNum(itemTrsf).ToShowNum();
        }

        public static bool IsBlank(Transform itemTrsf)
        {
            return itemTrsf.name.StartsWith("0");
        }

        public static void FixLocalEulerAngles(Transform trsf)
        {
            trsf.localEulerAngles = new(trsf.localEulerAngles.x % 180, trsf.localEulerAngles.y % 180,
                trsf.localEulerAngles.z % 180);
        }

        private static readonly List<Transform> CheckedItems = new();

        public static void SetItemChecked(List<Transform> mjItems)
        {
            foreach (Transform mjItem in mjItems)
            {
                SetItemChecked(mjItem);
            }
        }

        public static void SetItemChecked(Transform mjItem)
        {
            CheckedItems.Add(mjItem);
            mjItem.GetComponent<Renderer>().material = AllMjItems.Instance.GetMjMaterial(GetItemShowNum(mjItem), true);
        }

        public static void RevertItemChecked()
        {
            // Destroyed transforms compare false in Unity, so they are dropped before their
            // renderers are touched.
            CheckedItems.RemoveAll(s => !s);
            foreach (Transform mjItem in CheckedItems)
            {
                mjItem.GetComponent<Renderer>().material = AllMjItems.Instance.GetMjMaterial(GetItemShowNum(mjItem), false);
            }

            CheckedItems.Clear();
        }

        public static Transform GetLastChildTop(this Transform trsf)
        {
            // Needs at least one child. When the last two children are within 1 unit of each other
            // on x, the earlier one is returned; for example, x values 20 and 20.4 return the
            // second-to-last child.
            if (trsf.childCount == 1) return trsf.GetChild(trsf.childCount - 1);
            var last = trsf.GetChild(trsf.childCount - 1);
            var preLast = trsf.GetChild(trsf.childCount - 2);
            return Math.Abs(last.localPosition.x - preLast.localPosition.x) < 1 ? preLast : last;
        }

        public static bool IsFaOrRascal(this int itemShowNum) =>
            itemShowNum == 8 || itemShowNum == 99;

        #region protected

        #region SelfUsing

        public static Transform CurSelfUsing { get; set; }

        public static Transform GetFirstItemInSelfUsing(int itemRealNum)
        {
            for (var i = 0; i < CurSelfUsing.childCount; i++)
            {
                var item = CurSelfUsing.GetChild(i);
                if (GetItemRealNum(item) == itemRealNum) return item;
            }

            LogEx.Instance.LogErr("NorRealItem:" + itemRealNum);

            return null;
        }

        public static Transform GetLastItemInSelfUsing(int itemRealNum)
        {
            // Scans from the back, so the rightmost match is found. Like GetFirstItemInSelfUsing,
            // it logs and returns null when nothing matches.
            for (var i = CurSelfUsing.childCount; i > 0; i--)
            {
                var item = CurSelfUsing.GetChild(i - 1);
                if (GetItemRealNum(item) == itemRealNum) return item;
            }

            LogEx.Instance.LogErr("NorRealItem:" + itemRealNum);

            return null;
        }

        public static int GetInsertIndex(int removeIndex = 99/*插入最后一个的话为-1*/)
        {
            // Finds the sorted slot for the GetLastChild tile. Scanning left from the
            // second-to-last child, the slot is just after the first tile whose show number is not
            // larger, or 0 if there is none. For show numbers [2, 5, 7, 4] that is index 1. If
            // removeIndex is before the slot (for example 0), the result drops by one, because
            // removing that child shifts the later ones left.
            if (removeIndex == CurSelfUsing.childCount - 1) return -1;
            var lastItemShowNum = GetItemShowNum(CurSelfUsing.GetLastChild());
            var retIndex = 0;
            for (var i = CurSelfUsing.childCount - 2; i >= 0; i--)
            {
                var itemShowNum = GetItemShowNum(CurSelfUsing.GetChild(i));
                if (itemShowNum <= lastItemShowNum)
                {
                    retIndex = i + 1;
                    break;
                }
            }

            if (removeIndex < retIndex)
            {
                retIndex--;
            }

            return retIndex;
        }

        #endregion

        #endregion

        public static Proto_Gender GetGender(int userShowIndex)
        {
            return CurRoom.Instance.SelfRoomData.RoomData.RoomUsers.MjGetShow(userShowIndex).Gender;
        }
    }
}
