// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (lifecycle, coroutines).
using System;
using System.Collections;

namespace UnityEngine {
    /// <summary>
    /// Something attached to a GameObject.
    /// </summary>
    public class Component : Object {
        internal GameObject _gameObject;

        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject != null ? _gameObject.transform : null; } }

        internal override string GetName() { return _gameObject != null ? _gameObject.name : ""; }
        internal override void SetName(string value) { if (_gameObject != null) _gameObject.name = value; }

        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return _gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }

        /// <summary>Copies the engine-held state of another component of the same type (used by Instantiate).</summary>
        internal virtual void CopyEngineState(Component source, Cloner cloner) { }

        internal override void DestroyNow() {
            if (_destroyed) return;
            if (this is Transform) {
                Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject instead.");
                _destroyPending = false;
                return;
            }
            Lifecycle.DestroyComponent(this);
        }
    }

    /// <summary>
    /// A component that can be enabled and disabled.
    /// </summary>
    public class Behaviour : Component {
        internal bool _enabled = true;

        public bool enabled {
            get { return _enabled; }
            set {
                if (_enabled == value) return;
                _enabled = value;
                Lifecycle.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled {
            get { return _enabled && !_destroyed && _gameObject != null && _gameObject.activeInHierarchy; }
        }

        internal override void CopyEngineState(Component source, Cloner cloner) {
            _enabled = ((Behaviour)source)._enabled;
        }
    }

    /// <summary>
    /// Base of scripts: the engine calls Awake, OnEnable, Start, Update, LateUpdate, OnDisable and OnDestroy
    /// by name, and runs the coroutines it starts.
    /// </summary>
    public class MonoBehaviour : Behaviour {
        internal bool _awoken;
        internal bool _enableCalled;
        internal bool _started;

        public Coroutine StartCoroutine(IEnumerator routine) {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (IsNull(this) || !_gameObject.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return new Coroutine(this, routine) { _done = true };
            }
            var co = new Coroutine(this, routine);
            Coroutines.Start(co);
            return co;
        }

        /// <summary>Starts the coroutine method of that name on this script.</summary>
        public Coroutine StartCoroutine(string methodName) {
            var method = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            return StartCoroutine((IEnumerator)method.Invoke(this, null));
        }

        public void StopCoroutine(Coroutine routine) {
            if (routine != null) Coroutines.Stop(routine);
        }

        /// <summary>Stops the coroutine started with this very enumerator, if it runs.</summary>
        public void StopCoroutine(IEnumerator routine) {
            Coroutines.Stop(this, routine);
        }

        public void StopAllCoroutines() {
            Coroutines.StopAll(this);
        }
    }
}
