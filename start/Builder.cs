using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

namespace Start {
    /// <summary>
    /// Builds scene objects the way a scene file would hold them: each object is made inactive, its
    /// serialized fields are set, the widgets its fields name but the scene code leaves unset get a
    /// child object of that type, and then it is activated so Awake sees the fields.
    /// </summary>
    public class Builder {
        /// <summary>
        /// Parent of prefabs: inactive, so a prefab never wakes until it is copied.
        /// </summary>
        public Transform prefabs;

        public Builder(bool persistent) {
            var holder = new GameObject("Prefabs");
            holder.SetActive(false);
            if (persistent) {
                UnityEngine.Object.DontDestroyOnLoad(holder);
            }
            prefabs = holder.transform;
        }

        /// <summary>
        /// Makes an object with a component of type T under parent, lets setup set its fields,
        /// fills the unset ones, then activates it.
        /// </summary>
        public T Make<T>(string name, Transform parent, Action<T> setup = null, params Type[] extra) where T : Component {
            var go = new GameObject(name);
            go.SetActive(false);
            if (parent != null) {
                go.transform.SetParent(parent, false);
            }
            var c = (T)Add(go, typeof(T));
            foreach (var t in extra) {
                Add(go, t);
            }
            if (setup != null) {
                setup(c);
            }
            Fill(go, 0);
            go.SetActive(true);
            return c;
        }

        /// <summary>
        /// A prefab: like Make, but kept under the inactive prefab holder.
        /// </summary>
        public T Prefab<T>(string name, Action<T> setup = null, params Type[] extra) where T : Component {
            return Make(name, prefabs, setup, extra);
        }

        private static Component Add(GameObject go, Type t) {
            if (t == typeof(Transform)) {
                return go.transform;
            }
            return go.GetComponent(t) ?? go.AddComponent(t);
        }

        /// <summary>
        /// Gives every unset serialized field of a component or GameObject type a child object of
        /// that type (prefab fields get one under the prefab holder), to a small depth.
        /// </summary>
        private void Fill(GameObject go, int depth) {
            if (depth > 3) {
                return;
            }
            foreach (var c in go.GetComponents<Component>()) {
                if (c is Transform) {
                    continue;
                }
                foreach (var f in SerializedFields(c.GetType())) {
                    var t = f.FieldType;
                    if (!(t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) || t.IsAbstract || IsSingleton(t)) {
                        continue;
                    }
                    var value = f.GetValue(c) as UnityEngine.Object;
                    // A field hidden from the inspector is never set in a scene file.
                    if (value != null || f.GetCustomAttribute<HideInInspector>() != null) {
                        continue;
                    }
                    var isPrefab = f.Name.StartsWith("pref", StringComparison.OrdinalIgnoreCase)
                        || f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
                    var child = new GameObject(f.Name);
                    child.transform.SetParent(isPrefab ? prefabs : go.transform, false);
                    var made = t == typeof(GameObject) ? (object)child : Add(child, t);
                    f.SetValue(c, made);
                    Fill(child, depth + 1);
                    if (made is UISwitchControl s) {
                        s.controlLabel.text = Caption(f.Name);
                    }
                }
            }
        }

        /// <summary>
        /// A field's name as a prefab's label shows it, without its control's kind ("repairDrone":
        /// Repair Drone, "npcSwitch": Npc).
        /// </summary>
        public static string Caption(string name) {
            var caption = Regex.Replace(Regex.Replace(name, "(Switch|Filter|Toggle)+$", ""), "\\B[A-Z]", " $0");
            return char.ToUpperInvariant(caption[0]) + caption.Substring(1);
        }

        /// <summary>
        /// A scene's one manager (it has a static Instance) is placed by the scene code, never
        /// made for a field.
        /// </summary>
        private static bool IsSingleton(Type t) {
            return t.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy) != null;
        }

        /// <summary>
        /// The fields the engine would serialize: public or [SerializeField], not static or
        /// [NonSerialized], up the class chain.
        /// </summary>
        public static IEnumerable<FieldInfo> SerializedFields(Type type) {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType) {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) {
                        continue;
                    }
                    yield return f;
                }
            }
        }

        /// <summary>
        /// Sets a private serialized field, as the scene file does.
        /// </summary>
        public static void SetPrivate(object target, string field, object value) {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
