/*
 * Drives the hu test scene, which a client reaches when started with TestModel=1 or after the
 * sign-up password switches test state. Tiles are added by touching TestMjHu rows and removed by
 * touching them under Used or in the meld area; CheckHu shows the tile count until a hand is
 * judged. OpenTestScene is the shared way in. OneSuit and OneSuitCase describe one winning
 * single-suit hand twice: as touch commands and as the JSON the scene writes for uploads and reads
 * from stored case files.
 */
using System.IO;
using System.Linq;
using Xunit;
using static Mahjong.Tests.Jobs.Client;

namespace Mahjong.Tests.Jobs
{
    /// <summary>
    /// The hu test scene: reach it, build a hand, compute a hu, upload the case, review stored cases.
    /// </summary>
    public class TestSceneTests
    {
        const string HuDialog = "TestCanvas/Dialog(Clone)/Dialogs/Assets.Resources.Prefabs.UI.DialogImple.HuDialog.prefab";
        const string MsgBox = "TestCanvas/MsgBox(Clone)";
        const string Rows = "TestCanvas/TestInfoPanel/Bg/Scroll View/Viewport/Content";
        /// <summary>
        /// Fourteen touches on Line2, one per tile, with repeats for the three triplets and the 29
        /// pair.
        /// </summary>
        static readonly string[] OneSuit = "21 21 21 22 23 24 25 25 25 26 26 26 29 29".Split(' ').Select(t => "touch TestMjHu/Line2/" + t).ToArray();
        /// <summary>
        /// Left unclosed so an uploaded line may carry more fields after HuItems; adding " }" makes
        /// it a whole stored line.
        /// </summary>
        const string OneSuitCase = "{ \"RealNormals\": [ 21, 21, 21, 22, 23, 24, 25, 25, 25, 26, 26, 26, 29, 29 ], \"Rascal\": 11, \"CanHu\": true, \"HuItems\": [ \"MenQing\", \"YingDu\", \"JiuZhi\", \"QingYiSe\", \"Que\", \"Que\" ]";

        /// <summary>
        /// Extra options follow the TestModel setting; a null data folder gives a fresh client.
        /// </summary>
        static Client OpenTestScene(Server server, string data = null, params string[] options)
        {
            var client = new Client(server, data, new[] {"--set", "TestModel=1"}.Concat(options).ToArray());
            client.WaitFor("EnterGameCanvas/TestRoot", "TestBtn");
            client.Do("click EnterGameCanvas/TestRoot/TestBtn");
            // Waiting for tile 53 on Line4 ensures the tile rows are drawn before any touch is
            // sent.
            client.WaitFor("TestMjHu/Line4", "53");
            return client;
        }

        [Fact]
        public void SignUpPasswordOpensTheTestScene()
        {
            using var server = new Server();
            using var client = new Client(server);
            client.WaitFor(Login, "LoginBtn");
            client.Do("click " + Login + "/SignUpBtn");
            client.WaitFor(SignUpDialog, "SignUpBtn");
            // Typing this password and pressing sign-up switches test state instead of creating an
            // account.
            client.Do($"type {SignUpDialog}/Password whosyourdaddy", $"click {SignUpDialog}/SignUpBtn");
            client.WaitFor("EnterGameCanvas/MsgBox(Clone)", "测试状态改变成功");
            client.Do("click EnterGameCanvas/MsgBox(Clone)/Bg/Btns/1/0");
            client.WaitFor("EnterGameCanvas/TestRoot", "TestBtn");
            client.Do("click EnterGameCanvas/TestRoot/TestBtn");
            // The scene opens empty: CheckHu shows 0 tiles and is off.
            client.WaitFor("TestCanvas", "CheckHu \"0\" [button off]", "RefreshBtn");
        }

        [Fact]
        public void TapsAddAndRemoveTilesAndMelds()
        {
            using var server = new Server();
            using var client = OpenTestScene(server);
            // The dropdown sets what a touch does: 1 sets the wild tile (44), 2 adds a pen (17), 0
            // adds single tiles. The count 5 is 3 for the pen plus 11 and 12; the wild tile is not
            // counted.
            client.Do("type TestCanvas/Dropdown 1", "touch TestMjHu/Line4/44", "type TestCanvas/Dropdown 2", "touch TestMjHu/Line1/17",
                "type TestCanvas/Dropdown 0", "touch TestMjHu/Line1/11", "touch TestMjHu/Line1/12");
            client.WaitFor("TestMjHu/Left/Rascal", "44");
            client.WaitFor("TestMjHu/Left/UnNormals/1", "Pen", "17");
            client.WaitFor("TestCanvas/CheckHu", "\"5\"");
            // Removing 11 leaves 4; removing the pen then leaves 1, the 12.
            client.Do("touch TestMjHu/Used/11");
            client.WaitFor("TestCanvas/CheckHu", "\"4\"");
            client.Do("touch TestMjHu/Left/UnNormals/1/Pen/0/17");
            client.WaitFor("TestCanvas/CheckHu", "\"1\"");
            // Refresh clears everything, so the count is 0 and 12 is gone from Used.
            client.Do("click TestCanvas/RefreshBtn");
            client.WaitFor("TestCanvas/CheckHu", "\"0\"");
            Assert.DoesNotContain("12", client.Show("TestMjHu/Used"));
        }

        [Fact]
        public void WinningHandShowsItemsAndLosingHandCannotWin()
        {
            using var server = new Server();
            using var client = OpenTestScene(server);
            client.Do(OneSuit);
            client.Do("click TestCanvas/CheckHu");
            // The missing suits count twice, and the total goal shown is 19.
            client.WaitFor(HuDialog, "清一色", "门清", "缺一门 * 2", "Goal \"19\"");
            // Swapping a 22 for a 27 gives the hand that wrong.txt below also stores as losing.
            client.Do($"click {HuDialog}/BG/ConfirmBtn", "touch TestMjHu/Used/22", "touch TestMjHu/Line2/27", "click TestCanvas/CheckHu");
            client.WaitFor(MsgBox, "不能胡");
        }

        [Fact]
        public void UploadKeepsTheCaseByVerdict()
        {
            using var server = new Server();
            using var client = OpenTestScene(server);
            client.Do(OneSuit);
            client.Do("click TestCanvas/CheckHu");
            client.WaitFor(HuDialog, "清一色");
            client.Do($"click {HuDialog}/BG/ConfirmBtn");
            // The server stand-in keeps the cases in its working folder, which is the tests' folder.
            foreach (var (answer, file) in new[] {("0", "TestInfoRight.txt"), ("1", "TestInfoWrong.txt")})
            {
                client.Do("click TestCanvas/Upload");
                client.WaitFor(MsgBox, "测试结果是否正确");
                // In the verdict box, answer 0 files the case in TestInfoRight.txt and answer 1 in
                // TestInfoWrong.txt.
                client.Do($"click {MsgBox}/Bg/Btns/3/{answer}");
                client.WaitFor(MsgBox, "上传成功");
                // The newest case is the file's last line, which must start with the one-suit
                // case.
                Assert.StartsWith(OneSuitCase, File.ReadLines(file).Last());
                client.Do($"click {MsgBox}/Bg/Btns/1/0");
            }
        }

        [Fact]
        public void StoredCasesAreRecheckedPassedAndLoaded()
        {
            using var server = new Server();
            var data = Path.Combine(Path.GetTempPath(), "mahjong-" + System.Guid.NewGuid().ToString("N"));
            // Stored cases are read from a TestInfo folder inside the data folder.
            Directory.CreateDirectory(Path.Combine(data, "TestInfo"));
            // Right: a good case, an all-honours case under the wrong item name, and a blank line.
            File.WriteAllLines(Path.Combine(data, "TestInfo/right.txt"), new[]
            {
                OneSuitCase + " }",
                "{ \"RealNormals\": [ 41, 41, 41, 42, 42, 42, 43, 43, 43, 51, 51, 51, 53, 53 ], \"Rascal\": 11, \"CanHu\": true, \"HuItems\": [ \"QingYiSe\", \"MenQing\", \"YingDu\", \"JiuZhi\", \"Que\", \"Que\", \"Que\", \"Zhong3\" ] }",
                ""
            });
            // Wrong: a case whose pen is the scene's current wild tile (11), and a losing hand.
            File.WriteAllLines(Path.Combine(data, "TestInfo/wrong.txt"), new[]
            {
                "{ \"RealNormals\": [ 12, 13, 14, 15, 16, 17, 21, 22, 23, 44, 25 ], \"UnNormals\": [ 1140 ], \"Rascal\": 44, \"CanHu\": true, \"HuItems\": [ \"YingDu\" ] }",
                "{ \"RealNormals\": [ 21, 21, 21, 23, 24, 25, 25, 25, 26, 26, 26, 29, 29, 27 ], \"Rascal\": 11 }"
            });
            using var client = OpenTestScene(server, data, "--platform", "Android");
            client.Do("click TestCanvas/OpenTestInfo", "click TestCanvas/TestInfoPanel/Bg/TestRight");
            // Rechecking right.txt gives one right and one error; the blank line counts as
            // neither.
            client.WaitFor(MsgBox, "有1个错误", "正确1个");
            // After passing rows 2 and 1, the rows still hold the pen case (1140) but not the
            // losing hand ending 29, 29, 27.
            client.Do($"click {MsgBox}/Bg/Btns/1/0", $"click {Rows}/#2/Pass", $"click {Rows}/#1/Pass");
            var rows = client.Show(Rows);
            Assert.Contains("1140", rows);
            Assert.DoesNotContain("29, 29, 27", rows);
            // Loading row 0 puts its wild tile, 44, into the scene, and CheckHu then reports a
            // win.
            client.Do($"click {Rows}/#0/ItemBg");
            client.WaitFor("TestMjHu/Left/Rascal", "44");
            client.WaitFor("TestCanvas/CheckHu", "胡");
        }
    }
}
