/*
 * Drives the client through coin gifts and the rank history, checking what the message boxes,
 * lobby items and history rows show. A gift passes two confirmations, by user id and then by name,
 * and both balances change from the starting 1000. Bad amounts and a zero id are refused in the
 * client, so the server logs no gift request, while an unknown id is refused by the server. The
 * history test plays a whole game first, then opens that game's ranks and hand details.
 */
using Xunit;
using static Mahjong.Tests.Jobs.Client;

namespace Mahjong.Tests.Jobs
{
    /// <summary>
    /// Giving coins to another user, the rank history and the details of a finished game.
    /// </summary>
    public class HistoryTests
    {
        const string Box = "MainViewCanvas/MsgBox(Clone)";
        const string Give = Lobby + "/Other/GiveMoneyPanel/BG";
        const string Coin = Lobby + "/Left/Items/Coin";
        const string History = Layers + "RankHistoryLayer.prefab/Top";
        const string HuDialog = "MainViewCanvas/Dialog(Clone)/Dialogs/Assets.Resources.Prefabs.UI.DialogImple.HuDialog.prefab/BG";

        /// <summary>
        /// Clicking the coin item opens the give panel; the amount and the recipient id are typed
        /// in, then Confirm. Callers wait for the message box that follows.
        /// </summary>
        static void GiveCoins(Client client, string money, string userId)
        {
            client.Do($"click {Coin}", $"type {Give}/Money/0 {money}", $"type {Give}/UserId/0 {userId}", $"click {Give}/Confirm");
        }

        [Fact]
        public void GiveCoinsAfterConfirmingTheName()
        {
            using var server = new Server();
            using var ann = LoggedIn(server, "ann");
            using var bob = LoggedIn(server, "bob");
            // The second box names bob for id 100002; 1000 - 5 gives the 995 shown.
            GiveCoins(ann, "5", "100002");
            ann.WaitFor(Box, "确认赠与用户ID:[100002]", "赠与后账户剩余995");
            ann.Do($"click {Box}/Bg/Btns/2/0");
            ann.WaitFor(Box, "确认赠与用户:[bob]");
            ann.Do($"click {Box}/Bg/Btns/2/0");
            ann.WaitFor(Box, "赠与成功");
            ann.WaitFor(Coin, "\"995\"");
            bob.WaitFor(Coin, "\"1005\"");
            // Logging out and in again shows 1005 once more, so the server, not only the lobby
            // view, holds the new balance.
            bob.Do($"click {Lobby}/Top/GoBack");
            bob.WaitFor(Box, "确定要登出吗");
            bob.Do($"click {Box}/Bg/Btns/2/0");
            bob.LogIn("bob", "pw1");
            bob.WaitFor(Coin, "\"1005\"");
        }

        [Fact]
        public void GiveCoinsRefusesZeroTooManyNoUserAndUnknownUser()
        {
            using var server = new Server();
            using var ann = LoggedIn(server, "ann");
            // 2000 is over the 1000 ann holds; each one-button box is dismissed before the next
            // try.
            foreach (var (money, userId, message) in new[] {("0", "100002", "赠与数量必须大于0"), ("2000", "100002", "剩余代币不足"), ("5", "0", "用户Id必须大于0")})
            {
                GiveCoins(ann, money, userId);
                ann.WaitFor(Box, message);
                ann.Do($"click {Box}/Bg/Btns/1/0");
            }
            Assert.Equal(0, server.Count("Proto_GiveMoneyToOthersReq"));
            // Id 999 passes the client's checks, so only the server can refuse it, and the balance
            // stays 1000.
            GiveCoins(ann, "5", "999");
            ann.WaitFor(Box, "确认赠与用户ID:[999]");
            ann.Do($"click {Box}/Bg/Btns/2/0");
            ann.WaitFor(Box, "用户不存在");
            ann.WaitFor(Coin, "\"1000\"");
        }

        [Fact]
        public void RankHistoryListsTheGameAndOpensItsRanksAndHands()
        {
            using var server = PlayTests.WholeGame();
            using var ann = LoggedIn(server, "annabel");
            ann.Do($"click {Lobby}/Top/RankHistoryBtn");
            // With no game played, the history lists None.
            ann.WaitFor(History, "None");
            ann.Do("click MainViewCanvas/Dialog(Clone)/Bg");

            var number = PlayTests.PlayWholeGame(ann);
            ann.WaitFor("GameCanvas/Dialog(Clone)/Dialogs", "RankLayer");
            ann.Do("click GameCanvas/Dialog(Clone)/Bg");
            ann.WaitFor(Lobby + "/Left/Items/PlayTimes", "\"1\"");
            ann.Do($"click {Lobby}/Top/RankHistoryBtn");
            var row = ann.WaitFor(History + "/Viewport/Content/0", "RoomId \"" + number, "PlayTimes \"1\"", "Win \"15\"", "\"ann\" [outline]", "电脑3");
            Assert.Matches("Time \"\\d{4}-\\d\\d-\\d\\d \\d\\d:\\d\\d\"", row);
            Assert.DoesNotContain("None", ann.Show(History));

            ann.Do($"click {History}/Viewport/Content/0/ItemBg");
            var ranks = ann.WaitFor(Layers + "RankLayer.prefab/Top", "Name \"电脑3\"");
            // Four hands: one won, three lost, 15 points; unlike the game-over ranks, there is no
            // Money column here.
            Assert.Matches("0\n *Name \"annabel\"\n *Total \"4\"\n *Win \"1\"\n *Lose \"3\"\n *Goal \"15\"", ranks);
            Assert.DoesNotContain("Money", ranks);
            ann.Do($"click {Layers}RankLayer.prefab/Top/BG/Button");
            // The hand details open on the last hand, 北; the left arrow steps back to 西.
            ann.WaitFor(HuDialog + "/Title", "1/1圈", "北(1庄)");
            ann.Do($"click {HuDialog}/Arrow/ArrowLeft");
            ann.WaitFor(HuDialog + "/Title", "西(1庄)");
        }
    }
}
