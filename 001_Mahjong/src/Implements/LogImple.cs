using System;
using System.Collections.Generic;
using System.IO;
using Mahjong.CS_Share.Entities;
using Mahjong.StaticHelpers;
using Newtonsoft.Json;
using Proto.ProtoTransfers.Interfaces;
using UnityEngine;

namespace Mahjong.Implements
{
    public class LogImple : ILog
    {
        public static void Init()
        {
            LogEx.Init(new LogImple());
        }

        private readonly SyncQueue<LogItem> _msgQueue = new SyncQueue<LogItem>();
        private LogImple()
        {
            GameController.Instance.GameOver += InstanceOnGameOver;
#if !UNITY_EDITOR
            var fileName = $"{Address.ServerName}[{Address.Version}].txt";
            var filePath = Files.GetFile(Files.PersistentDataDir, $"{fileName}");
            ThreadPoolEx.StartAction(() =>
            {
                while (GameController.Instance)
                {
                    var msg = _msgQueue.Dequeue();
                    using (var fs = new FileStream(filePath, FileMode.Append, FileAccess.Write))
                    using (var sw = new StreamWriter(fs))
                    {
                        HandleLog(msg, sw);
                        while (_msgQueue.Count > 0)
                        {
                            msg = _msgQueue.Dequeue();
                            HandleLog(msg, sw);
                        }
                    }
                }
            });
            return;
#else
            Debug.LogError("No Gene Log File!!");
            // No file is written, so the queue takes nothing.
            _msgQueue.Dispose();
#endif
        }

        private void InstanceOnGameOver()
        {
            _msgQueue.Dispose();
        }

        private void HandleLog(LogItem msg, StreamWriter sw)
        {
            if (string.IsNullOrEmpty(msg.LogStr))
            {
                return;
            }

            sw.WriteLine($"{DateTime.Now} {msg.LogType}:{msg.LogStr}");
        }
        
        private List<string> GetStrList(object[] objs)
        {
            var result = new List<string>();
            try
            {
                foreach (var o in objs)
                {
                    result.Add(o as string ?? JsonConvert.SerializeObject(o));
                }
            }
            catch (Exception e)
            {
                result.Add("LogJsonErr" + e);
            }

            return result;
        }

        private class LogItem
        {
            public LogItem(LoggerType logType, string logStr)
            {
                LogType = logType;
                LogStr = logStr;
            }

            public LoggerType LogType { get; }

            public string LogStr { get; }
        }

        private enum LoggerType
        {
            Info,
            Warn,
            Err,
            Net,
            NetDetail,
        }

        public void LogInfo(params object[] objs)
        {
            var logMsgs = GetStrList(objs);
            foreach (var item in logMsgs)
            {
                Debug.Log(item);
                _msgQueue.Enqueue(new LogItem(LoggerType.Info, item));
            }
        }

        public void LogWarn(params object[] objs)
        {
            var logMsgs = GetStrList(objs);
            foreach (var item in logMsgs)
            {
                Debug.LogWarning(item);
                _msgQueue.Enqueue(new LogItem(LoggerType.Warn, item));
            }
        }

        public void LogErr(params object[] objs)
        {
            var logMsgs = GetStrList(objs);
            foreach (var item in logMsgs)
            {
                Debug.LogError(item);
                _msgQueue.Enqueue(new LogItem(LoggerType.Err, item));
            }
        }

        public void LogNetMsg(params object[] objs)
        {
            var logMsgs = GetStrList(objs);
            foreach (var item in logMsgs)
            {
                Debug.LogWarning(item);
                _msgQueue.Enqueue(new LogItem(LoggerType.Net, item));
            }
        }

        public void LogNetMsgDetails(params object[] objs)
        {
            var logMsgs = GetStrList(objs);
            foreach (var item in logMsgs)
            {
                Debug.Log(item);
                _msgQueue.Enqueue(new LogItem(LoggerType.NetDetail, item));
            }
        }
    }
}
