using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using static Mahjong.Tests.Jobs.Client;

namespace Mahjong.Tests.Jobs
{
    /// <summary>
    /// Quick audio tips and the phone in a room, and the voice link across a drop.
    /// </summary>
    public class VoiceTests
    {
        const string Tips = "GameCanvas/Dialog(Clone)/Dialogs/Assets.Resources.Prefabs.UI.DialogImple.SwitchLayers.Layers.AudioTipsLayer.prefab/Bottom/Bg";
        const string Talk = "PhoneHelper/PhoneRoot/Button";

        /// <summary>
        /// Creates a room; returns its number.
        /// </summary>
        static string Open(Client owner)
        {
            owner.OpenCreateRoom();
            return owner.Create();
        }

        static void Join(Client client, string number)
        {
            client.Join(number);
            client.WaitFor("GameCanvas/RoomID/ID", number);
        }

        /// <summary>
        /// The first row of the tips shows the talk button.
        /// </summary>
        static void ShowTalkButton(Client client)
        {
            client.Do("click GameCanvas/AudioBtn");
            client.WaitFor(Tips, "打开说话按钮");
            client.Do($"click {Tips}/0");
            client.WaitFor("PhoneHelper", "Button");
        }

        static string[] Stops(Client client)
        {
            return Regex.Matches(client.Output, "OtherPhone stopped at .*").Cast<Match>().Select(m => m.Value).ToArray();
        }

        /// <summary>
        /// Holds the talk button until everyone sees the phone mark, then lets go; returns what each
        /// listener's voice source said when it stopped.
        /// </summary>
        static string[] TalkTo(Server server, Client speaker, params Client[] listeners)
        {
            var before = listeners.Select(client => Stops(client).Length).ToArray();
            speaker.Do("press " + Talk);
            foreach (var client in listeners.Append(speaker))
                client.WaitFor("GameCanvas/Users", "OnPhone");
            speaker.Do("wait 0.5", "release " + Talk);
            return listeners.Select((client, i) =>
            {
                server.WaitUntil(() => Stops(client).Length > before[i] && !client.Show("GameCanvas/Users").Contains("OnPhone"), "the voice to end");
                return Stops(client).Last();
            }).ToArray();
        }

        [Fact]
        public void QuickTipPlaysTheSpeakersClipToTheRoom()
        {
            using var server = new Server();
            using var amy = LoggedIn(server, "amy", "Girl");
            using var ben = LoggedIn(server, "ben");
            Join(ben, Open(amy));

            amy.Do("click GameCanvas/AudioBtn");
            amy.WaitFor(Tips, "打个来碰", "快一点");
            // The mark shows for the clip's half second, so both look at once.
            amy.Do($"click {Tips}/0(Clone)#1");
            var benSees = Task.Run(() => ben.WaitFor("GameCanvas/Users", "Speaking\n    Name \"amy\""));
            amy.WaitFor("GameCanvas/Users", "Speaking\n    Name \"amy\"");
            benSees.Wait();
            foreach (var client in new[] {amy, ben})
            {
                server.WaitUntil(() => !client.Show("GameCanvas/Users").Contains("Speaking"), "the mark to go");
                Assert.Contains("sound Tips: Audio/Girl/MjEx/GivePeng", client.Output);
            }
        }

        [Fact]
        public void VoiceReachesTheOthersInTheRoomOnly()
        {
            var wav = Path.GetTempFileName();
            WriteTone(wav);
            using var server = new Server();
            using var amy = LoggedIn(server, "amy", "Boy", "--mic", wav);
            using var ben = LoggedIn(server, "ben");
            using var cat = LoggedIn(server, "cat");
            var number = Open(amy);
            Join(ben, number);
            ShowTalkButton(amy);
            Assert.Contains("i\tPhoneItemOn\t1", File.ReadAllLines(Path.Combine(amy.Data, "PlayerPrefs.txt")));

            // The tone at half scale, amplified three times on arrival, stays within full scale.
            Assert.EndsWith("loudest 1.00", TalkTo(server, amy, ben)[0]);

            // Cat was outside the room when amy spoke: once in, she hears ben's silent microphone and
            // nothing of amy; nor does ben hear the end of amy's voice when cat speaks next.
            Join(cat, number);
            ShowTalkButton(ben);
            Assert.All(TalkTo(server, ben, amy, cat), stopped => Assert.EndsWith("loudest 0.00", stopped));
            ShowTalkButton(cat);
            Assert.EndsWith("loudest 0.00", TalkTo(server, cat, ben)[0]);
        }

        [Fact]
        public void BothLinksComeBackAfterADrop()
        {
            using var server = new Server();
            using var relay = new Relay(server);
            using var amy = LoggedIn(server, "amy", "Boy", "--set", "IPAddress=" + relay.Host);
            server.WaitUntil(() => server.Count("Proto_PhoneRegistReq 100001") == 1, "the voice session");
            relay.Drop();
            server.WaitUntil(() => server.Count("Proto_AuthReq") == 2 && server.Count("Proto_PhoneRegistReq 100001") == 2, "both links again");
            server.WaitUntil(() => !amy.Show("MainViewCanvas").Contains("GlobalMask"), "the mask to go");
        }

        /// <summary>
        /// Three seconds of a 440 Hz tone at half scale, 16-bit mono at 44100 Hz.
        /// </summary>
        static void WriteTone(string path)
        {
            using var writer = new BinaryWriter(File.Create(path));
            const int count = 44100 * 3;
            writer.Write("RIFF".ToCharArray());
            writer.Write(36 + count * 2);
            writer.Write("WAVEfmt ".ToCharArray());
            foreach (var n in new[] {16, 0x10001, 44100, 88200, 0x100002})
                writer.Write(n);
            writer.Write("data".ToCharArray());
            writer.Write(count * 2);
            for (var i = 0; i < count; i++)
                writer.Write((short) (16383 * Math.Sin(2 * Math.PI * 440 * i / 44100)));
        }

        /// <summary>
        /// Stands between the client and the server on an address of its own, so that a test can cut
        /// the game and voice links as a network drop does.
        /// </summary>
        sealed class Relay : IDisposable
        {
            static int _last;
            readonly HttpListener _http = new HttpListener();
            readonly List<TcpListener> _listeners = new List<TcpListener>();
            readonly List<TcpClient> _links = new List<TcpClient>();

            public string Host { get; } = $"127.{Process.GetCurrentProcess().Id % 250 + 1}.1.{Interlocked.Increment(ref _last)}";

            public Relay(Server server)
            {
                // The server takes HTTP only for its own address, so each request is sent on anew.
                _http.Prefixes.Add($"http://{Host}:18020/");
                _http.Start();
                Run(() =>
                {
                    while (true)
                    {
                        var context = _http.GetContext();
                        var body = new MemoryStream();
                        context.Request.InputStream.CopyTo(body);
                        var reply = new WebClient().UploadData($"http://{server.Host}:18020/", body.ToArray());
                        context.Response.ContentLength64 = reply.Length;
                        context.Response.OutputStream.Write(reply, 0, reply.Length);
                        context.Response.Close();
                    }
                });
                foreach (var port in new[] {18021, 18022})
                {
                    var listener = new TcpListener(IPAddress.Parse(Host), port);
                    listener.Start();
                    _listeners.Add(listener);
                    Run(() =>
                    {
                        while (true)
                        {
                            var near = listener.AcceptTcpClient();
                            var far = new TcpClient(server.Host, port);
                            lock (_links) _links.AddRange(new[] {near, far});
                            Run(() => near.GetStream().CopyTo(far.GetStream()));
                            Run(() => far.GetStream().CopyTo(near.GetStream()));
                        }
                    });
                }
            }

            static void Run(Action action)
            {
                new Thread(() =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception)
                    {
                    }
                }) {IsBackground = true}.Start();
            }

            public void Drop()
            {
                lock (_links)
                {
                    _links.ForEach(link => link.Close());
                    _links.Clear();
                }
            }

            public void Dispose()
            {
                _http.Close();
                _listeners.ForEach(listener => listener.Stop());
                Drop();
            }
        }
    }
}
