using UnityEngine;

namespace TheInfiniteBlack.Unity.Map {
    /// <summary>
    /// Writes the quads of one map node's visible layers into shared mesh arrays, and hands out
    /// the layer state each node keeps.
    /// </summary>
    public interface IMapNodeGeometryBuilder {
        /// <summary>
        /// World-space size of one node; nodes are laid out tileSize apart.
        /// </summary>
        float tileSize { get; }

        IMapNodeLayerState GetLayerStateInstance();

        void BuildSector(string[] visibleLayers, ref Vector3 sectorPos, ref Vector3[] verts, ref Vector2[] uvs,
            ref Vector3[] normals, ref int[] tris, ref int startIdx);
    }
}
