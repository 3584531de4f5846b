// Stand-in for the Unity engine: the base Object (fake-null semantics, Instantiate, Destroy, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// Base of every engine object. A destroyed object compares equal to null and is false as a bool.
    /// </summary>
    public class Object {
        static int _nextId;
        readonly int _id = ++_nextId;
        string _name = "";
        internal bool _destroyed;
        internal bool _destroyPending;

        public string name {
            // Reading the name of a destroyed object still returns it here; Unity throws a
            // MissingReferenceException for that.
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return _name; }
        internal virtual void SetName(string value) { _name = value ?? ""; }

        public override string ToString() {
            return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";
        }

        internal static bool IsNull(Object o) {
            return ReferenceEquals(o, null) || o._destroyed;
        }

        public static bool operator ==(Object x, Object y) {
            var xn = IsNull(x);
            var yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other) {
            if (other is Object o) return this == o;
            return other == null && IsNull(this);
        }

        public override int GetHashCode() { return _id; }

        #region Instantiate
        public static Object Instantiate(Object original) {
            return Cloner.Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Transform parent) {
            return Cloner.Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
            return Cloner.Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object {
            return (T)Instantiate((Object)original, parent);
        }

        /// <summary>Copy of an asset-like object (not a GameObject or Component).</summary>
        internal virtual Object CloneAsset() {
            var copy = (Object)MemberwiseClone();
            typeof(Object).GetField("_id", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(copy, ++_nextId);
            copy._name = _name + "(Clone)";
            return copy;
        }
        #endregion

        #region Destroy
        /// <summary>Destroys the object at the end of the current frame.</summary>
        public static void Destroy(Object obj) {
            if (IsNull(obj) || obj._destroyPending) return;
            obj._destroyPending = true;
            Engine.QueueDestroy(obj);
        }

        /// <summary>Destroys the object at once.</summary>
        public static void DestroyImmediate(Object obj) {
            if (!IsNull(obj)) obj.DestroyNow();
        }

        /// <summary>Runs the destruction (callbacks, unlinking) and marks the object destroyed.</summary>
        internal virtual void DestroyNow() {
            _destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target) {
            GameObject go = target as GameObject;
            if (go == null && target is Component c) go = c.gameObject;
            if (go == null) return;
            // Unlike Unity, which only logs this warning for a child object and does not keep it
            // across loads, this stub warns and still marks it.
            if (go.transform.parent != null) {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects: " + go.name);
            }
            go._dontDestroyOnLoad = true;
        }
        #endregion

        #region Find

        public static T[] FindObjectsOfType<T>() where T : Object {
            return FindObjectsOfType<T>(false);
        }

        /// <summary>Every live object of the type; with includeInactive also those on inactive GameObjects.</summary>
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object {
            var found = FindAll(typeof(T), includeInactive);
            var result = new T[found.Count];
            for (int i = 0; i < result.Length; i++) result[i] = (T)found[i];
            return result;
        }

        static List<Object> FindAll(Type type, bool includeInactive) {
            var result = new List<Object>();
            foreach (var go in Engine.LiveObjects()) {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) result.Add(go);
                foreach (var c in go._components) {
                    if (!IsNull(c) && type.IsInstanceOfType(c)) result.Add(c);
                }
            }
            return result;
        }
        #endregion
    }
}
