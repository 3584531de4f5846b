// Stand-in for the Unity engine: the hierarchy copy behind Object.Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
    /// <summary>
    /// Copies a GameObject hierarchy: new objects and components of the same types; serialized fields
    /// (public or [SerializeField], not [NonSerialized]) copied, with references into the copied
    /// hierarchy remapped to the copies.
    /// </summary>
    internal sealed class Cloner {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        readonly Dictionary<Object, Object> _map = new Dictionary<Object, Object>();
        static readonly Dictionary<Type, List<FieldInfo>> _fields = new Dictionary<Type, List<FieldInfo>>();

        internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation) {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject;
            if (source == null && original is Component comp) source = comp.gameObject;
            if (source == null) return original.CloneAsset();

            var cloner = new Cloner();
            var copy = cloner.CopyTree(source, null);
            copy.name = source.name + "(Clone)";
            foreach (var pair in cloner._map) {
                if (pair.Key is Component c) cloner.CopyFields(c, (Component)pair.Value);
            }
            var t = copy.transform;
            if (placed) {
                if (parent != null) t.SetParent(parent, false);
                t.position = position;
                t.rotation = rotation;
            } else if (parent != null) {
                t.SetParent(parent, false);
            } else {
                t.localPosition = source.transform.position;
                t.localRotation = source.transform.rotation;
            }
            copy._activeSelf = source._activeSelf;
            if (copy.activeInHierarchy) Lifecycle.HierarchyActiveChanged(copy, true);
            return cloner._map[original];
        }

        /// <summary>Builds the copied objects (the root inactive) and their components, recording the mapping.</summary>
        GameObject CopyTree(GameObject source, Transform parent) {
            var copy = new GameObject(source.name, parent == null ? false : source._activeSelf);
            copy.layer = source.layer;
            copy.tag = source.tag;
            if (parent != null) {
                copy.transform._parent = parent;
                parent._children.Add(copy.transform);
            }
            _map[source] = copy;
            foreach (var c in source._components) {
                if (Object.IsNull(c)) continue;
                var cc = copy.AddComponentSilently(c.GetType());
                _map[c] = cc;
                cc.CopyEngineState(c, this);
            }
            foreach (var child in source.transform._children) CopyTree(child.gameObject, copy.transform);
            return copy;
        }

        /// <summary>The copy of an object inside the copied hierarchy, else the object itself.</summary>
        internal Object Remap(Object o) {
            Object mapped;
            return !Object.IsNull(o) && _map.TryGetValue(o, out mapped) ? mapped : o;
        }

        void CopyFields(Component source, Component target) {
            if (!(source is MonoBehaviour)) return;
            foreach (var f in SerializedFields(source.GetType())) {
                f.SetValue(target, CopyValue(f.GetValue(source), 0));
            }
        }

        internal static List<FieldInfo> SerializedFields(Type type) {
            List<FieldInfo> list;
            if (_fields.TryGetValue(type, out list)) return list;
            list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType) {
                foreach (var f in t.GetFields(Declared)) {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                    if (f.IsDefined(typeof(CompilerGeneratedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (!IsSerializableType(f.FieldType)) continue;
                    list.Add(f);
                }
            }
            _fields[type] = list;
            return list;
        }

        static bool IsSerializableType(Type t) {
            // Any struct counts as serializable in this stub, so its fields are copied, while
            // Unity serializes only its own built-in structs and structs marked [Serializable].
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            // Element types are checked recursively here, so a list of lists or an array of arrays
            // counts as serializable and gets copied, whereas Unity does not serialize nested
            // collections.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false);
        }

        object CopyValue(object v, int depth) {
            if (v == null) return null;
            if (v is Object o) return Remap(o);
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array a) {
                var arr = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), depth + 1), i);
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
                var src = (IList)v;
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in src) list.Add(CopyValue(item, depth + 1));
                return list;
            }
            // Past ten levels this stub hands the same instance to the copy, while Unity stops
            // serializing at its depth limit. The copy is also built from the value's runtime
            // type, whereas Unity, without SerializeReference, rebuilds it as the field's declared
            // type.
            if (depth > 10 || !t.IsDefined(typeof(SerializableAttribute), false)) return v;
            var copy = RuntimeHelpers.GetUninitializedObject(t);
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null) ctor.Invoke(copy, null);
            for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType) {
                foreach (var f in bt.GetFields(Declared)) {
                    if (f.IsLiteral || f.IsNotSerialized) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (!IsSerializableType(f.FieldType)) continue;
                    f.SetValue(copy, CopyValue(f.GetValue(v), depth + 1));
                }
            }
            return copy;
        }
    }
}
