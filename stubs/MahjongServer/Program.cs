// A stand-in for the game server: the options, the shared files, and the links it serves.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Mahjong.CS_Share.Statics;
using Proto.ProtoTransfers;
using Proto.ProtoTransfers.Interfaces;

namespace MahjongServer
{
    public static class Program
    {
        /// <summary>
        /// Every handler and every push runs under this one lock: the state is plain objects.
        /// </summary>
        public static readonly object Lock = new object();

        public static string Host = "127.0.0.1";

        /// <summary>
        /// Shuffles the walls; --seed fixes it.
        /// </summary>
        public static Random Random = new Random();

        /// <summary>
        /// --deck FILE: the real tile numbers of the wall, in the order they are drawn.
        /// </summary>
        public static int[] Deck;

        public static void Main(string[] args)
        {
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--host": Host = args[i + 1]; break;
                    case "--seed": Random = new Random(int.Parse(args[i + 1])); break;
                    case "--deck":
                        Deck = File.ReadAllText(args[i + 1]).Split((char[]) null, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
                        break;
                }
            }

            FileReader.Init(new ServerFiles());
            LogEx.Init(new ServerFiles());
            MsgIdHelper.Instance.InitFromJson();
            InitDes.Instance.InitFromJson();

            // Each part of the server that reacts to others (e.g. to Accounts' events) hooks in
            // from a static Init of its own.
            foreach (var type in typeof(Program).Assembly.GetTypes())
                type.GetMethod("Init", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(null, null);
            Links.Start();
            Console.WriteLine($"MahjongServer on {Host}: http 18020, tcp 18021, voice 18022, test info 18031");
            Thread.Sleep(Timeout.Infinite);
        }
    }

    /// <summary>
    /// The shared files (version, secret, message ids) beside the program, and the log on the console.
    /// </summary>
    public class ServerFiles : IFileReader, ILog
    {
        public string ReadFromFile(string fileName)
        {
            return File.ReadAllText(Path.Combine(AppPath, "CS_SharedFiles", fileName + FileReader.FileExtension));
        }

        public void SaveToFile(string fileName, string content, bool append = false)
        {
            var path = Path.Combine(FilePath, fileName + FileReader.FileExtension);
            if (append) File.AppendAllText(path, content);
            else File.WriteAllText(path, content);
        }

        public string FilePath => Directory.GetCurrentDirectory();

        public string AppPath => AppDomain.CurrentDomain.BaseDirectory;

        public void LogInfo(params object[] objs) => Write("Info", objs);
        public void LogErr(params object[] objs) => Write("Err", objs);
        public void LogWarn(params object[] objs) => Write("Warn", objs);
        public void LogNetMsg(params object[] objs) => Write("Net", objs);
        public void LogNetMsgDetails(params object[] objs) => Write("NetDetail", objs);

        static void Write(string tag, object[] objs)
        {
            Console.WriteLine($"[{tag}] " + string.Join(" ", objs));
        }
    }
}
