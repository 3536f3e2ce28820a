// Stands in for part of the Unity engine: SceneManager, loading the scenes the host registered (EngineHost.RegisterScene).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // At the end of the frame: every object not kept by DontDestroyOnLoad is destroyed, then the scene is built.
        public static void LoadScene(int sceneBuildIndex) => EngineHost.LoadScene(sceneBuildIndex, null);
        public static void LoadScene(string sceneName) => EngineHost.LoadScene(-1, sceneName);
    }
}
