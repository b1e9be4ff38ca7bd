// Stand-in for Unity's SceneManagement (UnityEngine.SceneManagement): scenes are builders that the host registers.
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string n; readonly int index;
        internal Scene(string name, int buildIndex) { n = name; index = buildIndex; }
        public string name { get { return n; } }
        public int buildIndex { get { return index; } }
        public bool IsValid() { return n != null; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        internal static void RaiseLoaded() { sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single); }
        static SceneManager() { Host.Resetting += () => sceneLoaded = null; }

        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { Engine.LoadScene(sceneBuildIndex); }
        public static Scene GetActiveScene() { return new Scene(Engine.sceneName, Engine.sceneIndex); }
        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (scene.name != "DontDestroyOnLoad") go.transform.root.gameObject.keepOnLoad = false;
        }
    }
}
