// Stand-in for the Unity engine: assets, audio, the microphone and the animator.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    // Text assets are the files under Host.ResourcesPath; everything else is a blank placeholder.
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object
        {
            if (!loaded.TryGetValue((path, typeof(T)), out var asset)) loaded[(path, typeof(T))] = asset = Make(typeof(T), path);
            return (T)asset;
        }

        static Object Make(Type type, string path)
        {
            var name = Path.GetFileName(path);
            if (type == typeof(TextAsset))
            {
                var dir = Path.Combine(Host.ResourcesPath, Path.GetDirectoryName(path));
                var file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").FirstOrDefault() : null;
                return file == null ? null : new TextAsset { name = name, text = File.ReadAllText(file) };
            }
            // Half a second of silence, named by its path so that the line a source writes tells which clip it is.
            if (type == typeof(AudioClip)) return AudioClip.Create(path, 22050, 1, 44100, false);
            if (!typeof(Component).IsAssignableFrom(type))
            {
                var o = (Object)Activator.CreateInstance(type, true);
                o.name = name;
                return o;
            }
            // A prefab: a blank object outside the scene.
            var go = new GameObject(name, true) { blank = true };
            if (Host.Prefabs.TryGetValue(path, out var build)) build(go.transform);
            return go.Get(type, true);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture : Object
    {
    }

    public class Material : Object
    {
    }

    public class Renderer : Component
    {
        public Material material { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
    }

    public sealed class AudioClip : Object
    {
        int samples, channels, frequency;
        float[] data;

        float[] Data => data ??= new float[samples * channels];

        public float length => samples / (float)frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };

        // Reads from offsetSamples on, wrapping at the end as Unity does.
        public bool GetData(float[] data, int offsetSamples)
        {
            for (var i = 0; i < data.Length; i++) data[i] = Data[(offsetSamples * channels + i) % Data.Length];
            return true;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            for (var i = 0; i < data.Length; i++) Data[(offsetSamples * channels + i) % Data.Length] = data[i];
            return true;
        }

        internal float Loudest(float seconds) => Data.Take((int)(seconds * frequency) * channels).Select(Math.Abs).DefaultIfEmpty().Max();

        // The samples of a 16-bit PCM WAV file (its first channel), at this frequency.
        internal static float[] ReadWav(string path, int frequency)
        {
            var b = File.ReadAllBytes(path);
            int fileChannels = 1, rate = frequency;
            for (var pos = 12; pos + 8 <= b.Length; pos += 8 + BitConverter.ToInt32(b, pos + 4) + (b[pos + 4] & 1))
            {
                var id = Encoding.ASCII.GetString(b, pos, 4);
                if (id == "fmt ")
                {
                    fileChannels = BitConverter.ToInt16(b, pos + 10);
                    rate = BitConverter.ToInt32(b, pos + 12);
                }
                if (id != "data") continue;
                var count = Math.Min(BitConverter.ToInt32(b, pos + 4), b.Length - pos - 8) / 2 / fileChannels;
                var result = new float[(long)count * frequency / rate];
                for (var i = 0; i < result.Length; i++) result[i] = BitConverter.ToInt16(b, pos + 8 + (int)((long)i * rate / frequency) * 2 * fileChannels) / 32768f;
                return result;
            }
            return new float[0];
        }
    }

    // Plays for the clip's length and writes a line naming the clip, so a run shows what the player hears.
    public class AudioSource : Behaviour
    {
        float end, left;
        bool paused;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public bool playOnAwake { get; set; }

        public float volume { get; set; } = 1;

        public bool isPlaying => gameObject.activeInHierarchy && !paused && Time.time < end;

        public void Play()
        {
            if (Sound(clip)) end = loop ? float.MaxValue : Time.time + clip.length;
            paused = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (Sound(clip)) end = Math.Max(end, Time.time + clip.length);
        }

        public void Pause()
        {
            if (!isPlaying) return;
            left = end - Time.time;
            paused = true;
        }

        public void UnPause()
        {
            if (!paused) return;
            end = Time.time + left;
            paused = false;
        }

        // A clip that was playing or paused tells how far it got and its loudest sample up to there.
        public void Stop()
        {
            var played = clip && end > 0 ? Math.Min(clip.length, clip.length - (paused ? left : end - Time.time)) : -1;
            if (played >= 0) Console.WriteLine(FormattableString.Invariant($"sound {name}: {clip.name} stopped at {played:0.00} s, loudest {clip.Loudest(played):0.00}"));
            end = 0;
            paused = false;
        }

        // A disabled source plays nothing.
        bool Sound(AudioClip c)
        {
            if (!c || !gameObject.activeInHierarchy) return false;
            Console.WriteLine($"sound {name}: {c.name}");
            return true;
        }
    }

    // Records at real-time pace: silence, or the samples of the WAV file in Host.MicFile.
    public static class Microphone
    {
        static AudioClip clip;
        static Stopwatch clock;
        static int rate;

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            rate = frequency;
            if (Host.MicFile != null)
            {
                var samples = AudioClip.ReadWav(Host.MicFile, frequency);
                clip.SetData(samples.Take(lengthSec * frequency).ToArray(), 0);
            }
            clock = Stopwatch.StartNew();
            return clip;
        }

        public static int GetPosition(string deviceName) =>
            clip == null ? 0 : (int)(Math.Min(clock.Elapsed.TotalSeconds, clip.length) * rate);

        public static void End(string deviceName) => clip = null;
    }

    public class Animator : Behaviour
    {
        // The clip a trigger starts calls its animation event (Host.AnimationEvents) on this object.
        public void SetTrigger(string name)
        {
            if (Host.AnimationEvents.TryGetValue(name, out var method))
                foreach (var m in gameObject.components.OfType<MonoBehaviour>().Where(m => m.Scripted).ToList()) Engine.Call(m, method);
        }

        // Parameters drive only the look.
        public void SetBool(string name, bool value)
        {
        }
    }
}
