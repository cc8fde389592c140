// Stand-in for Unity's SceneManagement (the engine does not run here).
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    /// <summary>The game reads nothing from a scene.</summary>
    public struct Scene { }

    /// <summary>
    /// There is one scene (the objects the Player builds). Loading a scene only raises sceneLoaded;
    /// no object is unloaded.
    /// </summary>
    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene();

        public static void LoadScene(string sceneName) => sceneLoaded?.Invoke(new Scene(), LoadSceneMode.Single);

        /// <summary>Loads at once and returns an operation that is already done.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            return new AsyncOperation();
        }
    }
}
