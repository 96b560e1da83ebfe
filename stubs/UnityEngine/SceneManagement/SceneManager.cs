// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine): hands scene loads to the engine loop.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(sceneName);
        }
    }
}
