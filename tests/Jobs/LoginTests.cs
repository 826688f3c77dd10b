using System.IO;
using Xunit;
using static Mahjong.Tests.Jobs.Client;

namespace Mahjong.Tests.Jobs
{
    /// <summary>
    /// Start the client, sign up, log in, log out: the server stand-in and the client started as
    /// the README starts them, driven by typed commands.
    /// </summary>
    public class LoginTests
    {
        [Fact]
        public void StartShowsVersionAndLogsInAgainByItself()
        {
            // One server outlives both client starts, so the second start finds the account
            // created by the first.
            using var server = new Server();
            string data;
            // The client is disposed at the end of this block, so it has closed before its saved
            // preferences file is read below.
            using (var client = new Client(server))
            {
                data = client.Data;
                // The version label must show 1.0.0. The later test rewrites the server's version
                // file to 0.9.0 to make the two disagree.
                Assert.Contains("Text \"1.0.0\"", client.WaitFor("EnterGameCanvas/Bg/Version", "1.0.0"));
                client.SignUp("ann", "pw1");
                // Auto-login is switched on before logging in, which is what lets the second start
                // below reach the lobby with no commands at all.
                client.Do($"click {Login}/AutoLogin");
                client.LogIn("ann", "pw1");
            }
            // The password is kept for the next start, but not in plain text.
            Assert.DoesNotContain("pw1", File.ReadAllText(Path.Combine(data, "PlayerPrefs.txt")));
            // Reusing the first client's data folder gives it the saved preferences, and the lobby
            // must then show the user name by itself.
            using var again = new Client(server, data);
            again.WaitFor(Lobby + "/Left/Items/UserName", "ann");
        }

        [Fact]
        public void SignUpFillsLoginAndRefusesBadNames()
        {
            using var server = new Server();
            using var client = new Client(server);
            client.SignUp("bob", "pw1");
            // A successful sign-up fills the login form with the new name and password.
            client.WaitFor(Login, "UserName \"bob\"", "Password \"pw1\"");

            client.Do("click " + Login + "/SignUpBtn");
            client.WaitFor(SignUpDialog, "SignUpBtn");
            // The user name is typed with no text, so an empty name is submitted.
            client.Do($"type {SignUpDialog}/UserName", $"type {SignUpDialog}/Password pw2", $"click {SignUpDialog}/SignUpBtn");
            client.WaitFor("EnterGameCanvas/MsgBox(Clone)", "用户名不合法");
            // The button at Btns/1/0 closes the message box, and then the already registered name
            // bob is submitted again.
            client.Do("click EnterGameCanvas/MsgBox(Clone)/Bg/Btns/1/0", $"type {SignUpDialog}/UserName bob", $"click {SignUpDialog}/SignUpBtn");
            client.WaitFor("EnterGameCanvas/MsgBox(Clone)", "用户名已存在");
        }

        [Fact]
        public void LogInShowsLobbyAndWrongPasswordStays()
        {
            using var server = new Server();
            using var client = new Client(server);
            client.SignUp("cat", "pw1");
            // A wrong password must leave the client on the login screen behind an error box.
            client.Do($"type {Login}/Password wrong", $"click {Login}/LoginBtn");
            client.WaitFor("EnterGameCanvas/MsgBox(Clone)", "用户名或密码错误");
            client.Do("click EnterGameCanvas/MsgBox(Clone)/Bg/Btns/1/0");
            client.LogIn("cat", "pw1");
            // The first account on a fresh server is expected to get user id 100001 and 1000
            // coins.
            client.WaitFor(Lobby + "/Left/Items", "UserId", "\"100001\"", "Coin", "\"1000\"");
        }

        [Fact]
        public void LogOutReturnsToLogin()
        {
            using var server = new Server();
            using var client = new Client(server);
            client.SignUp("dan", "pw1");
            client.LogIn("dan", "pw1");
            client.Do($"click {Lobby}/Top/GoBack");
            client.WaitFor("MainViewCanvas/MsgBox(Clone)", "确定要登出吗");
            // Clicking the button at Btns/2/0 of the log-out prompt must bring back the login
            // form, and logging in again must still work.
            client.Do("click MainViewCanvas/MsgBox(Clone)/Bg/Btns/2/0");
            client.WaitFor(Login, "LoginBtn");
            client.LogIn("dan", "pw1");
        }

        [Fact]
        public void AnotherVersionIsRefused()
        {
            var folder = Path.Combine(Path.GetTempPath(), "mahjong-server-" + System.Guid.NewGuid().ToString("N"));
            var built = Path.Combine(Server.Root, "stubs/MahjongServer", Server.Build, "net48");
            foreach (var file in Directory.GetFiles(built, "*", SearchOption.AllDirectories))
            {
                // Adding one to the length drops the separator after the build folder and leaves a
                // path relative to it.
                var copy = Path.Combine(folder, file.Substring(built.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            // The copied server now reports 0.9.0 while the client is 1.0.0, and the client must
            // show an HTTP server error.
            File.WriteAllText(Path.Combine(folder, "CS_SharedFiles/version.txt"), "0.9.0");
            using var server = new Server(folder);
            using var client = new Client(server);
            client.WaitFor("EnterGameCanvas/MsgBox(Clone)", "Http Server Error");
        }

        [Fact]
        public void ALinkWithAnOldTokenIsRefused()
        {
            using var server = new Server();
            using var first = new Client(server);
            first.SignUp("eve", "pw1");
            first.LogIn("eve", "pw1");
            using var second = new Client(server);
            // Logging the same user in from a second client must break the first client's link,
            // and the first client shows TcpErr.
            second.LogIn("eve", "pw1");
            first.WaitFor("MainViewCanvas/MsgBox(Clone)", "TcpErr");
        }
    }
}
