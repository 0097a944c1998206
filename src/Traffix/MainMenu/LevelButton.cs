/*
 * Shows one level entry in the main menu: a city name label plus either a lock icon or a star
 * icon, chosen from the level's state. ChangeLevelState stores the state and picks which icon is
 * visible. Every color and fade method then works on the pair returned by GetActiveUI, with the
 * label first and the visible icon second. On fade-in the label goes to Dull and the icon to
 * white, and fade-out sends both to transparent white.
 */
using GameHelper;
using TMPro;
using Traffix.SavedData;
using UnityEngine;
using UnityEngine.UI;

namespace Traffix.MainMenu
{
    public partial class LevelButton : MonoBehaviour
    {
        [SerializeField]
        TextMeshProUGUI CityNameText;

        [Tooltip("Image Component of Lock ")]
        [SerializeField]
        Image LockedImageComponent;

        [Tooltip("Image Component of Star")]
        [SerializeField]
        Image StarImageComponent;

        public string CityName {
            get { return CityNameText.text; }
            set { CityNameText.text = value; }
        }

        public LevelState CurrentLevelState { get; private set; }

        /// <summary>
        /// starsImages is indexed by GameProgress.ToStarCount of the new state, so it needs an
        /// entry for every count that method returns for an unlocked state.
        /// </summary>
        public void ChangeLevelState(LevelState newState, Sprite[] starsImages)
        {
            CurrentLevelState = newState;

            //Deactivate everything
            LockedImageComponent.gameObject.SetActive(false);
            StarImageComponent.gameObject.SetActive(false);

            // A level that is not unlocked shows only the lock, and every other state shows the
            // star icon.
            if(newState == LevelState.notUnlocked)
            {
                LockedImageComponent.gameObject.SetActive(true);
            } else
            {
                StarImageComponent.gameObject.SetActive(true);

                StarImageComponent.sprite = starsImages[StateToStarIndex()];
            }
        }

        public void MakeButtonDull()
        {
            CityNameText.color = Dull;
        }

        public void MakeButtonBright()
        {
            CityNameText.color = Bright;
        }

        public void SetActiveUIColor(Color color)
        {
            MaskableGraphic[] uis = GetActiveUI();

            foreach(MaskableGraphic ui in uis)
            {
                ui.color = color;
            }
        }

        public void FadeIn(float duration)
        {
            MaskableGraphic[] uis = GetActiveUI();

            // Index 0 is always the city label and index 1 the visible icon, as built by
            // GetActiveUI.
            Helper.ChangeUIColor(uis[0], Dull, duration);
            Helper.ChangeUIColor(uis[1], Color.white, duration);
        }

        public void FadeOut(float duration)
        {
            MaskableGraphic[] uis = GetActiveUI();

            Color c = new Color(1, 1, 1, 0);

            Helper.ChangeUIColor(uis[0], c, duration);
            Helper.ChangeUIColor(uis[1], c, duration);
        }

        MaskableGraphic[] GetActiveUI()
        {
            // The icon is picked from the stored CurrentLevelState, so this follows whatever
            // ChangeLevelState set last.
            return new MaskableGraphic[] { CityNameText, CurrentLevelState == LevelState.notUnlocked ? LockedImageComponent : StarImageComponent };
        }

        int StateToStarIndex()
        {
            return GameProgress.ToStarCount(CurrentLevelState);
        }
    }
}
