/*
 * Decides whether a 14-tile mahjong hand wins and, if it does, returns the layout, the win type
 * and the scoring items; claimed sets count three tiles each toward the 14. The static Compute
 * copies the inputs into a new instance, whose fields hold the state of that one evaluation.
 * HandleCompute sorts the concealed tiles into six buckets by GetMjType, and the code treats the
 * size of bucket 0 as the number of wildcards. Compute then checks for a missing type and tries
 * ShiSanLan, seven pairs, the straight, and head-plus-sets layouts with and without three zhong
 * set aside. Each search writes its layout to _result as a flat list, with RASCAL filling wildcard
 * slots. Items from claimed sets are added only after a win.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mahjong.CS_Share.Enums;
using Mahjong.CS_Share.Statics;
using Proto.ProtoInterface;

namespace Mahjong.CS_Share.HuPaiHelpers
{
  public class ComputeHu
  {
    /// <summary>
    /// Static entry point. A size mismatch returns false with default or null outs. Both lists are
    /// copied with ToList, so the removals done later do not touch the caller's lists. Example: 11
    /// concealed tiles and 1 claimed set give 11 + 3 = 14 and pass; 13 concealed tiles and no
    /// claims fail.
    /// </summary>
    public static bool Compute(
      List<int> showNormals, List<int> unNormals, int lastGetShowNum, int rascal,
      out Proto_HuType huType, out List<Proto_HuItems> huItems, out List<int> result)
    {
      if (showNormals.Count + unNormals.Count * 3 != 14)
      {
        huType = default(Proto_HuType);
        huItems = null;
        result = null;
        return false;
      }
      var compute = new ComputeHu();
      var computeResult = compute.HandleCompute(showNormals.ToList(), unNormals.ToList(),
        lastGetShowNum, rascal);
      huType = compute._huType;
      huItems = compute._huItems;
      result = compute._result;
      return computeResult;
    }

    #region 声明

    /// <summary>
    /// The value written into _result for a slot a wildcard fills; CheckDragon also puts it into
    /// bucket 0 for spare wildcards.
    /// </summary>
    private const int RASCAL = 8;

    private const int ZHONG_NUM = 51;
    /// <summary>
    /// The bucket that ZHONG_NUM tiles sort into; wildcard-face copies are moved here when they
    /// become plain zhong.
    /// </summary>
    private static readonly int ZhongType = ZHONG_NUM.GetMjType();
    private const int BAI_NUM = 53;
    /// <summary>
    /// A marker tile allowed at most once. HandleCompute removes it before bucketing, and ShiSanLan
    /// puts FA_NUM into its result in its place.
    /// </summary>
    private const int SHOW_FA_NUM = 99;
    private const int FA_NUM = 52;

    /// <summary>
    /// The number of buckets and per-type counters: index 0 for wildcards, 1 to 3 for the types
    /// that can be missing, and 4 and 5, which are merged when JiuZhi is counted.
    /// </summary>
    private const int TYPE_LENGTH = 6;

    /// <summary>
    /// Sorted concealed tiles per type. Searches that try a removal work on copies (ToArray plus
    /// ToList on the changed bucket), so only CheckQue and Remove3Zhong change these lists on
    /// purpose.
    /// </summary>
    private List<int>[] _normals;
    private List<int>[] _normalsBackUp;
    private List<int> _unNormals;
    private int _lastGetShowNum;
    private int _rascal;
    private int _rascalType;
    private Proto_HuType _huType;
    private List<Proto_HuItems> _huItems;
    private List<int> _result;

    /// <summary>
    /// The number of concealed copies of the wildcard face, which can stand in as zhong. CheckQue
    /// sets it to zero once it has moved them into the zhong bucket.
    /// </summary>
    private int _changedZhongCount;
    /// <summary>
    /// Tiles in claimed sets per type. Claimed zhong sets are added only after the missing-type
    /// test, and Remove3Zhong adds 3 when it sets zhong aside.
    /// </summary>
    private int[] _unNormalTypeCount;
    private int[] _unNormalsTypeCountBackUp;
    /// <summary>
    /// True when the hand held one SHOW_FA_NUM; such a hand can then win only as ShiSanLan.
    /// </summary>
    private bool _faNotFa;

    /// <summary>
    /// The layout and items found with three zhong set aside; null if that search was not run or
    /// failed.
    /// </summary>
    private List<int> _leftZhongResult;
    private List<Proto_HuItems> _leftZhongHuItems;
    /// <summary>
    /// The layout and items from searching the full hand; a null _normalHuItems means there is no
    /// normal win.
    /// </summary>
    private List<int> _normalResult;
    private List<Proto_HuItems> _normalHuItems;

    /// <summary>
    /// Set when claimed zhong sets were also counted in the wildcard's own type.
    /// </summary>
    private bool _addUnNormalZhongRascalNum;
    /// <summary>
    /// Set when JiuZhi depended on that extra count; CheckUnNormalFaGang then gives no Zhong3 for
    /// claimed zhong sets.
    /// </summary>
    private bool _noUnNormaZhong;

    #endregion

    #region 算胡总流程

    private int GetRascalCount()
    {
      return _normals[0].Count;
    }

    /// <summary>
    /// The last-tile check runs on the list before the marker is removed, and it throws rather than
    /// returning false. SiGeZuan is added before the search, so any win keeps it. Claimed-set items
    /// are added only when Compute succeeds.
    /// </summary>
    private bool HandleCompute(List<int> normals, List<int> unNormals, int lastGetShowNum, int rascal)
    {
      _unNormals = unNormals;
      _lastGetShowNum = lastGetShowNum;
      _rascal = rascal;
      _rascalType = rascal.GetMjType();

      _huItems = new List<Proto_HuItems>();
      if (!normals.Contains(_lastGetShowNum))
      {
        throw new Exception("lastGetShowNum not exist in showNormals");
      }
      // More than one marker fails at once. A single marker is recorded and removed, so that the
      // searches see only real tiles.
      var faCount = normals.Count(s => s == SHOW_FA_NUM);
      if (faCount > 1)
      {
        return false;
      }
      _faNotFa = faCount == 1;
      normals.Remove(SHOW_FA_NUM);

      // This is counted after the marker is removed and before bucketing. CheckQue may later set
      // it to zero.
      _changedZhongCount = normals.Count(s => s == _rascal);

      GeneNormals(normals);

      if (GetRascalCount() == 4)
      {
        _huItems.Add(Proto_HuItems.SiGeZuan);
      }
      var result = Compute();
      if (result)
      {
        CheckUnNormalFaGang();
      }
      return result;
    }

    /// <summary>
    /// Buckets the tiles into six new lists and sorts each one. The pair, run and gap scans all
    /// compare neighbours, so they depend on this sort.
    /// </summary>
    private void GeneNormals(List<int> normals)
    {
      _normals = new List<int>[TYPE_LENGTH];
      for (int i = 0; i < _normals.Length; i++)
      {
        _normals[i] = new List<int>();
      }
      foreach (var oneShowNormal in normals)
      {
        _normals[oneShowNormal.GetMjType()].Add(oneShowNormal);
      }
      foreach (var one in _normals)
      {
        one.Sort();
      }
    }

    /// <summary>
    /// Tries the shapes in a fixed order and returns at the first win. A hand with no missing type
    /// never wins.
    /// </summary>
    private bool Compute()
    {
      if (!CheckQue())
      {
        return false;
      }
      // CheckQue may have turned every wildcard-face copy into ZHONG_NUM and zeroed the count. The
      // last tile was checked to be in the hand, so a last tile equal to _rascal was one of those
      // copies; it is renamed to match the bucket it now sits in.
      if (_changedZhongCount == 0 && _lastGetShowNum == _rascal)
      {
        _lastGetShowNum = ZHONG_NUM;
      }
      CheckYingDuGangMenQing();
      if (CheckShiSanLan())
      {
        return true;
      }

      // A hand holding the marker can only win through ShiSanLan.
      if (_faNotFa)
      {
        return false;
      }

      if (CheckQiDui())
      {
        // If seven pairs already holds doubled pairs (HaoQi), it is kept without trying the
        // dragon. Otherwise the dragon is tried first, and if it fails, _result is restored to the
        // pair layout before ConfirmQiDui runs.
        if (_huItems.Contains(Proto_HuItems.HaoQi))
        {
          ConfirmQiDui();
          return true;
        }
        var tempResult = _result.ToList();
        if (CheckDragon())
        {
          return true;
        }
        _result = tempResult;
        ConfirmQiDui();
        return true;
      }

      if (CheckDragon())
      {
        return true;
      }

      // Setting three zhong aside is tried only outside QingYiSe. Remove3Zhong changes _normals
      // and the claimed counts, so the state is saved first. The layout and items are copied out
      // before LoadNormalsAndUnNormalsCount restores the hand for the full-hand search.
      if (!_huItems.Contains(Proto_HuItems.QingYiSe))
      {
        if (_changedZhongCount >= 3 || _normals[ZhongType].Count(s => s == ZHONG_NUM) >= 3)
        {
          SaveNormalsAndUnNormalsCount();
          Remove3Zhong();
          if (CheckNormalHu())
          {
            _leftZhongHuItems = GetNormalHuPaoFengAndJiuZhi();
            _leftZhongHuItems.Add(Proto_HuItems.Zhong3);
            AddResult3Zhong();
            _leftZhongResult = _result.ToList();
          }
          LoadNormalsAndUnNormalsCount();
        }
      }

      // Searches the full hand. If this finds no layout, the hand does not win even when the
      // search with zhong set aside succeeded.
      if (CheckNormalHu())
      {
        _normalHuItems = GetNormalHuPaoFengAndJiuZhi();
        _normalResult = _result.ToList();
      }
      if (_normalHuItems == null)
      {
        return false;
      }
      if (_leftZhongHuItems == null)
      {
        ConfirmNormalHu();
        return true;
      }
      // Choosing between layouts: the one with PaoFen wins first, then the one with JiuZhi.
      // If neither separates them, the layout with the zhong set aside is used.
      if (_leftZhongHuItems.Contains(Proto_HuItems.PaoFen) !=
          _normalHuItems.Contains(Proto_HuItems.PaoFen))
      {
        if (_leftZhongHuItems.Contains(Proto_HuItems.PaoFen))
        {
          ConfirmLeftZhongHu();
        }
        else
        {
          ConfirmNormalHu();
        }
        return true;
      }
      if (_leftZhongHuItems.Contains(Proto_HuItems.JiuZhi) !=
          _normalHuItems.Contains(Proto_HuItems.JiuZhi))
      {
        if (_leftZhongHuItems.Contains(Proto_HuItems.JiuZhi))
        {
          ConfirmLeftZhongHu();
        }
        else
        {
          ConfirmNormalHu();
        }
        return true;
      }
      ConfirmLeftZhongHu();
      return true;
    }

    #endregion

    #region 缺一门/十三烂

    /// <summary>
    /// 检查是否缺一门
    /// </summary>
    private bool CheckQue()
    {
      // Claimed sets add their tile counts by type. Claimed zhong sets are kept apart here so they
      // take no part in the missing-type test.
      _unNormalTypeCount = new int[TYPE_LENGTH];
      var unNormalZhongCount = 0;
      foreach (var one in _unNormals)
      {
        if (one.GetPenGangNum() == ZHONG_NUM)
        {
          unNormalZhongCount += one.GetPenGangItemCount();
          continue;
        }
        _unNormalTypeCount[one.GetMjType()] += one.GetPenGangItemCount();
      }
      // The count per type is concealed plus claimed tiles, minus the wildcard-face copies in
      // their own type. Example: the wildcard face is type 2, the hand has three copies and no
      // other type-2 tiles; typeCounts[2] = 0, so type 2 counts as missing.
      var typeCounts = new int[TYPE_LENGTH];
      for (int i = 1; i < TYPE_LENGTH; i++)
      {
        typeCounts[i] = _normals[i].Count + _unNormalTypeCount[i];
        if (i == _rascalType)
        {
          typeCounts[i] -= _changedZhongCount;
        }
      }
      var zeroCount = 0;
      // Only types 1 to 3 can be missing. Each missing type adds one Que, and the
      // hand wins only if at least one is missing (the return value).
      for (int i = 1; i < 4; i++)
      {
        if (typeCounts[i] == 0)
        {
          zeroCount++;
        }
      }
      //赖子牌张数变为0后，和中一起算其他类型
      if (typeCounts[_rascalType] == 0)
      {
        // The copies go into the zhong bucket as ZHONG_NUM. The counter is zeroed so later steps
        // treat them as plain zhong.
        _normals[_rascalType].Clear();
        for (int i = 0; i < _changedZhongCount; i++)
        {
          _normals[ZhongType].Add(ZHONG_NUM);
        }
        _normals[ZhongType].Sort();
        typeCounts[ZhongType] += _changedZhongCount + unNormalZhongCount;
        _changedZhongCount = 0;
      }
      for (int i = 0; i < zeroCount; i++)
      {
        _huItems.Add(Proto_HuItems.Que);
      }
      switch (zeroCount)
      {
        case 2:
          // Two missing types with no tiles of types 4 or 5 give QingYiSe; otherwise
          // HunYiSe.
          _huItems.Add(typeCounts[4] + typeCounts[5] == 0
            ? Proto_HuItems.QingYiSe : Proto_HuItems.HunYiSe);
          break;
        case 3:
          _huItems.Add(Proto_HuItems.FengYiSe);
          break;
      }

      // Claimed zhong sets count toward JiuZhi in the zhong type. They also count in the
      // wildcard's type when that is type 1 to 3 and still holds tiles.
      _unNormalTypeCount[ZhongType] += unNormalZhongCount;

      if (_rascalType < 4 && typeCounts[_rascalType] > 0)
      {
        _unNormalTypeCount[_rascalType] += unNormalZhongCount;
        _addUnNormalZhongRascalNum = true;
      }

      return zeroCount > 0;
    }

    private void CheckYingDuGangMenQing()
    {
      // YingDu means the hand holds no wildcards.
      if (!_normals[0].Any())
      {
        _huItems.Add(Proto_HuItems.YingDu);
      }
      // With no claimed sets, All returns true, so an open hand with no claims also gets MenQing.
      if (_unNormals.All(s => s.GetPenGangType() == PenGangType.AnGang))
      {
        _huItems.Add(Proto_HuItems.MenQing);
      }
    }

    /// <summary>
    /// 抄十三烂
    /// </summary>
    private bool CheckShiSanLan()
    {
      // ShiSanLan needs fourteen loose tiles (MenQing alone lets a concealed kong through), at least
      // one wildcard, and at most one wildcard-face copy, which is then counted as a zhong.
      if (_unNormals.Count > 0 || !_huItems.Contains(Proto_HuItems.MenQing) ||
      _huItems.Contains(Proto_HuItems.YingDu) || _changedZhongCount > 1)
      {
        return false;
      }

      // Shares _normals unless a copy must move. With one copy, the array and the two changed
      // lists are copied, so a failed check leaves _normals unchanged.
      List<int>[] tempNormals = _normals;
      if (_changedZhongCount == 1)
      {
        tempNormals = _normals.ToArray();
        tempNormals[_rascalType] = tempNormals[_rascalType].ToList();
        tempNormals[_rascalType].Remove(_rascal);
        tempNormals[ZhongType] = tempNormals[ZhongType].ToList();
        tempNormals[ZhongType].Add(ZHONG_NUM);
        tempNormals[ZhongType].Sort();
      }
      // In types 1 to 3, every pair of neighbours must be at least 3 apart: 11,14,17 passes and
      // 11,13 fails. Types 4 and 5 only forbid repeats.
      for (int i = 1; i < 4; i++)
      {
        var normal = tempNormals[i];
        for (int j = 0; j < normal.Count - 1; j++)
        {
          if (normal[j + 1] - normal[j] < 3)
          {
            return false;
          }
        }
      }
      for (int i = 4; i < 6; i++)
      {
        var normal = tempNormals[i];
        for (int j = 0; j < normal.Count - 1; j++)
        {
          if (normal[j + 1] - normal[j] < 1)
          {
            return false;
          }
        }
      }
      // The result is all the tiles sorted, wildcards from bucket 0 included, with FA_NUM where
      // the marker was.
      _result = new List<int>();
      for (int i = 0; i < 6; i++)
      {
        _result.AddRange(tempNormals[i]);
      }
      if (_faNotFa)
      {
        _result.Add(FA_NUM);
      }
      _result.Sort();
      _huItems.Add(Proto_HuItems.ShiSanLan);
      _huType = Proto_HuType.ShiSanLan;
      return true;
    }

    #endregion

    #region 七对

    /// <summary>
    /// 检查七对
    /// </summary>
    private bool CheckQiDui()
    {
      // Claimed sets rule out seven pairs.
      if (_unNormals.Count > 0)
      {
        return false;
      }
      _result = new List<int>();
      var rascalCount = GetRascalCount();
      var lastSameNum = 0;
      var doubleCount = 0;
      // Walks each sorted type. A tile equal to its neighbour forms a pair with it (j++ skips the
      // partner); a lone tile takes a wildcard. Example: 11,11,11,11,12 gives (11,11)(11,11) with
      // one HaoQi, then (12,RASCAL). Three of a kind gives one pair plus (11,RASCAL) and no HaoQi.
      for (int i = 1; i < _normals.Length; i++)
      {
        var normal = _normals[i];
        for (int j = 0; j < normal.Count; j++)
        {
          if (j == normal.Count - 1 || normal[j] != normal[j + 1])
          {
            if (rascalCount == 0)
            {
              return false;
            }
            rascalCount--;
            _result.Add(normal[j]);
            _result.Add(RASCAL);
            continue;
          }
          _result.Add(normal[j]);
          _result.Add(normal[j + 1]);
          // Two pairs of the same tile in a row count as one doubled pair, adding a HaoQi.
          if (lastSameNum == normal[j])
          {
            doubleCount++;
          }
          lastSameNum = normal[j];
          j++;
        }
      }
      // The wildcards left over pair among themselves at the end. With 14 tiles their number is
      // even, so _result holds 14 entries, and any wildcard pair sits at 12 and 13, where
      // CheckQiDuiPaoFeng looks.
      while (rascalCount > 0)
      {
        _result.Add(RASCAL);
        rascalCount--;
      }
      for (int i = 0; i < doubleCount; i++)
      {
        _huItems.Add(Proto_HuItems.HaoQi);
      }
      return true;
    }

    private void ConfirmQiDui()
    {
      _huItems.Add(Proto_HuItems.QiDui);
      _huType = Proto_HuType.QiDui;
      if (CheckQiDuiPaoFeng())
      {
        _huItems.Add(Proto_HuItems.PaoFen);
      }
      if (CheckQiDuiJiuZhi())
      {
        _huItems.Add(Proto_HuItems.JiuZhi);
      }
    }

    /// <summary>
    /// Moves a (last tile, wildcard) pair to the front when it can, which means PaoFen. A last tile
    /// that is a wildcard needs the wildcard pair at 12. A last tile held four times is locked in
    /// real pairs and fails. Otherwise the last copy must sit at an even index, which means it was
    /// paired with a wildcard.
    /// </summary>
    private bool CheckQiDuiPaoFeng()
    {
      if (CheckAlreadyPaoFeng())
      {
        return true;
      }
      if (_lastGetShowNum == RASCAL)
      {
        if (_result[12] == RASCAL)
        {
          ExchangeIndex(_result, 0, 12);
          ExchangeIndex(_result, 1, 13);
          return true;
        }
        return false;
      }
      if (_result.Count(s => s == _lastGetShowNum) == 4)
      {
        return false;
      }
      // This splits a trailing wildcard pair. Example: _result is (11,11)(13,13)…(R,R) and the
      // last tile is 13. The first two swaps give (R,R)(13,13)…(11,11). Swapping 0 with 2, then 2
      // with 3, leaves (13,R)(13,R).
      if (_result[12] == RASCAL)
      {
        ExchangeIndex(_result, 0, 12);
        ExchangeIndex(_result, 1, 13);
        var targetIndex = _result.IndexOf(_lastGetShowNum);
        ExchangeIndex(_result, 0, targetIndex);
        ExchangeIndex(_result, targetIndex, targetIndex + 1);
        return true;
      }
      var lastIndex = _result.LastIndexOf(_lastGetShowNum);
      if (lastIndex % 2 != 0)
      {
        return false;
      }
      ExchangeIndex(_result, 0, lastIndex);
      ExchangeIndex(_result, 1, lastIndex + 1);
      return true;
    }

    private bool CheckQiDuiJiuZhi()
    {
      // AddTypeCount credits a wildcard pair 2 to each of types 1 to 4. Example: four type-2 pairs
      // plus a wildcard pair give 8 + 2 = 10, which is JiuZhi.
      var typeCounts = new int[TYPE_LENGTH];
      // The seven pairs of two tiles are counted per type. Types 4 and 5 are merged, and 9 or more
      // in one type gives JiuZhi.
      for (int i = 0; i < 7; i++)
      {
        AddTypeCount(i * 2, 2, typeCounts);
      }
      typeCounts[4] += typeCounts[5];
      for (int i = 1; i < 5; i++)
      {
        if (typeCounts[i] >= 9)
        {
          return true;
        }
      }
      return false;
    }

    #endregion

    #region 龙七对

    /// <summary>
    /// 检查龙七对
    /// </summary>
    private bool CheckDragon(int index = 0)
    {
      // With index 0, tries each type 1 to 3 that reaches 9 tiles with wildcards, and stops at the
      // first that wins. For one type it builds the run index*10+1 to index*10+9 (11 to 19 for
      // type 1). A repeat below the current target stays behind for the remainder; a gap takes a
      // wildcard. Example: 11,12,12,14…19 with one wildcard gives 11,12,R,14…19 and leaves one 12.
      var rascalCount = GetRascalCount();
      if (index == 0)
      {
        for (int i = 1; i < 4; i++)
        {
          if (_normals[i].Count + rascalCount >= 9 && CheckDragon(i))
          {
            return true;
          }
        }
        return false;
      }
      // _result is overwritten even when the check fails, so Compute saves it before trying the
      // dragon after seven pairs.
      _result = new List<int>();
      // This is a shallow copy. The run's type gets a new list of leftovers and bucket 0 a new
      // list of spare wildcards. The other buckets stay shared with _normals, and the normal
      // search copies before it removes anything.
      var tempNormals = _normals.ToArray();
      tempNormals[index] = new List<int>();
      var tempNormal = _normals[index];
      for (int i = 0; i < tempNormal.Count;)
      {
        var target = index * 10 + _result.Count + 1;
        if (tempNormal[i] == target)
        {
          _result.Add(target);
          i++;
          continue;
        }
        if (tempNormal[i] < target)
        {
          tempNormals[index].Add(tempNormal[i]);
          i++;
          continue;
        }
        if (rascalCount == 0)
        {
          return false;
        }
        rascalCount--;
        _result.Add(RASCAL);
      }
      while (_result.Count < 9)
      {
        if (rascalCount == 0)
        {
          return false;
        }
        rascalCount--;
        _result.Add(RASCAL);
      }
      tempNormals[0] = new List<int>();
      for (int i = 0; i < rascalCount; i++)
      {
        tempNormals[0].Add(RASCAL);
      }
      return CheckNormalHuForDragon(tempNormals);
    }

    /// <summary>
    /// Swaps the remainder into _normals for one normal search, then restores it. On success the
    /// 9-tile run is inserted at index 2, after the head, giving head, run, last set: 14 entries,
    /// or 11 with one claimed set.
    /// </summary>
    private bool CheckNormalHuForDragon(List<int>[] leftItems)
    {
      var tempResult = _result.ToList();
      var tempNormals = _normals;
      _normals = leftItems;
      var result = CheckNormalHu();
      _normals = tempNormals;
      if (!result)
      {
        return false;
      }
      _result.InsertRange(2, tempResult);

      ConfirmDragon();
      return true;
    }

    private void ConfirmDragon()
    {
      // Every dragon win adds YiTiaoLong and JiuZhi. PaoFen is settled before
      // TryAddDragonSpecialFa, because that method leaves the head alone once PaoFen is set.
      _huType = Proto_HuType.YiTiaoLong;
      _huItems.Add(Proto_HuItems.YiTiaoLong);
      _huItems.Add(Proto_HuItems.JiuZhi);
      if (CheckDragonPaoFen())
      {
        _huItems.Add(Proto_HuItems.PaoFen);
      }
      TryAddDragonSpecialFa();
      // A zhong set shown as the wildcard gives Zhong3 above. In a QingYiSe hand those zhong count
      // as the wildcard's suit and give none, as a claimed zhong set gives none; otherwise the set
      // is written as ZHONG_NUM, as AddResult3Zhong writes it, so that CheckHu finds it too.
      if (_huItems.Contains(Proto_HuItems.QingYiSe))
      {
        _huItems.Remove(Proto_HuItems.Zhong3);
      }
      else if (_huItems.Contains(Proto_HuItems.Zhong3))
      {
        _result = _result.Select((s, i) => i > 10 && s == _rascal ? ZHONG_NUM : s).ToList();
      }
    }

    /// <summary>
    /// A head starting with RASCAL is a wildcard pair. The last tile is swapped to index 0, so the
    /// head becomes (last tile, RASCAL) and the wildcard takes the last tile's old slot.
    /// </summary>
    private bool CheckDragonPaoFen()
    {
      if (CheckAlreadyPaoFeng())
      {
        return true;
      }
      if (_result[0] != RASCAL)
      {
        return false;
      }
      var index = _result.IndexOf(_lastGetShowNum);
      ExchangeIndex(_result, 0, index);
      return true;
    }

    /// <summary>
    /// Looks for a zhong set among indexes 11 to 13 so that Zhong3 can be added. A bai last set
    /// gives Bai3 instead and stops. It needs three wildcard-face copies and a full 14-entry
    /// layout.
    /// </summary>
    private void TryAddDragonSpecialFa()
    {
      if (TryAddBai())
      {
        return;
      }

      if (_result.Last() == ZHONG_NUM)
      {
        _huItems.Add(Proto_HuItems.Zhong3);
        return;
      }
      // With a claimed set there is no last set (_result holds 11) to hold a zhong set.
      if (_changedZhongCount < 3 || _result.Count < 14)
      {
        return;
      }
      if (_result.Skip(11).All(s => s == _rascal))
      {
        _huItems.Add(Proto_HuItems.Zhong3);
        return;
      }
      // A copy inside the run (indexes 2 to 10) can be traded. With copies at 11 and 12, it swaps
      // with 13. Example, with the face written C: last set (C,C,R) becomes (C,C,C), and the run
      // takes R.
      var rascalIndex = _result.IndexOf(_rascal, 2, 9);
      if (rascalIndex < 0)
      {
        return;
      }
      if (_result[11] == _rascal && _result[12] == _rascal)
      {
        ExchangeIndex(_result, rascalIndex, 13);
        _huItems.Add(Proto_HuItems.Zhong3);
        return;
      }
      // Otherwise the head and the last set are regrouped, unless PaoFen fixed the head. From
      // their five tiles, one RASCAL and two copies are taken out, and the two left must form a
      // pair. Example: head (C,R) and last set (C,Y,Y) leave (Y,Y); the head becomes Y,Y, the
      // run's copy becomes R and the last set C,C,C.
      if (_huItems.Contains(Proto_HuItems.PaoFen))
      {
        return;
      }
      var tempResut = new List<int>();
      for (int i = 0; i < 2; i++)
      {
        tempResut.Add(_result[i]);
      }
      for (int i = 11; i < 14; i++)
      {
        tempResut.Add(_result[i]);
      }
      if (!tempResut.Remove(RASCAL))
      {
        return;
      }
      for (int i = 0; i < 2; i++)
      {
        tempResut.Remove(_rascal);
      }
      tempResut.Sort();
      if (tempResut[1] != RASCAL && tempResut[0] != tempResut[1])
      {
        return;
      }
      _result[0] = tempResut[0];
      _result[1] = tempResut[1];
      _result[rascalIndex] = RASCAL;
      for (int i = 11; i < 14; i++)
      {
        _result[i] = _rascal;
      }
      _huItems.Add(Proto_HuItems.Zhong3);
    }

    #endregion

    #region 面子拆分

    /// <summary>
    /// Both the wildcard face and ZHONG_NUM count as zhong here.
    /// </summary>
    private bool IsZhongNum(int itemNum)
    {
      return itemNum == _rascal || itemNum == ZHONG_NUM;
    }

    /// <summary>
    /// 检查单一花色能否组成面子
    /// </summary>
    /// <returns>使用结束后剩下的财神张数</returns>
    private static int CheckOneType(List<int> oneType, int startIndex, bool canBeXun,
      int rascalCount, ref List<int> result)
    {
      // Recursively splits the sorted tiles from startIndex into sets of three and appends them to
      // result, with wildcards filling gaps. It returns the wildcards left, or -1 when there are
      // too few. canBeXun allows runs. A triplet at the start is always taken.
      if (oneType.Count == startIndex)
      {
        return rascalCount;
      }
      if (oneType.Count - startIndex == 1)
      {
        if (rascalCount < 2)
        {
          return -1;
        }
        result.Add(oneType[startIndex]);
        for (int i = 0; i < 2; i++)
        {
          result.Add(RASCAL);
        }
        return rascalCount - 2;
      }
      // Two tiles left: a pair, or a run shape within 2 (13,14 or 13,15), takes one wildcard; two
      // unrelated tiles take two wildcards each.
      if (oneType.Count - startIndex == 2)
      {
        if (rascalCount == 0)
        {
          return -1;
        }
        if (oneType[startIndex] == oneType[startIndex + 1] ||
        canBeXun && oneType[startIndex + 1] - oneType[startIndex] < 3)
        {
          for (int i = 0; i < 2; i++)
          {
            result.Add(oneType[startIndex + i]);
          }
          result.Add(RASCAL);
          return rascalCount - 1;
        }
        if (rascalCount < 4)
        {
          return -1;
        }
        for (int i = 0; i < 2; i++)
        {
          result.Add(oneType[startIndex + i]);
          for (int j = 0; j < 2; j++)
          {
            result.Add(RASCAL);
          }
        }
        return rascalCount - 4;
      }
      if (oneType[startIndex] == oneType[startIndex + 2])
      {
        for (int i = 0; i < 3; i++)
        {
          result.Add(oneType[startIndex]);
        }
        return CheckOneType(oneType, startIndex + 3, canBeXun, rascalCount, ref result);
      }
      // These are the positions of start+1 and start+2, searched after startIndex, so the > 0
      // tests below mean "found".
      var checkType1Index = oneType.IndexOf(oneType[startIndex] + 1, startIndex + 1);
      var checkType2Index = oneType.IndexOf(oneType[startIndex] + 2, startIndex + 1);
      // A pair at the start, when both a run and pair-plus-wildcard are possible, tries both on
      // copies. The branch with more wildcards left wins, and a tie goes to the pair. Example:
      // 11,11,12,13,14 with one wildcard. The run leaves 11 and 14, which need four and give -1;
      // (11,11,R) then 12,13,14 gives 0.
      if (oneType[startIndex] == oneType[startIndex + 1])
      {
        if (!canBeXun || checkType1Index < 0 || checkType2Index < 0)
        {
          if (rascalCount == 0)
          {
            return -1;
          }
          for (int i = 0; i < 2; i++)
          {
            result.Add(oneType[startIndex]);
          }
          result.Add(RASCAL);
          return CheckOneType(oneType, startIndex + 2, canBeXun, rascalCount - 1, ref result);
        }
        if (rascalCount == 0)
        {
          // With no wildcard the run is forced. The higher index is removed first so the lower
          // stays valid. Recursion resumes at startIndex+1 because the start tile's partner is
          // still in place.
          oneType = oneType.ToList();
          oneType.RemoveAt(checkType2Index);
          oneType.RemoveAt(checkType1Index);
          for (int i = 0; i < 3; i++)
          {
            result.Add(oneType[startIndex] + i);
          }
          return CheckOneType(oneType, startIndex + 1, true, rascalCount, ref result);
        }
        var tempResult = result.ToList();
        var tempOneType = oneType.ToList();
        tempOneType.RemoveAt(checkType2Index);
        tempOneType.RemoveAt(checkType1Index);
        for (int i = 0; i < 3; i++)
        {
          tempResult.Add(tempOneType[startIndex] + i);
        }
        var surplusCount1 = CheckOneType(tempOneType, startIndex + 1, true, rascalCount,
          ref tempResult);

        var tempResult2 = result.ToList();
        for (int i = 0; i < 2; i++)
        {
          tempResult2.Add(oneType[startIndex]);
        }
        tempResult2.Add(RASCAL);
        var surplusCount2 = CheckOneType(oneType, startIndex + 2, true, rascalCount - 1,
          ref tempResult2);
        result = surplusCount1 > surplusCount2 ? tempResult : tempResult2;
        return Math.Max(surplusCount1, surplusCount2);
      }
      // Without runs (types 4 and 5), a lone tile needs two wildcards.
      if (!canBeXun)
      {
        if (rascalCount < 2)
        {
          return -1;
        }
          result.Add(oneType[startIndex]);
        for (int i = 0; i < 2; i++)
        {
          result.Add(RASCAL);
        }
        return CheckOneType(oneType, startIndex + 1, false, rascalCount - 2, ref result);
      }
      if (checkType1Index > 0 && checkType2Index > 0)
      {
        oneType = oneType.ToList();
        oneType.RemoveAt(checkType2Index);
        oneType.RemoveAt(checkType1Index);
        for (int i = 0; i < 3; i++)
        {
          result.Add(oneType[startIndex] + i);
        }
        return CheckOneType(oneType, startIndex + 1, true, rascalCount, ref result);
      }
      if (rascalCount == 0)
      {
        return -1;
      }
      // The list is sorted and the start is not doubled, so the next tile is the neighbour that
      // was found; one wildcard completes the run.
      if (checkType1Index > 0 || checkType2Index > 0)
      {
        for (int i = 0; i < 2; i++)
        {
          result.Add(oneType[startIndex + i]);
        }
        result.Add(RASCAL);
        return CheckOneType(oneType, startIndex + 2, true, rascalCount - 1, ref result);
      }
      if (rascalCount < 2)
      {
        return -1;
      }
      result.Add(oneType[startIndex]);
      result.Add(RASCAL);
      result.Add(RASCAL);
      return CheckOneType(oneType, startIndex + 1, true, rascalCount - 2, ref result);
    }

    /// <summary>
    /// Swaps two entries by arithmetic. Equal indexes return early, because the three steps would
    /// otherwise zero the entry.
    /// </summary>
    private static void ExchangeIndex(List<int> list, int index1, int index2)
    {
      if (index1 == index2)
      {
        return;
      }
      list[index1] += list[index2];
      list[index2] = list[index1] - list[index2];
      list[index1] -= list[index2];
    }

    /// <summary>
    /// Credits a set of count tiles at startIndex to its type. A three-tile set led by a zhong-like
    /// tile uses its next tile when that tile is plain. A wildcard lead counts for each of types 1
    /// to 4. Zhong-like tiles count for both the zhong type and the wildcard's type when that is
    /// below 4.
    /// </summary>
    private void AddTypeCount(int startIndex, int count, int[] normalTypeCount)
    {
      var result = _result[startIndex];
      if (count == 3 && IsZhongNum(result))
      {
        var result2 = _result[startIndex + 1];
        if (result2 != RASCAL && !IsZhongNum(result2))
        {
          result = result2;
        }
      }
      if (result == RASCAL)
      {
        for (int i = 1; i < 5; i++)
        {
          normalTypeCount[i] += count;
        }
        return;
      }
      if (IsZhongNum(result) && _rascalType < 4)
      {
        normalTypeCount[ZhongType] += count;
        normalTypeCount[_rascalType] += count;
        return;
      }
      normalTypeCount[result.GetMjType()] += count;
    }

    #endregion

    #region 常规胡牌

    /// <summary>
    /// Also adds 3 to the claimed zhong-type count, so the tiles set aside still count for JiuZhi.
    /// </summary>
    private void Remove3Zhong()
    {
      // The same test as the one that chose to set three zhong aside: the wildcard-face copies only
      // when there are three of them, else the three ZHONG_NUM tiles.
      if (_changedZhongCount >= 3)
      {
        for (int i = 0; i < 3; i++)
        {
          _normals[_rascalType].Remove(_rascal);
        }
      }
      else
      {
        for (int i = 0; i < 3; i++)
        {
          _normals[ZhongType].Remove(ZHONG_NUM);
        }
      }
      _unNormalTypeCount[ZhongType] += 3;
    }

    /// <summary>
    /// Appends the zhong set last, or just before a bai last set so that TryAddBai still finds bai.
    /// Example: a layout ending 53,53,53 gets zhong at Count-3.
    /// </summary>
    private void AddResult3Zhong()
    {
      var addItems = new int[]{ZHONG_NUM, ZHONG_NUM, ZHONG_NUM};
      if (_result.Last() == BAI_NUM)
      {
        _result.InsertRange(_result.Count - 3, addItems);
      }
      else
      {
        _result.AddRange(addItems);
      }
    }

    private void SaveNormalsAndUnNormalsCount()
    {
      _normalsBackUp = new List<int>[_normals.Length];
      for (int i = 0; i < _normals.Length; i++)
      {
        _normalsBackUp[i] = _normals[i].ToList();
      }
      _unNormalsTypeCountBackUp = _unNormalTypeCount.ToArray();
    }

    private void LoadNormalsAndUnNormalsCount()
    {
      // Takes the backup arrays themselves, not copies.
      _normals = _normalsBackUp;
      _unNormalTypeCount = _unNormalsTypeCountBackUp;
    }

    /// <summary>
    /// 检查常规胡牌
    /// </summary>
    private bool CheckNormalHu()
    {
      // Head order: first the last tile with a wildcard, so a PaoFen layout wins when one exists.
      // If the last tile is a wildcard or is not held, a wildcard pair is tried when there are at
      // least two wildcards. Next comes each other distinct tile with a wildcard, and last the
      // real pairs. The first success leaves its layout in _result.
      var type = _lastGetShowNum.GetMjType();
      if (_lastGetShowNum != RASCAL && _normals[type].Contains(_lastGetShowNum))
      {
        if (RemoveHeadAndCheck(_lastGetShowNum))
        {
          return true;
        }
      }
      else if (GetRascalCount() > 1 && RemoveHeadAndCheck(RASCAL))
      {
        return true;
      }
      var lastCheckedItem = -1;
      for (int i = 1; i < _normals.Length; i++)
      {
        foreach (var one in _normals[i])
        {
          if (one == lastCheckedItem || one == _lastGetShowNum)
          {
            continue;
          }
          lastCheckedItem = one;
          if (RemoveHeadAndCheck(lastCheckedItem))
          {
            return true;
          }
        }
      }
      lastCheckedItem = -1;
      for (int i = 1; i < TYPE_LENGTH; i++)
      {
        var normal = _normals[i];
        for (int j = 0; j < normal.Count - 1; j++)
        {
          if (normal[j] == lastCheckedItem)
          {
            continue;
          }
          lastCheckedItem = normal[j];
          if (RemoveDoubleHeadAndCheck(lastCheckedItem))
          {
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Counts the head (2 tiles) and then each set of three from index 2, adds the claimed counts
    /// and merges types 4 and 5. Any type 1 to 4 with 9 or more gives JiuZhi.
    /// </summary>
    private bool CheckNormalJiuZhiWithHead()
    {
      var typeCounts = new int[TYPE_LENGTH];
      AddTypeCount(0, 2, typeCounts);
      for (int i = 2; i < _result.Count; i += 3)
      {
        AddTypeCount(i, 3, typeCounts);
      }
      var finalTypeCount = new int[TYPE_LENGTH];
      for (int i = 1; i < TYPE_LENGTH; i++)
      {
        finalTypeCount[i] = typeCounts[i] + _unNormalTypeCount[i];
      }
      finalTypeCount[4] += finalTypeCount[5];
      for (int i = 1; i < 5; i++)
      {
        if (finalTypeCount[i] >= 9)
        {
          // When nine only comes from claimed zhong sets added to the wildcard's type, the later
          // Zhong3 for those sets is suppressed.
          if (i == _rascalType && _addUnNormalZhongRascalNum && finalTypeCount[i] < 12)
          {
            _noUnNormaZhong = true;
          }
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Tries other heads to reach JiuZhi. When the current head holds a wildcard,
    /// tile-plus-wildcard heads above it are tried first; then every real pair is tried from the
    /// bottom. Each attempt rewrites _result, and the first with JiuZhi stays.
    /// </summary>
    private bool ChangeNormalHeadForJiuZhi()
    {
      var head = _result[0];
      if (_result[1] == RASCAL)
      {
        for (int i = 0; i < TYPE_LENGTH; i++)
        {
          foreach (var one in _normals[i])
          {
            if (one <= head)
            {
              continue;
            }
            head = one;
            if (!RemoveHeadAndCheck(head))
            {
              continue;
            }
            if (CheckNormalJiuZhiWithHead())
            {
              return true;
            }
          }
        }
        head = -1;
      }
      for (int i = 0; i < TYPE_LENGTH; i++)
      {
        foreach (var one in _normals[i])
        {
          if (one <= head)
          {
            continue;
          }
          head = one;
          if (!RemoveDoubleHeadAndCheck(head))
          {
            continue;
          }
          if (CheckNormalJiuZhiWithHead())
          {
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Reads _result, so it must follow a successful CheckNormalHu. A layout that already gives
    /// PaoFen or JiuZhi is kept. Otherwise a head change is sought, and the layout is restored if
    /// none brings JiuZhi.
    /// </summary>
    private List<Proto_HuItems> GetNormalHuPaoFengAndJiuZhi()
    {
      var items = new List<Proto_HuItems>();
      if (CheckAlreadyPaoFeng())
      {
        items.Add(Proto_HuItems.PaoFen);
      }
      if (CheckNormalJiuZhiWithHead())
      {
        items.Add(Proto_HuItems.JiuZhi);
      }
      if (items.Any())
      {
        return items;
      }
      var tempResult = _result.ToList();
      if (ChangeNormalHeadForJiuZhi())
      {
        items.Add(Proto_HuItems.JiuZhi);
      }
      else
      {
        _result = tempResult;
      }
      return items;
    }

    private void ConfirmNormalHu()
    {
      // Uses the full-hand layout and items saved in Compute; the bai check runs on that layout.
      _result = _normalResult;
      _huItems.AddRange(_normalHuItems);
      TryAddBai();
      _huType = Proto_HuType.Normal;
    }

    private void ConfirmLeftZhongHu()
    {
      // Uses the layout with zhong set aside, in which AddResult3Zhong kept any bai set last.
      _result = _leftZhongResult;
      _huItems.AddRange(_leftZhongHuItems);
      TryAddBai();
      _huType = Proto_HuType.Normal;
    }

    private bool TryAddBai()
    {
      if (_result.Last() == BAI_NUM)
      {
        _huItems.Add(Proto_HuItems.Bai3);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Removes one wildcard and one headItem from copies, then checks that the rest forms sets. It
    /// throws if headItem is not held. With headItem RASCAL, both removals hit bucket 0, which is
    /// why CheckNormalHu asks for two wildcards.
    /// </summary>
    private bool RemoveHeadAndCheck(int headItem)
    {
      if (GetRascalCount() < 1)
      {
        return false;
      }
      var type = headItem.GetMjType();
      var tempNormals = _normals.ToArray();
      tempNormals[0] = tempNormals[0].ToList();
      tempNormals[0].RemoveAt(0);
      tempNormals[type] = tempNormals[type].ToList();
      if (!tempNormals[type].Remove(headItem))
      {
        throw new Exception("showNormals has no headItem:" + headItem);
      }
      if (!CheckNormalNoHead(tempNormals))
      {
        return false;
      }

      _result.InsertRange(0, new[]{headItem, RASCAL});
      return true;
    }

    /// <summary>
    /// Needs two equal tiles next to each other in the sorted bucket. On success (headItem,
    /// headItem) leads _result.
    /// </summary>
    private bool RemoveDoubleHeadAndCheck(int headItem)
    {
      var type = headItem.GetMjType();
      var index = _normals[type].IndexOf(headItem);
      if (index == _normals[type].Count - 1 || _normals[type][index] != _normals[type][index + 1])
      {
        return false;
      }
      var tempNormals = _normals.ToArray();
      tempNormals[type] = tempNormals[type].ToList();
      tempNormals[type].RemoveRange(index, 2);
      if (!CheckNormalNoHead(tempNormals))
      {
        return false;
      }
      _result.InsertRange(0, new[]{headItem, headItem});
      return true;
    }
   
    /// <summary>
    /// Resets _result and fills it with sets from types 1 to 3 (runs allowed), then types 4 and 5,
    /// carrying the wildcard count along. Any type that runs short fails the whole layout.
    /// </summary>
    private bool CheckNormalNoHead(List<int>[] tempNormals)
    {
      var rascalCount = tempNormals[0].Count;
      _result = new List<int>();
      for (int i = 1; i < 4; i++)
      {
        rascalCount = CheckOneType(tempNormals[i], 0, true, rascalCount, ref _result);
        if (rascalCount < 0)
        {
          return false;
        }
      }
      for (int i = 4; i < 6; i++)
      {
        rascalCount = CheckOneType(tempNormals[i], 0, false, rascalCount, ref _result);
        if (rascalCount < 0)
        {
          return false;
        }
      }
      // Exactly three spare wildcards form one more set, put first so that an honour set stays
      // last for TryAddBai. Other leftovers are left out of _result.
      if (rascalCount == 3)
      {
        for (int i = 0; i < 3; i++)
        {
          _result.Insert(0, RASCAL);
        }
      }
      return true;
    }

    #endregion
    #region 非常规检查

    /// <summary>
    /// 检查已经炮风
    /// </summary>
    private bool CheckAlreadyPaoFeng()
    {
      // PaoFen means the head is the last tile paired with a wildcard.
      if (_result[0] == _lastGetShowNum && _result[1] == RASCAL)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// For each claimed set, zhong gives Zhong3 unless JiuZhi depended on those sets or the hand is
    /// QingYiSe, and bai gives Bai3. Any claim other than Pen adds Gang.
    /// </summary>
    private void CheckUnNormalFaGang()
    {
      foreach (var one in _unNormals)
      {
        switch (one.GetPenGangNum())
        {
          case ZHONG_NUM:
            if (!_noUnNormaZhong && !_huItems.Contains(Proto_HuItems.QingYiSe))
            {
              _huItems.Add(Proto_HuItems.Zhong3);
            }
            break;
          case BAI_NUM:
            _huItems.Add(Proto_HuItems.Bai3);
            break;
        }
        if (one.GetPenGangType() != PenGangType.Pen)
        {
          _huItems.Add(Proto_HuItems.Gang);
        }
      }
    }

    #endregion
  }
}
