/*
 * Names the build indexes of the menu, game and editor scenes, and tells whether the active scene
 * is the editor one.
 */
using UnityEngine.SceneManagement;

namespace Scrpts
{
    public static class Scenes
    {
        public const int MenuSceneIndex = 0;
        public const int GameSceneIndex = 1;
        public const int EditorSceneIndex = 2;

        public static bool IsEditorScene
        {
            get
            {
                return SceneManager.GetActiveScene().buildIndex == EditorSceneIndex;
            }
        }
    }
}
