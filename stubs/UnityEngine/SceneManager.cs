// Stand-in for the Unity engine: SceneManagement.SceneManager; loading a scene empties it (objects kept by DontDestroyOnLoad stay) and hands the name to Engine.SceneLoader.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Done at the end of the frame, as in Unity.</summary>
        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(sceneName);
        }
    }
}
