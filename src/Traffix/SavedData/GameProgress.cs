using UnityEngine;

namespace Traffix.SavedData
{
    /// <summary>
    /// Best result per level index (0 is the tutorial), saved in PlayerPrefs as "Level" + index.
    /// The cloud flags are accepted but no cloud storage is behind them.
    /// </summary>
    public static class GameProgress
    {
        public static LevelState[] StarsReceived { get; private set; }

        public static void Load(int count, bool cloud)
        {
            StarsReceived = new LevelState[count];
            for (int i = 0; i < count; i++)
                StarsReceived[i] = (LevelState)PlayerPrefs.GetInt(Key(i));
        }

        public static void UpdatedFromCloud()
        {
            Load(StarsReceived.Length, true);
        }

        /// <summary>
        /// Keeps the best result; one star or more unlocks the next level.
        /// </summary>
        public static void SetStar(int index, int stars, bool cloud)
        {
            var state = (LevelState)(stars + 1);
            if (state > StarsReceived[index])
                StarsReceived[index] = state;

            if (stars >= 1 && index + 1 < StarsReceived.Length && StarsReceived[index + 1] == LevelState.Locked)
                StarsReceived[index + 1] = LevelState.Stars0;

            for (int i = 0; i < StarsReceived.Length; i++)
                PlayerPrefs.SetInt(Key(i), (int)StarsReceived[i]);
            PlayerPrefs.Save();
        }

        public static bool LevelUnlocked(int index)
        {
            return StarsReceived[index] != LevelState.Locked;
        }

        public static int ToStarCount(LevelState state)
        {
            return (int)state - 1;
        }

        static string Key(int index)
        {
            return "Level" + index;
        }
    }
}
