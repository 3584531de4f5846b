// Stand-in for the Unity engine: Resources, the assets built into the game. The game's art is not part of this
// code, so every texture path loads a blank placeholder texture.
namespace UnityEngine {
    /// <summary>A finished resource load; asset is what was loaded.</summary>
    public class ResourceRequest : AsyncOperation {
        public Object asset { get; internal set; }
    }

    /// <summary>
    /// Loads built-in assets by path: a texture path gives a blank 256x128 placeholder named after the path;
    /// other asset types are not held (null).
    /// </summary>
    public static class Resources {
        public static T Load<T>(string path) where T : Object {
            if (typeof(T) == typeof(Texture2D) || typeof(T) == typeof(Texture)) {
                return (T)(Object)new Texture2D(256, 128) { name = path };
            }
            return null;
        }

        /// <summary>Loads a texture at once; yielding the request resumes the next frame.</summary>
        public static ResourceRequest LoadAsync(string path) {
            var request = new ResourceRequest { asset = Load<Texture2D>(path) };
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
