/*
 * Builds and checks a winning hand in a test scene. Tiles are picked from a fixed grid into a hand
 * row and into up to four pen/gang lines, while a rascal tile can be swapped at any time. Every
 * action moves ChooseCount, a label that doubles as the hand counter. At 14 the check button runs
 * two hu calculators and accepts the hand only if their sorted results match, then shows the
 * result dialog. The upload button then sends the hand, the rascal and the outcome to the server,
 * together with the tester's yes/no verdict.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Google.Protobuf.Collections;
using Mahjong.CS_Share;
using Mahjong.CS_Share.Enums;
using Mahjong.CS_Share.HuPaiHelpers;
using Mahjong.CS_Share.Statics;
using Mahjong.Managers;
using Mahjong.MonoBases;
using Mahjong.StaticHelpers;
using Mahjong.UI.DialogBase;
using Mahjong.UI.DialogImple;
using Mahjong.UI.StaticUI;
using Proto.ProtoInterface;
using UnityEngine;
using UnityEngine.UI;

namespace Mahjong.Scenes.Test
{
    public class TestMjHu : FingerTouchBase
    {
        private const string FULL_COUNT = "胡";

        /// <summary>
        /// Four grid rows, Line1 to Line4, holding the tiles that can be picked; a click on a child
        /// of any of them picks that tile.
        /// </summary>
        private List<Transform> _lines;

        private Transform _rascalRoot;

        /// <summary>
        /// Real number of the rascal tile. Every shown tile is built from ToShowNum with this
        /// value, so changing it requires a full Refresh.
        /// </summary>
        private int _rascalNum;

        private Transform _paiRoot;

        /// <summary>
        /// Lines UnNormals/1 to /4. Line i holds the group for _unNormals[i], so both lists must
        /// stay in the same order.
        /// </summary>
        private List<Transform> _unNormalLines;

        private TestCanvas _testCanvas;

        private Text _chooseCountText;

        private Button _checkHuBtn;

        private Button _uploadBtn;

        /// <summary>
        /// Real numbers of the tiles under _paiRoot, in child order; GeneUsedRealNum rebuilds it,
        /// so it is only current right after that call.
        /// </summary>
        private List<int> _realNormals;

        /// <summary>
        /// One code per pen/gang group: real number times 100 plus 40 for pen, 30 for ming gang or
        /// 20 for an gang; a pen of 23 is stored as 2340.
        /// </summary>
        private List<int> _unNormals;

        private List<Proto_HuItems> _huItems;

        /// <summary>
        /// Result of the last check, uploaded by UploadClicked; a failed or never-run check leaves
        /// it false with _huItems empty.
        /// </summary>
        private bool _canHu;

        private bool _init;

        /// <summary>
        /// Counts the hand with each group counted as 3, and keeps it only in the label text: the
        /// marker text stands for 14, any other text is parsed as a number. The setter reads the
        /// old value through the getter before writing, and nudges the last hand tile 4 units left
        /// when leaving 14 and 4 right when reaching 14, so the fourteenth tile stands apart. Any
        /// change hides the upload button, so stale results cannot be uploaded.
        /// </summary>
        private int ChooseCount
        {
            get
            {
                if (_chooseCountText.text != "胡")
                    return int.Parse(_chooseCountText.text);
                return 14;
            }
            set
            {
                _uploadBtn.gameObject.SetActive(false);
                if (ChooseCount == 14 && value < 14)
                {
                    Transform lastItem = _paiRoot.GetLastChild();
                    lastItem.localPosition = new Vector3(lastItem.localPosition.x - 4f, 0f);
                }
                else if (ChooseCount < 14 && value == 14)
                {
                    Transform lastItem = _paiRoot.GetLastChild();
                    lastItem.localPosition = new Vector3(lastItem.localPosition.x + 4f, 0f);
                }

                if (value == 14)
                {
                    _checkHuBtn.interactable = true;
                    _chooseCountText.text = "胡";
                }
                else
                {
                    _checkHuBtn.interactable = false;
                    _chooseCountText.text = value.ToString();
                }
            }
        }

        /// <summary>
        /// Wires the canvas buttons and empties the scene rows once. Each child is detached before
        /// Destroy because Unity destroys at the end of the frame and childCount would never drop.
        /// The rascal is read from PlayerPrefs "TestRascal", whose missing value 0 becomes 11.
        /// Tiles are not laid out here; Update waits until the tile pool is ready.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            Cameras.Add(CameraNames.ChooseMjCamera.FindCamera());
            _testCanvas = GameController.Instance.Canvas.GetComponent<TestCanvas>();
            _chooseCountText = GameController.Instance.Canvas.Find("CheckHu").GetComponent<Text>();
            _checkHuBtn = _chooseCountText.GetComponent<Button>();
            _checkHuBtn.onClick.AddListener(delegate { StartCoroutine(CheckHuBtnClicked()); });
            _checkHuBtn.interactable = false;
            _uploadBtn = GameController.Instance.Canvas.Find("Upload").GetComponent<Button>();
            _uploadBtn.onClick.AddListener(delegate { StartCoroutine(UploadClicked()); });
            _uploadBtn.gameObject.SetActive(false);
            Transform leftRoot = base.transform.Find("Left");
            _rascalRoot = leftRoot.Find("Rascal");
            while (_rascalRoot.childCount > 0)
            {
                Transform child = _rascalRoot.GetChild(0);
                child.SetParent(null);
                Destroy(child.gameObject);
            }

            _lines = new List<Transform>();
            for (int i = 1; i < 5; i++)
            {
                _lines.Add(base.transform.Find("Line" + i));
            }

            foreach (Transform line in _lines)
            {
                while (line.childCount > 0)
                {
                    Transform child = line.GetChild(0);
                    child.SetParent(null);
                    Destroy(child.gameObject);
                }
            }

            _paiRoot = base.transform.Find("Used");
            while (_paiRoot.childCount > 0)
            {
                Transform child = _paiRoot.GetChild(0);
                child.SetParent(null);
                Destroy(child.gameObject);
            }

            Transform unNormalsRoot = leftRoot.Find("UnNormals");
            _unNormalLines = new List<Transform>();
            for (int j = 1; j < 5; j++)
            {
                _unNormalLines.Add(unNormalsRoot.Find(j.ToString()));
            }

            foreach (Transform unNormalLine in _unNormalLines)
            {
                while (unNormalLine.childCount > 0)
                {
                    Transform child = unNormalLine.GetChild(0);
                    child.SetParent(null);
                    Destroy(child.gameObject);
                }
            }

            _rascalNum = PlayerPrefs.GetInt("TestRascal");
            if (_rascalNum == 0)
                _rascalNum = 11;
            _realNormals = new List<int>();
            _unNormals = new List<int>();
            _huItems = new List<Proto_HuItems>();
            _init = false;
        }

        /// <summary>
        /// Puts the hand through ComputeHu and then CheckHu, which takes the real numbers and the
        /// bottom result from ComputeHu. Any failure, a different count or any differing element in
        /// the sorted result lists shows the same refusal and stops.
        /// </summary>
        private IEnumerator CheckHuBtnClicked()
        {
            _uploadBtn.gameObject.SetActive(true);
            _huItems.Clear();
            Proto_HuType huType;
            _canHu = false;
            // Refresh the real-number list, since clicks change _paiRoot without updating it.
            GeneUsedRealNum();
            List<int> showNormals = new List<int>();
            foreach (int realNormal in _realNormals)
            {
                showNormals.Add(realNormal.ToShowNum(_rascalNum));
            }

            // The last child of the hand row is the tile checked as the winning tile; it is also
            // in _realNormals, which was read from every child.
            int itemRealNum = _paiRoot.GetLastChild().GetItemRealNum();
            int showNum = itemRealNum.ToShowNum(_rascalNum);
            bool computed = ComputeHu.Compute(showNormals, _unNormals, showNum, _rascalNum, out huType, out var newHuResult,
                out var newShouBottomResult);
            newHuResult.Sort();
            if (!computed)
            {
                yield return MsgBox.Instance.Show("不能胡");
                yield break;
            }

            if (!CheckHu.Check(newShouBottomResult, _realNormals, _unNormals, itemRealNum, _rascalNum, 0, false, huType,
                    out var checkedItems))
            {
                yield return MsgBox.Instance.Show("不能胡");
                yield break;
            }

            checkedItems.Sort();
            if (newHuResult.Count != checkedItems.Count)
            {
                yield return MsgBox.Instance.Show("不能胡");
                yield break;
            }

            for (int i = 0; i < newHuResult.Count; i++)
            {
                if (newHuResult[i] != checkedItems[i])
                {
                    yield return MsgBox.Instance.Show("不能胡");
                    yield break;
                }
            }

            // Builds the proto result with zeroed per-seat arrays and four users that all share id
            // 1, just enough for HuDialog to render.
            Proto_HuRes huRes =
                InterfaceGene.GeneHuRes(checkedItems, new int[4] { 0, 0, 0, 0 }, 0, newShouBottomResult, _unNormals,
                    new int[4] { 0, 0, 0, 0 });
            Proto_HuInfo huInfo = InterfaceEntityGene.GeneHuInfo(huRes, 0, 1, _rascalNum, 1, new int[4] { 0, 0, 0, 0 });
            Proto_RoomConfig roomConfig = RoomConfigEx.DefaultConfig;
            RepeatedField<Proto_User> playerInfo = new RepeatedField<Proto_User>
            {
                InterfaceEntityGene.GeneUser(1uL, "天", Proto_Gender.Boy),
                InterfaceEntityGene.GeneUser(1uL, "下", Proto_Gender.Boy),
                InterfaceEntityGene.GeneUser(1uL, "第", Proto_Gender.Boy),
                InterfaceEntityGene.GeneUser(1uL, "一", Proto_Gender.Boy)
            };
            // Only a passing check stores items and sets _canHu, which is what a later upload
            // reports.
            _huItems = checkedItems;
            _canHu = true;
            DialogResult<HuDialog> dialogResult = Dialog.Instance.Show<HuDialog>();
            // Data is set in DialogReady because the dialog is only usable once it has loaded.
            dialogResult.DialogReady = delegate(HuDialog dialog)
            {
                dialog.SetHuInfosData(roomConfig, playerInfo, new RepeatedField<Proto_HuInfo> { huInfo });
                dialog.SetNoAnim();
            };
            yield return dialogResult;
        }

        /// <summary>
        /// Asks whether the shown result is right: Cancel aborts, Yes sends available as true and
        /// No sends false, so wrong results are uploaded too.
        /// </summary>
        private IEnumerator UploadClicked()
        {
            BoxAsyn msgBox = MsgBox.Instance.Show("测试结果是否正确", MsgBoxStyle.YesNoCancel);
            yield return msgBox;
            if (msgBox.Result == MsgBoxResult.Cancel)
                yield break;
            bool available = msgBox.Result == MsgBoxResult.Yes;
            GlobalMask.Instance.Show("正在上传测试用例");
            WaitForFinished upTestInfo = TestInfoProxy.UploadTestInfo(InterfaceEntityGene.GeneTestInfo(_realNormals,
                _unNormals, _rascalNum, _canHu, _huItems, available));
            yield return upTestInfo;
            // The upload's Msg is cast to bool to choose the success or failure text; the mask is
            // hidden only after that box is closed.
            yield return MsgBox.Instance.Show(((bool)upTestInfo.Msg ? "上传成功" : "上传失败"));
            GlobalMask.Instance.Hide();
        }

        protected override void Update()
        {
            base.Update();
            // Runs once, on the first frame where the tile pool reports ready; until then both
            // layout and touch stay off.
            if (!_init)
            {
                if (!AllMjItems.Instance.IsMjItemInitReady)
                    return;
                _init = true;
                Refresh();
                ItemTouchEnabled = true;
            }
        }

        private void Refresh()
        {
            RefreshRascal();
            RefreshCenter();
            RefreshUsed();
        }

        /// <summary>
        /// The loop ends only because DespawnItem takes each child off the root.
        /// </summary>
        private void RefreshRascal()
        {
            while (_rascalRoot.childCount > 0)
            {
                AllMjItems.Instance.DespawnItem(_rascalRoot.GetChild(0));
            }

            AllMjItems.Instance.GetItemByInt(8, isOpen: false, _rascalNum).SetParentEx(_rascalRoot);
        }

        private void RefreshCenter()
        {
            foreach (Transform line in _lines)
            {
                while (line.childCount > 0)
                {
                    AllMjItems.Instance.DespawnItem(line.GetChild(0));
                }
            }

            // Lays out 27 tiles as 3 rows of 9 with real number (i+1)*10+j+1 at x = 7.41*j; i=1,
            // j=4 gives 25 at x=29.64. Line4 holds 41 to 44 at columns 0 to 3 and 51 to 53 at
            // columns 4 to 6.
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    int realNum = (i + 1) * 10 + j + 1;
                    Transform item =
                        AllMjItems.Instance.GetItemByInt(realNum.ToShowNum(_rascalNum), isOpen: false, _rascalNum);
                    item.SetParentEx(_lines[i]);
                    item.localPosition = new Vector3(7.41f * (float)j, 0f);
                }
            }

            for (int k = 0; k < 4; k++)
            {
                int windNum = 41 + k;
                Transform windItem =
                    AllMjItems.Instance.GetItemByInt(windNum.ToShowNum(_rascalNum), isOpen: false, _rascalNum);
                windItem.SetParentEx(_lines[3]);
                windItem.localPosition = new Vector3(7.41f * (float)k, 0f);
            }

            for (int l = 0; l < 3; l++)
            {
                int dragonNum = 51 + l;
                Transform dragonItem =
                    AllMjItems.Instance.GetItemByInt(dragonNum.ToShowNum(_rascalNum), isOpen: false, _rascalNum);
                dragonItem.SetParentEx(_lines[3]);
                dragonItem.localPosition = new Vector3(7.41f * (float)(l + 4), 0f);
            }
        }

        /// <summary>
        /// Rebuilds the hand so every tile is drawn again with the current rascal. Respawned tiles
        /// go back in the same order, and ChooseCount drops and rises once per tile, which also
        /// moves the 4-unit offset of the last tile.
        /// </summary>
        private void RefreshUsed()
        {
            GeneUsedRealNum();
            while (_paiRoot.childCount > 0)
            {
                AllMjItems.Instance.DespawnItem(_paiRoot.GetChild(0));
                ChooseCount--;
            }

            foreach (int realNormal in _realNormals)
            {
                Transform item = AllMjItems.Instance.GetItemByInt(realNormal.ToShowNum(_rascalNum), isOpen: true,
                    _rascalNum);
                item.SetParentEx(_paiRoot);
                float x = (float)(_paiRoot.childCount - 1) * 7.41f;
                item.localPosition = new Vector3(x, 0f);
                ChooseCount++;
            }
        }

        private void GeneUsedRealNum()
        {
            _realNormals.Clear();
            for (int i = 0; i < _paiRoot.childCount; i++)
            {
                _realNormals.Add(_paiRoot.GetChild(i).GetItemRealNum());
            }
        }

        /// <summary>
        /// Three click targets: a grid tile picks it, a hand tile removes it, anything else is
        /// tried as a tile inside a group.
        /// </summary>
        protected override void OnFingerClicked(Transform hitTrsf)
        {
            base.OnFingerClicked(hitTrsf);
            if (!hitTrsf)
                return;
            if (_lines.Contains(hitTrsf.parent))
            {
                HandleCenterClicked(hitTrsf.GetItemRealNum());
                return;
            }

            if (hitTrsf.parent == _paiRoot)
            {
                ChooseCount--;
                int siblingIndex = hitTrsf.GetSiblingIndex();
                AllMjItems.Instance.DespawnItem(hitTrsf);
                // DespawnItem has taken the clicked tile out, so the tiles that followed now start
                // at siblingIndex and each slides left by one 7.41 slot.
                for (int i = siblingIndex; i < _paiRoot.childCount; i++)
                {
                    Transform moving = _paiRoot.GetChild(i);
                    MoveObj.Instance.MoveTo(moving, new Vector3(moving.localPosition.x - 7.41f, 0f, 0f), SceneConst.Speed);
                }

                return;
            }

            TryPenGangClicked(hitTrsf);
        }

        /// <summary>
        /// Removes a whole pen/gang group when one of its tiles is clicked. The hierarchy is tile,
        /// slot, group, line; a click at any other depth finds no matching line and does nothing.
        /// </summary>
        private void TryPenGangClicked(Transform hitTrsf)
        {
            if (!hitTrsf.parent)
                return;
            Transform group = hitTrsf.parent.parent;
            if (!group)
                return;
            Transform line = group.parent;
            if (!_unNormalLines.Contains(line))
                return;
            // A group counts as 3 even when it is a gang of 4 tiles, matching the += 3 in
            // ChooseItem.
            ChooseCount -= 3;
            int siblingIndex = line.GetSiblingIndex();
            _unNormals.RemoveAt(siblingIndex);
            AllMjItems.Instance.DespawnItem(group);
            // Lifts each later group up one line so line i keeps matching _unNormals[i]; the loop
            // stops early at the first empty line.
            for (int i = siblingIndex; i < _unNormals.Count; i++)
            {
                if (_unNormalLines[i + 1].childCount == 0)
                    break;
                _unNormalLines[i + 1].GetChild(0).SetParentEx(_unNormalLines[i]);
            }
        }

        private void HandleCenterClicked(int realNum)
        {
            ChooseItem(realNum, _testCanvas.ChooseMjType);
        }

        /// <summary>
        /// Applies a grid pick under the current mode. Pai adds a tile while fewer than 14 are
        /// counted and fewer than four copies are known. Pen and gang add a group only at 11 or
        /// fewer, so the total cannot pass 14, and only if too few copies are known; 52, the
        /// rascal, and 51 while the rascal is 52 are refused. Rascal is refused if a group already
        /// holds that tile, or holds 51 when 52 is chosen.
        /// </summary>
        public void ChooseItem(int realNum, ChooseMjType chooseMjType)
        {
            int showNum = realNum.ToShowNum(_rascalNum);
            switch (chooseMjType)
            {
                case ChooseMjType.Pai:
                    if (ChooseCount != 14 && realNum.GetAllKnowItems().Count != 4)
                    {
                        Transform item = AllMjItems.Instance.GetItemByInt(showNum, isOpen: true, _rascalNum);
                        item.SetParentEx(_paiRoot);
                        float x = (float)(_paiRoot.childCount - 1) * 7.41f;
                        item.localPosition = new Vector3(x, 0f);
                        ChooseCount++;
                    }

                    break;
                case ChooseMjType.Rascal:
                    if (_unNormals.Any((int s) => s.GetPenGangNum() == realNum) ||
                        (realNum == 52 && _unNormals.Any((int s) => s.GetPenGangNum() == 51)))
                        break;
                    _rascalNum = realNum;
                    Refresh();
                    break;
                case ChooseMjType.Pen:
                    if (ChooseCount > 11 || realNum.GetAllKnowItems().Count > 1 || realNum == 52 ||
                        realNum == _rascalNum || realNum == 51 && _rascalNum == 52)
                        break;
                    ChooseCount += 3;
                    Transform penGroup =
                        AllMjItems.Instance.GetUnNormalByType(PenGangType.Pen);
                    for (int l = 0; l < 3; l++)
                    {
                        AllMjItems.Instance.GetItemByInt(showNum, isOpen: true, _rascalNum)
                            .SetParentEx(penGroup.GetChild(l));
                    }

                    // The new group goes on the line matching its index, which keeps it in line
                    // with _unNormals.
                    _unNormals.Add(realNum * 100 + 40);
                    penGroup.SetParentEx(_unNormalLines[_unNormals.Count - 1]);
                    break;
                case ChooseMjType.MingGang:
                    if (ChooseCount > 11 || realNum.GetAllKnowItems().Count > 0 || realNum == 52 ||
                        realNum == _rascalNum || realNum == 51 && _rascalNum == 52)
                        break;
                    ChooseCount += 3;
                    Transform mingGangGroup =
                        AllMjItems.Instance.GetUnNormalByType(PenGangType.MingGang);
                    for (int k = 0; k < 4; k++)
                    {
                        AllMjItems.Instance.GetItemByInt(showNum, isOpen: true, _rascalNum)
                            .SetParentEx(mingGangGroup.GetChild(k));
                    }

                    _unNormals.Add(realNum * 100 + 30);
                    mingGangGroup.SetParentEx(_unNormalLines[_unNormals.Count - 1]);
                    break;
                case ChooseMjType.AnGang:
                    if (ChooseCount > 11 || realNum.GetAllKnowItems().Count > 0 || realNum == 52 ||
                        realNum == _rascalNum || realNum == 51 && _rascalNum == 52)
                        break;
                    ChooseCount += 3;
                    Transform anGangGroup = AllMjItems.Instance.GetUnNormalByType(PenGangType.AnGang);
                    for (int j = 0; j < 4; j++)
                    {
                        AllMjItems.Instance.GetItemByInt(showNum, isOpen: true, _rascalNum)
                            .SetParentEx(anGangGroup.GetChild(j));
                    }

                    _unNormals.Add(realNum * 100 + 20);
                    anGangGroup.SetParentEx(_unNormalLines[_unNormals.Count - 1]);
                    break;
            }
        }

        /// <summary>
        /// Groups are removed from the last line to the first, so none has to be shifted up.
        /// GetLastChild goes down to a tile inside the group so TryPenGangClicked sees the depth it
        /// expects.
        /// </summary>
        public void Clear()
        {
            for (int index = _unNormalLines.Count - 1; index > -1; index--)
            {
                Transform line = _unNormalLines[index];
                if (line.childCount != 0)
                    TryPenGangClicked(GetLastChild(line));
            }

            while (_paiRoot.childCount > 0)
            {
                ChooseCount--;
                AllMjItems.Instance.DespawnItem(_paiRoot.GetChild(0));
            }
        }

        /// <summary>
        /// Follows the first child at every level and returns the deepest one reached, or trsf
        /// itself when it has no children.
        /// </summary>
        private Transform GetLastChild(Transform trsf)
        {
            if (trsf.childCount == 0)
                return trsf;
            return GetLastChild(trsf.GetChild(0));
        }
    }
}
