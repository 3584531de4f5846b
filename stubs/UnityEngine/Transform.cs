// Stand-in for the Unity engine: Transform (hierarchy, local and world placement).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// Position, rotation and scale of a GameObject and its place in the hierarchy.
    /// Enumerating a Transform yields its direct children.
    /// </summary>
    public class Transform : Component, IEnumerable {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        Vector3 _localPosition = Vector3.zero;
        Quaternion _localRotation = Quaternion.identity;
        Vector3 _localScale = Vector3.one;

        internal Transform() { }

        #region Placement
        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
        public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
        public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

        public Vector3 position {
            get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 lossyScale {
            // Multiplies the scales per axis and ignores rotation; Unity derives lossyScale from
            // the world matrix, which differs under a rotated parent with uneven scale.
            get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
        }

        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        /// <summary>Local point of this transform to world space.</summary>
        public Vector3 TransformPoint(Vector3 p) {
            var inParent = _localRotation * Vector3.Scale(_localScale, p) + _localPosition;
            return _parent == null ? inParent : _parent.TransformPoint(inParent);
        }

        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }

        /// <summary>World point to this transform's local space.</summary>
        public Vector3 InverseTransformPoint(Vector3 p) {
            var inParent = _parent == null ? p : _parent.InverseTransformPoint(p);
            var v = Quaternion.Inverse(_localRotation) * (inParent - _localPosition);
            return new Vector3(Div(v.x, _localScale.x), Div(v.y, _localScale.y), Div(v.z, _localScale.z));
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        /// <summary>A direction turned from local to world space (rotation only).</summary>
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

        public Matrix4x4 localToWorldMatrix { get { return new Matrix4x4 { transform = this }; } }
        #endregion

        #region Hierarchy
        public Transform parent {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p, bool worldPositionStays) {
            if (p == _parent) return;
            if (Object.IsNull(p)) p = null;
            for (var a = p; a != null; a = a._parent) {
                if (a == this) {
                    Debug.LogError("Cannot make a transform a child of itself or its descendants: " + name);
                    return;
                }
            }
            var go = gameObject;
            var wasActive = go.activeInHierarchy;
            Vector3 pos = Vector3.zero, scale = Vector3.one;
            Quaternion rot = Quaternion.identity;
            if (worldPositionStays) { pos = position; rot = rotation; scale = lossyScale; }
            if (_parent != null) _parent._children.Remove(this);
            _parent = p;
            if (p != null) p._children.Add(this);
            if (worldPositionStays) {
                rotation = rot;
                position = pos;
                var ps = p == null ? Vector3.one : p.lossyScale;
                _localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            var nowActive = go.activeInHierarchy;
            if (wasActive != nowActive) Lifecycle.HierarchyActiveChanged(go, nowActive);
        }

        public int childCount { get { return _children.Count; } }

        public Transform GetChild(int index) { return _children[index]; }

        /// <summary>Moves this transform to the end of its parent's children.</summary>
        public void SetAsLastSibling() {
            if (_parent == null) return;
            _parent._children.Remove(this);
            _parent._children.Add(this);
        }

        /// <summary>Child by name, or by path "a/b" below this transform.</summary>
        public Transform Find(string n) {
            var t = this;
            foreach (var part in n.Split('/')) {
                Transform next = null;
                foreach (var c in t._children) {
                    if (c.name == part) { next = c; break; }
                }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public IEnumerator GetEnumerator() {
            // Enumerates a copy of the child list, so reparenting or destroying children during
            // the loop still visits each one; Unity's enumerator reads the live children by index.
            return _children.ToArray().GetEnumerator();
        }
        #endregion

        internal override void CopyEngineState(Component source, Cloner cloner) {
            var t = (Transform)source;
            _localPosition = t._localPosition;
            _localRotation = t._localRotation;
            _localScale = t._localScale;
        }
    }
}
