/*
 * Keeps the local player's hand as show numbers: the constructor converts the given list in place,
 * and draws are converted as they arrive. Every tile added or removed raises a static event
 * carrying its real number. Sign-up and gang checks count copies of a show number in the hand and
 * read the sign-up state in CurRoom's SelfRoomData. After a pen, or a gang on another's tile, the
 * sign-up limit is checked again; if pen/gang is no longer allowed, the sign-ups are cleared and
 * TcpActions is notified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Google.Protobuf.Collections;
using Mahjong.CS_Share.Statics;
using Mahjong.Managers.TcpManagers;
using Mahjong.StaticData;
using Mahjong.StaticHelpers;
using Proto.ProtoInterface;
using Proto.ProtoTransfers;

namespace Mahjong.Entities
{
    public class SelfUsing : UsingItem
    {
        /// <summary>
        /// Both events are static, so their subscribers hear every SelfUsing instance. AddGetItem
        /// raises GetOneRealNum. PlayItem and NormalsRemoveOne raise RemoveOneRealNum.
        /// </summary>
        public static event Action<int> GetOneRealNum; 
        public static event Action<int> RemoveOneRealNum; 
        /// <summary>
        /// 最后一个拿到的牌(当前打出去的cc)
        /// </summary>
        public int LastGetShowNum { get; private set; }

        /// <summary>
        /// 自己是否处于发牌中
        /// </summary>
        public bool DealingSelf { get; private set; }

        public override RepeatedField<int> NormalItems
        {
            get
            {
                // While the player must play, the last drawn tile is moved to the end of the list
                // so it shows apart from the sorted hand; one already played is not put back.
                if (PlayWaitting)
                {
                    // Reading this property changes the list. Remove drops only the first matching
                    // copy, so with hand [3,5,5,7] and last drawn 5 the list becomes [3,5,7,5]. If
                    // the drawn tile is no longer held, Remove fails and nothing is appended.
                    if (_normalItems.Last() != LastGetShowNum)
                    {
                        if (_normalItems.Remove(LastGetShowNum)) _normalItems.Add(LastGetShowNum);
                    }
                }
                return _normalItems;
            }
        }

        public override void AddGetItem(int itemRealNum)
        {
            // The list is re-sorted, so the drawn tile sits in order until the NormalItems getter
            // moves it to the end.
            LastGetShowNum = itemRealNum.ToShowNum();
            _normalItems.Add(LastGetShowNum);
            _normalItems.Sort();
            OnGetOne(itemRealNum);
        }

        public override void PlayItem(int realNum)
        {
            var showNum = realNum.ToShowNum();
            _normalItems.Remove(showNum);
            OnRemoveOneRealNum(realNum);
        }


        public override void NormalsRemoveOne(int itemShowNum)
        {
            _normalItems.Remove(itemShowNum);
            OnRemoveOneRealNum(itemShowNum.ToRealNum());
        }

        public override void PenItem()
        {
            base.PenItem();
            CheckPenGangTimes();
        }

        public override void GanItem(Proto_GangType gangType, int itemRealNum,out int existPenIndex)
        {
            base.GanItem(gangType, itemRealNum, out existPenIndex);
            // Only a gang on a discard, counted as a pen, rechecks the sign-up limit.
            if (gangType == Proto_GangType.GangOther)
            {
                CheckPenGangTimes();
            }
        }

        /// <summary>
        /// 能否报叫某张牌
        /// </summary>
        public bool CanSignUp(int itemShowNum)
        {
            if (!StaticData.CurRoom.Instance.SelfRoomData.CanPenGang())
            {
                return false;
            }
            if (MjHelper.IsFaOrRascal(itemShowNum))
            {
                return false;
            }

            //已经选中，无法继续选中
            if (StaticData.CurRoom.Instance.SelfRoomData.SelfSignUp.Contains(itemShowNum.ToRealNum()))
            {
                return false;
            }
            var count = _normalItems.Count(s => s == itemShowNum);
            // Two or three copies allow a sign-up. One copy is too few, and four copies fall to
            // CanAnGang instead.
            return count > 1 && count != 4;
        }

        /// <summary>
        /// 是否可以取消报叫某牌
        /// </summary>
        public bool CanUnSignUp(int itemShowNum)
        {
            return StaticData.CurRoom.Instance.SelfRoomData.SelfSignUp.Contains(itemShowNum.ToRealNum());
        }

        /// <summary>
        /// 获得所有能被报叫的信息
        /// </summary>
        public List<int> GetAllSignUpValidShowItems()
        {
            // The set keeps each eligible show number once, e.g. hand [2,2,2,5] yields [2]; the
            // order of the result is not defined.
            var hast= new HashSet<int>();
            foreach (var item in _normalItems)
            {
                if (CanSignUp(item))
                {
                    hast.Add(item);
                }
            }
            return hast.ToList();
        }


        /// <summary>
        /// 能否杠某张牌
        /// </summary>
        public bool CanGang(int itemShowNum)
        {
            return CanAnGang(itemShowNum) || CanGangSelf(itemShowNum);
        }

        /// <summary>
        /// 是否可以暗杠这张牌
        /// </summary>
        public bool CanAnGang(int itemShowNum)
        {
            if (MjHelper.IsFaOrRascal(itemShowNum))
            {
                return false;
            }
            return _normalItems.Count(s => s == itemShowNum) == 4;
        }

        /// <summary>
        /// 是否可以自己杠这张牌
        /// </summary>
        public bool CanGangSelf(int itemShowNum)
        {
            if (MjHelper.IsFaOrRascal(itemShowNum))
            {
                return false;
            }
            if (!_normalItems.Contains(itemShowNum))
            {
                return false;
            }
            var realItem = itemShowNum.ToRealNum();
            // Integer division by 100 matches any entry from realItem*100 to realItem*100+99.
            return _unNormalItems.Any(s => s / 100 == realItem);
        }

        /// <summary>
        /// 能否杠别人的牌
        /// </summary>
        public bool CanGangOthers()
        {
            // Exactly three copies of the tile last played are needed.
            return _normalItems.Count(s => s == MjHelper.LastPlayedItemShowNum) == 3;
        }

        public SelfUsing(RepeatedField<int> normalItems, int realIndex):base(realIndex,false)
        {
            // The caller's RepeatedField is the same object, so it holds show numbers from here
            // on.
            _normalItems = normalItems;
            for (var i = 0; i < _normalItems.Count; i++)
            {
                _normalItems[i] = _normalItems[i].ToShowNum();
            }
            // An empty list makes Last throw InvalidOperationException.
            LastGetShowNum = _normalItems.Last();
        }

        public void Sort()
        {
            _normalItems.Sort();
        }

        public void StartDealing()
        {
            if (PlayWaitting)
            {
                DealingSelf = true;
            }
        }

        public void EndDealing()
        {
            if (PlayWaitting)
            {
                DealingSelf = false;
            }
        }

        private void CheckPenGangTimes()
        {
            // Clears and notifies only when sign-ups exist, so the notification fires only on a
            // real change.
            if (!StaticData.CurRoom.Instance.SelfRoomData.CanPenGang() && StaticData.CurRoom.Instance.SelfRoomData.SelfSignUp.Any())
            {
                StaticData.CurRoom.Instance.SelfRoomData.SelfSignUp.Clear();
                TcpActions.Instance.OnSignUpChanged();
            }
        }

        private static void OnGetOne(int realNum)
        {
            GetOneRealNum?.Invoke(realNum);
        }

        private static void OnRemoveOneRealNum(int obj)
        {
            RemoveOneRealNum?.Invoke(obj);
        }
    }
}
