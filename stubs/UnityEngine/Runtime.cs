// Stand-in for the Unity engine: Time, Screen, Resolution, PlayerPrefs, Application, Debug, Input.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// Game time: advances by Engine.FrameDeltaTime (times timeScale) each frame.
    /// </summary>
    public static class Time {
        internal static float _time, _unscaledTime, _deltaTime = 1f / 30f, _unscaledDeltaTime = 1f / 30f;
        internal static int _frameCount;

        public static float time { get { return _time; } }
        public static float deltaTime { get { return _deltaTime; } }
        public static float unscaledTime { get { return _unscaledTime; } }
        public static float unscaledDeltaTime { get { return _unscaledDeltaTime; } }
        public static int frameCount { get { return _frameCount; } }
        public static float timeScale { get; set; } = 1f;
        /// <summary>There is no fixed-step loop: fixed time is the frame's time.</summary>
        public static float fixedTime { get { return _time; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    /// <summary>
    /// The display: a 1920x1080 monitor showing the game in a 1280x720 window until SetResolution
    /// changes it.
    /// </summary>
    public static class Screen {
        static int _width = 1280, _height = 720;
        public static int width { get { return _width; } }
        public static int height { get { return _height; } }
        public static float dpi { get { return 96f; } }
        public static bool fullScreen { get; private set; }
        public static bool autorotateToPortrait { get; set; }
        public static Resolution currentResolution { get { return new Resolution { width = 1920, height = 1080 }; } }

        public static void SetResolution(int width, int height, bool fullscreen) {
            _width = width;
            _height = height;
            fullScreen = fullscreen;
            Debug.Log("Screen: " + width + "x" + height + (fullscreen ? " full screen" : " windowed"));
        }

        internal static void Reset() {
            SetResolution(1280, 720, false);
            autorotateToPortrait = false;
        }
    }

    public struct Resolution {
        public int width;
        public int height;
    }

    /// <summary>
    /// Small saved values, kept as name=value lines in PlayerPrefs.txt under the persistent data path.
    /// </summary>
    public static class PlayerPrefs {
        static string FilePath { get { return System.IO.Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static System.Collections.Generic.Dictionary<string, string> Load() {
            var values = new System.Collections.Generic.Dictionary<string, string>();
            if (System.IO.File.Exists(FilePath)) {
                foreach (var line in System.IO.File.ReadAllLines(FilePath)) {
                    var i = line.IndexOf('=');
                    if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1);
                }
            }
            return values;
        }

        public static int GetInt(string key, int defaultValue) {
            string text;
            int value;
            return Load().TryGetValue(key, out text) && int.TryParse(text, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value) {
            var values = Load();
            values[key] = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            System.IO.Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllLines(FilePath, System.Linq.Enumerable.Select(values, kv => kv.Key + "=" + kv.Value));
        }
    }

    /// <summary>
    /// The running application.
    /// </summary>
    public static class Application {
        public static string persistentDataPath { get { return Engine.PersistentDataPath; } }
        public static bool isEditor { get { return false; } }
        /// <summary>Always true: there is no editor, so scripts only run in play mode.</summary>
        public static bool isPlaying { get { return true; } }
        /// <summary>Prints "OpenURL: url" to standard output instead of opening a browser.</summary>
        public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL: " + url); }
        public static void Quit() { }
    }

    /// <summary>
    /// Logging to standard error.
    /// </summary>
    public static class Debug {
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogException(Exception e) { Write("Exception: ", e); }

        static void Write(string prefix, object message) {
            Console.Error.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
        }
    }

    /// <summary>Keys (the members the code uses).</summary>
    public enum KeyCode {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadEnter = 271
    }

    /// <summary>
    /// Input: there is no keyboard, mouse or touch screen; the host presses keys and moves the
    /// named axes with SetKey and SetAxis. A key pressed or released between frames is "down" or
    /// "up" during the next frame only.
    /// </summary>
    public static class Input {
        static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        static readonly Dictionary<KeyCode, int> _changed = new Dictionary<KeyCode, int>();
        static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();

        public static bool anyKeyDown { get { return false; } }
        public static string inputString { get { return ""; } }
        public static Touch[] touches { get { return new Touch[0]; } }
        public static bool GetKey(KeyCode key) { return _held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return _held.Contains(key) && ChangedNow(key); }
        public static bool GetKeyUp(KeyCode key) { return !_held.Contains(key) && ChangedNow(key); }

        public static float GetAxis(string axisName) {
            float value;
            return _axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        /// <summary>Holds a virtual axis (a key bound to it) at the value until set again.</summary>
        public static void SetAxis(string axisName, float value) { _axes[axisName] = value; }

        /// <summary>Presses (true) or releases (false) a key.</summary>
        public static void SetKey(KeyCode key, bool down) {
            if (down ? _held.Add(key) : _held.Remove(key)) _changed[key] = Time.frameCount;
        }

        static bool ChangedNow(KeyCode key) {
            int frame;
            return _changed.TryGetValue(key, out frame) && frame == Time.frameCount;
        }

        internal static void Reset() { _axes.Clear(); _changed.Clear(); _held.Clear(); }
    }
}
