/*
 * Fades a fixed set of UI graphics together. FadeIn tweens each one to opaque white and FadeOut to
 * transparent white over FadeDuration, while SetUIColor sets them instantly, which callers use to
 * fix a starting color before a fade.
 */
using GameHelper;
using UnityEngine;
using UnityEngine.UI;

namespace Traffix
{
    public class FadeUIGroup : MonoBehaviour
    {
        [SerializeField]
        private float FadeDuration;
        [SerializeField]
        private MaskableGraphic[] UIList;

        private void Fade(Color fadeToColor)
        {
            for (int i = 0; i < UIList.Length; i++)
            {
                Helper.ChangeUIColor(UIList[i], fadeToColor, FadeDuration);
            }
        }

        public void FadeIn()
        {
            Fade(Color.white);
        }

        public void FadeOut()
        {
            Fade(new Color(1, 1, 1, 0));
        }

        public void SetUIColor(Color color)
        {
            for (int i = 0; i < UIList.Length; i++)
            {
                UIList[i].color = color;
            }
        }
    }
}
