/*
 * Runs each action on its own new thread and counts live threads with Interlocked. Exceptions are
 * caught so they never escape the thread, and they are logged only when GameController.Instance
 * exists and IsGameOver is false. The static constructor starts a logger thread that reports the
 * count each time its semaphore wait ends, until DisposeLogger sets the stop flag and wakes it.
 */
using System;
using System.Threading;
using Proto.ProtoTransfers.Interfaces;
using UnityEngine;

namespace Mahjong.CS_Share.Entities
{
    public static class ThreadPoolEx
    {
        private static readonly Semaphore Semaphore;

        static ThreadPoolEx()
        {
            // Starts at 0 with a maximum of 1, so the logger waits out the full timeout unless
            // DisposeLogger releases it.
            Semaphore = new Semaphore(0, 1);
            var logThread = new Thread(s =>
            {
                while (!_disposed)
                {
                    Semaphore.WaitOne(300000);//5分钟时间间隔
                    LogEx.Instance.LogWarn("ThreadCount:" + _threadCount);
                }
            });
            logThread.Start();
        }
        
        private static int _threadCount;
        private static bool _disposed;

        public static void StartAction(Action action)
        {
            // Incremented before the thread starts and decremented in finally, so a thread is
            // counted until its action ends, even when it throws.
            Interlocked.Increment(ref _threadCount);
            var thread2 = new Thread(s =>
            {
                try
                {
                    action.Invoke();
                }
                catch (Exception e)
                {
                    if(GameController.Instance && !GameController.Instance.IsGameOver)//判断点击游戏返回按钮异常
                        LogEx.Instance.LogErr("ThreadErr:" + e);
                }
                finally
                {
                    Interlocked.Decrement(ref _threadCount);
                }
            });
            thread2.Start();
        }

        public static void DisposeLogger()
        {
            _disposed = true;
            // Releasing wakes the logger early so that it sees the flag and leaves its loop.
            Semaphore.Release();
            Semaphore.Dispose();
        }
    }
}
