// Stand-in for the Unity engine: GameObject (components, activation, messages, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>How SendMessage reacts when no component has the method.</summary>
    public enum SendMessageOptions {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    /// <summary>
    /// A scene object: a named holder of components with a Transform, active or inactive.
    /// </summary>
    public sealed class GameObject : Object {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _dontDestroyOnLoad;
        readonly Transform _transform;
        string _goName;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        public GameObject(string name, params Type[] components) : this(name, true) {
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool active) {
            _goName = name ?? "";
            _activeSelf = active;
            _transform = new Transform();
            _transform._gameObject = this;
            _components.Add(_transform);
            Engine.Register(this);
        }

        internal override string GetName() { return _goName; }
        internal override void SetName(string value) { _goName = value ?? ""; }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is accepted as a layer here, while Unity accepts only 0 to 31 and logs an error
        /// otherwise.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string can be set or compared as a tag in this stub, while Unity logs an error for a
        /// tag that is not defined in its tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string t) { return tag == t; }

        #region Activation
        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy {
            get {
                if (_destroyed || !_activeSelf) return false;
                var p = _transform._parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value) {
            if (_destroyed || _activeSelf == value) return;
            var before = activeInHierarchy;
            _activeSelf = value;
            var after = activeInHierarchy;
            if (before != after) Lifecycle.HierarchyActiveChanged(this, after);
        }
        #endregion

        #region Components
        public T AddComponent<T>() where T : Component {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type) {
            if (_destroyed) return null;
            if (type == typeof(Transform)) return _transform;
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true)) {
                foreach (var r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 }) {
                    if (r != null && GetComponent(r) == null) AddComponent(r);
                }
            }
            // DisallowMultipleComponent is not checked here, so a second instance is added where
            // Unity would not add it.
            var c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = this;
            _components.Add(c);
            Engine.RegisterComponent(c);
            if (activeInHierarchy) Lifecycle.Activate(c);
            return c;
        }

        /// <summary>Adds an already built component (used by the cloner) without running callbacks.</summary>
        internal Component AddComponentSilently(Type type) {
            if (type == typeof(Transform)) return _transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = this;
            _components.Add(c);
            Engine.RegisterComponent(c);
            return c;
        }

        public T GetComponent<T>() {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type) {
            foreach (var c in _components) {
                if (!IsNull(c) && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T[] GetComponents<T>() {
            var list = new List<T>();
            CollectOwn(typeof(T), list);
            return list.ToArray();
        }

        void CollectOwn<T>(Type type, List<T> into) {
            foreach (var c in _components) {
                if (!IsNull(c) && type.IsInstanceOfType(c)) into.Add((T)(object)c);
            }
        }

        public T GetComponentInChildren<T>(bool includeInactive) {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive) {
            if (!includeInactive && !activeInHierarchy) return null;
            var own = GetComponent(type);
            if (own != null) return own;
            foreach (var child in _transform._children) {
                var found = child.gameObject.GetComponentInChildren(type, includeInactive);
                if (found != null) return found;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) {
            var list = new List<T>();
            CollectInChildren(typeof(T), includeInactive, list);
            return list.ToArray();
        }

        void CollectInChildren<T>(Type type, bool includeInactive, List<T> into) {
            if (!includeInactive && !activeInHierarchy) return;
            CollectOwn(type, into);
            foreach (var child in _transform._children.ToArray()) {
                child.gameObject.CollectInChildren(type, includeInactive, into);
            }
        }

        #endregion

        #region Messages
        /// <summary>Calls the named method (any visibility) on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options) {
            // This stub delivers the message even when the object is inactive, while Unity sends
            // no messages to inactive objects.
            var received = Deliver(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver) {
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
            }
        }

        bool Deliver(string methodName, object value) {
            var received = false;
            foreach (var c in _components.ToArray()) {
                if (IsNull(c) || !(c is MonoBehaviour)) continue;
                var m = Lifecycle.FindMessageMethod(c.GetType(), methodName, value);
                if (m == null) continue;
                received = true;
                var args = m.GetParameters().Length == 0 ? null : new[] { value };
                Lifecycle.Invoke(c, m, args);
            }
            return received;
        }
        #endregion

        internal override void DestroyNow() {
            Lifecycle.DestroyGameObject(this);
        }
    }
}
