using UnityEngine;

namespace Traffix.SavedData
{
    public static class GameSettings
    {
        /// <summary>
        /// Saved in PlayerPrefs as "ColorBlindMode" (1 on, 0 off).
        /// </summary>
        public static bool ColorBlindMode
        {
            get { return PlayerPrefs.GetInt("ColorBlindMode") != 0; }
            set
            {
                PlayerPrefs.SetInt("ColorBlindMode", value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }
    }
}
