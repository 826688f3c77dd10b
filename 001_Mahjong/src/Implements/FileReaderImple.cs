using System;
using System.IO;
using Proto.ProtoTransfers.Interfaces;
using UnityEngine;

namespace Mahjong.Implements
{
    /// <summary>
    /// A read-only file source: reads come from Unity Resources under CS_SharedFiles, files of
    /// the app's own go under its data path, and writes and the app path are not supported.
    /// </summary>
    public class FileReaderImple : IFileReader
    {
        public static void Init()
        {
            FileReader.Init(new FileReaderImple());
            return;
        }

        private FileReaderImple()
        {
        }

        private string GetFile(string fileName)
        {
            return Path.Combine("CS_SharedFiles", fileName);
        }

        public string ReadFromFile(string fileName)
        {
            // Resources.Load takes a path without a file extension and returns null for a missing
            // asset, so reading .text then throws.
            return Resources.Load<TextAsset>(GetFile(fileName)).text;
        }

        public void SaveToFile(string fileName, string content, bool append = false)
        {
            throw new NotSupportedException();
        }

        public string FilePath => Application.persistentDataPath;

        public string AppPath => throw new NotSupportedException();
    }
}
