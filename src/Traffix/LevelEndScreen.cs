/*
 * Drives the level-end panel: ShowEndScreen takes an EndGameInfo and picks the tick, background,
 * title, stat lines and star animator controllers from its Status and counts. It then schedules
 * the reveal through Helper.Instance.WaitAndDo delays and a Pixelplacement colour tween. Faded
 * elements are first set invisible, fade to white after TextFadeWait, and the stars follow once
 * that fade has finished. Star sounds are chosen by comparing each star's controller with the
 * success controllers, so SetEndStars must assign them before ShowStar's delayed callbacks run.
 * The navigation handlers disable ParentRaycaster before starting an asynchronous load.
 */
using GameHelper;
using Pixelplacement;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Traffix
{
    public class LevelEndScreen : MonoBehaviour, IGameUI
    {
        #region ParentRaycaster Field
        [SerializeField]
        private GraphicRaycaster ParentRaycaster;
        #endregion

        #region End Menu Headers
        [HeaderAttribute("End Menu")]
        [SerializeField]
        private GameObject Main;
        [SerializeField]
        private Image EndBG;
        [SerializeField]
        private TextMeshProUGUI EndTitleText;
        [SerializeField]
        private TextMeshProUGUI InformationText = null;
        [SerializeField]
        private TextMeshProUGUI EndLine1 = null;
        [SerializeField]
        private TextMeshProUGUI EndLine2 = null;
        [SerializeField]
        private TextMeshProUGUI EndLine3 = null;
        public Animator EndTick;
        [SerializeField]
        private Animator Star1;
        [SerializeField]
        private Animator Star2;
        [SerializeField]
        private Animator Star3;
        [SerializeField]
        private Animator RushHourUnlocked;
        [SerializeField]
        private Button PlayNextButton;
        #endregion

        #region End Screen Attributes
        [SerializeField]
        [HeaderAttribute("Attributes")]
        private float EndBGFadeDuration = 0.5F;
        [SerializeField]
        private float EndBGFadeWait = 1F;
        [SerializeField]
        private float TextFadeDuration = 0.5F;
        [SerializeField]
        private float TextFadeWait = 1.5F;
        [SerializeField]
        private float RHUnlockedWait = 1.5F;
        [SerializeField]
        private Sprite SuccessBG = null;
        [SerializeField]
        private string SuccessText = "Completed!";
        [SerializeField]
        private string RH_SuccessText = "Rush Hour Completed!";
        [SerializeField]
        private Sprite VIPCrashedBG = null;
        [SerializeField]
        private string VIPCrashText = "VIP Crashed!";
        [SerializeField]
        private Sprite FailureBG = null;
        [SerializeField]
        private string FailedText = "Failed!";
        [SerializeField]
        private RuntimeAnimatorController TickSuccessController = null;
        [SerializeField]
        private RuntimeAnimatorController TickFailController = null;
        [SerializeField]
        private RuntimeAnimatorController StarSuccessController = null;
        [SerializeField]
        private RuntimeAnimatorController RH_StarSuccessController = null;
        [SerializeField]
        private RuntimeAnimatorController StarNullController = null;
        [SerializeField]
        private RuntimeAnimatorController StarFailController = null;
        [SerializeField]
        private MaskableGraphic[] EndToFadeImages;
        [SerializeField]
        private string EndLine1Text = "Drivers";
        [SerializeField]
        private string EndLine2Text = "Angry";
        [SerializeField]
        private string EndLine3Text = "Accident";
        [SerializeField]
        private string VIPInformationText = string.Empty;
        #endregion

        #region Localization
        [HeaderAttribute("Localization")]
        [SerializeField]
        private PlayButton playAgainLocalizedButton;
        [SerializeField]
        private PlayButton playNextLocalizedButton;
        [SerializeField]
        private PlayButton continueLocalizedButton;
        [SerializeField]
        private TextMeshProUGUI chaosModeUnlocked;
        #endregion

        /// <summary>
        /// Once MuteStarsSound sets it, it stays true for this component's lifetime; it is read
        /// inside ShowStar's delayed callbacks, so muting also silences stars already scheduled.
        /// </summary>
        private bool starMuted;

        public void MuteStarsSound()
        {
            starMuted = true;
        }

        public void ShowEndScreen(EndGameInfo info)
        {
            EndTick.gameObject.SetActive(true);

            // Only Success gets the success tick; VIPCrashed and Failure share the fail
            // controller.
            EndTick.runtimeAnimatorController = GetCorrectTickAnimator(info.Status);
            
            // Uses the same delay as the background tween below, so Main is activated as the
            // background fade begins.
            Helper.Instance.WaitAndDo(EndBGFadeWait, () => { Main.gameObject.SetActive(true); });


            #region Background

            //Update EndBG sprite
            EndBG.sprite = info.Status == EndGameInfo.EndGameStatus.Success ? SuccessBG : info.Status == EndGameInfo.EndGameStatus.VIPCrashed ? VIPCrashedBG : FailureBG;

            //Set EndBg Allpha to full
            SoundManager.Instance.PlayAtLevelEnd(info.Status);
            SoundManager.Instance.OnEndScreen();
            // Fades the background to opaque white over EndBGFadeDuration after EndBGFadeWait,
            // using unscaled time so it still runs when the game's time scale is zero.
            Tween.Color(
                 EndBG, // Target
                 Color.white,   // Final 
                 EndBGFadeDuration, // Duration
                 EndBGFadeWait, //Delay
                 null, //Animation Curve
                 Tween.LoopType.None, //LoopType
                 null, // StartCallback
                 null, //Completecallback
                 true //Use UnScaled Time
                 );

            #endregion

            #region Texts
            SetEndText(info);
            #endregion

            #region Stars

            // Controllers must be assigned here, before the ShowStar calls below, because each
            // delayed star callback compares its controller to choose a success or fail sound.
            SetEndStars(info);

            #endregion

            // Runs after SetEndText, so the freshly written title and stat lines start invisible
            // until the delayed fades below bring them to white.
            SetAllUIToTransparent();

            //Play Next button status
            PlayNextButton.interactable = GameManager.Instance.IsNextLevelUnlocked() || info.Status == EndGameInfo.EndGameStatus.Success;

            // The label is localized on every showing, whether or not info.ChaosModeUnlocked is
            // set.
            if (chaosModeUnlocked != null)
            {
                chaosModeUnlocked.text = LocalizationManager.GetMessage("VICTORY_CHAOS");
            }

            //Rush Hour Unlocked
            if (info.ChaosModeUnlocked)
            {
                // With the default RHUnlockedWait of 1.5 seconds, the Rush Hour badge and its
                // sound arrive together with the text fade.
                Helper.Instance.WaitAndDo(RHUnlockedWait, () => 
                {
                    RushHourUnlocked.gameObject.SetActive(true);
                    SoundManager.Instance.PlayRushHourUnlocked();
                });
            }

            // The title and every EndToFadeImages entry always fade in; a VIP crash fades in only
            // the information line, and otherwise the three stat lines fade in instead.
            Helper.Instance.WaitAndDo(TextFadeWait,
                () => {

                    TextFade(EndTitleText);

                    if (info.VIPCrashed)//Hide some texts
                        TextFade(InformationText);
                    else
                    {
                        TextFade(EndLine1);
                        TextFade(EndLine2);
                        TextFade(EndLine3);
                    }
                    foreach (var item in EndToFadeImages)
                    {
                        TextFade(item);
                    }
                });

            // A VIP crash shows no stars, whatever the counts.
            if (!info.VIPCrashed)
            {
                ShowStar(Star1, 0);
                ShowStar(Star2, 1);
                ShowStar(Star3, 2);
            }
        }

        /// <summary>
        /// Writes the title, the button tints and labels, the VIP line and the three stat lines,
        /// all through LocalizationManager keys.
        /// </summary>
        private void SetEndText(EndGameInfo info)
        {
            string endText = string.Empty;
            switch (info.Status)
            {
                case EndGameInfo.EndGameStatus.Success:
                    // In ChaosMode a success uses the rush-hour message key instead of the normal
                    // one.
                    endText = GameManager.Instance.ChaosMode ? LocalizationManager.GetMessage("RH_SuccessText") : LocalizationManager.GetMessage("SuccessText");
                    break;
                case EndGameInfo.EndGameStatus.VIPCrashed:
                    endText = LocalizationManager.GetMessage("VIPCrashText");
                    break;
                case EndGameInfo.EndGameStatus.Failure:
                    endText = LocalizationManager.GetMessage("FailedText");
                    break;
            }

            EndTitleText.text = endText;

            // One tint for Success and another shared by VIPCrashed and Failure.
            var negativeSpaceColor = info.Status == EndGameInfo.EndGameStatus.Success ?
                new Color(0.49F, 0.79F, 0.588F) :
                new Color(0.96F, 0.64F, 0.47F);

            if (playAgainLocalizedButton != null)
            {
                playAgainLocalizedButton.negativeSpace = negativeSpaceColor;
            }

            if (playNextLocalizedButton != null)
            {
                playNextLocalizedButton.negativeSpace = negativeSpaceColor;
            }

            if (playAgainLocalizedButton != null)
            {
                playAgainLocalizedButton.text.text = LocalizationManager.GetMessage("play again");
                playAgainLocalizedButton.text.fontSize = 35;
            }

            if (playNextLocalizedButton != null)
            {
                playNextLocalizedButton.text.text = LocalizationManager.GetMessage("play next");
                playNextLocalizedButton.text.fontSize = 35;
            }

            if (continueLocalizedButton != null)
            {
                continueLocalizedButton.text.text = LocalizationManager.GetMessage("CONTINUE");
                continueLocalizedButton.text.fontSize = 35;
            }

            // Cleared when no VIP crashed, so the line holds no text in that case.
            InformationText.text = info.VIPCrashed ? LocalizationManager.GetMessage("VIPInformationText") : string.Empty;

            // Each line reads "label : value"; 12 crossed of 20 needed gives the label followed by
            // " : 12 / 20".
            EndLine1.text = string.Format("{0} : {1}", LocalizationManager.GetMessage("EndLine1Text"), info.GetCarCrossed());
            EndLine2.text = string.Format("{0} : {1}", LocalizationManager.GetMessage("EndLine2Text"), info.TotalAngryDriver);
            EndLine3.text = string.Format("{0} : {1}", LocalizationManager.GetMessage("EndLine3Text"), info.TotalAccident);
        }

        /// <summary>
        /// Set the end game star animations for different scenarios
        /// </summary>
        /// <param name="info"></param>
        private void SetEndStars(EndGameInfo info)
        {
            // A star on an unsuccessful level gets the null controller; on a successful one it
            // gets the success controller, or its rush-hour variant in ChaosMode, when earned and
            // the fail controller when not.
            Func<bool, bool, RuntimeAnimatorController> GetStarAnimatorController = (levelSuccessful, starGained) =>
            {
                if (!levelSuccessful)
                    return StarNullController;

                if (starGained)
                    return GameManager.Instance.ChaosMode ? RH_StarSuccessController : StarSuccessController;
                else
                    return StarFailController;
            };

            // Star1 is always evaluated as successful, so it shows success or fail for meeting the
            // car target, while Star2 and Star3 fall to the null controller unless the target was
            // met. Example: 18 of 20 crossed, 0 angry, 0 accidents gives Star1 fail and Star2 and
            // Star3 null.
            bool passConditions = info.CarNeeded == info.TotalCarsCrossed;

            this.Star1.runtimeAnimatorController = GetStarAnimatorController(true, info.CarNeeded == info.TotalCarsCrossed);
            this.Star2.runtimeAnimatorController = GetStarAnimatorController(passConditions, info.TotalAngryDriver == 0);
            this.Star3.runtimeAnimatorController = GetStarAnimatorController(passConditions, info.TotalAccident == 0);

            this.Star1.StopPlayback();
            this.Star2.StopPlayback();
            this.Star3.StopPlayback();
        }

        /// <summary>
        /// Makes the title, the stat lines and every fade image invisible before the timed fades in
        /// ShowEndScreen take them to Color.white.
        /// </summary>
        private void SetAllUIToTransparent()
        {
            //Line info
            EndLine1.color = Helper.ChangeColorAlpha(EndLine1.color, 0);
            EndLine2.color = Helper.ChangeColorAlpha(EndLine2.color, 0);
            EndLine3.color = Helper.ChangeColorAlpha(EndLine3.color, 0);
            EndTitleText.color = Helper.ChangeColorAlpha(EndTitleText.color, 0);

            //End screen
            foreach (var item in EndToFadeImages)
            {
                item.color = Helper.ChangeColorAlpha(item.color, 0);
            }
        }

        /// <summary>
        /// Accepts any MaskableGraphic, so it serves the EndToFadeImages entries as well as the
        /// texts, taking each to Color.white over TextFadeDuration.
        /// </summary>
        private void TextFade(MaskableGraphic text)
        {
            Helper.ChangeUIColor(text, Color.white, TextFadeDuration);
        }

        private void ShowStar(Animator star, int index)
        {
            // The delay starts once the text fade has finished and adds half a second per index;
            // with the defaults the stars appear at 2.0, 2.5 and 3.0 seconds.
            Helper.Instance.WaitAndDo(TextFadeWait + TextFadeDuration + 0.5f * index,
                () => 
                {
                    // The sound check tests for the success controller only, so a star with the
                    // fail or null controller plays the missed-star sound.
                    star.enabled = true;
                    if (!starMuted)
                    {
                        if (GameManager.Instance.ChaosMode)
                            SoundManager.Instance.PlayRHStar(star.runtimeAnimatorController == RH_StarSuccessController);
                        else
                            SoundManager.Instance.PlayStar(star.runtimeAnimatorController == StarSuccessController);
                    }
                });
        }

        private RuntimeAnimatorController GetCorrectTickAnimator(EndGameInfo.EndGameStatus Status)
        {
            // Matches the tick choice made for the title: Success against everything else.
            return Status == EndGameInfo.EndGameStatus.Success ? TickSuccessController : TickFailController;
        }        

        public void PlayAgain()
        {
            // Disabling the raycaster first stops this panel taking further clicks while the
            // asynchronous restart runs.
            ParentRaycaster.enabled = false;
            GameManager.Instance.RestartLevelAsynced();
            SoundManager.Instance.PlayUIBackward();
        }

        public void PlayNext()
        {
            ParentRaycaster.enabled = false;
            SoundManager.Instance.PlayUIForward();

            // On the last level Play Next opens the game-complete page instead of loading another
            // level.
            if (SceneLoader.IsLastLevel())//If its the last level
                InGameMenu.Instance.ShowGameCompletePage();
            else
                GameManager.Instance.NextLevelAsynced();
        }

        public void OnLevelSelect()
        {
            // Same pattern as PlayAgain: block further clicks, then start the asynchronous load of
            // level select.
            ParentRaycaster.enabled = false;
            GameManager.Instance.LoadLevelSelectAsynced(true);
            SoundManager.Instance.PlayUIBackward();
        }

        public void OnRushHourClick()
        {
            // Unlike the other handlers, this leaves ParentRaycaster enabled and only opens the
            // chaos page.
            InGameMenu.Instance.ShowChaosPage();
        }

        #region IGameUI methods
        /// <summary>
        /// Both IGameUI members are empty; the screen is shown through ShowEndScreen instead.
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
