/*
 * Drives logged-in clients against a fresh server to test room creation, joining by number,
 * reconnection, leaving and dismissal by vote, all through the UI text each client shows. Each
 * test builds its own Server and disposes its clients with using blocks, and ending a client's
 * block is how a test makes a player drop. Exit is the shared leave-or-dismiss step. Post skips
 * the UI and talks to the server's HTTP port 18020 directly, so the first test can read back the
 * saved room config and submit an invalid one.
 */
using System.Net;
using Google.Protobuf;
using Proto.ProtoInterface;
using Proto.ProtoTransfers;
using Xunit;
using static Mahjong.Tests.Jobs.Client;

namespace Mahjong.Tests.Jobs
{
    /// <summary>
    /// Create a room, join it by number, drop and come back, leave, and dismiss it by vote.
    /// </summary>
    public class RoomTests
    {
        /// <summary>
        /// Layers comes from Client through the static using; this is the MingTang setup layer
        /// opened from Create Room.
        /// </summary>
        const string MTSetUp = Layers + "MTSetUpLayer.prefab";
        /// <summary>
        /// In-room layer prefix: callers append a prefab name such as MTSetUpLayer.prefab or
        /// RankLayer.prefab.
        /// </summary>
        const string InRoom = "GameCanvas/Dialog(Clone)/Dialogs/Assets.Resources.Prefabs.UI.DialogImple.SwitchLayers.Layers.";

        /// <summary>
        /// Leaves or dismisses: ExitBtn, then yes.
        /// </summary>
        static void Exit(Client client)
        {
            client.Do("click GameCanvas/ExitBtn");
            // Waiting for the box first ensures its buttons exist before the click; Btns/2/0 and
            // Btns/2/1 are the two answers of this box, as the dismissal test also uses them.
            client.WaitFor("GameCanvas/MsgBox(Clone)", "确定要退出房间");
            client.Do("click GameCanvas/MsgBox(Clone)/Bg/Btns/2/0");
        }

        /// <summary>
        /// Sends one protobuf request as an HTTP POST and returns the single reply, which callers
        /// cast to the expected response type, so a wrong type throws InvalidCastException.
        /// TestFileReader.Init runs first so the shared files and message ids are loaded before
        /// MsgToTransfer encodes anything.
        /// </summary>
        static IMessage Post(Server server, IMessage req)
        {
            global::Tests.TestFileReader.Init();
            var http = (HttpWebRequest) WebRequest.Create($"http://{server.Host}:18020/");
            http.Method = "POST";
            MsgToTransfer.SendHttpMsgClient(http, req);
            // The reply is read inside the using, so the stream is still open; ContentLength tells
            // the reader how many bytes make up the message.
            using var res = http.GetResponse();
            return MsgToTransfer.ReadOneHttpMsg(res.GetResponseStream(), res.ContentLength);
        }

        [Fact]
        public void CreateRoomWithConfigShowsItAndInvalidConfigIsRefused()
        {
            using var server = new Server();
            // ann's client lives only for the UI part; the checks after this block go through Post
            // alone, logging in again with the same name and password.
            using (var ann = LoggedIn(server, "ann"))
            {
                // One round, pens at will, and QingYiSe's goal 15 (Create Room stays open after it).
                ann.OpenCreateRoom();
                // PlayTimes/0 is the first round option, which the later login reads back as
                // PlayTimes 1 and the room shows as 1/1.
                ann.Do($"click {CreateRoom}/Left/PlayTimes/0", $"click {CreateRoom}/Right/PenTimes/2", $"click {CreateRoom}/Right/MTSetUp");
                ann.WaitFor(MTSetUp, "Confirm");
                ann.Do($"type {MTSetUp}/Right/Bg/1/Goal 15", $"click {MTSetUp}/Bottom/Confirm");
                // The checked round marker shows the setup layer has closed back to Create Room
                // with the choice kept.
                ann.WaitFor(CreateRoom + "/Left/PlayTimes", "0 [x]");
                ann.Do($"click {CreateRoom}/Right/MTSetUp");
                ann.WaitFor(MTSetUp + "/Right/Bg/1", "Goal \"15\"");
                ann.Do($"click {MTSetUp}/Bottom/Confirm");
                ann.WaitFor(CreateRoom + "/Left/PlayTimes", "0 [x]");
                // Create returns the new room number, which must be exactly six digits.
                Assert.Matches("^\\d{6}$", ann.Create());
                ann.WaitFor("GameCanvas", "PenTimes \"随便碰\"", "RoomTimes \"1/1圈");

                // The room's rules, read-only, and the scores so far.
                ann.Do("click GameCanvas/Setting");
                ann.WaitFor(InRoom + "MTSetUpLayer.prefab/Right/Bg/1", "Goal \"15\"");
                // Typing 5 into the in-room rules must not take effect; the Output check below
                // expects the type command to report the field as not interactable.
                ann.Do($"type {InRoom}MTSetUpLayer.prefab/Right/Bg/1/Goal 5", "click GameCanvas/Dialog(Clone)/Bg", "click GameCanvas/Rank");
                // No round has been played, so ann's total is 0.
                ann.WaitFor(InRoom + "RankLayer.prefab/Top/BG/Users", "Name \"ann\"", "Total \"0\"");
                Assert.Contains("not interactable", ann.Output);

                // Dismissed; in the next room a MingTang edit taken back to the saved goal is what the room gets.
                ann.Do("click GameCanvas/Dialog(Clone)/Bg");
                // With ann alone in the room, Exit dismisses it straight away with no vote.
                Exit(ann);
                ann.WaitFor("GameCanvas/MsgBox(Clone)", "房间已解散");
                ann.Do("click GameCanvas/MsgBox(Clone)/Bg/Btns/1/0");
                ann.WaitFor(Lobby + "/Left/Items/UserName", "ann");
                ann.OpenCreateRoom();
                ann.Do($"click {CreateRoom}/Right/MTSetUp");
                ann.WaitFor(MTSetUp + "/Right/Bg/1", "Goal \"15\"");
                // Setting 20 and then back to 15 before creating checks that the room gets the
                // last confirmed goal, 15, not the intermediate 20.
                ann.Do($"type {MTSetUp}/Right/Bg/1/Goal 20", $"click {MTSetUp}/Bottom/Confirm", "wait 1", $"click {CreateRoom}/Right/MTSetUp");
                ann.WaitFor(MTSetUp + "/Right/Bg/1", "Goal \"20\"");
                ann.Do($"type {MTSetUp}/Right/Bg/1/Goal 15", $"click {MTSetUp}/Bottom/Confirm", "wait 1");
                ann.Create();
                ann.Do("click GameCanvas/Setting");
                ann.WaitFor(InRoom + "MTSetUpLayer.prefab/Right/Bg/1", "Goal \"15\"");
            }

            // The next login brings the saved config back; an invalid one is not saved.
            var login = (Proto_LoginRes) Post(server, new Proto_LoginReq {UserName = "ann", Password = "pw1"});
            // 1 is the first round option picked in the UI above.
            Assert.Equal(1u, login.RoomConfig.PlayTimes);
            // HuGoals is keyed by the numeric value of the hu item.
            Assert.Equal(15u, login.RoomConfig.HuGoals[(uint) Proto_HuItems.QingYiSe]);
            // Clone leaves the loaded config as it was; only PlayTimes changes, to 3, which the
            // server refuses while 1 was accepted.
            var invalid = login.RoomConfig.Clone();
            invalid.PlayTimes = 3;
            // The save request is authorised with the user id and token from the login reply.
            var saved = (Proto_SaveRoomConfigRes) Post(server, new Proto_SaveRoomConfigReq
            {
                RoomConfig = invalid,
                MsgReqInfo = new Proto_MsgReqInfo {UserId = login.RedisUser.UserId, Token = login.RedisUser.Token}
            });
            Assert.Equal("房间设置不合法", saved.MsgResInfo.Error);
        }

        [Fact]
        public void JoinByNumberDropComeBackAndLeave()
        {
            using var server = new Server();
            using var ann = LoggedIn(server, "ann");
            ann.OpenCreateRoom();
            var number = ann.Create();
            string data;
            using (var bob = LoggedIn(server, "bob"))
            {
                // Keeps bob's data folder so a later Client can start from his stored state once
                // this one is disposed.
                data = bob.Data;
                // Picks a number other than ann's room, 100000 unless that is hers, then 100001,
                // so in a fresh server the lookup must fail.
                bob.Join(number == "100000" ? "100001" : "100000");
                bob.WaitFor("MainViewCanvas/MsgBox(Clone)", "房间不存在");
                bob.Do("click MainViewCanvas/MsgBox(Clone)/Bg/Btns/1/0");
                bob.Join(number);
                bob.WaitFor("GameCanvas/Users", "Name \"bob\"", "Name \"ann\"");
                ann.WaitFor("GameCanvas/Users/1", "Name \"bob\"");
            }

            // Bob's link drops: his seat greys; he logs in again and is back in the room.
            ann.WaitFor("GameCanvas/Users/1", "[color 0.5 0.5 0.5 1]");
            // Reusing bob's data folder; after a UI login he lands straight in the room, as the
            // matching RoomID shows.
            using var again = new Client(server, data);
            again.WaitFor(Login, "LoginBtn");
            again.Do($"type {Login}/UserName bob", $"type {Login}/Password pw1", $"click {Login}/LoginBtn");
            again.WaitFor("GameCanvas/RoomID/ID", number);
            // Seats are numbered from each viewer: ann sees bob at seat 1, bob sees ann at seat 3.
            again.WaitFor("GameCanvas/Users/3", "Name \"ann\"", "Zhuang");
            // Polls until ann's seat 1 loses its colour tag, meaning the grey is gone.
            server.WaitUntil(() => !ann.Show("GameCanvas/Users/1").Contains("color"), "ann seeing bob back");

            Exit(again);
            again.WaitFor(Lobby + "/Left/Items/UserName", "bob");
            // Once bob leaves, seat 1 is cleared to a transparent colour and an empty name.
            ann.WaitFor("GameCanvas/Users/1", "[color 0 0 0 0]", "Name \"\"");
        }

        [Fact]
        public void DismissNeedsEveryonesConsent()
        {
            using var server = new Server();
            using var ann = LoggedIn(server, "ann");
            using var bob = LoggedIn(server, "bob");
            ann.OpenCreateRoom();
            bob.Join(ann.Create());
            ann.WaitFor("GameCanvas/Users/1", "Name \"bob\"");

            Exit(ann);
            // With a second player present, Exit becomes a dismissal proposal that bob must
            // answer.
            bob.WaitFor("GameCanvas/MsgBox(Clone)", "ann提议解散房间");
            // Btns/2/1 refuses; ann then sees an alert naming bob.
            bob.Do("click GameCanvas/MsgBox(Clone)/Bg/Btns/2/1");
            ann.WaitFor("GameCanvas/AlertText(Clone)", "bob  不同意解散房间");

            Exit(ann);
            bob.WaitFor("GameCanvas/MsgBox(Clone)", "ann提议解散房间");
            // Btns/2/0 agrees, after which both clients see the room dismissed.
            bob.Do("click GameCanvas/MsgBox(Clone)/Bg/Btns/2/0");
            foreach (var client in new[] {ann, bob})
            {
                client.WaitFor("GameCanvas/MsgBox(Clone)", "房间已解散");
                client.Do("click GameCanvas/MsgBox(Clone)/Bg/Btns/1/0");
                // Each client returns to the lobby under its own name.
                client.WaitFor(Lobby + "/Left/Items/UserName", client == ann ? "ann" : "bob");
            }
        }
    }
}
