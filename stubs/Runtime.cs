// Stand-in for Unity's runtime services (not Unity's code): fixed-step time, input set by the host,
// screen, logging, resources with blank placeholders, PlayerPrefs in a file, sound device
// stand-in and the inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time;
        /// <summary>
        /// deltaTime is a fixed 1/60 s and time is frameCount / 60, unlike Unity, where both follow
        /// the real frame time.
        /// </summary>
        public static float deltaTime { get { return 1f / 60f; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float time { get { return (float)s_Time; } }
        internal static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            s_Time = frameCount / 60.0;
        }

        internal static void Reset()
        {
            frameCount = 0;
            s_Time = 0;
        }
    }

    public enum KeyCode { Return = 13, Escape = 27, Space = 32, Mouse0 = 323 }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>(), s_Held = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; set; }

        /// <summary>Host-facing: a key or mouse button goes down in the next frame.</summary>
        public static void Press(KeyCode key)
        {
            s_Down.Add(key);
            s_Held.Add(key);
        }

        /// <summary>Host-facing: a key or mouse button goes up in the next frame.</summary>
        public static void Release(KeyCode key)
        {
            s_Up.Add(key);
            s_Held.Remove(key);
        }

        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
        /// <summary>
        /// GetKey is private here, unlike Unity's public Input.GetKey.
        /// </summary>
        static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }

        internal static void EndFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            s_Held.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static int sleepTimeout { get; set; }
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Application
    {
        /// <summary>Host-facing: set by Quit; the host ends when it sees it.</summary>
        public static bool QuitRequested { get; set; }
        /// <summary>
        /// Only raises the flag for the host, unlike Unity, where Quit ends the player.
        /// </summary>
        public static void Quit() { QuitRequested = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    public class Sprite : Object { }
    public class Material : Object { }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        /// <summary>Host-facing: an asset that Load returns for the path.</summary>
        public static void Register(string path, Object asset) { s_Assets[path] = asset; }

        public static Object Load(string path) { return Load<Object>(path); }

        public static T Load<T>(string path) where T : Object
        {
            if (s_Assets.TryGetValue(path, out Object found)) return found as T;
            // A missing path gives null in Unity; here a Sprite or AudioClip gets a blank
            // placeholder named after the path, cached so later loads return the same object.
            if (typeof(T) != typeof(Sprite) && typeof(T) != typeof(AudioClip)) return null;
            T placeholder = (T)Activator.CreateInstance(typeof(T));
            placeholder.name = path;
            s_Assets[path] = placeholder;
            return placeholder;
        }
    }

    public static class PlayerPrefs
    {
        static string s_File;
        static Dictionary<string, int> s_Values;

        /// <summary>Host-facing: the file that keeps the values between runs.</summary>
        public static string FilePath
        {
            get { return s_File; }
            set { s_File = value; s_Values = null; }
        }

        static Dictionary<string, int> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, int>();
                if (s_File != null && File.Exists(s_File))
                {
                    foreach (string line in File.ReadAllLines(s_File))
                    {
                        int tab = line.LastIndexOf('\t');
                        if (tab > 0) s_Values[line.Substring(0, tab)] = int.Parse(line.Substring(tab + 1), CultureInfo.InvariantCulture);
                    }
                }
                return s_Values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out int v) ? v : defaultValue; }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            // Every SetInt rewrites the whole file, unlike Unity, which keeps changes in memory
            // until PlayerPrefs.Save or quit; Save is private here.
            Save();
        }

        static void Save()
        {
            if (s_File != null) File.WriteAllLines(s_File, Values.Select(p => p.Key + "\t" + p.Value.ToString(CultureInfo.InvariantCulture)));
        }
    }

    /// <summary>The sound device's stand-in: remembers what plays, and for how long.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        float m_Time;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            m_Time = 0;
        }

        public void Stop() { isPlaying = false; }

        internal void Advance(float dt)
        {
            if (!isPlaying || loop) return;
            m_Time += dt * Math.Abs(pitch);
            if (m_Time >= clip.length) isPlaying = false;
        }
    }

    // Inspector attributes: plain markers here.
    public class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }
    public sealed class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } }
}
