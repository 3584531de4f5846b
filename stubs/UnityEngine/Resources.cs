// Stand-in for the Unity engine: Resources (assets built into the game). The game's textures are not part
// of this code, so every load gives a blank placeholder texture named after the path.
namespace UnityEngine {
    /// <summary>A finished resource load; asset is what was loaded.</summary>
    public class ResourceRequest : AsyncOperation {
        public Object asset { get; internal set; }
    }

    public static class Resources {
        /// <summary>A blank 64x64 placeholder texture for a texture type, else null.</summary>
        public static T Load<T>(string path) where T : Object {
            return Load(path) as T;
        }

        public static Object Load(string path) {
            return new Texture2D(64, 64) { name = path };
        }

        /// <summary>Loads at once; yielding the request resumes the next frame.</summary>
        public static ResourceRequest LoadAsync(string path) {
            var request = new ResourceRequest { asset = Load(path) };
            request.Complete();
            return request;
        }

        public static void UnloadAsset(Object asset) {
        }

        public static AsyncOperation UnloadUnusedAssets() {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}
