// Stand-in for the Unity engine: UnityEngine.SceneManagement. Scenes are not written here; loading
// one destroys what was not kept with DontDestroyOnLoad and raises sceneLoaded, and the game's own
// code recreates what it needs.
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal const string firstSceneName = "preload";
        /// <summary>The scene new objects belong to.</summary>
        internal static string activeSceneName = firstSceneName;
        private static string _pending;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Loads at the start of the next frame, as the engine does.</summary>
        public static void LoadScene(string sceneName)
        {
            _pending = sceneName;
        }

        /// <summary>
        /// Destroys the objects of that scene at the end of the frame. The active scene is the only one
        /// loaded (scenes load singly), and the engine does not unload the last loaded scene.
        /// </summary>
        public static bool UnloadScene(string sceneName)
        {
            if (sceneName == activeSceneName)
                return false;
            foreach (GameObject go in PlayerLoop.SceneObjects().Where(go => go.transform.parent == null && go.sceneName == sceneName))
                Object.Destroy(go);
            return true;
        }

        internal static void LoadPending()
        {
            if (_pending == null)
                return;
            string sceneName = _pending;
            _pending = null;
            foreach (GameObject go in PlayerLoop.SceneObjects().Where(go => go.transform.parent == null && !go.keptOnLoad))
                PlayerLoop.DestroyNow(go);
            activeSceneName = sceneName;
            sceneLoaded?.Invoke(new Scene { name = sceneName }, LoadSceneMode.Single);
        }
    }
}
