// Stand-in for Unity: scenes are loaded by the Host at the end of the frame, through the
// builders that the host program registered for each build index.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single,
    }

    public class AsyncOperation
    {
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene { buildIndex = Host.activeScene };

        public static void LoadScene(int sceneBuildIndex) => Host.RequestScene(sceneBuildIndex);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            Host.RequestScene(sceneBuildIndex);
            return new AsyncOperation();
        }

        internal static void RaiseSceneLoaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
    }
}
