/*
 * Shows the result of one hu in a room: the winning hand's tiles, each player's score and time,
 * and the scoring hu items with their total. Data comes from SetHuInfosData, or from CurRoom when
 * Show finds none set. Show either fills everything at once or runs HandleSetHuInfo as a coroutine
 * that fades the rows in one by one. The arrow buttons step through the room's list of hu records,
 * and _curHuInfoIndex tracks the one on screen. Close clears both flags, so SetHuInfosData and
 * SetNoAnim apply only to the next Show.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Google.Protobuf.Collections;
using Mahjong.CS_Share.Statics;
using Mahjong.Managers.HttpManagers;
using Mahjong.MonoBases;
using Mahjong.StaticData;
using Mahjong.StaticHelpers;
using Mahjong.UI.DialogBase;
using Proto.ProtoInterface;
using Proto.ProtoTransfers;
using UnityEngine;
using UnityEngine.UI;

namespace Mahjong.UI.DialogImple
{
    public class HuDialog : BaseDialog
    {
        /// <summary>
        /// One scoring row, built from a "Title" and a "Goal" text child; its CanvasGroup is what
        /// the fades change.
        /// </summary>
        class HuItemGoal
        {
            private readonly Text _name;
            private readonly Text _goal;

            /// <summary>
            /// Find returns null for a missing child, and GetComponent on that null throws, so the
            /// row prefab must have both named children.
            /// </summary>
            public HuItemGoal(Transform line)
            {
                _name = line.Find("Title").GetComponent<Text>();
                _goal = line.Find("Goal").GetComponent<Text>();
                CanvasGroup = line.GetComponent<CanvasGroup>();
            }

            public void Clear()
            {
                _name.text = null;
                _goal.text = null;
            }

            public string Name
            {
                set { _name.text = value; }
            }

            public int Goal
            {
                set { _goal.text = value.ToString(); }
            }

            public CanvasGroup CanvasGroup { get; }
        }

        /// <summary>
        /// One player row, read by child position: 0 name, 1 hu times, 2 goal, and the last child
        /// under 3 for the time used.
        /// </summary>
        class UserItem
        {
            private readonly Text _name;
            private readonly Text _huTimes;
            private readonly Text _goal;
            private readonly Text _costTime;

            public UserItem(Transform user)
            {
                _name = user.GetChild(0).GetComponent<Text>();
                _huTimes = user.GetChild(1).GetComponent<Text>();
                _goal = user.GetChild(2).GetComponent<Text>();
                _costTime = user.GetChild(3).GetLastChild().GetComponent<Text>();
                CanvasGroup = user.GetComponent<CanvasGroup>();
            }

            public void Clear()
            {
                _name.text = null;
                _huTimes.text = null;
                _goal.text = null;
                _costTime.text = null;
            }

            public CanvasGroup CanvasGroup { get; }

            public string Name
            {
                set { _name.text = value; }
            }

            public string HuTime
            {
                set { _huTimes.text = value; }
            }

            public int Goal
            {
                set { _goal.text = value.ToString(); }
            }

            public float CostTime
            {
                // Written with the invariant culture, so the decimal separator is a dot whatever
                // the device locale.
                set { _costTime.text = value.TrimTo2().ToString(System.Globalization.CultureInfo.InvariantCulture); }
            }
        }

        #region 参数

        /// <summary>
        /// The widest the tile row may be before SetMjItems scales the tile root down.
        /// </summary>
        private const float MJ_ITEMS_LENGTH = 110.0f;

        /// <summary>
        /// Fade length passed to every ChangeAlphaTo call.
        /// </summary>
        private const float SHOW_WAIT_SECOND = 0.4f;

        #endregion

        #region 引用

        private Transform _mjItemRoot;

        /// <summary>
        /// Fourteen rows, filled in order by SetHuGoals; entries past the fourteenth get no row.
        /// </summary>
        private List<HuItemGoal> _huItemGoalTrsfs;

        private HuItemGoal _totalGoalTrsf;

        /// <summary>
        /// Four player rows, filled in descending score order, not seat order.
        /// </summary>
        private UserItem[] _userItemTrsfs;

        private Text _roomTimeText;

        private Transform _arrowLeftTrsf;

        private Transform _arrowRightTrsf;

        #endregion

        #region 数据

        private Proto_RoomConfig _roomConfig;

        private RepeatedField<Proto_User> _player;

        private RepeatedField<Proto_HuInfo> _allHuInfos;

        /// <summary>
        /// Position in _allHuInfos of the hu on screen; the arrow handlers step from it.
        /// </summary>
        private int _curHuInfoIndex;

        /// <summary>
        /// Set once data is in place; Show reads CurRoom only while it is false.
        /// </summary>
        private bool _initData;

        private bool _noShowAnim;

        #endregion

        #region 类方法

        protected override void Awake()
        {
            base.Awake();

            _mjItemRoot = transform.Find("MjRoot").Find("MjItems");

            var bg = transform.Find("BG");
            _roomTimeText = bg.Find("Title").GetComponentInChildren<Text>();
            var arrow = bg.Find("Arrow");

            _arrowLeftTrsf = arrow.Find("ArrowLeft");
            _arrowRightTrsf = arrow.Find("ArrowRight");
            _arrowLeftTrsf.GetComponent<Button>().onClick.AddListener(OnLeftBtnClicked);
            _arrowRightTrsf.GetComponent<Button>().onClick.AddListener(OnRightBtnClicked);

            var rawImg = bg.Find("RawImage");
            var left = rawImg.Find("Left");
            _huItemGoalTrsfs = new List<HuItemGoal>();
            // Two lines of seven rows each give the fourteen scoring rows; the third child of Left
            // is the total row.
            for (var i = 0; i < 2; i++)
            {
                var lineTrsf = left.GetChild(i);
                for (var j = 0; j < 7; j++)
                {
                    var itemGoal = new HuItemGoal(lineTrsf.GetChild(j));
                    _huItemGoalTrsfs.Add(itemGoal);
                }
            }

            _totalGoalTrsf = new HuItemGoal(left.GetChild(2));

            var right = rawImg.Find("Right");
            var users = right.Find("Users");
            _userItemTrsfs = new UserItem[4];
            for (var i = 0; i < 4; i++)
            {
                _userItemTrsfs[i] = new UserItem(users.GetChild(i));
            }

            var confirmBtn = bg.Find("ConfirmBtn").GetComponent<Button>();
            SetGoBackBtn(confirmBtn);
        }

        #endregion

        #region 公共方法

        public void SetNoAnim()
        {
            _noShowAnim = true;
        }

        /// <summary>
        /// When called before Show, these records replace the current room's data for that Show.
        /// </summary>
        public void SetHuInfosData(
            Proto_RoomConfig roomConfig,
            RepeatedField<Proto_User> users,
            RepeatedField<Proto_HuInfo> allHuInfos)
        {
            _roomConfig = roomConfig;
            _player = users;
            _allHuInfos = allHuInfos;
            _initData = true;
        }

        public override void Show(bool noAnim, bool isBack)
        {
            base.Show(noAnim, isBack);

            if (!_initData)
            {
                _roomConfig = CurRoom.Instance.SelfRoomData.RoomData.RoomConfig;
                _player = CurRoom.Instance.SelfRoomData.RoomData.RoomUsers;
                _allHuInfos = CurRoom.Instance.SelfRoomData.RoomData.HuInfoPerTime;
                _initData = true;
            }

            // Fills synchronously and skips the coroutine, so nothing fades.
            if (_noShowAnim)
            {
                SetHuInfoNoAnim();
                return;
            }

            // With no hu given, the last record is shown and its rows fade in.
            StartCoroutine(HandleSetHuInfo());
        }

        public override void Close(bool noAnim, bool isExistInStack)
        {
            base.Close(noAnim, isExistInStack);
            // Resetting here makes the next Show without SetHuInfosData read CurRoom again.
            _initData = false;
            _noShowAnim = false;
        }

        #endregion

        #region 私有方法

        private void OnRightBtnClicked()
        {
            // At the last record nothing happens; for example, with three records and index 2, 2 +
            // 1 >= 3 returns.
            if (_curHuInfoIndex + 1 >= _allHuInfos.Count)
            {
                return;
            }

            SetHuInfoNoAnim(_allHuInfos[_curHuInfoIndex + 1]);
        }

        private void OnLeftBtnClicked()
        {
            if (_curHuInfoIndex - 1 < 0)
            {
                return;
            }

            SetHuInfoNoAnim(_allHuInfos[_curHuInfoIndex - 1]);
        }

        /// <summary>
        /// A null huInfo means the last record, as in HandleSetHuInfo.
        /// </summary>
        private void SetHuInfoNoAnim(Proto_HuInfo huInfo = null)
        {
            // A fill still running for another hu stops, so it writes nothing over this one.
            StopAllCoroutines();
            HandleSetHuInfo(huInfo).HandleDirect();
        }

        private void Clear()
        {
            foreach (var goal in _huItemGoalTrsfs)
            {
                goal.Clear();
            }

            foreach (var user in _userItemTrsfs)
            {
                user.Clear();
            }

            _totalGoalTrsf.Clear();
            // The loop ends only when DespawnItem takes the first child off _mjItemRoot.
            while (_mjItemRoot.childCount > 0)
            {
                AllMjItems.Instance.DespawnItem(_mjItemRoot.GetChild(0));
            }
        }

        private IEnumerator HandleSetHuInfo(Proto_HuInfo huInfo = null)
        {
            Clear();

            if (huInfo == null)
            {
                huInfo = _allHuInfos.Last();
            }

            // With three records and index 0, the left arrow is hidden and the right one shown.
            _curHuInfoIndex = _allHuInfos.IndexOf(huInfo);
            _arrowLeftTrsf.gameObject.SetActive(_curHuInfoIndex > 0);
            _arrowRightTrsf.gameObject.SetActive(_curHuInfoIndex < _allHuInfos.Count - 1);

            // PlayTime is shown plus one, so PlayTime 0 in a four-round room reads "1/4"; the
            // dealer name is looked up in MjConst.HuFang by Dealer.
            _roomTimeText.text = $"{huInfo.PlayTime + 1}/" +
                                 $"{_roomConfig.PlayTimes}圈" +
                                 $"<color=#FCF25EFF> {MjConst.HuFang[huInfo.Dealer]}" +
                                 $"({huInfo.HuTimes}庄)</color>";

            // The tiles are placed at once; faCount counts the Fa entries among the hu items.
            SetMjItems(
                huInfo.Normals.ToList(),
                huInfo.UnNormals.ToList(),
                huInfo.HuItems.Count(s => s == Proto_HuItems.Fa),
                huInfo.Rascal);
            // SetUser yields only once and does not wait for its own fades, while SetHuGoals waits
            // on each row.
            yield return SetUser(huInfo);
            yield return SetHuGoals(huInfo.HuItems);
        }

        private IEnumerator SetHuGoals(RepeatedField<Proto_HuItems> huItems)
        {
            // The comparer compares i2 with i1, so true sorts before false: doubled items come
            // first, then higher configured goals, and equal items end up next to each other.
            huItems.Sort();
            var huGoals = _roomConfig.HuGoals;

            // Doubled items first, then the higher goals.
            huItems.Sort((i1, i2) =>
            {
                var doubled = _roomConfig.DoubleGoalHuItems.Contains(i2).CompareTo(_roomConfig.DoubleGoalHuItems.Contains(i1));
                return doubled != 0 ? doubled : (int) (huGoals[(uint) i2] - huGoals[(uint) i1]);
            });

            // Counting lets repeated items share one row, labelled "name * n".
            var huItemCount = new Dictionary<Proto_HuItems, int>();
            foreach (var huItem in huItems)
            {
                if (huItemCount.ContainsKey(huItem))
                {
                    huItemCount[huItem]++;
                }
                else
                {
                    huItemCount[huItem] = 1;
                }
            }

            var huItemGoalDict = _roomConfig.HuGoals;
            var index = 0;
            var totalGoal = 0;
            foreach (var item in huItemCount)
            {
                // Items past the fourteenth row are neither shown nor added to totalGoal.
                if (index == _huItemGoalTrsfs.Count)
                {
                    break;
                }

                var itemGoal = _huItemGoalTrsfs[index].CanvasGroup;
                itemGoal.alpha = 0;
                var huItemName = item.Key.GetNameStr();
                if (item.Value > 1)
                {
                    huItemName += $" * {item.Value}";
                }

                if (_roomConfig.DoubleGoalHuItems.Contains(item.Key))
                {
                    huItemName += "(加倍)";
                }

                _huItemGoalTrsfs[index].Name = huItemName;
                // The config goal times the count; for example, goal 2 seen three times gives 6.
                var itemGoalValue = (int) huItemGoalDict[(uint) item.Key] * item.Value;
                _huItemGoalTrsfs[index].Goal = itemGoalValue;
                totalGoal += itemGoalValue;
                // Each row finishes fading before the next one is filled.
                yield return MoveObj.Instance.ChangeAlphaTo(itemGoal, 1, SHOW_WAIT_SECOND);
                index++;
            }

            var totalGoalGroup = _totalGoalTrsf.CanvasGroup;
            totalGoalGroup.alpha = 0;
            // Doubled via 2 to the power of the doubled entries, repeats included; for example, a
            // sum of 10 with two doubled entries gives 40.
            _totalGoalTrsf.Goal =
                totalGoal * (int) Math.Pow(2, huItems.Count(s => _roomConfig.DoubleGoalHuItems.Contains(s)));
            _totalGoalTrsf.Name = "胡牌总分:";
            yield return MoveObj.Instance.ChangeAlphaTo(totalGoalGroup, 1, SHOW_WAIT_SECOND);
        }

        /// <summary>
        /// Maps seat to score and sorts by score descending, so row 0 holds the highest score. A
        /// fifth score would index past the four rows and throw.
        /// </summary>
        private IEnumerator SetUser(Proto_HuInfo huInfo)
        {
            var huGoalsDict = new Dictionary<int, int>();
            for (var i = 0; i < huInfo.HuGoals.Count; i++)
            {
                huGoalsDict[i] = huInfo.HuGoals[i];
            }

            var huGoalSortDict = huGoalsDict.OrderBy(s => -s.Value).ToDictionary(s => s.Key, o => o.Value);
            var index = 0;
            foreach (var item in huGoalSortDict)
            {
                var user = _userItemTrsfs[index];
                var userGroup = _userItemTrsfs[index].CanvasGroup;
                userGroup.alpha = 0;

                var userIndex = item.Key;
                var userGoal = item.Value;
                user.Name = _player[userIndex].UserName;
                user.Goal = userGoal;
                // Seats with no UseTime entry show 0.
                user.CostTime = huInfo.UseTime.Count > userIndex ? huInfo.UseTime[userIndex] : 0;
                // Only row 0 (when the winner is the dealer) or row 3 (otherwise) gets a hu-times
                // label; every other row stays as Clear left it.
                if (index == 0 && huInfo.HuUserIndex == huInfo.Dealer)
                {
                    _userItemTrsfs[0].HuTime = huInfo.HuTimes + "庄";
                }

                if (index == 3 && huInfo.HuUserIndex != huInfo.Dealer)
                {
                    _userItemTrsfs[3].HuTime = "下" + huInfo.HuTimes + "庄";
                }

                // Not awaited, so all player rows fade together.
                MoveObj.Instance.ChangeAlphaTo(userGroup, 1, SHOW_WAIT_SECOND);
                index++;
            }

            yield return null;
        }

        /// <summary>
        /// Lays the tiles out on one line, stepping 7.41 units per tile, and scales the root so the
        /// line fits MJ_ITEMS_LENGTH.
        /// </summary>
        private void SetMjItems(List<int> normals, List<int> unNormals, int faCount, int rascal)
        {
            var allLength = normals.Count * 7.41f;
            allLength -= unNormals.Sum(s => MjHelper.PenGanLength[s.GetPenGangType()]);
            if (faCount > 0)
            {
                // Subtracting -9.8 adds 9.8, plus 7.41 for each Fa tile after the first.
                allLength -= -9.8f;
                allLength += 7.41f * (faCount - 1);
            }

            var rate = 1.0f;
            var finalLength = allLength;
            // Shrinks in steps of 0.1 until the line fits; for example, a length of 130 gives 117
            // at 0.9 and 104 at 0.8, so the scale becomes 0.8.
            while (finalLength > MJ_ITEMS_LENGTH)
            {
                rate -= 0.1f;
                finalLength = allLength * rate;
            }

            _mjItemRoot.localScale = new Vector3(rate, rate, rate);

            // Placement starts here and mostly steps left by 7.41 per tile.
            var offsetX = (allLength - 7.41f) / 2;

            if (faCount > 0)
            {
                for (var i = 0; i < faCount; i++)
                {
                    var trsf = AllMjItems.Instance.GetItemByInt(99, false, rascal);
                    trsf.SetParentEx(_mjItemRoot);
                    trsf.localPosition = new Vector3(offsetX, 0, 0);
                    offsetX -= 7.41f;
                }

                // Undoes the last step, then shifts by -9.8 before the melds.
                offsetX += 7.41f;
                offsetX += -9.8f;
            }

            // This rewrites the local list from ToList, so the HuInfo record is left unchanged.
            for (var i = 0; i < unNormals.Count; i++)
            {
                if (unNormals[i].GetPenGangNum() == rascal)
                {
                    var rascalValue = unNormals[i] % 100;
                    unNormals[i] = 5100 + rascalValue;
                }
            }

            foreach (var unNormal in unNormals)
            {
                var type = unNormal.GetPenGangType();
                var item =
                    AllMjItems.Instance.GetUnNormalByType(type, true, false);

                item.SetParentEx(_mjItemRoot);
                item.localPosition = new Vector3(offsetX, 0, 0);
                // One tile is spawned into each child slot of the meld item.
                for (var j = 0; j < item.childCount; j++)
                {
                    AllMjItems.Instance.GetItemByInt(unNormal.GetPenGangNum(), false, rascal).SetParentEx(item.GetChild(j));
                }

                // Each meld moves offsetX by its PenGanLength entry, while each normal tile moves
                // it by -7.41.
                offsetX += MjHelper.PenGanLength[unNormal.GetPenGangType()];
            }

            foreach (var tile in normals)
            {
                var trsf = AllMjItems.Instance.GetItemByInt(tile, false, rascal);
                trsf.SetParentEx(_mjItemRoot);
                trsf.localPosition = new Vector3(offsetX, 0, 0);
                offsetX -= 7.41f;
            }
        }

        #endregion
    }
}
