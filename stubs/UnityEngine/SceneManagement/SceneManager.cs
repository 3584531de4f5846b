// Stand-in for the Unity engine: scene loading (UnityEngine.SceneManagement) over the scenes the host registers.
namespace UnityEngine.SceneManagement {
    /// <summary>
    /// A loaded scene.
    /// </summary>
    public struct Scene {
        readonly int _buildIndex;
        readonly string _name;
        internal Scene(int buildIndex, string name) { _buildIndex = buildIndex; _name = name; }
        public int buildIndex { get { return _buildIndex; } }
        public string name { get { return _name; } }
    }

    /// <summary>
    /// Loads the scenes registered with Engine.RegisterScene. A load happens at the start of the next
    /// frame: every root object not kept by DontDestroyOnLoad is destroyed, then the scene is built.
    /// </summary>
    public static class SceneManager {
        public static int sceneCount { get { return Engine._activeSceneIndex >= 0 ? 1 : 0; } }

        public static Scene GetActiveScene() {
            return new Scene(Engine._activeSceneIndex, Engine._activeSceneName);
        }

        public static void LoadScene(int sceneBuildIndex) {
            Engine.RequestSceneLoad(sceneBuildIndex);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) {
            return Engine.RequestSceneLoad(sceneBuildIndex);
        }
    }
}
