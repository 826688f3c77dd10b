using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Mahjong.CS_Share.HuPaiHelpers;
using Mahjong.CS_Share.Statics;
using Xunit;
using static Mahjong.Tests.Jobs.Client;

namespace Mahjong.Tests.Jobs
{
    /// <summary>
    /// Hands in the Game scene, from ready to game over: one client against the stand-in players,
    /// and four clients at one table. The --deck option deals each hand the job needs.
    /// </summary>
    public class PlayTests
    {
        const string MTSetUp = Layers + "MTSetUpLayer.prefab";
        const string Dialogs = "GameCanvas/Dialog(Clone)/Dialogs/Assets.Resources.Prefabs.UI.DialogImple.";
        const string HuDialog = Dialogs + "HuDialog.prefab/BG";
        const string Hand = "MjRoot/NUsing/1";
        const string SignUp = "MjRoot/SignUp/Root";
        const string Choose = "GameCanvas/Play/Choose";
        const string Ready = "click GameCanvas/Prepare/ReadyBtn";

        /// <summary>
        /// Stand-in hands that hold all three suits, so they never win.
        /// </summary>
        static readonly int[] StandIns =
        {
            12, 12, 31, 31, 32, 32, 24, 24, 25, 25, 42, 42, 53,
            13, 13, 33, 33, 34, 34, 26, 26, 28, 28, 42, 42, 53,
            18, 18, 35, 35, 36, 36, 29, 29, 21, 21, 41, 41, 53
        };

        /// <summary>
        /// A server whose wall is: the revealed tile, the dealer's 14, 13 for each seat after it and
        /// the draws from the front (head); the other tiles; then the end, drawn from the back two by
        /// two (the second last, the last, the fourth last, ...).
        /// </summary>
        static Server WithDeck(IEnumerable<int> head, params int[] end)
        {
            var rest = Enumerable.Range(1, 5).SelectMany(t => Enumerable.Range(t * 10 + 1, MjConst.MjIndexLength[t])).SelectMany(n => Enumerable.Repeat(n, 4)).ToList();
            foreach (var tile in head.Concat(end))
                rest.Remove(tile);
            var file = Path.GetTempFileName();
            File.WriteAllText(file, string.Join(" ", head.Concat(rest).Concat(end)));
            var server = new Server(new[] {"--deck", file});
            File.Delete(file);
            return server;
        }

        /// <summary>
        /// Signs up and logs in; then the commands, run in the Create Room layer, and its Confirm.
        /// </summary>
        static Client InRoom(Server server, string name, params string[] config)
        {
            var client = LoggedIn(server, name);
            client.OpenCreateRoom();
            client.Do(config);
            client.Create();
            client.WaitFor("GameCanvas/Prepare", "ReadyBtn");
            return client;
        }

        /// <summary>
        /// The names of the objects at the depth under PATH, without "#index", as `show` prints them.
        /// </summary>
        static string Names(Client client, string path, int depth = 1)
        {
            var indent = new string(' ', 2 * depth);
            return string.Join(" ", client.Show(path).Split('\n').Where(l => l.StartsWith(indent) && l[indent.Length] != ' ').Select(l => l.Trim().Split('#', ' ')[0]));
        }

        static void Expect(Client client, string path, string names, int depth = 1)
        {
            var watch = Stopwatch.StartNew();
            string shown;
            while ((shown = Names(client, path, depth)) != names)
            {
                Assert.True(watch.Elapsed.TotalSeconds < 45, $"`show {path}` has {shown}, not {names}");
                Thread.Sleep(200);
            }
        }

        /// <summary>
        /// Raises the tile and taps it again (it is played), or clicks one of the Choose buttons.
        /// </summary>
        static void Tap(Client client, string tile, string button = null)
        {
            client.Do($"touch {Hand}/{tile}", "wait 0.2", button == null ? $"touch {Hand}/{tile}" : $"click {Choose}/{button}");
        }

        /// <summary>
        /// Passes on every claim and plays each tile drawn, until the dialog that ends the hand shows.
        /// </summary>
        static void PlayOut(Client client, string dialog)
        {
            var watch = Stopwatch.StartNew();
            while (!client.Show("GameCanvas/Dialog(Clone)").Contains(dialog))
            {
                Assert.True(watch.Elapsed.TotalSeconds < 90, "the hand did not end");
                client.Do($"click {Choose}/Pass", $"touch {Hand}/x#13", "wait 0.1", $"touch {Hand}/x#13", "wait 0.3");
            }
        }

        /// <summary>
        /// Ready, the deal, declaring, fa, both gangs from the hand, a pen and its limit, hu with the
        /// room's scoring, the next hand, and a drawn hand, against three stand-in players.
        /// </summary>
        [Fact]
        public void OneClientPlaysHandsAgainstStandIns()
        {
            using var server = WithDeck(new[] {43, 52, 11, 11, 11, 11, 22, 22, 27, 27, 14, 15, 16, 23, 41}
                .Concat(StandIns).Concat(new[] {22, 27, 37, 38, 22}), 19, 39, 17, 18);
            // Ghh scores 9, and YingDu doubles the hand.
            using var ann = InRoom(server, "ann", $"click {CreateRoom}/Right/MTSetUp", "wait 1", $"type {MTSetUp}/Left/Bg/7/Goal 9",
                $"click {MTSetUp}/Left/Bg/8/Double", $"click {MTSetUp}/Bottom/Confirm", "wait 1");
            ann.Do(Ready);
            ann.WaitFor("GameCanvas/Users", "电脑1", "电脑2", "电脑3", "Zhuang");
            ann.WaitFor("GameCanvas/LeftCount", "82");
            ann.WaitFor("MjRoot/Rascal/Root", "44");
            Expect(ann, Hand, "11 11 11 11 14 15 16 22 22 23 27 27 52 41");
            Expect(ann, SignUp, "22 27", 2);

            Tap(ann, "22#7", "UnSign");
            Expect(ann, SignUp, "27", 2);
            Tap(ann, "22#7", "Sign");
            Expect(ann, SignUp, "27 22", 2);
            ann.Do("click GameCanvas/AutoSignUp");
            Expect(ann, SignUp, "", 2);
            ann.Do("wait 1.2", "click GameCanvas/AutoSignUp");
            Expect(ann, SignUp, "22 27", 2);

            // Fa and a concealed gang draw from the end of the wall.
            Tap(ann, "52", "Fa");
            Expect(ann, Hand, "11 11 11 11 14 15 16 22 22 23 27 27 41 17");
            Tap(ann, "11#0", "Gang");
            Expect(ann, Hand, "14 15 16 17 22 22 23 27 27 41 18");
            ann.WaitFor("MjRoot/UnNUsing/0", "52", "AnGang");

            // The stand-in's 22 may be penned (a pair in hand), not ganged; after the one pen the
            // room allows, its 27 is not offered, and the next draw comes.
            Tap(ann, "41");
            Assert.DoesNotContain("Gang", ann.WaitFor(Choose, "Pen", "Pass"));
            ann.Do($"click {Choose}/Pen");
            Expect(ann, Hand, "14 15 16 17 18 23 27 27");
            Tap(ann, "23");
            Expect(ann, Hand, "14 15 16 17 18 27 27 22");
            Expect(ann, "MjRoot/Used/1", "27");

            // The fourth 22 joins the pen; its replacement wins, scored by the room's config.
            Tap(ann, "22", "Gang");
            Expect(ann, Hand, "14 15 16 17 18 27 27 19");
            ann.WaitFor("MjRoot/UnNUsing/0", "MingGang");
            ann.WaitFor(Choose, "Hu");
            ann.Do($"click {Choose}/Hu");
            ann.WaitFor(HuDialog + "/RawImage/Left", "杠后花", "Goal \"9\"", "硬独(加倍)", "Goal \"40\"");
            // The doubled item leads, though its own goal is lower.
            Assert.Contains("硬独(加倍)", ann.Show(HuDialog + "/RawImage/Left/0/0"));
            ann.WaitFor(HuDialog + "/RawImage/Right/Users", "\"ann\"", "\"120\"", "\"-40\"");

            // The next hand: ann deals again and plays it out to a draw, then the next one.
            ann.Do($"click {HuDialog}/ConfirmBtn");
            ann.WaitFor("GameCanvas/RoomTimes", "东(2庄)");
            PlayOut(ann, "CardHuDialog");
            ann.WaitFor(Dialogs + "CardHuDialog.prefab/BG/Title", "1/2圈", "东(2庄)");
            ann.Do($"click {Dialogs}CardHuDialog.prefab/BG/ConfirmBtn");
            ann.WaitFor("GameCanvas/LeftCount", "82");
            Expect(ann, Hand, "11 11 11 11 14 15 16 22 22 23 27 27 52 41");
        }

        /// <summary>
        /// One round: the seat after the dealer wins on its first draw, so the stand-ins win three
        /// hands and ann the fourth (after a concealed gang); then the ranks, the late ready is
        /// refused with an alert, and back in the lobby her coins and play count have changed.
        /// </summary>
        [Fact]
        public void WholeGameToGameOver()
        {
            using var server = WholeGame();
            using var ann = LoggedIn(server, "ann");
            PlayWholeGame(ann);
            var rank = ann.WaitFor(Dialogs + "SwitchLayers.Layers.RankLayer.prefab/Top", "Money", "1015");
            Assert.Matches("Name \"ann\"\n *Total \"4\"\n *Win \"1\"\n *Lose \"3\"\n *Goal \"15\"", rank);
            ann.Do("click GameCanvas/Dialog(Clone)/Bg");
            ann.WaitFor(Lobby + "/Left/Items/Coin", "\"1015\"");
            ann.WaitFor(Lobby + "/Left/Items/PlayTimes", "\"1\"");
        }

        /// <summary>
        /// The wall of a one-round game: the seat after the dealer wins on its first draw.
        /// </summary>
        internal static Server WholeGame() => WithDeck(new[]
        {
            43, 14, 31, 32, 33, 34, 35, 36, 37, 38, 39, 26, 27, 28, 41,
            11, 12, 13, 15, 16, 17, 21, 21, 21, 21, 22, 23, 29,
            18, 19, 22, 22, 26, 31, 32, 33, 34, 35, 36, 42, 42,
            14, 18, 19, 27, 27, 31, 32, 33, 37, 38, 39, 42, 42,
            29
        }, 24, 28);

        /// <summary>
        /// On the wall of WholeGame, a one-round room played to its end: the stand-ins win three hands,
        /// then the user the fourth; returns the room number.
        /// </summary>
        internal static string PlayWholeGame(Client ann)
        {
            ann.OpenCreateRoom();
            ann.Do($"click {CreateRoom}/Left/PlayTimes/0");
            var number = ann.Create();
            ann.WaitFor("GameCanvas/Prepare", "ReadyBtn");
            ann.Do(Ready);
            Expect(ann, Hand, "14 26 27 28 31 32 33 34 35 36 37 38 39 41");
            Tap(ann, "41");
            foreach (var winner in new[] {"电脑1", "电脑2", "电脑3"})
            {
                ann.WaitFor(HuDialog + "/RawImage/Right/Users/0", winner, "\"24\"");
                ann.Do($"click {HuDialog}/ConfirmBtn");
            }
            Expect(ann, Hand, "11 12 13 15 16 17 21 21 21 21 22 23 29 29");
            ann.WaitFor(Choose, "Hu");
            Tap(ann, "21#6", "Gang");
            Expect(ann, Hand, "11 12 13 15 16 17 22 23 29 29 24");
            ann.WaitFor(Choose, "Hu");
            ann.Do($"click {Choose}/Hu");
            ann.WaitFor(HuDialog + "/RawImage/Right/Users/0", "ann", "\"39\"");
            ann.WaitFor(HuDialog + "/Title", "北(1庄)");
            // The previous hand, picked while this one's goals still fill in, shows its own alone.
            ann.Do($"click {HuDialog}/Arrow/ArrowLeft", "wait 4");
            Assert.Contains("Goal \"8\"", ann.Show(HuDialog + "/RawImage/Left/2"));
            ann.Do($"click {HuDialog}/ConfirmBtn");
            ann.WaitFor("GameCanvas/AlertText(Clone)", "本局游戏已结束");
            return number;
        }

        /// <summary>
        /// Four clients in one room: each sees who is ready; then a concealed gang out of turn, a gang
        /// on a discard and a pass, and every client shows the same table from its own seat.
        /// </summary>
        [Fact]
        public void FourClientsSeeTheSameTable()
        {
            using var server = WithDeck(new[]
            {
                43, 12, 13, 14, 31, 32, 33, 34, 35, 37, 38, 39, 41, 41, 25,
                25, 25, 25, 26, 27, 28, 29, 15, 16, 17, 18, 19, 42,
                42, 42, 21, 21, 22, 22, 23, 23, 24, 24, 26, 26, 53,
                11, 11, 11, 11, 12, 13, 14, 15, 16, 17, 18, 19, 53,
                39
            }, 36, 28);
            var clients = new List<Client> {InRoom(server, "ann")};
            try
            {
                var number = Regex.Match(clients[0].Show("GameCanvas/RoomID/ID"), "\\d{6}").Value;
                foreach (var name in new[] {"bob", "cat", "dan"})
                {
                    var client = LoggedIn(server, name);
                    clients.Add(client);
                    client.Join(number);
                    client.WaitFor("GameCanvas/Users", name);
                }
                var (ann, bob, cat, dan) = (clients[0], clients[1], clients[2], clients[3]);
                ann.Do(Ready);
                Expect(bob, "GameCanvas/Prepare/Readys", "3");
                ann.WaitFor("GameCanvas/Prepare/ReadyBtn", "Cancel");
                ann.Do(Ready);
                Expect(bob, "GameCanvas/Prepare/Readys", "");
                foreach (var client in clients)
                    client.Do(Ready);
                Expect(dan, Hand, "11 11 11 11 12 13 14 15 16 17 18 19 53");

                Tap(dan, "11#0", "Gang");
                Expect(dan, Hand, "12 13 14 15 16 17 18 19 36 53");
                Tap(ann, "25");
                bob.WaitFor(Choose, "Pen", "Gang", "Pass");
                bob.Do($"click {Choose}/Gang");
                Expect(bob, Hand, "15 16 17 18 19 26 27 28 29 42 28");
                Tap(bob, "42");
                cat.WaitFor(Choose, "Pen", "Pass");
                cat.Do($"click {Choose}/Pass");
                Expect(cat, Hand, "21 21 22 22 23 23 24 24 26 26 42 42 53 39");
                for (var seat = 0; seat < 4; seat++)
                {
                    // Real seat r shows at (r - seat) mod 4 on the client in that seat.
                    clients[seat].WaitFor("GameCanvas/LeftCount", "79");
                    Expect(clients[seat], "MjRoot/Used", "42", 2);
                    Expect(clients[seat], $"MjRoot/Used/{(1 - seat + 4) % 4}", "42");
                    clients[seat].WaitFor($"MjRoot/UnNUsing/{(1 - seat + 4) % 4}", "MingGang");
                    clients[seat].WaitFor($"MjRoot/UnNUsing/{(3 - seat + 4) % 4}", "AnGang");
                }

                // Once the game started anyone may propose to dismiss it; a refusal from seat 0 is told.
                bob.Do("click GameCanvas/ExitBtn", "wait 0.5", "click GameCanvas/MsgBox(Clone)/Bg/Btns/2/0");
                ann.WaitFor("GameCanvas/MsgBox(Clone)", "bob提议解散房间");
                ann.Do("click GameCanvas/MsgBox(Clone)/Bg/Btns/2/1");
                bob.WaitFor("GameCanvas/AlertText(Clone)", "ann  不同意解散房间");
            }
            finally
            {
                clients.ForEach(c => c.Dispose());
            }
        }

        /// <summary>
        /// Thirteen scattered tiles win (ShiSanLan) only as fourteen loose ones: with a concealed kong
        /// the Hu button must not show, as the server's CheckHu refuses it.
        /// </summary>
        [Fact]
        public void ConcealedKongIsNoShiSanLan()
        {
            Assert.False(ComputeHu.Compute(new List<int> {8, 11, 14, 17, 21, 24, 27, 41, 42, 43, 53}, new List<int> {2920}, 27, 44, out _, out _, out _));
        }
    }
}
