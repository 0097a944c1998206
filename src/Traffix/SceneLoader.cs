using UnityEngine;
using UnityEngine.SceneManagement;

namespace Traffix
{
    /// <summary>
    /// Build scenes: 0 Logo, 1 MainMenu, then the levels from ExtraLevel on (level 0 is the
    /// tutorial).
    /// </summary>
    public static class SceneLoader
    {
        public const int ExtraLevel = 2;
        public const int MainMenuIndex = 1;

        public static int TotalScenes { get { return SceneManager.sceneCountInBuildSettings; } }
        public static int CurrentSceneIndex { get { return SceneManager.GetActiveScene().buildIndex; } }
        public static int CurrentLevelIndex { get { return FromSceneToLevel(CurrentSceneIndex); } }

        public static int FromSceneToLevel(int sceneIndex)
        {
            return sceneIndex - ExtraLevel;
        }

        public static bool IsLastLevel()
        {
            return CurrentSceneIndex == TotalScenes - 1;
        }

        public static AsyncOperation LoadSceneAsync(int index)
        {
            return SceneManager.LoadSceneAsync(index);
        }

        public static AsyncOperation LoadLevelAsync(int levelIndex)
        {
            return LoadSceneAsync(levelIndex + ExtraLevel);
        }

        public static AsyncOperation NextLevelAsync()
        {
            return LoadSceneAsync(CurrentSceneIndex + 1);
        }

        public static AsyncOperation RestartLevelAsync()
        {
            return LoadSceneAsync(CurrentSceneIndex);
        }
    }
}
