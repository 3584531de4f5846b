/*
 * Data types for map layers used in the editor. TileSpriteInfo pairs a sprite name with a layer id
 * and limits the inspector's choice of names to the sprites in its parent's atlas.
 * SharedMeshPrototype owns that atlas and the list of TileSpriteInfo entries, and sets itself as
 * each entry's parent both when the inspector creates an entry and after Unity deserializes the
 * list. MapLayerQuad turns one atlas sprite into the arrays of a single quad.
 */
using AdvancedInspector;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TheInfiniteBlack.Unity.Map {

    public class MapLayerData {
        public string name;
        public bool isVisible;

        private readonly Mesh _sharedMesh;

        public MapLayerData(Mesh sharedMesh) {
            _sharedMesh = sharedMesh;
        }
    }

    public class MapLayerQuad {
        private Vector3[] verts;
        private Vector2[] uvs;
        private Vector3[] normals;
        private int[] tris;

        public MapLayerQuad() {

        }

        /// <summary>
        /// The padded sprite is centred on the origin, and the quad covers only the unpadded part.
        /// For a 30 by 30 sprite with padding 1 on every side at scale 2, the padded size is 64 and
        /// the half-extent 32, so x and y both run from -30 to 30. Here miny is the top edge and
        /// maxy the bottom edge.
        /// </summary>
        private void BuildQuad(UIAtlas atlas, float depth, float scale, string spriteName) {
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

            var uv = new Rect((float) sprite.x, (float) sprite.y, (float) sprite.width, (float) sprite.height);
            // NGUIMath.ConvertToTexCoords turns the sprite's pixel rectangle into texture
            // coordinates relative to the atlas texture size.
            uv = NGUIMath.ConvertToTexCoords(uv, tw, th);

            uvs = new[] { new Vector2(uv.xMin, uv.yMin), new Vector2(uv.xMax, uv.yMin), new Vector2(uv.xMin, uv.yMax), new Vector2(uv.xMax, uv.yMax) };
            verts = new[] { new Vector3(minxp, minyp, depth), new Vector3(maxxp, minyp, depth), new Vector3(minxp, maxyp, depth), new Vector3(maxxp, maxyp, depth)};
            // Vertices run bottom-left, bottom-right, top-left, top-right. The two triangles 2,3,0
            // and 1,0,3 cover the quad, and every normal points along negative Z.
            tris = new[] {2, 3, 0, 1, 0, 3};
            normals = new[] { - Vector3.forward, - Vector3.forward, - Vector3.forward, - Vector3.forward };
        }
    }

    [System.Serializable, AdvancedInspector]
    public class TileSpriteInfo {
        [SerializeField]
        private string _spriteName;

        [Inspect(1)]
        public int layerId;

        TileSpriteInfo() {
            
        }

        /// <summary>
        /// The constructor is private, so code creates entries here with their parent already set.
        /// </summary>
        public static TileSpriteInfo Create(ITileInfoProvider parent) {
            return new TileSpriteInfo {
                parent = parent
            };
        }

        [Inspect(0), Restrict("ValidAtlasSprites")]
        public string spriteName {
            get {
                return _spriteName;
            }
            set {
                _spriteName = value;
            }
        } 

        /// <summary>
        /// Unity does not serialize this property, so SharedMeshPrototype sets it again after
        /// deserialization.
        /// </summary>
        public ITileInfoProvider parent { get; set; }

        System.Collections.IList ValidAtlasSprites() {
            // Without a parent or an atlas, the only choice offered is the current name, so the
            // stored value still shows. Otherwise every sprite name in the atlas is offered.
            return (null == parent || null == parent.mapAtlas) ? (System.Collections.IList)new[] {_spriteName} : parent.mapAtlas.spriteList.Select(o => o.name).ToList();
        }
    }

    [AdvancedInspector]
    public class SharedMeshPrototype : MonoBehaviour, IDataChanged, ISerializationCallbackReceiver, ITileInfoProvider {
        [SerializeField]
        private UIAtlas _mapAtlas;

        [Inspect(0)]
        public UIAtlas mapAtlas {
            get {
                return _mapAtlas;
            }
            set {
                _mapAtlas = value;
            }
        }
                
        /// <summary>
        /// The Constructor attribute names TileSpriteInfoConstructor, so entries added in the
        /// inspector get this component as their parent. IsAtlasSet, named in Inspect, is true only
        /// once an atlas is assigned.
        /// </summary>
        [Inspect(1, MethodName = "IsAtlasSet"), Constructor("TileSpriteInfoConstructor")]
        public List<TileSpriteInfo> tileInfos;

        object TileSpriteInfoConstructor() {
            return TileSpriteInfo.Create(this);
        }

        bool IsAtlasSet() {
            return _mapAtlas != null;
        }
        #region IDataChanged

        public event GenericEventHandler OnDataChanged;

        public void DataChanged() {

        }

        void FireOnDataChanged() {
            if(OnDataChanged != null) {
                OnDataChanged();
            }
        }

        public void OnBeforeSerialize() {
        }

        public void OnAfterDeserialize() {
            // Restores each entry's parent link, which serialization does not keep.
            for(var infoIdx = 0; infoIdx < tileInfos.Count; infoIdx++) {
                tileInfos[infoIdx].parent = this;
            }
        }
        #endregion
    }    
}
