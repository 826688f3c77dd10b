/*
 * Loads a Unity resource by asset path and hands it to a callback from a coroutine. LoadRes passes
 * the path through TrimStartEx with the Assets/Resources/ prefix, keeps only the part before the
 * first dot, and loads it at once. It then marks a ResLoader finished from a thread-pool work
 * item. ResLoader is an IEnumerator that the coroutine yields on, and its MoveNext returns true
 * until Finish has run, after which the coroutine resumes.
 */
using System.Collections;
using System.Threading;
using Proto.ProtoTransfers;
using UnityEngine;

namespace Mahjong.StaticHelpers
{
    public class ResLoader<T> : IEnumerator
    {
        // Volatile, so ResData written before it on the pool thread is seen with it.
        private volatile bool _finish;
        public T ResData { get; private set; }
        public void Finish(T data)
        {
            ResData = data;
            _finish = true;
        }
        /// <summary>
        /// Current is never changed after construction. Only MoveNext signals completion.
        /// </summary>
        public object Current { get; } = default(T);
        public bool MoveNext()
        {
            return !_finish;
        }

        public void Reset()
        {
        }
    }

    public static class ResourceHelper
    {

        public static ResLoader<T> LoadRes<T>(string path) where T : Object
        {
            path = path.TrimStartEx("Assets/Resources/");
            var strs = path.Split('.');
            
            var resLoader = new ResLoader<T>();
            var t1 = Resources.Load<T>(strs[0]);
            // The asset is already loaded at this point. The thread-pool item only sets the
            // finished flag, so the waiting coroutine goes on some frames later.
            ThreadPool.QueueUserWorkItem(o => { resLoader.Finish(t1); });
            return resLoader;
        }

        public static void LoadRes<T>(this MonoBehaviour monoBehaviour, string path, System.Action<T> callBack)
            where T : Object
        {
            // The coroutine runs on the MonoBehaviour passed in, so it stops if that object is
            // disabled or destroyed before the callback runs.
            monoBehaviour.StartCoroutine(LoadResInGameController(path, callBack));
        }

        private static IEnumerator LoadResInGameController<T>(string path, System.Action<T> callBack) where T : Object
        {
            var resLoader = LoadRes<T>(path);
            yield return resLoader;

            // The callback gets whatever Resources.Load returned for the path, which may be null.
            callBack(resLoader.ResData);
        }
    }
}
