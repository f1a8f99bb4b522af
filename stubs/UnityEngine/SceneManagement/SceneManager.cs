// Stand-in for the Unity engine (UnityEngine.SceneManagement.SceneManager): scenes are missing assets; loading
// one (Single) destroys the roots not kept by DontDestroyOnLoad and reports the scene.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadScene("scene #" + sceneBuildIndex, mode);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Debug.LogWarning("Scene '" + sceneName + "' is missing (" + mode + "): nothing of it is loaded");
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject root in PlayerLoop.roots.ToArray())
                {
                    if (!root.m_DontDestroyOnLoad)
                    {
                        Object.Destroy(root);
                    }
                }
            }
        }
    }
}
