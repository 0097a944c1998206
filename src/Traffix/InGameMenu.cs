/*
 * Owns the in-game overlay: the pause panel, the level end screen, a tweened background blur, and
 * two fade-in pages for chaos mode and game completion. The blur works by tweening the "_Size"
 * float on the blur image's material, so Start must cache that material before ActivateBlur or
 * DeactivateBlur runs. Pausing swaps the InGameUIManager HUD for the blur and the pause panel. The
 * IGameUI Toggle shows or hides every direct child rather than the menu object itself.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Pixelplacement;
using GameHelper;

namespace Traffix
{
    public class InGameMenu : Singleton<InGameMenu>, IGameUI
    {
        [SerializeField]
        Transform PauseMenuParent;
        [SerializeField]
        LevelEndScreen EndScreen;

        [Header("Blur Properties")]
        [Tooltip("The Max Blur Value that will be reached")]
        [SerializeField]
        float BlurValue = 3f;
        [Tooltip("Time taken to get to BlurValue")]
        [SerializeField]
        float ToBlurDuration = .5f;
        [SerializeField]
        Image BlurTexture;

        Material _blurMat;
        /// <summary>
        /// This is the shader property that both blur methods tween, between 0 and BlurValue.
        /// </summary>
        string _blurProperty = "_Size";

        [Header("Extra Screen")]
        [SerializeField]
        FadeUIGroup ChaosMode;
        [SerializeField]
        FadeUIGroup GameComplete;

        [Header("Chaos Mode Explanation")]
        [SerializeField]
        TextMeshProUGUI chaosModeExplanationTitle;
        [SerializeField]
        TextMeshProUGUI chaosModeExplanationText;

        bool isActive;

        private void Start()
        {
            // The material is cached once here, and every later blur tween animates this same
            // material.
            _blurMat = BlurTexture.material;

            if (chaosModeExplanationTitle != null)
            {
                chaosModeExplanationTitle.text = LocalizationManager.GetMessage("Chaos Mode");
            }

            if (chaosModeExplanationText != null)
            {
                chaosModeExplanationText.text = LocalizationManager.GetMessage("Chaos Mode Description");
            }
        }

        public void TogglePauseUI(bool val)
        {
            if (val)
            {
                InGameUIManager.Instance.DeactivateUI();
                ActivateBlur(true);
            }
            else
            {
                InGameUIManager.Instance.ActivateUI();
                DeactivateBlur(true);
            }

            PauseMenuParent.gameObject.SetActive(val);
        }

        public void ShowEndScreen(EndGameInfo info)
        {
            EndScreen.ShowEndScreen(info);
        }

        public void ActivateBlur(bool immediately = false)
        {
            BlurTexture.gameObject.SetActive(true);

            // When immediately is true, the tween has zero length, so the blur jumps straight to
            // BlurValue; otherwise it takes ToBlurDuration.
            Tween.ShaderFloat(_blurMat, _blurProperty, BlurValue, immediately ? 0 : ToBlurDuration, 0, null, Tween.LoopType.None, null, null, true);
        }

        public void DeactivateBlur(bool immediately = false)
        {
            // The image is switched off only in the tween's completion callback, so the blur
            // visibly eases to zero before the image disappears.
            Tween.ShaderFloat(_blurMat, _blurProperty, 0f, immediately ? 0 : ToBlurDuration, 0, null, Tween.LoopType.None, null, () => { BlurTexture.gameObject.SetActive(false); }, true);
        }

        public void ShowChaosPage()
        {
            ChaosMode.gameObject.SetActive(true);
            // The page starts fully transparent so that FadeIn animates it from invisible to
            // opaque.
            ChaosMode.SetUIColor(new Color(1, 1, 1, 0));
            ChaosMode.FadeIn();
        }

        public void HideChaosPage()
        {
            ChaosMode.FadeOut();
            // Deactivation waits 1.01 seconds so the object stays active while the fade-out tween
            // runs.
            Helper.Instance.WaitAndDo(1.01f, () => ChaosMode.gameObject.SetActive(false));
        }

        public void ShowGameCompletePage()
        {
            SoundManager.Instance.OnGameCompletePage();
            GameComplete.gameObject.SetActive(true);
            GameComplete.SetUIColor(new Color(1, 1, 1, 0));
            GameComplete.FadeIn();

            // One second after the fade-in starts, this object's GraphicRaycaster is switched on,
            // so the canvas takes pointer input from then on.
            Helper.Instance.WaitAndDo(1f, EnableRaycaster);
        }

        public void HideGameCompletePage()
        {
            GameManager.Instance.LoadMainMenuAsynced();
        }

        #region IGameUI
        public void ActivateUI()
        {
            Toggle(true);
        }

        public void DeactivateUI()
        {
            Toggle(false);
        }

        /// <summary>
        /// Only direct children are toggled, and isActive records the last value set.
        /// </summary>
        void Toggle(bool val)
        {
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(val);
            }

            isActive = val;
        }
        #endregion

        private void EnableRaycaster()
        {
            GetComponent<GraphicRaycaster>().enabled = true;
        }
    }
}
