// Stand-in for the Unity engine: cameras, meshes, renderers, materials, shaders, textures (state only, nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine.Rendering {
    /// <summary>Whether a renderer casts shadows.</summary>
    public enum ShadowCastingMode { Off = 0, On = 1 }

    /// <summary>Whether a renderer uses reflection probes.</summary>
    public enum ReflectionProbeUsage { Off = 0, BlendProbes = 1 }
}

namespace UnityEngine {
    /// <summary>
    /// A camera. Only orthographic projection is computed: the view is 2*orthographicSize high and
    /// aspect times that wide, centred on the camera and looking along its forward axis.
    /// </summary>
    public sealed class Camera : Behaviour {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        float _aspect = -1f;

        public float aspect {
            get { return _aspect > 0f ? _aspect : (float)Screen.width / Screen.height; }
            set { _aspect = value; }
        }

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        /// <summary>The first enabled camera tagged "MainCamera" on an active object.</summary>
        public static Camera main {
            get {
                foreach (var c in FindObjectsOfType<Camera>()) {
                    if (c.enabled && c.gameObject.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }

        /// <summary>Screen pixels (z = distance along the view) to world space.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) {
            var halfH = orthographicSize;
            var halfW = halfH * aspect;
            var local = new Vector3((p.x / pixelWidth * 2f - 1f) * halfW, (p.y / pixelHeight * 2f - 1f) * halfH, p.z);
            var t = transform;
            return t.position + t.rotation * local;
        }

        /// <summary>The ray from the screen point along the view (orthographic).</summary>
        public Ray ScreenPointToRay(Vector3 p) {
            return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward);
        }

        internal override void CopyEngineState(Component source, Cloner cloner) {
            base.CopyEngineState(source, cloner);
            var c = (Camera)source;
            orthographic = c.orthographic; orthographicSize = c.orthographicSize;
            nearClipPlane = c.nearClipPlane; farClipPlane = c.farClipPlane; cullingMask = c.cullingMask;
            backgroundColor = c.backgroundColor; _aspect = c._aspect;
        }
    }

    /// <summary>
    /// Frustum planes and box tests.
    /// </summary>
    public static class GeometryUtility {
        /// <summary>The six planes (left, right, bottom, top, near, far) of an orthographic camera, normals pointing inwards.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera) {
            var t = camera.transform;
            var pos = t.position;
            var right = t.right; var up = t.up; var fwd = t.forward;
            var halfH = camera.orthographicSize;
            var halfW = halfH * camera.aspect;
            return new[] {
                new Plane(right, pos - right * halfW),
                new Plane(-right, pos + right * halfW),
                new Plane(up, pos - up * halfH),
                new Plane(-up, pos + up * halfH),
                new Plane(fwd, pos + fwd * camera.nearClipPlane),
                new Plane(-fwd, pos + fwd * camera.farClipPlane)
            };
        }

        /// <summary>True unless the box lies completely outside one of the planes.</summary>
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds) {
            var c = bounds.center;
            var e = bounds.extents;
            foreach (var p in planes) {
                var n = p.normal;
                var r = e.x * Mathf.Abs(n.x) + e.y * Mathf.Abs(n.y) + e.z * Mathf.Abs(n.z);
                if (p.GetDistanceToPoint(c) + r < 0f) return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Triangle mesh data.
    /// </summary>
    public sealed class Mesh : Object {
        Vector3[] _vertices = new Vector3[0];
        Vector3[] _normals = new Vector3[0];
        Vector2[] _uv = new Vector2[0];
        int[] _triangles = new int[0];

        public Mesh() { }

        public Bounds bounds { get; set; }

        /// <summary>Setting the vertices recalculates the bounds, as the engine does.</summary>
        public Vector3[] vertices {
            get { return (Vector3[])_vertices.Clone(); }
            set { _vertices = (Vector3[])(value ?? new Vector3[0]).Clone(); RecalculateBounds(); }
        }
        public Vector3[] normals { get { return (Vector3[])_normals.Clone(); } set { _normals = (Vector3[])(value ?? new Vector3[0]).Clone(); } }
        public Vector2[] uv { get { return (Vector2[])_uv.Clone(); } set { _uv = (Vector2[])(value ?? new Vector2[0]).Clone(); } }

        public int[] triangles {
            get { return (int[])_triangles.Clone(); }
            set {
                var t = value ?? new int[0];
                foreach (var i in t) {
                    if (i < 0 || i >= _vertices.Length) {
                        Debug.LogError("Mesh.triangles is out of bounds of the vertices supplied.");
                        return;
                    }
                }
                _triangles = (int[])t.Clone();
            }
        }

        public void Clear() {
            _vertices = new Vector3[0];
            _normals = new Vector3[0];
            _uv = new Vector2[0];
            _triangles = new int[0];
            bounds = new Bounds();
        }

        public void RecalculateBounds() {
            if (_vertices.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(_vertices[0], Vector3.zero);
            foreach (var v in _vertices) b.Encapsulate(v);
            bounds = b;
        }

        internal override Object CloneAsset() {
            var copy = (Mesh)base.CloneAsset();
            copy._vertices = (Vector3[])_vertices.Clone();
            copy._normals = (Vector3[])_normals.Clone();
            copy._uv = (Vector2[])_uv.Clone();
            copy._triangles = (int[])_triangles.Clone();
            return copy;
        }
    }

    /// <summary>
    /// Holds the mesh a MeshRenderer draws.
    /// </summary>
    public sealed class MeshFilter : Component {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }

        internal override void CopyEngineState(Component source, Cloner cloner) {
            sharedMesh = ((MeshFilter)source).sharedMesh;
        }
    }

    /// <summary>
    /// Draws something with a material (nothing is drawn here; the state is kept).
    /// </summary>
    public class Renderer : Component {
        Material _material;
        public bool enabled { get; set; } = true;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;
        public bool useLightProbes { get; set; } = true;
        public Rendering.ReflectionProbeUsage reflectionProbeUsage { get; set; } = Rendering.ReflectionProbeUsage.BlendProbes;

        public Material sharedMaterial { get { return _material; } set { _material = value; } }

        /// <summary>World-space box around what is drawn.</summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        internal override void CopyEngineState(Component source, Cloner cloner) {
            var r = (Renderer)source;
            enabled = r.enabled; _material = r._material; shadowCastingMode = r.shadowCastingMode;
            receiveShadows = r.receiveShadows; useLightProbes = r.useLightProbes;
            reflectionProbeUsage = r.reflectionProbeUsage;
        }
    }

    /// <summary>
    /// Draws the mesh of the MeshFilter on the same object.
    /// </summary>
    public sealed class MeshRenderer : Renderer {
        /// <summary>The mesh bounds moved into world space.</summary>
        public override Bounds bounds {
            get {
                var mf = GetComponent<MeshFilter>();
                if (mf == null || mf.sharedMesh == null) return base.bounds;
                var local = mf.sharedMesh.bounds;
                var min = local.min; var max = local.max;
                var t = transform;
                var b = new Bounds(t.TransformPoint(min), Vector3.zero);
                for (int i = 1; i < 8; i++) {
                    b.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
                }
                return b;
            }
        }
    }

    /// <summary>
    /// Renders a skybox material behind a camera.
    /// </summary>
    public sealed class Skybox : Behaviour {
        public Material material { get; set; }

        internal override void CopyEngineState(Component source, Cloner cloner) {
            base.CopyEngineState(source, cloner);
            material = ((Skybox)source).material;
        }
    }

    /// <summary>
    /// A shader, known by name.
    /// </summary>
    public sealed class Shader : Object {
        static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();

        Shader(string name) { this.name = name; }

        /// <summary>The shader with the name (every name exists here).</summary>
        public static Shader Find(string name) {
            Shader s;
            if (!_shaders.TryGetValue(name, out s) || s == null) {
                s = new Shader(name);
                _shaders[name] = s;
            }
            return s;
        }
    }

    /// <summary>
    /// A shader with its colour and texture.
    /// </summary>
    public class Material : Object {
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }

        public Material(Material source) {
            shader = source.shader;
            color = source.color;
            mainTexture = source.mainTexture;
            name = source.name;
        }

        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }

        internal override Object CloneAsset() {
            return new Material(this) { name = name + "(Clone)" };
        }
    }

    /// <summary>
    /// Base of textures.
    /// </summary>
    public class Texture : Object {
        internal int _width, _height;
        public virtual int width { get { return _width; } set { _width = value; } }
        public virtual int height { get { return _height; } set { _height = value; } }
    }

    /// <summary>
    /// A 2D texture: its size, read from the image when it came from a file or download.
    /// </summary>
    public class Texture2D : Texture {
        public Texture2D(int width, int height) { _width = width; _height = height; }

        /// <summary>
        /// Takes a PNG or JPEG image: reads its size from the header. False (texture unchanged) if the
        /// bytes are not one of those formats.
        /// </summary>
        public bool LoadImage(byte[] data) {
            int w, h;
            if (!ImageHeader.TryReadSize(data, out w, out h)) return false;
            _width = w;
            _height = h;
            return true;
        }
    }

    /// <summary>Reads the pixel size from PNG and JPEG headers.</summary>
    internal static class ImageHeader {
        internal static bool TryReadSize(byte[] data, out int width, out int height) {
            width = height = 0;
            if (data == null) return false;
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G') {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                return width > 0 && height > 0;
            }
            if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8) {
                int i = 2;
                while (i + 9 < data.Length) {
                    if (data[i] != 0xFF) { i++; continue; }
                    var marker = data[i + 1];
                    var len = (data[i + 2] << 8) | data[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC) {
                        height = (data[i + 5] << 8) | data[i + 6];
                        width = (data[i + 7] << 8) | data[i + 8];
                        return width > 0 && height > 0;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }
    }
}

namespace UnityEngine {
    /// <summary>
    /// A shape that receives touches (no physics here; the state is kept).
    /// </summary>
    public class Collider : Component {
        public bool enabled { get; set; } = true;

        internal override void CopyEngineState(Component source, Cloner cloner) {
            enabled = ((Collider)source).enabled;
        }
    }

    /// <summary>
    /// A box-shaped collider.
    /// </summary>
    public sealed class BoxCollider : Collider {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override void CopyEngineState(Component source, Cloner cloner) {
            base.CopyEngineState(source, cloner);
            var b = (BoxCollider)source;
            center = b.center;
            size = b.size;
        }
    }
}
