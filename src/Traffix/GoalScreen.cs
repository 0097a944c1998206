/*
 * Runs the screen shown before a level starts. Awake disables game interactables, and Start hides
 * the in-game HUD, blurs the background at once and fills the localized labels. Each frame, Update
 * rebuilds the goal sentence and stretches the underline to match its length. StartGame undoes
 * that setup and hides the screen. StartRushMode turns on chaos mode before starting when the
 * level has at least three stars, and otherwise opens the chaos explanation page.
 */
using GameHelper;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Traffix
{
    public class GoalScreen : MonoBehaviour, IGameUI
    {
        [SerializeField]
        private TextMeshProUGUI CountryName;
        [SerializeField]
        private TextMeshProUGUI Goal;
        [SerializeField]
        private float LineToCharRatio = 35;
        [SerializeField]
        private RectTransform Line;
        [Header("Button")]
        [SerializeField]
        private Button chaosModeButton;
        [SerializeField]
        private TextMeshProUGUI chaosButtonText;
        [SerializeField]
        private TextMeshProUGUI normalButtonText;

        private void Awake()
        {
            GameManager.Instance.ToggleInteractables(false);
        }

        private void Start()
        {
            InGameUIManager.Instance.DeactivateUI();
            InGameMenu.Instance.ActivateBlur(true);
            GameManager.Instance.GameOnGoalScreen();
            SoundManager.Instance.OnGoalScreen();

            CountryName.text = LocalizationManager.GetMessage(GameManager.Instance.CurrentLevelData.Location);

            // Chaos mode unlocks at three or more stars on the current level. StartRushMode reads
            // this interactable flag to choose between starting the game and showing the
            // explanation.
            chaosModeButton.interactable = GameManager.Instance.GetStarForCurrentLevel() >= 3;

            normalButtonText.text = LocalizationManager.GetMessage("NORMAL");
            chaosButtonText.text = LocalizationManager.GetMessage("CHAOS");
        }

        private void Update()
        {
            // This is rebuilt every frame, so a change to CarNeeded or to the localized strings
            // shows without any extra call.
            Goal.text = LocalizationManager.GetMessage("goal1")
                + " " +
                GameManager.Instance.CurrentLevelData.CarNeeded.ToString()
                + " " +
                LocalizationManager.GetMessage("goal2");

            // Line width grows with goal text length, e.g. 20 characters at ratio 35 gives an
            // x-scale of 700.
            Line.localScale = new Vector3(LineToCharRatio * Goal.text.Length, 1, 1);
        }

        public void StartGame()
        {
            SoundManager.Instance.PlayUIForward();
            GameManager.Instance.ToggleInteractables(true);
            GameManager.Instance.GameStarted();
            InGameMenu.Instance.DeactivateBlur();
            InGameUIManager.Instance.ActivateUI();

            // Deactivating the object also stops Update from rewriting the goal text and line
            // width.
            gameObject.SetActive(false);
        }

        public void StartRushMode()
        {
            if (chaosModeButton.interactable)
            {
                GameManager.Instance.ActivateChaosMode();

                StartGame();
            }
            else
            {
                InGameMenu.Instance.ShowChaosPage();
                // On the unlocked path StartGame plays the forward sound.
                SoundManager.Instance.PlayUIForward();
            }
        }

        #region IGame UI Inheritance
        /// <summary>
        /// These stay empty because the screen shows itself in Start and hides itself in StartGame,
        /// not through the IGameUI calls.
        /// </summary>
        public void ActivateUI()
        {
        }

        public void DeactivateUI()
        {
        }
        #endregion
    }
}
