// Stand-in for Unity's SceneManagement (the engine does not run here).
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
        public string name { get; }
        public int buildIndex { get; }
        public bool isLoaded => name != null;
        public bool IsValid() => name != null;
    }

    /// <summary>
    /// There is one scene, "Main" (the objects the Player builds). Loading a scene only renames the
    /// active scene and raises sceneLoaded; no object is unloaded.
    /// </summary>
    public static class SceneManager
    {
        static Scene active = new Scene("Main", 0);

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCount => 1;
        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            active = new Scene(sceneName, sceneName == "Main" ? 0 : 1);
            sceneLoaded?.Invoke(active, mode);
        }
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex == 0 ? "Main" : "Scene" + sceneBuildIndex);

        /// <summary>Loads at once and returns an operation that is already done.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            return AsyncOperation.Done();
        }
    }
}
