/*
 * Builds one sprite quad per map layer from the atlas, then copies those quads into mesh arrays
 * owned by the caller, one stack per sector. The constructor fixes the layer order in a
 * LayerLookup, which SectorLayerState instances share through GetLayerStateInstance.
 * CreateSectorGeometryCoroutine then builds one layer per frame. BuildSector looks up each visible
 * layer by name, so it throws KeyNotFoundException for any layer the coroutine has not built yet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TheInfiniteBlack.Unity.Map {
    public class SectorGeometryBuilder : IMapNodeGeometryBuilder {
        private readonly UIAtlas _atlas;
        private readonly int _spriteSize;

        private readonly Dictionary<string, LayerInfo> _layerLookup = new Dictionary<string, LayerInfo>();
        private readonly LayerLookup _layerIdxLookup = new LayerLookup();

        public SectorGeometryBuilder(UIAtlas atlas, string[] layers, float nodeSize, int spriteSize) 
        {
            _atlas = atlas;
            _spriteSize = spriteSize;
            tileSize = nodeSize;
            material = atlas.spriteMaterial;

            // Only zero is rejected; spriteSize is the divisor of the quad scale in
            // CreateSectorGeometryCoroutine.
            if(spriteSize == 0) {
                throw new ArgumentException("Argument spriteSize must be > 0");
            }

            for(var layerIdx = 0; layerIdx < layers.Length; layerIdx++) {
                // A duplicate layer name throws from LayerLookup.PushLayer.
                _layerIdxLookup.PushLayer(layers[layerIdx]);
            }
        }

        public Material material { get; private set; }

        public float tileSize { get; private set; }

        /// <summary>
        /// True only for layers the coroutine has already built.
        /// </summary>
        public bool ContainsLayer(string layerName) {
            return _layerLookup.ContainsKey(layerName);
        }

        public IMapNodeLayerState GetLayerStateInstance() {
            return new SectorLayerState(_layerIdxLookup);
        }

        public IEnumerator CreateSectorGeometryCoroutine() {
            // World units per sprite pixel: tileSize 32 and spriteSize 64 give 0.5, so a 64-pixel
            // sprite becomes a 32-unit quad.
            var sctScale = tileSize / _spriteSize;

            for(var layerIdx = 0; layerIdx < _layerIdxLookup.Count; layerIdx++) {
                // Each layer name is added to the dictionary once; a second run throws on the
                // first repeated key.
                BuildLayer(sctScale, _atlas, _layerIdxLookup[layerIdx]);
                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// startIdx is counted in quads, not vertices. With startIdx 3, the quads are written from
        /// vertex 12 and index 18, and triangle indices are shifted by the vertex position, so 2,
        /// 3, 0 becomes 14, 15, 12. The arrays must have room for every visible layer; sectorPos is
        /// only read.
        /// </summary>
        public void BuildSector(string[] visibleLayers, ref Vector3 sectorPos, ref Vector3[] verts, ref Vector2[] uvs, 
            ref Vector3[] normals, ref int[] tris, ref int startIdx) 
        {
            // NOTE in the event we add in texture to handle sector coords, these tris need to be offset too
            var vertIdx = startIdx*4;
            var triIdx = startIdx*6; 

            // fold the Z-axis as y-axis in updater
            var depthOffset = 0.001f;
            // z starts at 2 and drops by 0.001 per vertex across all layers of this call. The
            // first layer's vertices get 2, 1.999, 1.998 and 1.997, and the next layer starts at
            // 1.996, so later layers get smaller z. Every call restarts at 2.
            var zOffset = 2f;

            for(var layerIdx = 0; layerIdx < visibleLayers.Length; layerIdx++) {
                var layerInfo = _layerLookup[visibleLayers[layerIdx]];

                for (var vertExIdx = 0; vertExIdx < layerInfo.verts.Length; vertExIdx++) {
                    verts[vertIdx + vertExIdx] = layerInfo.verts[vertExIdx] + sectorPos + new Vector3(0, 0, zOffset);
                    zOffset -= depthOffset;
                }

                layerInfo.uvs.CopyTo(uvs, vertIdx);
                layerInfo.normals.CopyTo(normals, vertIdx);

                // Adjust tri indices
                for (var triExIdx = 0; triExIdx < layerInfo.tris.Length; triExIdx++) {
                    tris[triIdx + triExIdx] = layerInfo.tris[triExIdx] + vertIdx;
                }

                // Advancing by a fixed 4 and 6 relies on every layer being one quad, as BuildLayer
                // makes it.
                triIdx += 6;
                vertIdx += 4; // 4 vertices per quad
            }

            startIdx += visibleLayers.Length;
        }

        /// <summary>
        /// The layer name must be a sprite name in the atlas. The quad is sized and centred as in
        /// MapLayerQuad.BuildQuad, with z left at 0 for BuildSector to set.
        /// </summary>
        private void BuildLayer(float scale, UIAtlas atlas, string spriteName) {
            var tw = atlas.spriteMaterial.mainTexture.width;
            var th = atlas.spriteMaterial.mainTexture.height;

            UISpriteData sprite = atlas.GetSprite(spriteName);
            var padLeft = sprite.paddingLeft;
            var padRight = sprite.paddingRight;
            var padBottom = sprite.paddingBottom;
            var padTop = sprite.paddingTop;

            var w = sprite.width + sprite.paddingLeft + sprite.paddingRight;
            var h = sprite.height + sprite.paddingTop + sprite.paddingBottom;
            var dx = w * scale;
            var dy = h * scale;

            var minx = -dx * 0.5f;
            var maxx = -minx;
            var miny = dy * 0.5f;
            var maxy = -miny;
            
            var minxp = minx + padLeft * scale;
            var maxxp = minxp + sprite.width * scale;
            var minyp = maxy + padBottom * scale;
            var maxyp = minyp + sprite.height * scale;

            var minix = sprite.x;
            float maxix = minix + sprite.width;
            var miniy = sprite.y;
            float maxiy = miniy + sprite.height;

            var uv = new Rect((float)sprite.x, (float)sprite.y, (float)sprite.width, (float)sprite.height);
            uv = NGUIMath.ConvertToTexCoords(uv, tw, th);

            var verts = new[] { 
                new Vector3(minxp, minyp), new Vector3(maxxp, minyp), new Vector3(minxp, maxyp), new Vector3(maxxp, maxyp)
            };

            var normals = new[] { - Vector3.forward, - Vector3.forward, - Vector3.forward, - Vector3.forward };
            var uvs = new Vector2[] { new Vector2(uv.xMin, uv.yMin), new Vector2(uv.xMax, uv.yMin), new Vector2(uv.xMin, uv.yMax), new Vector2(uv.xMax, uv.yMax) };
            var tris = new int[] {2, 3, 0, 1, 0, 3};

            // Keyed by sprite name, which is how BuildSector finds the layer.
            _layerLookup.Add(spriteName, new LayerInfo(verts, uvs, normals, tris));
        }

        /// <summary>
        /// One layer's quad arrays, built once and shared; BuildSector only copies from them.
        /// </summary>
        private class LayerInfo {
            public readonly Vector3[] verts;
            public readonly Vector2[] uvs;
            public readonly Vector3[] normals;
            public readonly int[] tris;

            public LayerInfo(Vector3[] v, Vector2[] u, Vector3[] n, int[] t) {
                verts = v;
                uvs = u;
                normals = n;
                tris = t;
            }
        }
    }
}
