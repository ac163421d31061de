// Stand-in for Unity's SceneManager: a scene is the builder the host registered under its name
// (Host.RegisterScene); loading happens at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = Host.ActiveSceneName }; }
        public static void LoadScene(string sceneName) { Host.RequestSceneLoad(sceneName); }
    }
}
