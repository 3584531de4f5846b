// Stand-in for the Unity engine: calls the script callbacks (Awake, OnEnable, ...) by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    /// <summary>
    /// Finds and calls the callbacks scripts declare (any visibility), and runs activation and destruction.
    /// </summary>
    internal static class Lifecycle {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo> _callbacks = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The most derived method with the name and no parameters.</summary>
        internal static MethodInfo FindCallback(Type type, string name) {
            MethodInfo m;
            if (_callbacks.TryGetValue((type, name), out m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
                m = t.GetMethod(name, Declared, null, Type.EmptyTypes, null);
                if (m != null) break;
            }
            _callbacks[(type, name)] = m;
            return m;
        }

        /// <summary>The method SendMessage calls: one taking the value, or one without parameters.</summary>
        internal static MethodInfo FindMessageMethod(Type type, string name, object value) {
            MethodInfo noArg = null;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
                foreach (var m in t.GetMethods(Declared)) {
                    if (m.Name != name) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) return m;
                    if (ps.Length == 0 && noArg == null) noArg = m;
                }
            }
            return noArg;
        }

        internal static object Invoke(object target, MethodInfo m, object[] args) {
            try {
                return m.Invoke(target, args);
            } catch (TargetInvocationException e) {
                Engine.ReportException(e.InnerException ?? e);
                return null;
            }
        }

        internal static void Call(MonoBehaviour b, string name) {
            var m = FindCallback(b.GetType(), name);
            if (m == null) return;
            var result = Invoke(b, m, null);
            // Unity does not run Awake, OnEnable, OnDisable or OnDestroy as coroutines, but this
            // stub starts the IEnumerator that any of these callbacks returns, as long as the
            // object is still active.
            if (result is IEnumerator routine && !Object.IsNull(b) && b.gameObject.activeInHierarchy) b.StartCoroutine(routine);
        }

        /// <summary>Awake the first time the component is on an active object, then OnEnable if enabled.</summary>
        internal static void Activate(Component c) {
            var b = c as MonoBehaviour;
            if (b == null || b._destroyed) return;
            if (!b._awoken) {
                b._awoken = true;
                Call(b, "Awake");
            }
            if (b._destroyed || !b.gameObject.activeInHierarchy) return;
            if (b._enabled && !b._enableCalled) {
                b._enableCalled = true;
                Call(b, "OnEnable");
            }
        }

        internal static void Deactivate(Component c) {
            var b = c as MonoBehaviour;
            if (b == null) return;
            if (b._enableCalled) {
                b._enableCalled = false;
                Call(b, "OnDisable");
            }
            Coroutines.StopAll(b);
        }

        internal static void HierarchyActiveChanged(GameObject go, bool active) {
            if (active) ActivateTree(go); else DeactivateTree(go);
        }

        static void ActivateTree(GameObject go) {
            foreach (var c in go._components.ToArray()) {
                if (!go.activeInHierarchy) return;
                Activate(c);
            }
            foreach (var child in go.transform._children.ToArray()) {
                if (child.gameObject._activeSelf && go.activeInHierarchy) ActivateTree(child.gameObject);
            }
        }

        static void DeactivateTree(GameObject go) {
            foreach (var c in go._components.ToArray()) {
                if (go.activeInHierarchy) return;
                Deactivate(c);
            }
            foreach (var child in go.transform._children.ToArray()) {
                if (child.gameObject._activeSelf) DeactivateTree(child.gameObject);
            }
        }

        internal static void EnabledChanged(Behaviour behaviour) {
            var b = behaviour as MonoBehaviour;
            if (b == null || b._destroyed || !b._awoken || !b.gameObject.activeInHierarchy) return;
            if (b._enabled && !b._enableCalled) {
                b._enableCalled = true;
                Call(b, "OnEnable");
            } else if (!b._enabled && b._enableCalled) {
                b._enableCalled = false;
                Call(b, "OnDisable");
            }
        }

        /// <summary>OnDisable on the enabled scripts of the tree, OnDestroy on the awoken ones, then unlinks it.</summary>
        internal static void DestroyGameObject(GameObject go) {
            if (go._destroyed) return;
            var tree = new List<GameObject>();
            Collect(go, tree);
            foreach (var o in tree) {
                foreach (var c in o._components.ToArray()) Deactivate(c);
            }
            foreach (var o in tree) {
                foreach (var c in o._components.ToArray()) {
                    if (c is MonoBehaviour b && b._awoken && !b._destroyed) Call(b, "OnDestroy");
                }
            }
            foreach (var o in tree) {
                foreach (var c in o._components) {
                    c._destroyed = true;
                    Engine.UnregisterComponent(c);
                }
                o._destroyed = true;
                Engine.Unregister(o);
            }
            var p = go.transform._parent;
            if (p != null) p._children.Remove(go.transform);
        }

        static void Collect(GameObject go, List<GameObject> into) {
            into.Add(go);
            foreach (var child in go.transform._children.ToArray()) Collect(child.gameObject, into);
        }

        internal static void DestroyComponent(Component c) {
            Deactivate(c);
            if (c is MonoBehaviour b && b._awoken) Call(b, "OnDestroy");
            c._destroyed = true;
            c.gameObject._components.Remove(c);
            Engine.UnregisterComponent(c);
        }
    }
}
