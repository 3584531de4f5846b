// Stand-in for the Unity engine: the host API (not a Unity name) that the start and the tests use
// to run frames, register and load scenes, and list objects.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
    /// <summary>
    /// Plays the engine's part: keeps every object, runs the frame loop (Start, Update, coroutines,
    /// LateUpdate, end-of-frame coroutines, pending destroys, time advance) and loads registered scenes.
    /// </summary>
    public static class Engine {
        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        static readonly List<Object> _pendingDestroy = new List<Object>();
        static readonly Dictionary<int, KeyValuePair<string, Action>> _scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        static readonly List<Exception> _exceptions = new List<Exception>();
        static int _pendingScene = -1;
        static AsyncOperation _pendingSceneOp;
        static string _persistentDataPath;
        internal static long _tick;
        internal static int _activeSceneIndex = -1;
        internal static string _activeSceneName = "";

        /// <summary>Game time added each frame (before time scale). Default 1/30 s.</summary>
        public static float FrameDeltaTime = 1f / 30f;

        /// <summary>Folder behind Application.persistentDataPath (created on first use).</summary>
        public static string PersistentDataPath {
            get {
                if (_persistentDataPath == null) {
                    _persistentDataPath = Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "space-game-client");
                }
                Directory.CreateDirectory(_persistentDataPath);
                return _persistentDataPath;
            }
            set { _persistentDataPath = value; }
        }

        /// <summary>Exceptions thrown by callbacks and coroutines (also logged), since the last Reset.</summary>
        public static IReadOnlyList<Exception> Exceptions { get { return _exceptions; } }

        /// <summary>Every live GameObject, active or not, in creation order.</summary>
        public static IEnumerable<GameObject> AllObjects { get { return LiveObjects(); } }

        /// <summary>Registers the builder of a scene; loading the scene calls it.</summary>
        public static void RegisterScene(int buildIndex, string name, Action build) {
            _scenes[buildIndex] = new KeyValuePair<string, Action>(name, build);
        }

        /// <summary>One frame.</summary>
        public static void RunFrame() {
            _tick++;
            Time._unscaledDeltaTime = FrameDeltaTime;
            Time._deltaTime = FrameDeltaTime * Time.timeScale;
            if (_pendingScene >= 0) LoadPendingScene();
            var snapshot = _behaviours.ToArray();
            foreach (var b in snapshot) {
                if (!b._started && b._awoken && b.isActiveAndEnabled) {
                    b._started = true;
                    Lifecycle.Call(b, "Start");
                }
            }
            foreach (var b in snapshot) {
                if (b._started && b.isActiveAndEnabled) Lifecycle.Call(b, "Update");
            }
            WWW.AwaitPending(100);
            Coroutines.RunFramePhase();
            foreach (var b in snapshot) {
                if (b._started && b.isActiveAndEnabled) Lifecycle.Call(b, "LateUpdate");
            }
            Coroutines.RunEndOfFramePhase();
            ProcessDestroys();
            Time._time += Time._deltaTime;
            Time._unscaledTime += FrameDeltaTime;
            Time._frameCount++;
        }

        /// <summary>Destroys everything, forgets scenes and resets time (for tests).</summary>
        public static void Reset() {
            foreach (var go in LiveObjects()) {
                if (!go._destroyed && go.transform.parent == null) Lifecycle.DestroyGameObject(go);
            }
            _objects.Clear();
            _behaviours.Clear();
            _pendingDestroy.Clear();
            _scenes.Clear();
            _exceptions.Clear();
            Coroutines.Clear();
            _pendingScene = -1;
            _pendingSceneOp = null;
            _activeSceneIndex = -1;
            _activeSceneName = "";
            _tick = 0;
            Screen.Reset();
            Time._time = Time._unscaledTime = 0f;
            Time._deltaTime = Time._unscaledDeltaTime = FrameDeltaTime;
            Time._frameCount = 0;
            Time.timeScale = 1f;
            Input.Reset();
        }

        #region Internal
        internal static void Register(GameObject go) { _objects.Add(go); }
        internal static void Unregister(GameObject go) { _objects.Remove(go); }

        internal static void RegisterComponent(Component c) {
            if (c is MonoBehaviour b) _behaviours.Add(b);
        }

        internal static void UnregisterComponent(Component c) {
            if (c is MonoBehaviour b) _behaviours.Remove(b);
        }

        internal static GameObject[] LiveObjects() {
            return _objects.FindAll(o => !o._destroyed).ToArray();
        }

        internal static void QueueDestroy(Object obj) { _pendingDestroy.Add(obj); }

        static void ProcessDestroys() {
            while (_pendingDestroy.Count > 0) {
                var batch = _pendingDestroy.ToArray();
                _pendingDestroy.Clear();
                foreach (var o in batch) {
                    if (!o._destroyed) o.DestroyNow();
                }
            }
        }

        internal static void ReportException(Exception e) {
            _exceptions.Add(e);
            Debug.LogException(e);
        }

        /// <summary>Asks for a scene load at the start of the next frame.</summary>
        internal static AsyncOperation RequestSceneLoad(int buildIndex) {
            if (!_scenes.ContainsKey(buildIndex)) {
                Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            _pendingScene = buildIndex;
            _pendingSceneOp = new AsyncOperation();
            return _pendingSceneOp;
        }

        /// <summary>Destroys every root object not kept by DontDestroyOnLoad, then builds the scene.</summary>
        static void LoadPendingScene() {
            var index = _pendingScene;
            var op = _pendingSceneOp;
            _pendingScene = -1;
            _pendingSceneOp = null;
            ProcessDestroys();
            foreach (var go in LiveObjects()) {
                if (!go._destroyed && go.transform.parent == null && !go._dontDestroyOnLoad) Lifecycle.DestroyGameObject(go);
            }
            var scene = _scenes[index];
            _activeSceneIndex = index;
            _activeSceneName = scene.Key;
            try {
                scene.Value();
            } catch (Exception e) {
                ReportException(e);
            }
            op.Complete();
        }
        #endregion
    }
}
