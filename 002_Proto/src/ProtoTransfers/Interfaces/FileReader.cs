/*
 * Keeps one shared IFileReader: Init must run once before Instance is read, since Instance throws
 * until then and any later Init call throws.
 */
using System;

namespace Proto.ProtoTransfers.Interfaces
{
    public static class FileReader
    {
        public const string FileExtension = ".txt";
        public const string TestInfo = "TestInfo";

        private static bool _init;

        private static IFileReader _instance;

        public static IFileReader Instance
        {
            get
            {
                if (!_init)
                    throw new Exception(typeof(IFileReader).Name + " Not Imple");

                return _instance;
            }
        }

        public static void Init(IFileReader iFileReader)
        {
            if (_init)
                throw new Exception(_instance.GetType().Name + " only can be init once!!!");

            // Init(null) still sets the flag, so Instance then returns null rather than throwing.
            _init = true;
            _instance = iFileReader;
        }
    }
}
