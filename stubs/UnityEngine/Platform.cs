// Stand-in for the Unity engine: the application, screen, log, input, physics and saved settings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Application
    {
        public static RuntimePlatform platform => Host.Platform;

        public static bool runInBackground { get; set; }

        public static string persistentDataPath => Host.DataPath;
    }

    public static class Screen
    {
        public static int width => 1920;

        public static int height => 1080;

        public static int sleepTimeout { get; set; }
    }

    // The player's log goes to standard error.
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);

        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);

        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    // Mouse button 0 as the host injects it (Host.Pointer), at the middle of the screen.
    public static class Input
    {
        internal static Transform target;
        internal static bool next;
        static bool held, down;

        public static Vector3 mousePosition => new Vector3(Screen.width / 2f, Screen.height / 2f);

        public static bool GetMouseButtonDown(int button) => button == 0 && down;

        public static bool GetMouseButton(int button) => button == 0 && held;

        internal static void NextFrame()
        {
            down = next && !held;
            held = next;
        }
    }

    public class Camera : Behaviour
    {
        public Ray ScreenPointToRay(Vector3 pos) => new Ray();
    }

    public struct Ray
    {
    }

    public struct RaycastHit
    {
        public Transform transform { get; internal set; }
    }

    public static class Physics
    {
        // The ray hits the object the host's pointer is on, when it is active and on a layer in the mask.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            var t = Input.target;
            hitInfo = new RaycastHit { transform = t };
            return t && t.gameObject.activeInHierarchy && (layerMask & 1 << t.gameObject.layer) != 0;
        }
    }

    // Kept in a file under Application.persistentDataPath, written at each change.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var p in File.ReadAllLines(FilePath).Select(l => l.Split('\t')))
                    {
                        var v = Uri.UnescapeDataString(p[2]);
                        prefs[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(v) : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                    }
                return prefs;
            }
        }

        static void Set(string key, object value)
        {
            Prefs[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, prefs.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" +
                Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
        }

        // A missing key, or one saved with another type, gives the default.
        static T Get<T>(string key, T defaultValue) => Prefs.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

        public static int GetInt(string key) => Get(key, 0);

        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);

        public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);

        public static string GetString(string key) => Get(key, "");

        public static void SetInt(string key, int value) => Set(key, value);

        public static void SetFloat(string key, float value) => Set(key, value);

        public static void SetString(string key, string value) => Set(key, value);
    }

    public class TextEditor
    {
        // The stand-in's clipboard; a copy also writes a line, so a run shows what was copied.
        internal static string clipboard;
        string selected;

        public string text { get; set; }

        public void SelectAll() => selected = text;

        public void Copy() => Console.WriteLine("copy " + (clipboard = selected).Replace("\n", "\\n"));
    }
}
