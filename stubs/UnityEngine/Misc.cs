// Stand-in for the game engine's time, input, application, resources, prefs, attributes and coroutine types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_routine;
        internal bool m_done;
        // The frame it last ran in, so it resumes no earlier than the next
        internal int m_frame;
        internal double m_resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_routine = routine;
        }
    }

    /// <summary>
    /// Waits in scaled time, so it never ends while timeScale is 0.
    /// </summary>
    public sealed class WaitForSeconds
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    public static class Time
    {
        internal static float s_deltaTime;
        // Scaled time since the start, which WaitForSeconds counts in
        internal static double s_time;

        /// <summary>
        /// The frame's time, already scaled by timeScale.
        /// </summary>
        public static float deltaTime => s_deltaTime;

        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode
    {
        Escape = 27
    }

    /// <summary>
    /// Mouse button 0 is the touch; Escape is the device back key. The host feeds them.
    /// </summary>
    public static class Input
    {
        internal static bool s_held;
        internal static bool s_down;
        internal static bool s_back;

        public static bool GetMouseButtonDown(int button) => button == 0 && s_down;
        public static bool GetMouseButton(int button) => button == 0 && s_held;
        public static bool GetKeyDown(KeyCode key) => key == KeyCode.Escape && s_back;
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11
    }

    /// <summary>
    /// The setters are the host's part, not engine API.
    /// </summary>
    public static class Application
    {
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string version { get; set; } = "1.0";

        public static void OpenURL(string url)
        {
            Console.WriteLine("open url: " + url);
        }
    }

    public class WWW
    {
        /// <summary>
        /// Form encoding: a space becomes '+'.
        /// </summary>
        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
    }

    public static class Resources
    {
        /// <summary>
        /// A prefab the host registered, or a text file in the "Resources" folder beside the
        /// program, named by its path without extension. Paths match case-insensitively.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject))
            {
                return EngineHost.GetPrefab(path) as T;
            }
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            if (typeof(T) != typeof(TextAsset) || !Directory.Exists(folder))
            {
                return null;
            }
            foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
            {
                string name = Path.ChangeExtension(Path.GetRelativePath(folder, file), null).Replace('\\', '/');
                if (string.Equals(name, path, StringComparison.OrdinalIgnoreCase))
                {
                    return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) } as T;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Kept in memory for the run.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue) => s_values.TryGetValue(key, out object value) && value is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => s_values[key] = value;
        public static string GetString(string key, string defaultValue) => s_values.TryGetValue(key, out object value) && value is string s ? s : defaultValue;
        public static void SetString(string key, string value) => s_values[key] = value;
        public static void DeleteAll() => s_values.Clear();
    }
}
