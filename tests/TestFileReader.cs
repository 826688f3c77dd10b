using System;
using System.IO;
using Proto.ProtoTransfers;
using Proto.ProtoTransfers.Interfaces;

namespace Tests
{
    /// <summary>
    /// Reads the shared files (001_Mahjong/Resources/CS_SharedFiles, copied beside the tests).
    /// FileReader.Init may run once per process, so every test calls Init, which runs it once
    /// and loads the message ids.
    /// </summary>
    public class TestFileReader : IFileReader
    {
        static TestFileReader()
        {
            FileReader.Init(new TestFileReader());
            MsgIdHelper.Instance.InitFromJson();
        }

        public static void Init()
        {
        }

        public string ReadFromFile(string fileName)
        {
            return File.ReadAllText(Path.Combine(AppPath, "CS_SharedFiles", fileName + FileReader.FileExtension));
        }

        public void SaveToFile(string fileName, string content, bool append = false)
        {
            throw new NotSupportedException();
        }

        public string FilePath => AppPath;

        public string AppPath => AppDomain.CurrentDomain.BaseDirectory;
    }
}
