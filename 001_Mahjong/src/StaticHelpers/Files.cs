using System.IO;
using UnityEngine;

namespace Mahjong.StaticHelpers
{
    public static class Files
    {
        public static string PersistentDataDir => Application.persistentDataPath;

        /// <summary>
        /// The path of a file in dir; creates dir when missing.
        /// </summary>
        public static string GetFile(string dir, string fileName)
        {
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, fileName);
        }
    }
}
