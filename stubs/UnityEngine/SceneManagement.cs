// Stand-in for Unity's SceneManagement (UnityEngine.SceneManagement): scenes are builders that the host registers.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string n; readonly int index;
        internal Scene(string name, int buildIndex) { n = name; index = buildIndex; }
        public string name { get { return n; } }
        public int buildIndex { get { return index; } }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { Engine.LoadScene(sceneBuildIndex); }
        public static Scene GetActiveScene() { return new Scene(Engine.sceneName, Engine.sceneIndex); }
        /// <summary>
        /// This stub only clears the root's keep-on-load flag and moves nothing, unlike Unity,
        /// which moves the object into the given scene.
        /// </summary>
        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (scene.name != "DontDestroyOnLoad") go.transform.root.gameObject.keepOnLoad = false;
        }
    }
}
