/*
 * Drives the lobby's group features end to end: each test starts a Server, logs in one to four
 * Clients, sends them click and type commands by object path, and waits until the shown tree holds
 * the given texts. Paths are built from the constants below, which follow the lobby's panels. Row
 * turns a row's text into that row's path by reading the indented Show output. Create and Apply
 * chain the steps of making a group and of a join request answered by its owner, each waiting on
 * the message box before the next click. Server.Count and WaitUntil check which requests reached
 * the server.
 */
using System.Linq;
using Xunit;
using static Mahjong.Tests.Jobs.Client;

namespace Mahjong.Tests.Jobs
{
    /// <summary>
    /// Groups and matching in the lobby, with as many clients as a job needs, each with its own data.
    /// </summary>
    public class GroupTests
    {
        /// <summary>
        /// The message box is a clone under the main view canvas, and its text is awaited before
        /// one of its buttons is pressed.
        /// </summary>
        const string Box = "MainViewCanvas/MsgBox(Clone)";
        /// <summary>
        /// Btns holds groups named by how many buttons they carry, so 1/0 is the single button of a
        /// one-button box; 2/0 and 3/n below pick from the two- and three-button boxes.
        /// </summary>
        const string Ok = "click " + Box + "/Bg/Btns/1/0";
        const string Right = Lobby + "/Right/Items/Scroll View/Viewport/Content";
        const string Settings = Lobby + "/Other/GroupConstInfo/BG";
        const string Join = Lobby + "/Other/JoinGroup/BG";
        const string Details = Lobby + "/Other/GroupDetails/BG";
        const string Members = Details + "/Scroll View/Viewport/Content";
        const string Picker = Lobby + "/Other/SelectGroup/BG";
        const string Picks = Picker + "/Scroll View/Viewport/Content";

        /// <summary>
        /// The path of the row under PATH whose lines hold the text.
        /// </summary>
        static string Row(Client client, string path, string text)
        {
            // Show's output starts with the path's own line, which is skipped, and indents each
            // level by two spaces. A line with fewer than three leading spaces is a direct child,
            // so its first word, a name or name#index, is the row that the deeper lines after it
            // belong to. Example: the lines "  0" and "    Name "牌友之家"" give PATH/0 for 牌友之家.
            string row = null;
            foreach (var line in client.WaitFor(path, text).Split('\n').Skip(1))
            {
                if (!line.StartsWith("   "))
                    row = line.Trim().Split(' ')[0];
                if (line.Contains(text))
                    return path + "/" + row;
            }
            // Null when no row's lines hold the text.
            return null;
        }

        static void Create(Client owner, string name)
        {
            // The group is made with the default settings; the success box is dismissed so the
            // lobby takes the next command.
            owner.Do($"click {Lobby}/Right/Create", $"type {Settings}/GroupName/0 {name}", $"click {Settings}/Confirm");
            owner.WaitFor(Box, "创建成功");
            owner.Do(Ok);
        }

        /// <summary>
        /// The member asks to join the owner's only group; the owner says yes (0) or no (1).
        /// </summary>
        static void Apply(Client owner, Client member, string group, int answer = 0)
        {
            member.Do($"click {Lobby}/Right/Join");
            // Confirm is pressed only once the join panel shows the group's name.
            member.WaitFor(Join, group);
            member.Do($"click {Join}/Confirm");
            // The owner opens the group's details from its row, then the row of the pending
            // request, and answers in a three-button box.
            owner.Do($"click {Row(owner, Right, group)}");
            owner.Do($"click {Row(owner, Members, "处理请求")}/Button");
            owner.WaitFor(Box, "是否同意玩家加入群组");
            owner.Do($"click {Box}/Bg/Btns/3/{answer}");
        }

        [Fact]
        public void CreateGroupRefusesBadNamesShowsTheRowAndCopiesIds()
        {
            using var server = new Server();
            using var ann = LoggedIn(server, "ann");
            ann.Do($"click {Lobby}/Right/Create");
            // Each bad name must bring its own message and be dismissed before the next one: an
            // empty name, two Latin letters, and nine Chinese characters.
            foreach (var (name, message) in new[] {("", "请填写群组名称"), ("ab", "不少于2个汉字"), ("一二三四五六七八九", "不多于8个汉字")})
            {
                ann.Do($"type {Settings}/GroupName/0 {name}", $"click {Settings}/Confirm");
                ann.WaitFor(Box, message);
                ann.Do(Ok);
            }
            // A valid name with choices other than the defaults: Coin, 4 rounds and 10 pens.
            ann.Do($"type {Settings}/GroupName/0 牌友之家", $"click {Settings}/CoinType/Coin", $"click {Settings}/GroupPlayTimes/4",
                $"click {Settings}/GroupPenTimes/10", $"click {Settings}/Confirm");
            ann.WaitFor(Box, "创建成功");
            // Only one create request reaches the server across the four confirms, so the three
            // refusals are made in the client.
            Assert.Equal(1, server.Count("Proto_CreateGroupReq"));
            ann.Do(Ok);
            var row = Row(ann, Right, "牌友之家");
            ann.WaitFor(row, "GroupId \"1001\"", "CoinType \"代币\"", "OwnerName \"ann\"", "PlayerNums \"1 / 1\"");

            ann.Do($"click {row}/Copy");
            ann.WaitFor(Box, "复制成功");
            // After the group id, the user's own id is copied from the left panel.
            ann.Do(Ok, $"click {Lobby}/Left/Items/UserId");
            ann.WaitFor(Box, "复制成功");
            Assert.Contains("copy 群ID:1001\\n群名:牌友之家", ann.Output);
            Assert.Contains("copy 用户ID:100001\\n用户名:ann", ann.Output);

            // The next group starts from the defaults again.
            ann.Do(Ok, $"click {Lobby}/Right/Create");
            ann.WaitFor(Settings + "/GroupPlayTimes", "2 [x]");
            // The leading spaces come from Show's indentation, so the match begins at the name and
            // only a toggle named exactly 1 that is on fits.
            ann.WaitFor(Settings + "/GroupPenTimes", "  1 [x]");
        }

        [Fact]
        public void JoinWaitsForTheOwnerAndSettingsReachEveryMember()
        {
            using var server = new Server();
            using var ann = LoggedIn(server, "ann");
            using var bob = LoggedIn(server, "bob");
            Create(ann, "牌友之家");
            bob.Do($"click {Lobby}/Right/Join");
            bob.WaitFor(Join, "牌友之家", "GroupID \"1001\"");
            // An id of 0 is refused in the client, and the count below shows that no join request
            // was sent.
            bob.Do($"type {Join}/GroupID 0", $"click {Join}/Confirm");
            bob.WaitFor(Box, "请填写群组ID！");
            bob.Do(Ok);
            Assert.Equal(0, server.Count("Proto_JoinGroupReq"));

            Apply(ann, bob, "牌友之家", 1);
            // The refusal reaches the server after the click, so it is polled rather than asserted
            // at once.
            server.WaitUntil(() => server.Count("Proto_RefuseJoinGroupReq") == 1, "the refusal");
            // The second application is accepted, and both sides then show two of two members.
            Apply(ann, bob, "牌友之家");
            bob.WaitFor(Right, "牌友之家", "PlayerNums \"2 / 2\"");
            ann.WaitFor(Right, "PlayerNums \"2 / 2\"");

            // The owner changes the settings; the member sees them, read-only.
            ann.Do($"click {Details}/FixGroupInfo", $"click {Settings}/CoinType/Coin", $"click {Settings}/GroupPlayTimes/4", $"click {Settings}/Confirm");
            ann.WaitFor(Box, "群设置已修改");
            bob.WaitFor(Right, "CoinType \"代币\"");
            bob.Do($"click {Row(bob, Right, "牌友之家")}", $"click {Details}/FixGroupInfo");
            // The member sees CanNotConfirm and the 4-round toggle on; a Confirm line with an
            // enabled button must be absent.
            var shown = bob.WaitFor(Settings, "CanNotConfirm", "4 [x]");
            Assert.DoesNotContain("Confirm [button]", shown);
            // The player refuses the click with "not interactable", and the tick stays on 4.
            bob.Do($"click {Settings}/GroupPlayTimes/1");
            bob.WaitFor(Settings + "/GroupPlayTimes", "4 [x]");
            Assert.Contains("not interactable: " + Settings + "/GroupPlayTimes/1", bob.Output);
        }

        [Fact]
        public void GroupDetailsFollowMembersOfflineOnlineAndIntoAGame()
        {
            using var server = new Server();
            using var ann = LoggedIn(server, "ann");
            string data;
            // bob's client is disposed at the end of this block, which takes him offline; his Data
            // is kept so that a new client can come back as him.
            using (var bob = LoggedIn(server, "bob"))
            {
                data = bob.Data;
                Create(ann, "牌友之家");
                Apply(ann, bob, "牌友之家");
                ann.WaitFor(Details, "GroupUserNum \"2 / 2\"", "\"bob\"");
            }
            // With bob gone, the count reads 1 / 2 and OutlineBG appears.
            ann.WaitFor(Details, "GroupUserNum \"1 / 2\"", "OutlineBG");
            // The update of bob's record lands where the row was bound: in the field's last child.
            Assert.DoesNotContain("PlayTimes \"", ann.Show(Row(ann, Members, "\"bob\"")));
            using var again = new Client(server, data);
            again.LogIn("bob", "pw1");
            // Back online, the count returns to 2 / 2 and OutlineBG is gone.
            Assert.DoesNotContain("OutlineBG", ann.WaitFor(Details, "GroupUserNum \"2 / 2\""));

            // Into a game of his own.
            again.OpenCreateRoom();
            again.Create();
            ann.WaitFor(Row(ann, Members, "\"bob\""), "FightingBG", "Gaming");
        }

        [Fact]
        public void FireQuitAndDeleteDropTheGroup()
        {
            using var server = new Server();
            using var ann = LoggedIn(server, "ann");
            using var bob = LoggedIn(server, "bob");
            Create(ann, "牌友之家");
            Apply(ann, bob, "牌友之家");
            bob.WaitFor(Right, "牌友之家");

            // Three ways out are checked in turn, each followed by a new application: the owner's
            // kick, the member's own exit, and the owner deleting the group.
            ann.Do($"click {Row(ann, Members, "\"bob\"")}/Button");
            ann.WaitFor(Box, "确定要踢出成员[bob]?");
            ann.Do($"click {Box}/Bg/Btns/2/0");
            bob.WaitFor(Box, "您已被移出群组[牌友之家]");
            bob.WaitFor(Lobby + "/Right/Items", "NoGroup");
            ann.WaitFor(Right, "PlayerNums \"1 / 1\"");

            // bob dismisses the removal box before he applies again.
            bob.Do(Ok);
            Apply(ann, bob, "牌友之家");
            // For a member, ExitGroupBtn in the settings leaves the group; for the owner, below,
            // it deletes it and takes two confirms.
            bob.Do($"click {Row(bob, Right, "牌友之家")}", $"click {Details}/FixGroupInfo", $"click {Settings}/ExitGroupBtn");
            bob.WaitFor(Box, "确认要退出群组:\\n[牌友之家]?");
            bob.Do($"click {Box}/Bg/Btns/2/0");
            bob.WaitFor(Box, "已退出群组[牌友之家]");
            ann.WaitFor(Right, "PlayerNums \"1 / 1\"");

            bob.Do(Ok);
            Apply(ann, bob, "牌友之家");
            bob.WaitFor(Right, "牌友之家");
            ann.Do($"click {Details}/FixGroupInfo", $"click {Settings}/ExitGroupBtn");
            ann.WaitFor(Box, "确认要删除群组");
            ann.Do($"click {Box}/Bg/Btns/2/0");
            ann.WaitFor(Box, "群内2个成员将无家可归");
            ann.Do($"click {Box}/Bg/Btns/2/0");
            // Both the owner and the member get the deletion message and are left with NoGroup.
            foreach (var client in new[] {ann, bob})
            {
                client.WaitFor(Box, "群组[牌友之家]已被群主删除");
                client.WaitFor(Lobby + "/Right/Items", "NoGroup");
            }
        }

        [Fact]
        public void MatchPickerKeepsItsTicksAndCancelStopsMatching()
        {
            using var server = new Server();
            using var ann = LoggedIn(server, "ann");
            Create(ann, "第一群");
            Create(ann, "第二群");
            ann.Do($"click {Lobby}/Bottom/StartMatch");
            // 第一群 is unticked and the picker cancelled; after a third group is added, reopening
            // the picker must still show that choice.
            ann.Do($"click {Row(ann, Picks, "第一群")}/Check", $"click {Picker}/Cancel");
            Create(ann, "第三群");
            ann.Do($"click {Lobby}/Bottom/StartMatch");
            Assert.Contains("Check [ ]", ann.Show(Row(ann, Picks, "第一群")));
            Assert.Contains("Check [x]", ann.Show(Row(ann, Picks, "第二群")));

            // Only ticked groups go into matching, so 第一群 must be absent.
            ann.Do($"click {Picker}/Confirm");
            var shown = ann.WaitFor(Lobby + "/Other/Matching", "第二群", "第三群");
            Assert.DoesNotContain("第一群", shown);
            ann.WaitFor(Lobby + "/Bottom", "CancelMatch");
            ann.Do($"click {Lobby}/Bottom/CancelMatch");
            ann.WaitFor(Lobby + "/Bottom", "StartMatch");
            // The cancel request is polled because it reaches the server after the client's view
            // has changed.
            server.WaitUntil(() => server.Count("Proto_CancelMatchReq") == 1, "the cancel");
        }
    
        [Fact]
        public void FourMatchingMembersEnterOneRoom()
        {
            using var server = new Server();
            using var ann = LoggedIn(server, "ann");
            using var bob = LoggedIn(server, "bob");
            using var cat = LoggedIn(server, "cat");
            using var dan = LoggedIn(server, "dan");
            var players = new[] {ann, bob, cat, dan};
            Create(ann, "雀友会");
            // Each of the three others joins ann's group, and each waits until the group is listed
            // before the next one applies.
            foreach (var member in players.Skip(1))
            {
                Apply(ann, member, "雀友会");
                member.WaitFor(Right, "雀友会");
            }
            foreach (var player in players)
            {
                player.Do($"click {Lobby}/Bottom/StartMatch");
                player.WaitFor(Picks, "雀友会");
                player.Do($"click {Picker}/Confirm");
                // Before dan confirms, cat's matching panel lists the three players who are
                // already matching.
                if (player == cat)
                    cat.WaitFor(Lobby + "/Other/Matching", "\"ann\"", "\"bob\"", "\"cat\"");
            }
            // Each client's room id text is read; a single distinct value shows that all four are
            // in one room, where each must see all four names.
            var rooms = players.Select(p => p.WaitFor("GameCanvas/RoomID", "ID")).ToList();
            Assert.Single(rooms.Distinct());
            foreach (var player in players)
                player.WaitFor("GameCanvas/Users", "\"ann\"", "\"bob\"", "\"cat\"", "\"dan\"");
        }
    }
}
