/*
 * Decides whether a finished hand wins as a given Proto_HuType and gathers the Proto_HuItems it
 * earns. Check makes a fresh instance per call. HandleCheck stores the arrangement (_result, in
 * show numbers), the pen/gang codes and the rascal, then checks that the arrangement matches the
 * real tiles. It then runs, in this order, the missing-suit test, the shape test chosen by huType,
 * the nine-or-more-of-one-type tally and the pen/gang bonuses. The shape checks read _result by
 * position: slots 0–1 are the pair and later groups sit in fixed slots, with show number 8
 * standing for a wild tile. Per-type tile counts build up in two arrays as the checks run and are
 * combined at the end, so the call order inside HandleCheck matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mahjong.CS_Share.Enums;
using Mahjong.CS_Share.Statics;
using Proto.ProtoInterface;

namespace Mahjong.CS_Share.HuPaiHelpers
{
    public class CheckHu
    {
        /// <summary>
        /// Resolves to 5 (51 → 5 via GetMjType), the type index shared by 51–53.
        /// </summary>
        private static readonly int ZhongType = MjConstExtension.GetMjType(MjConst.ZhongNum);
        private const int RASCAL = 8;
        private const int ZHONG_NUM = 51;
        private const int BAI_NUM = 53;
        /// <summary>
        /// Type indexes run 0–5: 0 for the wild show number 8, 1–3 for the nine-tile groups, 4 for
        /// 41–44 and 5 for 51–53.
        /// </summary>
        private const int TYPE_LENGTH = 6;

        private int _rascal;
        private int _rascalType;
        /// <summary>
        /// This is the caller's list itself, not a copy; CheckShiSanLan rewrites and sorts it in
        /// place.
        /// </summary>
        private List<int> _result;
        private List<int> _unNormals;
        /// <summary>
        /// Show number of the last tile drawn, compared with the pair tile in CheckTou for PaoFen.
        /// </summary>
        private int _lastGetShowNum;
        private List<Proto_HuItems> _huItems;
        /// <summary>
        /// True when normals hold exactly one real Fa; only the ShiSanLan path can still win then.
        /// </summary>
        private bool _faNotFa;

        /// <summary>
        /// 花色几张牌 unNormalTypeCount[MjConst.ZhongNum]
        /// </summary>
        private int[] _unNormalTypeCount;

        /// <summary>
        /// 花色几张牌 normalTypeCount[MjConst.ZhongNum]
        /// </summary>
        private int[] _normalTypeCount;

        /// <summary>
        /// 是否已因不正规的中癞子而 unNormalTypeCount[_rascalType] += unNormalTypeCount[ZhongType]
        /// </summary>
        private bool _addUnNormalZhongRascalNum;

        /// <summary>
        /// Set by CheckJiuZhi when the rascal's type reaches 9–11 with Zhong pen/gang tiles
        /// included; it blocks the Zhong3 bonus for those melds.
        /// </summary>
        private bool _noUnNormaZhong;

        /// <summary>
        /// normals序列
        /// unNormals不正规暗杠和碰
        /// </summary>
        public static bool Check(List<int> result, List<int> normals, List<int> unNormals,
            int lastGetRealNum, int rascal, int faCount, bool ghh, Proto_HuType huType,
            out List<Proto_HuItems> huItems)
        {
            // A new instance per call keeps every field local to this one check.
            var checkHu = new CheckHu();
            var ret = checkHu.HandleCheck(result, normals, unNormals, lastGetRealNum, rascal, faCount, ghh, huType);
            // huItems is handed back even on failure and may then hold items added before the
            // failing step.
            huItems = checkHu._huItems;
            return ret;
        }

        private bool HandleCheck(List<int> result, List<int> normals, List<int> unNormals,
            int lastGetRealNum, int rascal, int faCount, bool ghh, Proto_HuType huType)
        {
            _result = result;
            _unNormals = unNormals.ToList();
            _lastGetShowNum = lastGetRealNum.ToShowNum(rascal);
            _rascal = rascal;
            _rascalType = rascal.GetMjType();
            _huItems = new List<Proto_HuItems>();
            //nomrals中最多只可以有1张发
            var faNum = normals.Count(s => s == MjConst.GetRealFa(_rascal));

            // The real Fa is 52, or 51 when the rascal itself is 52 (GetRealFa).
            if (faNum > 1)
            {
                return false;
            }

            _faNotFa = faNum == 1;

            //不能用中癞子
            if (_rascal == ZHONG_NUM && _result.Contains(_rascal))
            {
                return false;
            }
          
            //可以提前结束，补，天癞子在normal中
            if (!CheckItemEqual(normals.ToList()))
            {
                // Fails unless _result, mapped back to real numbers, is exactly the multiset in
                // normals.
                return false;
            }

            //可以提前结束，补
            if (!CheckQue())
            {
                return false;
            }
            
            // Counts real numbers, so four copies of the rascal tile itself earn SiGeZuan.
            if (normals.Count(s => s == _rascal) == 4)
            {
                _huItems.Add(Proto_HuItems.SiGeZuan);
            }

            // One item is added per Fa, so the list can repeat entries; Que, HaoQi and Gang below
            // repeat the same way.
            for (var i = 0; i < faCount; i++)
            {
                _huItems.Add(Proto_HuItems.Fa);
            }

            if (ghh)
            {
                _huItems.Add(Proto_HuItems.Ghh);
            }

            // YingDu is added only when no wild show number 8 appears in the arrangement.
            if (!_result.Contains(RASCAL))
            {
                _huItems.Add(Proto_HuItems.YingDu);
            }

            // ShiSanLan returns here, before the single-Fa rejection, the MenQing test and the
            // meld and nine-count steps.
            if (huType == Proto_HuType.ShiSanLan)
            {
                return CheckShiSanLan();
            }

            if (_faNotFa)
            {
                return false;
            }

            // All() is true on an empty list, so a hand with no pen or gang also gets MenQing.
            if (_unNormals.All(s => s.GetPenGangType() == PenGangType.AnGang))
            {
                _huItems.Add(Proto_HuItems.MenQing);
            }

            _normalTypeCount = new int[TYPE_LENGTH];

            if (!CheckTou())
            {
                return false;
            }

            switch (huType)
            {
                case Proto_HuType.QiDui:
                    if (!CheckQiDui())
                    {
                        return false;
                    }
                    break;
                case Proto_HuType.YiTiaoLong:
                    if (!CheckYiTiaoLong())
                    {
                        return false;
                    }
                    break;
                case Proto_HuType.Normal:
                    if (!CheckNormal())
                    {
                        return false;
                    }
                    break;
                default:
                    return false;
            }
            
            // CheckJiuZhi must run before CheckUnNormalFaGang, which reads the _noUnNormaZhong
            // flag it may set.
            CheckJiuZhi();
            CheckUnNormalFaGang();

            return true;
        }

        private bool CheckItemEqual(List<int> normals)
        {
            // Each show number is converted to real and removed once, so duplicates must match
            // duplicates; e.g. with rascal 23 a shown 8 removes a real 23.
            foreach (var num in _result)
            {
                if (!normals.Remove(num.ToRealNum(_rascal)))
                {
                    return false;
                }
            }

            return !normals.Any();
        }

        private bool CheckQue()
        {
            _unNormalTypeCount = new int[TYPE_LENGTH];
            var unNormalZhongCount = 0;

            foreach (var unNormal in _unNormals)
            {
                // Zhong pen/gang tiles are kept apart so that their type can be decided below.
                if (unNormal.GetPenGangNum() == MjConst.ZhongNum)
                {
                    unNormalZhongCount += unNormal.GetPenGangItemCount();
                }
                else
                {
                    // GetMjType on the whole code still gives the tile's type, e.g. 2310 → 231 →
                    // 23 → 2.
                    _unNormalTypeCount[unNormal.GetMjType()] += unNormal.GetPenGangItemCount();
                }
            }

            var huType = new int[TYPE_LENGTH];

            // Counts show numbers, so wild 8s fall into type 0 and never fill a missing suit.
            foreach (var num in _result) {
                //数量修改
                huType[num.GetMjType()]++;
            }

            //品类修改
            for (var m = 1; m < 6; m++) {
                huType[m] += _unNormalTypeCount[m];
            }

            // Zhong pen/gangs count as type 5 only when the rascal's type is absent; otherwise
            // they stay out of huType and cannot turn QingYiSe into HunYiSe.
            if (huType[_rascalType] == 0)
            {
                huType[ZhongType] += unNormalZhongCount;
            }

            var lackType = 0;

            // Only types 1–3 can be lacking.
            for (var i = 1; i < 4; i++)
            {
                //缺牌种类数
                if (huType[i] == 0)
                {
                    lackType++;
                }
            }

            for (var i = 0; i < lackType; i++)
            {
                _huItems.Add(Proto_HuItems.Que);
            }

            // Example: tiles only in type 2 plus some 41s give lackType 2, two Que items, then
            // HunYiSe.
            switch (lackType)
            {
                case 2:
                    //有花色
                    _huItems.Add(huType[4] + huType[5] == 0
                        ? Proto_HuItems.QingYiSe
                        : Proto_HuItems.HunYiSe);
                    break;
                case 3:
                    _huItems.Add(Proto_HuItems.FengYiSe);
                    break;
            }

            // From here on Zhong pen/gang tiles count under type 5 for CheckJiuZhi, and also under
            // the rascal's type when that type is present in the hand.
            _unNormalTypeCount[ZhongType] += unNormalZhongCount;

            if (_rascalType < 4 && huType[_rascalType] > 0)
            {
                _unNormalTypeCount[_rascalType] += unNormalZhongCount;
                _addUnNormalZhongRascalNum = true;
            }

            // A hand holding all three of types 1–3 cannot win.
            return lackType > 0;
        }

        /// <summary>
        /// 十三兰 每一个differential都是大于等于3 结果集长度必须为十四
        /// </summary>
        private bool CheckShiSanLan()
        {
            if (_result.Count != 14) {
                return false;
            }

            // Entries equal to the rascal number become 51 in the caller's list before the sort.
            for (var i = 0; i < _result.Count; i++)
            {
                if (_result[i] == _rascal)
                {
                    _result[i] = MjConst.ZhongNum;
                }
            }

            // Sorting puts wild 8s first and each type's tiles in ascending order, so only
            // neighbours need comparing.
            _result.Sort();

            // Example: adjacent 14 and 16 differ by 2 within type 1 and fail, while 14 and 17
            // pass; honors fail only when equal, so 41 next to 42 is fine.
            for (var i = 0; i < 13; i++)
            {
                //i i+1同类
                if (_result[i] != RASCAL && _result[i].GetMjType() == _result[i+1].GetMjType())
                {
                    //差分不大于2
                    if (_result[i+1] - _result[i] <= 2)
                    {
                        //相等或同为数牌
                        if (_result[i+1] - _result[i] <= 0  || _result[i].GetMjType() <= 3)
                        {
                            return false;
                        }
                    }
                }
            }

            _huItems.Add(Proto_HuItems.MenQing);
            _huItems.Add(Proto_HuItems.ShiSanLan);

            return true;
        }

        private bool CheckTou()
        {
            // The pair must be two equal tiles or a tile followed by a wild 8; a wild in slot 0
            // with a real tile in slot 1 fails.
            if (_result[0] != _result[1] && _result[1] != RASCAL)
            {
                return false;
            }

            // PaoFen needs a wild-completed pair; the first test compares the pair tile with the
            // last drawn tile's show number.
            if (_result[1] == RASCAL)
            {
                if (_result[0] == _lastGetShowNum || _lastGetShowNum == _rascal && _result[0] == ZHONG_NUM)
                {
                    _huItems.Add(Proto_HuItems.PaoFen);
                }
            }

            // Both pair tiles are counted under the first tile's type, or under types 1–4 if it is
            // a wild.
            AddTypeCount(0, 2);
            return true;
        }

        /// <summary>
        /// 七对
        /// </summary>
        private bool CheckQiDui()
        {
            // Pairs are read from slots 0–13.
            if (_result.Count < 14)
            {
                return false;
            }
            
            var exists = new HashSet<int>();

            for (var i = 0; i < 14; i += 2)
            {
                // Pair 0 was already counted by CheckTou.
                if (i > 0)
                {
                    AddTypeCount(i, 2);
                }

                // A pair ending in a wild 8 is accepted whatever its first tile, and is not
                // tracked for HaoQi.
                if (_result[i+1] != RASCAL)
                {
                    if (_result[i] != _result[i + 1])
                    {
                        return false;
                    }

                    // Each repeat of an earlier pair adds one HaoQi, e.g. four 11s as two pairs
                    // add one.
                    if (exists.Contains(_result[i]))
                    {
                        _huItems.Add(Proto_HuItems.HaoQi);
                    }
                    else
                    {
                        exists.Add(_result[i]);
                    }
                }
            }

            _huItems.Add(Proto_HuItems.QiDui);

            return true;
        }

        /// <summary>
        /// 一条龙
        /// </summary>
        private bool CheckYiTiaoLong()
        {
            if (_result.Count < 11)
            {
                return false;
            }

            var type = 0;

            // Slots 2–10 must read 1 to 9 of one type in order (value % 10 == i - 1); a wild 8 may
            // stand in any slot, and the first non-wild sets the type.
            for (var i = 2; i < 11; i++)
            {
                if (_result[i] != RASCAL)
                {
                    if (type == 0)
                    {
                        type = _result[i].GetMjType();
                    }

                    if (type != _result[i].GetMjType() || _result[i]%10 != i - 1)
                    {
                        return false;
                    }
                }
            }

            // With 14 entries the last three must form a meld.
            if (_result.Count == 14 && !CheckXun(11))
            {
                return false;
            }

            _huItems.Add(Proto_HuItems.YiTiaoLong);
            // JiuZhi is added here directly; the nine run tiles are not added to _normalTypeCount.
            _huItems.Add(Proto_HuItems.JiuZhi);

            return true;
        }

        /// <summary>
        /// 常规
        /// </summary>
        private bool CheckNormal()
        {
            // Groups start at 2, 5, 8, 11; CheckXun fails on a short last group, so the count must
            // be 2 plus a multiple of 3.
            for (var i = 2; i < _result.Count; i += 3)
            {
                if (!CheckXun(i))
                {
                    return false;
                }
            }

            return true;
        }

        private void AddTypeCount(int startIndex, int count)
        {
            var num = _result[startIndex];

            // A wild could be of any type, so its tiles are counted under each of types 1–4 (not
            // 5).
            if (num == RASCAL)
            {
                for (var i = 1; i < 5; i++)
                {
                    _normalTypeCount[i] += count;
                }
            }
            else
            {
                _normalTypeCount[num.GetMjType()] += count;
            }
        }

        /// <summary>
        /// 检查顺子刻子
        /// </summary>
        private bool CheckXun(int startIndex)
        {
            if (_result.Count < startIndex + 3)
            {
                return false;
            }

            AddTypeCount(startIndex, 3);
            var rascalCount = 0;

            for (var i = startIndex; i < startIndex + 3; i++)
            {
                if (_result[i] == RASCAL)
                {
                    rascalCount++;
                }
            }

            // Two or three wilds complete any group.
            if (rascalCount > 1)
            {
                return true;
            }

            // With one wild only slots 0 and 1 are compared, so the wild has to be third; e.g. 13,
            // 15, 8 passes (difference 2 < 3).
            if (rascalCount == 1)
            {
                if (_result[startIndex] == _result[startIndex + 1])
                {
                    return true;
                }

                if (_result[startIndex].GetMjType() < 4 && _result[startIndex].GetMjType() == _result[startIndex + 1].GetMjType())
                {
                    return _result[startIndex + 1] - _result[startIndex] < 3;
                }

                return false;
            }

            // Triples of 51 or 53 add Zhong3 or Bai3.
            if (_result[startIndex] == _result[startIndex + 1] && _result[startIndex] == _result[startIndex + 2])
            {
                if (_result[startIndex] == ZHONG_NUM)
                {
                    _huItems.Add(Proto_HuItems.Zhong3);
                }
                else if (_result[startIndex] == BAI_NUM)
                {
                    _huItems.Add(Proto_HuItems.Bai3);
                }

                return true;
            }

            // A run needs three ascending consecutive numbers of types 1–3, e.g. 27, 28, 29.
            return _result[startIndex].GetMjType() < 4 &&
                   _result[startIndex] + 1 == _result[startIndex + 1] && _result[startIndex] + 2 == _result[startIndex + 2];
        }

        /// <summary>
        /// 计算牌的上限
        /// </summary>
        private void CheckJiuZhi()
        {
            // Per-type totals of tiles in melds (_unNormalTypeCount) and in the hand
            // (_normalTypeCount).
            var total = new int[TYPE_LENGTH];

            for (var i = 1; i < TYPE_LENGTH; i++)
            {
                total[i] = _unNormalTypeCount[i] + _normalTypeCount[i];
            }

            //中发算冲
            total[4] += total[5];

            // Type 5 has been folded into type 4. Only the first type reaching 9 counts, so at
            // most one JiuZhi comes from here.
            for (var i = 1; i < 5; i++)
            {
                //同花色九张(包括神牌)
                if (total[i] >= 9)
                {
                    _huItems.Add(Proto_HuItems.JiuZhi);

                    // Example: rascal 23, a Zhong pen added to type 2 and 7 more type-2 tiles give
                    // 10, under 12, so that pen loses its Zhong3 below.
                    if (i == _rascalType && _addUnNormalZhongRascalNum && total[i] < 12)
                    {
                        _noUnNormaZhong = true;
                    }

                    return;
                }
            }
        }

        private void CheckUnNormalFaGang()
        {
            foreach (var item in _unNormals){
                switch (item.GetPenGangNum()) {
                    case MjConst.ZhongNum:
                        // Zhong3 for a Zhong meld is also withheld when QingYiSe was recorded.
                        if (!_noUnNormaZhong && !_huItems.Contains(Proto_HuItems.QingYiSe))
                        {
                            _huItems.Add(Proto_HuItems.Zhong3);
                        }
                        break;
                    case MjConst.BaiNum:
                        _huItems.Add(Proto_HuItems.Bai3);
                        break;
                }

                //如果是杠额外记录一次次数
                if (item.GetPenGangType() != PenGangType.Pen)
                {
                    // Any type other than Pen, AnGang included, adds a Gang.
                    _huItems.Add(Proto_HuItems.Gang);
                }
            }
        }
    }
}
