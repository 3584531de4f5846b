/*
 * Renders one square block of sectionSize by sectionSize sectors as a single combined mesh. Create
 * places a new child object and fills in its settings. Start then builds the MapSector list in row
 * order, together with a placeholder mesh. OnUpdate is called with the rift-space flag. It tests
 * the section's bounds against the map camera and tells the sectors when the section enters or
 * leaves view. While the section is visible, it updates the sectors and rebuilds the whole mesh
 * only when a sector's layer change id moves or the flag flips.
 */
using AdvancedInspector;
using System.Collections.Generic;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

namespace TheInfiniteBlack.Unity.Map {
    [AdvancedInspector]
    [RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
    public class MapSection : MonoBehaviour {
        private MeshFilter _meshFilter;
        private MeshRenderer _meshRenderer;
        private Mesh _mesh;
        private IMapNodeGeometryBuilder _builder;
        private Vector3 _nodeMargin;
        private int _sectionSize;
        /// <summary>
        /// Parallel to _sectors by index: the layer change id each sector had when the mesh was
        /// last rebuilt.
        /// </summary>
        private int[] _sectorsLastLayerChangeId;
        private bool _riftSpace;

        private readonly List<MapSector> _sectors = new List<MapSector>(100);
        /// <summary>
        /// Starts true, so a section that is hidden on its first update sends OnBecameInvisible to
        /// its sectors, while one that is visible sends no OnBecameVisible.
        /// </summary>
        private bool _wasVisible = true;

        [Inspect(0), ReadOnly, Group("Section Data", Priority = 0, Expandable = false)]
        public int sectionX { get; private set; }

        [Inspect(1), ReadOnly, Group("Section Data")]
        public int sectionY { get; private set; }

        [Inspect(2), ReadOnly, Group("Section Data")]
        public int mapStartX { get; private set; }

        [Inspect(3), ReadOnly, Group("Section Data")]
        public int mapEndX { get; private set; }

        [Inspect(4), ReadOnly, Group("Section Data")]
        public int mapStartY { get; private set; }

        [Inspect(5), ReadOnly, Group("Section Data")]
        public int mapEndY { get; private set; }

        [Inspect(6), ReadOnly, Group("Section Data")]
        public int sectorCount {
            get { return _sectors == null ? 0 : _sectors.Count; }
        }

        /// <summary>
        /// AddComponent runs Awake at once, so _meshRenderer is ready for the material assignment;
        /// Start runs later, after the fields set here. Map ranges are inclusive: sectionX 2 with
        /// sectionSize 10 covers sector columns 20 to 29.
        /// </summary>
        public static MapSection Create(GameObject sectionsRoot, SectorGeometryBuilder builder, Vector3 startPos, Vector3 nodeMargin, int sectionSize, int sectionX, int sectionY) {
            var sectionGo = new GameObject {
                name = string.Format("[{0},{1}]", sectionX, sectionY),
                layer = sectionsRoot.layer,
                transform = { parent = sectionsRoot.transform, localPosition = startPos, localRotation = Quaternion.identity, localScale = Vector3.one }
            };

            var mapSection = sectionGo.AddComponent<MapSection>();

            mapSection._meshRenderer.sharedMaterial = builder.material;
            mapSection._builder = builder;
            mapSection._nodeMargin = nodeMargin;

            mapSection._sectionSize = sectionSize;
            mapSection.sectionX = sectionX;
            mapSection.sectionY = sectionY;

            mapSection.mapStartX = (sectionX*sectionSize);
            mapSection.mapEndX = (sectionX*sectionSize + sectionSize - 1);

            mapSection.mapStartY = (sectionY*sectionSize);
            mapSection.mapEndY = (sectionY*sectionSize + sectionSize - 1);

            return mapSection;
        }

        /// <summary>
        /// Needs Start to have run, since it writes _sectorsLastLayerChangeId. Setting each stored
        /// id to int.MinValue makes a later update treat any sector whose id differs as changed.
        /// Until then the section shows only a fresh placeholder.
        /// </summary>
        public void ResetState() {
            for(var sectorIdx = 0; sectorIdx < _sectors.Count; sectorIdx++) {
                _sectors[sectorIdx].ResetState();
                _sectorsLastLayerChangeId[sectorIdx] = int.MinValue;
            }

            Destroy(_mesh);
            _mesh = new Mesh();
            BuildPlaceholder(_mesh);
            _meshFilter.mesh = _mesh;
        }

        /// <summary>
        /// Builds one quad the full size of the section, from x 0 to size and y -size to 0;
        /// tileSize 32 and sectionSize 10 give 320 units. It keeps the renderer bounds covering the
        /// whole section, which the frustum test uses, even when no layers are drawn. All of its
        /// UVs are zero.
        /// </summary>
        private void BuildPlaceholder(Mesh mesh) {
            var size = _builder.tileSize*_sectionSize;

            var verts = new[] { 
                new Vector3(0, - size), new Vector3(size, - size), new Vector3(0, 0), new Vector3(size, 0)
            };
            var uvs = new[] { Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero };
            var normals = new[] { - Vector3.forward, - Vector3.forward, - Vector3.forward, - Vector3.forward };
            var tris = new[] {2, 3, 0, 1, 0, 3};

            mesh.vertices = verts;
            mesh.normals = normals;
            mesh.uv = uvs;
            mesh.triangles = tris;
            mesh.name = "placeholder";
        }

        private void Awake() {
            _meshFilter = GetComponent<MeshFilter>();
            _meshRenderer = GetComponent<MeshRenderer>();
            _meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            _meshRenderer.receiveShadows = false;
            _meshRenderer.useLightProbes = false;
            _meshRenderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
        }

        private void Start() {

            _mesh = new Mesh { name = "Section [" + sectionX + "," + sectionY + "]" };
            // One stored id per sector. The loops below fill it in the same row-major order as
            // _sectors, so index k is sector (mapStartX + k % sectionSize, mapStartY + k /
            // sectionSize).
            _sectorsLastLayerChangeId = new int[_sectionSize*_sectionSize];

            _meshFilter.sharedMesh = _mesh;
            BuildPlaceholder(_mesh);

            var sectorArrayIdx = 0;
            for(var sectorY = mapStartY; sectorY <= mapEndY; sectorY++) {
                for(var sectorX = mapStartX; sectorX <= mapEndX; sectorX++) {
                    var sector = MapSector.Build(_builder, sectorX, sectorY);
                    _sectors.Add(sector);
                    _sectorsLastLayerChangeId[sectorArrayIdx] = sector.lastLayerStateChangeId;
                    sectorArrayIdx++;
                }
            }
        }

        private void OnDisable() {
            for(var sectorIdx = 0; sectorIdx < _sectors.Count; sectorIdx++) {
                _sectors[sectorIdx].OnDisable();
            }
        }

        private bool AreBoundsInFustum() {
            // Uses the map camera of the SectorMap singleton and the renderer's world-space
            // bounds.
            var planes = GeometryUtility.CalculateFrustumPlanes(PreInstantiatedSingleton<SectorMap>.Instance.controller.mapCamera);
            return GeometryUtility.TestPlanesAABB(planes, _meshRenderer.bounds);
        }

        public void OnUpdate(bool riftSpace) {
            var isVisible = AreBoundsInFustum();
            if(isVisible && !_wasVisible) {
                for(var sectorIdx = 0; sectorIdx < _sectors.Count; sectorIdx++) {
                    _sectors[sectorIdx].OnBecameVisible();
                }
            }

            if(!isVisible && _wasVisible) {
                for(var sectorIdx = 0; sectorIdx < _sectors.Count; sectorIdx++) {
                    _sectors[sectorIdx].OnBecameInvisible();
                }
            }
            _wasVisible = isVisible;
			// A hidden section neither updates its sectors nor rebuilds its mesh until it is
			// visible again.
			if(!isVisible) { return; }

            // A change in the rift-space flag forces a rebuild even when no sector's layers
            // changed.
            var hasDirty = _riftSpace != riftSpace;
            _riftSpace = riftSpace;

            var totalLayers = 0;
            for(var sectorIdx = 0; sectorIdx < _sectors.Count; sectorIdx++) {
                _sectors[sectorIdx].OnUpdate(riftSpace);

                // The buffers below are sized from these counts, at four vertices and six indices
                // per layer. Each sector's visibleLayers must therefore hold no more names than
                // its layerCount.
                totalLayers += _sectors[sectorIdx].layerCount;
                if(_sectors[sectorIdx].lastLayerStateChangeId != _sectorsLastLayerChangeId[sectorIdx]) {
                    hasDirty = true;
                }

                // Once one sector differs, the stored id of that sector and of every later sector
                // is refreshed. Earlier sectors already matched, so after the loop every stored id
                // equals the current one.
                if(hasDirty) {
                    _sectorsLastLayerChangeId[sectorIdx] = _sectors[sectorIdx].lastLayerStateChangeId;
                }
            }

            if(!hasDirty) {
                return;
            }

            var vertCount = totalLayers*4;
            var triCount = totalLayers*6;
            var verts = new Vector3[vertCount];
            var uvs = new Vector2[vertCount];
            var normals = new Vector3[vertCount];
            var tris = new int[triCount];

            var startIdx = 0;
            for(var sectorIdx = 0; sectorIdx < _sectors.Count; sectorIdx++) {
                // Offsets are relative to the section's first sector, with y going down. With
                // tileSize 32, sector (23, 15) in a section starting at (20, 10) gives (96, -160).
                var xOffset = _builder.tileSize * (_sectors[sectorIdx].x - mapStartX);
                var yOffset = _builder.tileSize * (_sectors[sectorIdx].y - mapStartY);

                var sectorPositionOffset = new Vector3(xOffset, -yOffset, 0);

                // startIdx counts the quads written so far and is advanced by BuildSector, so
                // sectors are packed back to back.
                _builder.BuildSector(_sectors[sectorIdx].visibleLayers, ref sectorPositionOffset, ref verts, ref uvs, ref normals, ref tris, ref startIdx);
            }

            // The placeholder quad is appended after the layer quads; its tri indices are offset by
            // the layer vertex count, so they point at its own vertices.
            var placeholderMesh = new Mesh();
            // Appending the placeholder keeps the mesh bounds at the full section size whatever
            // layers are shown.
            BuildPlaceholder(placeholderMesh);

            var fullVertSet = new Vector3[verts.Length + placeholderMesh.vertices.Length];
            var fullUvSet = new Vector2[uvs.Length + placeholderMesh.uv.Length];
            var fullNormalSet = new Vector3[normals.Length + placeholderMesh.normals.Length];
            var fullTriSet = new int[tris.Length + placeholderMesh.triangles.Length];

            verts.CopyTo(fullVertSet, 0);
            placeholderMesh.vertices.CopyTo(fullVertSet, verts.Length);

            uvs.CopyTo(fullUvSet, 0);
            placeholderMesh.uv.CopyTo(fullUvSet, uvs.Length);

            normals.CopyTo(fullNormalSet, 0);
            placeholderMesh.normals.CopyTo(fullNormalSet, normals.Length);

            tris.CopyTo(fullTriSet, 0);
            var placeholderTris = placeholderMesh.triangles;
            // With 5 layer quads there are 20 vertices, so the placeholder's indices 2, 3, 0, 1,
            // 0, 3 become 22, 23, 20, 21, 20, 23.
            for(var triIdx = 0; triIdx < placeholderTris.Length; triIdx++) {
                fullTriSet[tris.Length + triIdx] = placeholderTris[triIdx] + verts.Length;
            }
            Destroy(placeholderMesh);

            // Clearing first means the old triangle list never refers past the new, possibly
            // shorter, vertex array while the arrays are swapped.
            _mesh.Clear();
            _mesh.vertices = fullVertSet;
            _mesh.uv = fullUvSet;
            _mesh.normals = fullNormalSet;
            _mesh.triangles = fullTriSet;
        }
    }
}
