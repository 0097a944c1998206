/*
 * Runs the gameplay HUD: the city name, a progress bar whose fill tracks score, and a row of
 * diamond animators that are marked one at a time as crosses. A score change plays a gain or lose
 * animation depending on which way the fill moved, and crossing the last diamond notifies
 * GameManager. Pause requests reach GameManager only while a level is active. Hiding through
 * IGameUI toggles the Canvas, not the GameObject.
 */
using GameHelper;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Traffix
{
    public class InGameUIManager : Singleton<InGameUIManager>, IGameUI
    {
        public TextMeshProUGUI CityName;
        public Animator ProgressBar;
        public Transform MainUIParent;
        public Transform DiamondsParent;
        private Animator[] _diamonds;
        private int _currentCrossIndex;

        private void Start()
        {
            CityName.text = LocalizationManager.GetMessage(GameManager.Instance.CurrentLevelData.Location);

            ProgressBar.GetComponent<Image>().fillAmount = 0;

            // Diamonds are collected in hierarchy order, and IncreaseCross marks them in that same
            // order.
            _diamonds = DiamondsParent.GetComponentsInChildren<Animator>();
            _currentCrossIndex = 0;
        }

        public void ChangeScoreFillAmount(float value)
        {
            Image progressFill = ProgressBar.GetComponent<Image>();
            // The difference is taken before the fill is overwritten. Going from 0.4 to 0.6 gives
            // 0.2 and plays the gain animation, and an unchanged value also counts as a gain.
            float dif = value - progressFill.fillAmount;

            progressFill.fillAmount = value;

            if (dif >= 0)
            {
                ProgressBar.Play(Constant.Animations.UI.Progress_Gain);
            }
            else
            {
                ProgressBar.Play(Constant.Animations.UI.Progress_Lose);
            }
        }

        public void IncreaseCross()
        {
            // Calls past the last diamond are ignored, so AllDiamondCrossed fires at most once
            // after Start resets the index.
            if (_currentCrossIndex >= _diamonds.Length) return;

            _diamonds[_currentCrossIndex++].SetTrigger(Constant.Animations.UI.UI_Cross);

            if (_currentCrossIndex == _diamonds.Length)
            {
                GameManager.Instance.AllDiamondCrossed();
            }
        }

        public void OnPauseClick()
        {
            if (!GameManager.Instance.LevelActive) return;

            GameManager.Instance.TogglePauseGame();
            SoundManager.Instance.PlayUIForward();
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

        void Toggle(bool val)
        {
            // Disabling only the Canvas keeps this object and its scripts running while the HUD is
            // hidden.
            GetComponent<Canvas>().enabled = val;
        }
        #endregion
    }
}
