/*
 * Test harness that builds the sector map from inspector settings. BuildMap creates a
 * SectorGeometryBuilder, starts its coroutine that prepares one quad per layer, and lays out a
 * square grid of MapSection children. DrawMap instead writes one section of sectors straight into
 * this object's own mesh. DrawMap needs BuildMap to have run first, because it uses the builder
 * that BuildMap creates, and that builder fills its layers one per frame.
 */
using AdvancedInspector;
using System;
using System.Collections.Generic;
using TheInfiniteBlack.Unity.Map;
using UnityEngine;

[AdvancedInspector]
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class SectorGeometryTester : MonoBehaviour {
    [Inspect(0)]
    public UIAtlas atlas;

    [Inspect(1)]
    public int mapSize;

    [Inspect(2)]
    public int sectionSize;

    [Inspect(3)]
    public int tileSize;

    [Inspect(4)]
    public int spriteSize;

    [Inspect(5)]
    public Vector3 sectorOffset;

    [Inspect(10)]
	public string[] orderedLayers;
	
	[Inspect(20)]
	public Vector3 nodeMargin;

    [Inspect(22)]
    public string[] visibleLayers;

    private SectorGeometryBuilder _geometryBuilder;
    private MeshFilter _meshFilter;

    List<MapSection> mapSections = new List<MapSection>();

    private void CreateGeometry() {
        var nodeScale = (float)tileSize/spriteSize;
        try {
            StartCoroutine(_geometryBuilder.CreateSectorGeometryCoroutine());
        } catch(Exception e) {
            Debug.LogException(e);
        }
    }

    private void BuildSection(int size, int startX, int startY) {
        var xLimit = startX + size;
        var yLimit = startY + size;

        // Every sector gets one quad per visible layer, with 4 vertices and 6 triangle indices
        // each. With size 2 and 3 layers that is 48 vertices and 72 indices.
        var vertCount = size*size*visibleLayers.Length*4;
        var triCount = size*size*visibleLayers.Length*6;

        var verts = new Vector3[vertCount];
        var uvs = new Vector2[vertCount];
        var normals = new Vector3[vertCount];
        var tris = new int[triCount];
        var sectorPosition = Vector3.zero;
        var startIdx = 0;

        try {
            for(var y = startY; y < yLimit; y++) {
                for(var x = startX; x < xLimit; x++) {
                    _geometryBuilder.BuildSector(visibleLayers, ref sectorPosition, ref verts, ref uvs, ref normals, ref tris, ref startIdx);
                    // Positions start at the origin whatever startX and startY are. Each sector
                    // moves tileSize to the right, and each new row returns x to 0 and moves
                    // tileSize down.
                    sectorPosition += new Vector3(tileSize, 0, 0);
                }

                sectorPosition = new Vector3(0, sectorPosition.y - tileSize, 0);
            }
        }
        catch(Exception e) {
            Debug.LogException(e);
        }

        _meshFilter.mesh.Clear();
        _meshFilter.mesh.vertices = verts;
        _meshFilter.mesh.uv = uvs;
        _meshFilter.mesh.normals = normals;
        _meshFilter.mesh.triangles = tris;
    }

    [Inspect(33)]
    void BuildMap() {
        // Sections per side, rounded up: mapSize 10 with sectionSize 4 gives 3, so the grid is 3
        // by 3.
        var mapWidth = Mathf.Ceil((float)mapSize/sectionSize);
        var nodeScale = (float)tileSize/spriteSize;

        var geometryBuilder = _geometryBuilder = new SectorGeometryBuilder(atlas, orderedLayers, tileSize, spriteSize);
        CreateGeometry();

        var lastPos = transform.localPosition;

        for(int y = 0; y < mapWidth; y++) {
            for(int x = 0; x < mapWidth; x++) {
                var section = MapSection.Create(gameObject, geometryBuilder, lastPos, nodeMargin, sectionSize, x, y);
                mapSections.Add(section);

                var w = sectionSize*tileSize;
                lastPos += new Vector3(w, 0, 0);
            }

            // Each section spans sectionSize*tileSize units. With sectionSize 4 and tileSize 32,
            // row 1 starts 128 units below row 0, measured from this transform's local position.
            var h = -(y + 1) * (sectionSize*tileSize);
            lastPos = transform.localPosition + new Vector3(0, h, 0);
        }
    }

    [Inspect(34)]
    void DrawMap() {
        BuildSection(sectionSize, 0, 0);
    }

    void Awake() {
        _meshFilter = GetComponent<MeshFilter>();
        // A fresh mesh is created so that DrawMap can clear and refill it.
        _meshFilter.mesh = new Mesh();
    }
}
