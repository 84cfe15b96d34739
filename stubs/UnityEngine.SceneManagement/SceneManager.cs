// Stand-in for UnityEngine.SceneManagement.SceneManager: loads a scene that the player registered, at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
    }
}
