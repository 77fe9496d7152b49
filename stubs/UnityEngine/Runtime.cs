// Stand-in for the Unity engine (UnityEngine): plain replacement so the game runs without Unity.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public sealed class Time
    {
        public static float deltaTime { get; private set; }
        public static float smoothDeltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale = 1f;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            // Copies deltaTime unchanged, unlike Unity, which smooths it over recent frames.
            smoothDeltaTime = deltaTime;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = smoothDeltaTime = unscaledDeltaTime = 0f;
        }
    }

    public enum KeyCode { Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, BackQuote, Quote, DoubleQuote, Q, KeypadPlus, KeypadMinus }

    public enum TouchPhase { Began, Ended }

    public sealed class Input
    {
        static HashSet<KeyCode> down = new HashSet<KeyCode>();
        static HashSet<KeyCode> next = new HashSet<KeyCode>();

        /// <summary>
        /// True only during the frame after PressKey, unlike Unity, where anyKey stays true while a
        /// key or mouse button is held.
        /// </summary>
        public static bool anyKey { get { return down.Count > 0; } }

        /// <summary>
        /// Reads only keys queued by PressKey; no keyboard is read.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        // The key counts as pressed during the next EngineLoop.RunFrame only.
        public static void PressKey(KeyCode key) { next.Add(key); }

        internal static void BeginFrame() { down = next; next = new HashSet<KeyCode>(); }
        internal static void EndFrame() { down.Clear(); }
        internal static void Reset() { down.Clear(); next.Clear(); }
    }

    public enum LogType { Log, Exception }

    public sealed class Debug
    {
        public static void Log(object message) { Application.Emit(message == null ? "Null" : message.ToString(), "", LogType.Log); }

        internal static void LogException(Exception e)
        {
            var frames = (e.StackTrace ?? "").Split('\n').Where(f => !f.Contains(" System.Reflection."));
            Application.Emit(e.GetType().Name + ": " + e.Message, string.Join("\n", frames).TrimEnd(), LogType.Exception);
        }
    }

    public enum RuntimePlatform { IPhonePlayer, Android }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public sealed class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static LogCallback logCallback;

        /// <summary>
        /// Fixed values that do not describe the host, whereas Unity reports the platform and
        /// network state the game runs on.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }

        // GAME_DATA_DIR, else ./data; made absolute and created when missing.
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                dir = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "data" : dir);
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar); } }

        /// <summary>
        /// Prints the address to standard output instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) { System.Console.Out.WriteLine("OpenURL: " + url); }

        internal static void Emit(string condition, string stackTrace, LogType type)
        {
            var output = System.Console.Out;
            if (type == LogType.Exception)
            {
                output.WriteLine("Exception: " + condition);
                if (stackTrace.Length > 0) output.WriteLine(stackTrace);
            }
            else output.WriteLine(condition);
            var cb = logCallback;
            if (cb == null) return;
            try { cb(condition, stackTrace, type); }
            catch (Exception e) { output.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace); }
        }

        internal static void Reset()
        {
            logCallback = null;
            platform = RuntimePlatform.Android;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }

    // Kept in <persistentDataPath>/PlayerPrefs.txt, one "type<TAB>key<TAB>value" line per entry (type i, f or s).
    public sealed class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, object> Prefs
        {
            get
            {
                string path = FilePath;
                if (prefs != null && loadedFrom == path) return prefs;
                prefs = new Dictionary<string, object>();
                loadedFrom = path;
                if (File.Exists(path))
                    foreach (var line in File.ReadAllLines(path))
                    {
                        var f = line.Split('\t');
                        if (f.Length != 3) continue;
                        string key = Unescape(f[1]), value = Unescape(f[2]);
                        if (f[0] == "i") prefs[key] = int.Parse(value, CultureInfo.InvariantCulture);
                        else if (f[0] == "f") prefs[key] = float.Parse(value, CultureInfo.InvariantCulture);
                        else prefs[key] = value;
                    }
                return prefs;
            }
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static void SetFloat(string key, float value) { Set(key, value); }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

        public static void Save() { Write(); }

        internal static void Drop() { prefs = null; loadedFrom = null; }

        // The stored value when it has the asked type, else the default.
        static T Get<T>(string key, T defaultValue)
        {
            object v;
            return Prefs.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        /// <summary>
        /// Each set rewrites the whole file at once, so Save here only repeats the write. Unity
        /// keeps changes in memory until Save or quit.
        /// </summary>
        static void Set(string key, object value) { Prefs[key] = value; Write(); }

        static void Write()
        {
            var sb = new StringBuilder();
            foreach (var kv in Prefs)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string value = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            File.WriteAllText(loadedFrom, sb.ToString());
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            if (s.IndexOf('\\') < 0) return s;
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
