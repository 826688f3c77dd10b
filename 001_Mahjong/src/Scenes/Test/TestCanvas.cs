/*
 * A debug canvas that checks the hand-win computation against stored test cases. Each case is a
 * JSON Proto_TestInfo string, stored one per line in right.txt or wrong.txt under
 * FileReader.Instance.FilePath/TestInfo. Two HashSets mirror these files; ReloadList fills a set
 * from its file and SaveList writes the set back. On Android, an info panel lists the wrong cases,
 * and each row can load its case into TestMjHu, move it to the right set, or delete it.
 * TestAllRight reruns every right case on a pool thread and moves failures into the wrong set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mahjong.CS_Share.Entities;
using Mahjong.CS_Share.HuPaiHelpers;
using Mahjong.CS_Share.Statics;
using Mahjong.MonoBases;
using Mahjong.UI.StaticUI;
using Proto.ProtoInterface;
using Proto.ProtoTransfers.Interfaces;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

namespace Mahjong.Scenes.Test
{
    public class TestCanvas : BaseCanvas
    {
        private const string RIGHT = "right";
        private const string WRONG = "wrong";

        /// <summary>
        /// Each set is the in-memory copy of one file, and each element is one whole JSON case, so
        /// identical lines collapse into one entry.
        /// </summary>
        private readonly HashSet<string> _wrongList = new HashSet<string>();
        private readonly HashSet<string> _rightList = new HashSet<string>();

        private enum CheckType
        {
            Right,
            Wrong,
        }

        private ScrollList _scrollList;

        /// <summary>
        /// The dropdown index is cast straight to the enum, so the dropdown option order must match
        /// the enum member order.
        /// </summary>
        public ChooseMjType ChooseMjType { get; private set; }

        private TestMjHu _testMjHu;
        private Transform _testInfoPanel;


        protected override void Awake()
        {
            base.Awake();
            
            // Refresh and the row click handlers load cases into this instance.
            _testMjHu = FindObjectOfType<TestMjHu>();

            transform.Find("RefreshBtn").GetComponent<Button>().onClick.AddListener(Refresh);

            transform.Find("Dropdown").GetComponent<Dropdown>().onValueChanged.AddListener(index =>
            {
                ChooseMjType = (ChooseMjType) index;
            });


            _testInfoPanel = transform.Find("TestInfoPanel");
            _testInfoPanel.gameObject.SetActive(false);
            // The info panel and its list are wired only on Android; on other platforms the panel
            // stays hidden.
            if (Application.platform == RuntimePlatform.Android)
            {
                _testInfoPanel.GetComponent<Button>().onClick.AddListener(() =>
                {
                    _testInfoPanel.gameObject.SetActive(false);
                });

                transform.Find("OpenTestInfo").GetComponent<Button>().onClick.AddListener(() =>
                {
                    // Both sets are reloaded from disk before the panel is shown, so it reflects
                    // the files.
                    ReloadList(CheckType.Right);
                    ReloadList(CheckType.Wrong);
                    _testInfoPanel.gameObject.SetActive(true);
                });
                InitTestInfoPanel(_testInfoPanel);
            }
        }

        /// <summary>
        /// Maps a check type to its file and its set; any other enum value throws.
        /// </summary>
        private void GetDataByCheckType(CheckType checkType, out string filePath, out HashSet<string> hashSet)
        {
            switch (checkType)
            {
                case CheckType.Right:
                    filePath = GetFileFullName(RIGHT);
                    hashSet = _rightList;
                    break;
                case CheckType.Wrong:
                    filePath = GetFileFullName(WRONG);
                    hashSet = _wrongList;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(checkType), checkType, null);
            }
        }

        /// <summary>
        /// 从文件存储
        /// </summary>
        private void ReloadList(CheckType checkType)
        {
            GetDataByCheckType(checkType, out string filePath, out HashSet<string> hashSet);
            // The count holds the number of lines read, which can exceed the set size when the
            // file has duplicate lines.
            int count = 0;

            // The folder and the file are made on first use.
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            // OpenOrCreate makes a missing file read as an empty set.
            using (FileStream fileStream = File.Open(filePath, FileMode.OpenOrCreate))
            {
                using (StreamReader sr = new StreamReader(fileStream))
                {
                    // The set is cleared first, so after the reload it holds only what the file
                    // contains.
                    hashSet.Clear();
                    while (sr.Peek() != -1)
                    {
                        count++;
                        hashSet.Add(sr.ReadLine());
                    }
                }
            }

            // Example: a file of three lines, two of them identical, gives a count of 3 and a set
            // size of 2, so the file is rewritten with two lines.
            if (count != hashSet.Count)
            {
                using (FileStream fileStream = File.Open(filePath, FileMode.Create))
                {
                    using (StreamWriter sw = new StreamWriter(fileStream))
                    {
                        foreach (string test in hashSet)
                        {
                            sw.WriteLine(test);
                        }
                    }
                }
            }
        }

        private void SaveList(CheckType checkType)
        {
            GetDataByCheckType(checkType, out string filePath, out HashSet<string> hashSet);
            // FileMode.Create truncates the file, so it ends up holding exactly the set, in the
            // set's enumeration order.
            using (FileStream fileStream = File.Open(filePath, FileMode.Create))
            {
                using (StreamWriter sw = new StreamWriter(fileStream))
                {
                    foreach (string test in hashSet)
                    {
                        sw.WriteLine(test);
                    }
                }
            }
        }

        private void InitTestInfoPanel(Transform testInfoPanel)
        {
            testInfoPanel.Find("Bg/TestRight").GetComponent<Button>().onClick.AddListener(() =>
            {
                StartCoroutine(TestAllRight());
            });

            _scrollList = new ScrollList(testInfoPanel.Find("Bg/Scroll View").GetComponent<ScrollRect>(), false);

            RefreshErr();
        }

        private void RefreshErr()
        {
            _scrollList.Clear();
            // The wrong set is reread from disk before the list is rebuilt.
            ReloadList(CheckType.Wrong);
            _scrollList.SetData(_wrongList.Count, SetItem);
        }

        private void SetItem(Transform trsf, int index)
        {
            // The index follows the set's enumeration order. That order holds because every change
            // to the set is followed by RefreshErr, which rebuilds the list.
            string data = _wrongList.ElementAt(index);

            trsf.Find("Index").GetComponent<Text>().text = index.ToString();
            trsf.Find("ItemBg/Win").GetComponent<Text>().text = data;

            // Rows can be reused by the scroll list, so the previous click handlers are removed
            // before adding new ones.
            trsf.Find("ItemBg").GetComponent<Button>().onClick.RemoveAllListeners();
            trsf.Find("ItemBg").GetComponent<Button>().onClick.AddListener(() =>
            {
                // The current selection is cleared so the loaded case does not mix with earlier
                // tiles.
                _testMjHu.Clear();
                Proto_TestInfo proto_TestInfo =
                    JsonConvert.DeserializeObject<Proto_TestInfo>(data);

                // The case's wild tile comes first: melds equal to the wild tile are refused.
                _testMjHu.ChooseItem(proto_TestInfo.Rascal, ChooseMjType.Rascal);
                foreach (int i in proto_TestInfo.RealNormals)
                {
                    _testMjHu.ChooseItem(i, ChooseMjType.Pai);
                }

                foreach (int protoUnNormal in proto_TestInfo.UnNormals)
                {
                    // The meld type is matched to a ChooseMjType member by name. If no member
                    // matches, TryParse leaves the type at the enum's default value.
                    Enum.TryParse(protoUnNormal.GetPenGangType().ToString(), out ChooseMjType type);
                    _testMjHu.ChooseItem(protoUnNormal.GetPenGangNum(), type);
                }

                _testInfoPanel.gameObject.SetActive(false);
            });

            trsf.Find("Pass").GetComponent<Button>().onClick.RemoveAllListeners();
            trsf.Find("Pass").GetComponent<Button>().onClick.AddListener(() =>
            {
                // The case moves from the wrong set to the right set, and both files are saved
                // before the list is redrawn.
                _wrongList.Remove(data);
                _rightList.Add(data);
                SaveList(CheckType.Right);
                SaveList(CheckType.Wrong);
                RefreshErr();
            });

            trsf.Find("Delete").GetComponent<Button>().onClick.RemoveAllListeners();
            trsf.Find("Delete").GetComponent<Button>().onClick.AddListener(() => { StartCoroutine(HandleDeleteItem(data)); });
        }

        private IEnumerator HandleDeleteItem(string data)
        {
            var msgBox = MsgBox.Instance.ShowWarn("删除测试用例", "确认要删除测试用例吗？\n请确认已经手动上传过", MsgBoxStyle.YesNo);
            // The coroutine waits here for the user's answer; only No leaves the case in place.
            yield return msgBox;
            if (msgBox.Result == MsgBoxResult.No) yield break;
            _wrongList.Remove(data);
            SaveList(CheckType.Wrong);
            RefreshErr();
        }

        private string GetFileFullName(string fileName)
        {
            // Example: for "wrong" this yields FilePath/TestInfo/wrong.txt.
            return Path.Combine(FileReader.Instance.FilePath, "TestInfo", $"{fileName}.txt");
        }

        private IEnumerator TestAllRight()
        {
            Waiting.Instance.Show();
            var waitForFinished = new WaitForFinished();
            // The worker fills tmpErr and succeedCount, and the coroutine reads them only after
            // the wait ends.
            List<string> tmpErr = new List<string>();
            int succeedCount = 0;
            // The checks run on a pool thread so the waiting screen keeps drawing. The coroutine
            // resumes once Handing is cleared, also when a check throws.
            ThreadPoolEx.StartAction(() =>
            {
                try
                {
                    foreach (string item in _rightList)
                    {
                        if (CheckTestInfo(item))
                        {
                            succeedCount++;
                        }
                        else
                        {
                            tmpErr.Add(item);
                        }
                    }
                }
                finally
                {
                    // Clearing Handing in finally lets the coroutine resume even when a case
                    // throws, which also stops the loop at that case.
                    waitForFinished.Handing = false;
                }
            });
            yield return waitForFinished;
            Waiting.Instance.Hide();

            // Failures are moved only after the wait, so _rightList is not modified while the
            // worker enumerates it.
            if (tmpErr.Count > 0)
            {
                foreach (string s in tmpErr)
                {
                    _wrongList.Add(s);
                    _rightList.Remove(s);
                }

                SaveList(CheckType.Right);
                SaveList(CheckType.Wrong);
                RefreshErr();
                var waitForBtnClick2 =
                    MsgBox.Instance.ShowWarn($"有{tmpErr.Count}个错误！\n已经写入wrong文件\n正确{succeedCount}个");
                yield return waitForBtnClick2;
            }
            else
            {
                var waitForBtnClick2 =
                    MsgBox.Instance.Show($"测试{succeedCount}个\n完全正确！");
                yield return waitForBtnClick2;
            }
        }

        /// <summary>
        /// Both lists are sorted in place before an element-by-element comparison, so order does
        /// not matter. Example: [B, A] and [A, B] compare equal. The caller's lists are reordered
        /// as a side effect.
        /// </summary>
        private bool ListEqual(List<Proto_HuItems> huItems1, List<Proto_HuItems> huItems2)
        {
            if (huItems1.Count != huItems2.Count) return false;

            huItems1.Sort();
            huItems2.Sort();

            for (int i = 0; i < huItems1.Count; i++)
            {
                if (huItems1[i] != huItems2[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A case passes only if ComputeHu's result matches the stored CanHu. When CanHu is true,
        /// the win items must also match, and CheckHu, fed ComputeHu's cardList, must agree with
        /// the same items.
        /// </summary>
        private bool CheckTestInfo(string str)
        {
            var proto_TestInfo = JsonConvert.DeserializeObject<Proto_TestInfo>(str);
            List<int> toList = new List<int>();
            foreach (int protoRealNormal in proto_TestInfo.RealNormals)
            {
                // ComputeHu gets each tile converted with ToShowNum against the wild tile, while
                // CheckHu below gets the raw RealNormals.
                toList.Add(protoRealNormal.ToShowNum(proto_TestInfo.Rascal));
            }

            if (ComputeHu.Compute(
                    toList, proto_TestInfo.UnNormals.ToList(),
                    toList.Last(),
                    proto_TestInfo.Rascal, out Proto_HuType protoHuType,
                    out List<Proto_HuItems> protoHuItemss1, out List<int> cardList) != proto_TestInfo.CanHu)
                return false;

            // For a case stored as not winnable, matching the false result is enough.
            if (!proto_TestInfo.CanHu) return true;

            if (!ListEqual(proto_TestInfo.HuItems.ToList(), protoHuItemss1)) return false;

            if (CheckHu.Check(
                    cardList, proto_TestInfo.RealNormals.ToList(), proto_TestInfo.UnNormals.ToList(),
                    proto_TestInfo.RealNormals.Last(),
                    proto_TestInfo.Rascal, 0,
                    false, protoHuType, out List<Proto_HuItems> list) != proto_TestInfo.CanHu)
                return false;

            return ListEqual(proto_TestInfo.HuItems.ToList(), list);
        }

        /// <summary>
        /// Clears whatever is currently chosen in TestMjHu.
        /// </summary>
        private void Refresh()
        {
            _testMjHu.Clear();
        }
    }
}
