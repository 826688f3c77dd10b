// Stand-in for the Unity engine: the frame loop, coroutines, scenes, and the host's side of it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<GameObject> destroying = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Queue<(string, AsyncOperation)> loads = new Queue<(string, AsyncOperation)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double last;

        // Set while a scene is built: its components wake once all of its objects exist.
        static List<MonoBehaviour> waking;

        class Routine
        {
            internal MonoBehaviour owner;
            internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            internal object wait;
            internal int frame;
            internal float until;
            internal bool stopped;
        }

        internal static IEnumerable<GameObject> Active() =>
            roots.ToArray().SelectMany(r => r.All(true)).Select(t => t.gameObject).Where(g => g.activeInHierarchy);

        // Runs change, then wakes or enables what it activated and stops the coroutines of what it deactivated.
        internal static void Activation(Transform t, Action change)
        {
            var before = t.All(false).Select(x => (x.gameObject, x.gameObject.activeInHierarchy)).ToList();
            change();
            foreach (var (g, was) in before)
                foreach (var m in g.components.OfType<MonoBehaviour>().Where(m => m.Scripted).ToList())
                {
                    if (g.destroyed || g.activeInHierarchy == was) break;
                    if (was) StopCoroutines(m);
                    else Enable(m);
                }
            // An audio source set to play on awake plays each time it is activated.
            foreach (var (g, was) in before)
                if (!was && g.activeInHierarchy) g.components.OfType<AudioSource>().Where(a => a.playOnAwake).ToList().ForEach(a => a.Play());
        }

        internal static void Enable(MonoBehaviour m)
        {
            if (waking != null)
            {
                waking.Add(m);
                return;
            }
            if (!m.awoken)
            {
                m.awoken = true;
                Call(m, "Awake");
            }
            if (m.enabled && !m.destroyed && m.gameObject.activeInHierarchy) Call(m, "OnEnable");
        }

        // Calls a message method (of any access) the way Unity does; an exception is logged.
        internal static void Call(MonoBehaviour m, string name)
        {
            if (!methods.TryGetValue((m.GetType(), name), out var method))
            {
                for (var t = m.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(m.GetType(), name)] = method;
            }
            try
            {
                method?.Invoke(m, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return;
            }
            var r = new Routine { owner = owner };
            r.stack.Push(routine);
            routines.Add(r);
            Run(r);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var r in routines)
                if (ReferenceEquals(r.owner, owner)) r.stopped = true;
        }

        // Runs to the next yield: a nested IEnumerator is run inside, anything else is waited on.
        static void Run(Routine r)
        {
            // Entries above this were pushed in this run.
            var start = r.stack.Count;
            try
            {
                while (r.stack.Count > 0)
                {
                    var top = r.stack.Peek();
                    var more = top.MoveNext();
                    if (r.stopped) return;
                    if (!more)
                    {
                        r.stack.Pop();
                        // As in Unity, a nested one that ends as soon as it starts lets its parent go on next frame.
                        if (r.stack.Count < start || r.stack.Count == 0) continue;
                        r.wait = null;
                        break;
                    }
                    if (top.Current is IEnumerator nested)
                    {
                        r.stack.Push(nested);
                        continue;
                    }
                    r.wait = top.Current;
                    if (r.wait is WaitForSeconds w) r.until = Time.time + w.seconds;
                    break;
                }
                r.frame = Time.frameCount;
                if (r.stack.Count > 0) return;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            r.stopped = true;
        }

        static bool Ready(Routine r) =>
            Time.frameCount > r.frame && (r.wait is WaitForSeconds ? Time.time >= r.until : !(r.wait is AsyncOperation op) || op.done);

        internal static AsyncOperation LoadScene(string name)
        {
            var op = new AsyncOperation();
            loads.Enqueue((name, op));
            return op;
        }

        // Single mode: the roots not kept are destroyed, then the scene's objects are made and woken.
        static void Load(string name)
        {
            if (!Host.Scenes.TryGetValue(name, out var build))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded");
                return;
            }
            foreach (var root in roots.ToArray())
                if (!root.gameObject.keep) DestroyNow(root.gameObject);
            waking = new List<MonoBehaviour>();
            build();
            var wake = waking;
            waking = null;
            foreach (var m in wake)
                if (!m.destroyed && m.gameObject.activeInHierarchy) Enable(m);
        }

        static bool Live(MonoBehaviour m) => !m.destroyed && m.enabled && m.gameObject.activeInHierarchy;

        // One frame: a pending scene load, Start of new components, Update, coroutines, then Destroy.
        internal static void Step()
        {
            var now = clock.Elapsed.TotalSeconds;
            Time.deltaTime = (float)Math.Min(now - last, 1 / 3.0);
            last = now;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            Input.NextFrame();
            if (loads.Count > 0)
            {
                var (name, op) = loads.Dequeue();
                Load(name);
                op.done = true;
            }
            foreach (var m in behaviours.ToArray())
                if (m.awoken && !m.started && Live(m))
                {
                    m.started = true;
                    Call(m, "Start");
                }
            foreach (var m in behaviours.ToArray())
                if (m.started && Live(m)) Call(m, "Update");
            foreach (var r in routines.ToArray())
                if (!r.stopped && Ready(r)) Run(r);
            routines.RemoveAll(r => r.stopped);
            while (destroying.Count > 0)
            {
                var o = destroying[0];
                destroying.RemoveAt(0);
                DestroyNow(o);
            }
            behaviours.RemoveAll(m => m.destroyed);
        }

        // OnDestroy runs while the object can still be reached; then it and its components equal null.
        internal static void DestroyNow(GameObject g)
        {
            if (g.destroyed) return;
            foreach (var child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
            foreach (var m in g.components.OfType<MonoBehaviour>().Where(m => m.Scripted).ToList())
            {
                StopCoroutines(m);
                if (m.awoken) Call(m, "OnDestroy");
            }
            (g.transform.up is null ? roots : g.transform.up.children).Remove(g.transform);
            foreach (var c in g.components) c.destroyed = true;
            g.destroyed = true;
        }

        internal static void Quit()
        {
            foreach (var root in roots.ToArray()) DestroyNow(root.gameObject);
        }
    }

    /// <summary>
    /// The host's side of the stand-in, for the start program (Unity's player): scene and prefab
    /// data, the first start, one frame at a time, injected pointer input, and the end.
    /// </summary>
    public static class Host
    {
        // Scene name -> builds the scene's objects (with Put).
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        // Resources path -> fills in the blank prefab where the scripts need more than blank objects.
        public static readonly Dictionary<string, Action<Transform>> Prefabs = new Dictionary<string, Action<Transform>>();

        // Animator trigger -> the animation event its clip calls on the animator's object.
        public static readonly Dictionary<string, string> AnimationEvents = new Dictionary<string, string>();

        public static string DataPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
        public static string ResourcesPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");
        public static string MicFile;
        public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;

        public static IEnumerable<Transform> Roots => Engine.roots;

        // Calls the [RuntimeInitializeOnLoadMethod] methods, then loads the first scene.
        public static void Start(Assembly scripts, string scene)
        {
            foreach (var m in scripts.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
                if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false)) m.Invoke(null, null);
            SceneManagement.SceneManager.LoadSceneAsync(scene);
            Step();
        }

        public static void Step() => Engine.Step();

        // Scene data: the object at path (a blank root and children made as needed) with these components.
        public static GameObject Put(string path, params Type[] components)
        {
            var parts = path.Split(new[] { '/' }, 2);
            var root = Engine.roots.FirstOrDefault(r => r.name == parts[0]) ?? new GameObject(parts[0]) { blank = true }.transform;
            var go = (parts.Length > 1 ? root.Find(parts[1]) : root).gameObject;
            foreach (var type in components) go.AddComponent(type);
            return go;
        }

        // The component of this type, without adding one.
        public static Component Has(GameObject go, Type type) => go.Get(type, false);

        // The pointer is held (or released) on target from the next frame; a ray hits target.
        public static void Pointer(Transform target, bool held)
        {
            Input.target = target;
            Input.next = held;
        }

        // Unity's end: every object is destroyed, with OnDestroy.
        public static void Quit() => Engine.Quit();
    }

    public class AsyncOperation
    {
        internal volatile bool done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float time { get; internal set; }

        public static int frameCount { get; internal set; }
    }

    public enum RuntimeInitializeLoadType
    {
        BeforeSceneLoad
    }

    // Every such method runs before the first scene loads (the scripts use only BeforeSceneLoad).
    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType)
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.LoadScene(sceneName);
    }
}
