using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Mahjong.Tests.Jobs
{
    /// <summary>
    /// The server stand-in as the README starts it, each on a loopback address of its own so that
    /// tests run side by side.
    /// </summary>
    public sealed class Server : IDisposable
    {
        static int _lastHost;

        public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));

        /// <summary>
        /// bin/Debug or bin/Release, as the tests were built.
        /// </summary>
        public static readonly string Build = "bin/" + new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/')).Parent.Name;

        public string Host { get; }
        readonly Process _process;

        static Server()
        {
            // The clients keep the password encrypted with the user's DPAPI key, which Mono makes at
            // its first use; made here first, clients started side by side do not each make one.
            ProtectedData.Protect(new byte[1], null, DataProtectionScope.CurrentUser);
        }

        public Server(params string[] options) : this(Path.Combine(Root, "stubs/MahjongServer", Build, "net48"), options)
        {
        }

        public Server(string folder, params string[] options)
        {
            Host = $"127.{Process.GetCurrentProcess().Id % 250 + 1}.0.{Interlocked.Increment(ref _lastHost) + 1}";
            _process = Program.Start(Path.Combine(folder, "MahjongServer.exe"), new[] {"--host", Host}.Concat(options));
            var line = _process.StandardOutput.ReadLine();
            Assert.StartsWith("MahjongServer on", line);
            new Thread(() =>
            {
                while ((line = _process.StandardOutput.ReadLine()) != null)
                    lock (_output) _output.AppendLine(line);
            }) {IsBackground = true}.Start();
        }

        readonly StringBuilder _output = new StringBuilder();

        /// <summary>
        /// How many requests the server has logged whose line holds the text.
        /// </summary>
        public int Count(string text)
        {
            lock (_output) return _output.ToString().Split('\n').Count(l => l.Contains(text));
        }

        public void WaitUntil(Func<bool> condition, string what)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed.TotalSeconds < 45, "the server did not see " + what);
                Thread.Sleep(50);
            }
        }

        public void Dispose()
        {
            _process.Kill();
        }
    }

    /// <summary>
    /// The client as the README starts it, driven by the commands a person types.
    /// </summary>
    public sealed class Client : IDisposable
    {
        public const string Login = "EnterGameCanvas/LoginPanel";
        public const string SignUpDialog = "EnterGameCanvas/Dialog(Clone)/Dialogs/Assets.Resources.Prefabs.UI.DialogImple.SignUpDialog.prefab/BG";
        public const string Layers = "MainViewCanvas/Dialog(Clone)/Dialogs/Assets.Resources.Prefabs.UI.DialogImple.SwitchLayers.Layers.";
        public const string Lobby = Layers + "AutoMatchLayer.prefab";
        public const string CreateRoom = Layers + "CreateRoomLayer.prefab";
        public const string JoinRoom = Layers + "JoinRoomLayer.prefab";

        readonly Process _process;
        readonly StringBuilder _output = new StringBuilder();
        int _marks;

        public string Data { get; }

        public Client(Server server, string data = null, params string[] options)
        {
            var checks = server.Count("Proto_CheckVersionReq");
            Data = data ?? Path.Combine(Path.GetTempPath(), "mahjong-" + Guid.NewGuid().ToString("N"));
            _process = Program.Start(Path.Combine(Server.Root, "stubs/UnityPlayer", Server.Build, "net48/UnityPlayer.exe"),
                new[] {"--data", Data, "--set", "IPAddress=" + server.Host}.Concat(options));
            new Thread(() =>
            {
                string line;
                while ((line = _process.StandardOutput.ReadLine()) != null)
                    lock (_output) _output.AppendLine(line);
            }) {IsBackground = true}.Start();
            // Until its version check is answered, the client sends nothing else.
            server.WaitUntil(() => server.Count("Proto_CheckVersionReq") > checks, "the version check");
            Do("wait 0.3");
        }

        /// <summary>
        /// Everything the client printed so far.
        /// </summary>
        public string Output
        {
            get { lock (_output) return _output.ToString(); }
        }

        public void Do(params string[] commands)
        {
            foreach (var command in commands)
                _process.StandardInput.WriteLine(command);
        }

        /// <summary>
        /// What `show PATH` prints now.
        /// </summary>
        public string Show(string path = "")
        {
            var mark = "no object end" + ++_marks;
            var start = Output.Length;
            Do("show " + path, "show end" + _marks);
            var watch = Stopwatch.StartNew();
            while (!Output.Substring(start).Contains(mark))
            {
                Assert.True(watch.Elapsed.TotalSeconds < 30, "the client did not answer `show`");
                Thread.Sleep(50);
            }
            var shown = Output.Substring(start);
            return shown.Substring(0, shown.IndexOf(mark, StringComparison.Ordinal));
        }

        /// <summary>
        /// Shows PATH until it holds every text, and returns what it showed.
        /// </summary>
        public string WaitFor(string path, params string[] texts)
        {
            var watch = Stopwatch.StartNew();
            while (true)
            {
                var shown = Show(path);
                if (texts.All(shown.Contains))
                    return shown;
                Assert.True(watch.Elapsed.TotalSeconds < 45, $"`show {path}` lacks {string.Join(", ", texts.Where(t => !shown.Contains(t)))}:\n{shown}");
                Thread.Sleep(200);
            }
        }

        public void SignUp(string name, string password, string gender = "Boy")
        {
            WaitFor(Login, "LoginBtn");
            Do("click " + Login + "/SignUpBtn");
            WaitFor(SignUpDialog, "SignUpBtn");
            Do($"click {SignUpDialog}/Gender/{gender}", $"type {SignUpDialog}/UserName {name}", $"type {SignUpDialog}/Password {password}", $"click {SignUpDialog}/SignUpBtn");
            // The success alert is short-lived; the login fields it fills are not.
            WaitFor(Login, $"UserName \"{name}\"", $"Password \"{password}\"");
        }

        /// <summary>
        /// A new client, signed up and logged in with the password pw1.
        /// </summary>
        public static Client LoggedIn(Server server, string name, string gender = "Boy", params string[] options)
        {
            var client = new Client(server, null, options);
            client.SignUp(name, "pw1", gender);
            client.LogIn(name, "pw1");
            return client;
        }

        public void LogIn(string name, string password)
        {
            WaitFor(Login, "LoginBtn");
            Do($"type {Login}/UserName {name}", $"type {Login}/Password {password}", $"click {Login}/LoginBtn");
            WaitFor(Lobby + "/Left/Items/UserName", name);
        }

        /// <summary>
        /// Opens Create Room from the lobby.
        /// </summary>
        public void OpenCreateRoom()
        {
            Do($"click {Lobby}/Top/CreateRoomBtn");
            WaitFor(CreateRoom, "Confirm");
        }

        /// <summary>
        /// Creates a room with the config as Create Room holds it; returns the room number.
        /// </summary>
        public string Create()
        {
            Do($"click {CreateRoom}/Bottom/Confirm");
            return Regex.Match(WaitFor("GameCanvas/RoomID/ID", "ID \""), "\"(\\d{6})\"").Groups[1].Value;
        }

        /// <summary>
        /// Types the room number in Join Room from the lobby.
        /// </summary>
        public void Join(string number)
        {
            Do($"click {Lobby}/Top/JoinRoomBtn");
            WaitFor(JoinRoom, "clear");
            Do($"click {JoinRoom}/Top/Btns/clear");
            Do(number.Select(d => $"click {JoinRoom}/Top/Btns/{d}").ToArray());
        }

        public void Dispose()
        {
            Program.Stop(_process);
        }
    }

    static class Program
    {
        public static Process Start(string exe, System.Collections.Generic.IEnumerable<string> args)
        {
            var info = new ProcessStartInfo("mono", string.Join(" ", new[] {exe}.Concat(args).Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8
            };
            var process = Process.Start(info);
            process.ErrorDataReceived += (s, e) => { };
            process.BeginErrorReadLine();
            return process;
        }

        public static void Stop(Process process)
        {
            try
            {
                process.StandardInput.WriteLine("quit");
                if (!process.WaitForExit(5000))
                    process.Kill();
            }
            catch (Exception)
            {
            }
        }
    }
}
