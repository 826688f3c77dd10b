/*
 * Same one-time registration for a shared ILog: Init must be called exactly once, before any read
 * of Instance, or an exception is thrown.
 */
using System;

namespace Proto.ProtoTransfers.Interfaces
{
    public static class LogEx
    {
        private static bool _init;

        private static ILog _instance;

        public static ILog Instance
        {
            get
            {
                if (!_init)
                    throw new Exception(typeof(ILog).Name + " Not Imple");

                return _instance;
            }
        }

        public static void Init(ILog iLog)
        {
            if (_init)
                throw new Exception(_instance.GetType().Name + " only can be init once!!!");

            // A null logger still counts as registered.
            _init = true;
            _instance = iLog;
        }
    }
}
