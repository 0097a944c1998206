using UnityEngine;

namespace Traffix.MainMenu
{
    public partial class LevelButton
    {
        // Name colours of the unselected and selected buttons; LevelSelectScreen sets them in Start.
        public static Color Dull, Bright;
    }
}
