// Stand-in for the Unity engine: Time, Screen, Application, PlayerPrefs, Debug, Resources, Random, Input.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {
    /// <summary>
    /// Game time: advances by Engine.FrameDeltaTime (times timeScale) each frame.
    /// </summary>
    public static class Time {
        internal static float _time, _unscaledTime, _deltaTime = 1f / 30f, _unscaledDeltaTime = 1f / 30f;
        internal static int _frameCount;
        static readonly Stopwatch _clock = Stopwatch.StartNew();

        public static float time { get { return _time; } }
        public static float deltaTime { get { return _deltaTime; } }
        public static float unscaledTime { get { return _unscaledTime; } }
        public static float unscaledDeltaTime { get { return _unscaledDeltaTime; } }
        public static int frameCount { get { return _frameCount; } }
        public static float timeScale { get; set; } = 1f;
        /// <summary>Real seconds since the program started.</summary>
        public static float realtimeSinceStartup { get { return (float)_clock.Elapsed.TotalSeconds; } }
    }

    /// <summary>
    /// The display: a fixed-size window unless the host changes it.
    /// </summary>
    public static class Screen {
        static int _width = 1280, _height = 720;
        public static int width { get { return _width; } }
        public static int height { get { return _height; } }
        public static bool fullScreen { get; set; }
        public static float dpi { get { return 96f; } }
        public static void SetResolution(int width, int height, bool fullscreen) {
            _width = width;
            _height = height;
            fullScreen = fullscreen;
        }
    }

    /// <summary>
    /// The running application.
    /// </summary>
    public static class Application {
        public static string persistentDataPath { get { return Engine.PersistentDataPath; } }
        public static bool isEditor { get { return false; } }
        /// <summary>Prints "OpenURL: url" to standard output instead of opening a browser.</summary>
        public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL: " + url); }
        public static void Quit() { Engine.QuitRequested = true; }
    }

    /// <summary>
    /// Small persistent key/value store, saved as a text file under the persistent data path.
    /// </summary>
    public static class PlayerPrefs {
        static Dictionary<string, string> _values;

        static string FilePath { get { return Path.Combine(Engine.PersistentDataPath, "playerprefs.txt"); } }

        static Dictionary<string, string> Values {
            get {
                if (_values == null) Load();
                return _values;
            }
        }

        internal static void Reload() { _values = null; }

        static void Load() {
            _values = new Dictionary<string, string>();
            if (!File.Exists(FilePath)) return;
            foreach (var line in File.ReadAllLines(FilePath)) {
                var tab = line.IndexOf('\t');
                if (tab > 0) _values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
            }
        }

        public static void Save() {
            var sb = new StringBuilder();
            foreach (var kv in Values) sb.Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value)).Append('\n');
            File.WriteAllText(FilePath, sb.ToString());
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s) {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++) {
                if (s[i] == '\\' && i + 1 < s.Length) {
                    var c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                } else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", CultureInfo.InvariantCulture); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) {
            string v;
            return Values.TryGetValue(key, out v) ? v : defaultValue;
        }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) {
            string v; int i;
            return Values.TryGetValue(key, out v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : defaultValue;
        }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) {
            string v; float f;
            return Values.TryGetValue(key, out v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : defaultValue;
        }
    }

    /// <summary>
    /// Logging to standard error.
    /// </summary>
    public static class Debug {
        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogException(Exception e) { Write("Exception: ", e); }
        public static void LogException(Exception e, Object context) { Write("Exception: ", e); }
        public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }

        static void Write(string prefix, object message) {
            Console.Error.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
        }
    }

    /// <summary>
    /// Assets loaded by path: only what the host registered.
    /// </summary>
    public static class Resources {
        static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

        /// <summary>Host side: makes Load(path) return the asset (not a Unity name).</summary>
        public static void Register(string path, Object asset) { _assets[path] = asset; }

        internal static void Clear() { _assets.Clear(); }

        public static Object Load(string path) {
            Object o;
            return _assets.TryGetValue(path, out o) ? o : null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
        public static Object Load(string path, Type type) {
            var o = Load(path);
            return o != null && type.IsInstanceOfType(o) ? o : null;
        }

        public static AsyncOperation UnloadUnusedAssets() {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }

    /// <summary>
    /// Random numbers.
    /// </summary>
    public static class Random {
        static System.Random _rng = new System.Random();
        public static float value { get { return (float)_rng.NextDouble(); } }
        /// <summary>Integer in [min, max).</summary>
        public static int Range(int min, int max) { return max <= min ? min : _rng.Next(min, max); }
        /// <summary>Float in [min, max].</summary>
        public static float Range(float min, float max) { return min + (float)_rng.NextDouble() * (max - min); }
    }

    /// <summary>Keys (the members the code uses).</summary>
    public enum KeyCode {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Delete = 127,
        KeypadEnter = 271
    }

    /// <summary>
    /// Input: there is no keyboard, mouse or touch screen, so nothing is ever pressed.
    /// </summary>
    public static class Input {
        public static bool anyKey { get { return false; } }
        public static bool anyKeyDown { get { return false; } }
        public static string inputString { get { return ""; } }
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static int touchCount { get { return 0; } }
        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static float GetAxis(string axisName) { return 0f; }
    }
}
