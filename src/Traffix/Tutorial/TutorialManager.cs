using GameHelper;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Traffix.Tutorial
{
    /// <summary>
    /// Runs the tutorial scene through its states; the paths spawn only when a state asks until
    /// ReturnLevelToNormal.
    /// </summary>
    public class TutorialManager : MonoBehaviour
    {
        public TrafficLight Light;
        public Path PathA;
        public Path PathB;
        public LocalizedTutorial localizedTutorial;

        [Tooltip("The tutorial message.")]
        public TextMeshProUGUI Text;

        [Tooltip("The HUD's diamonds parent.")]
        public Transform Diamonds;

        public float TextFadeDuration = 0.5f;

        /// <summary>
        /// White with no alpha, so fading in changes alpha only.
        /// </summary>
        private static readonly Color Transparent = new Color(1, 1, 1, 0);

        public Cars CarSpawned { get; private set; }

        void Start()
        {
            GameManager.Instance.LevelIsTutorail();
            PathA.enabled = false;
            PathB.enabled = false;
            Text.color = Transparent;
            SetState(new State4(this));
        }

        public void CreateAndStoreCar()
        {
            CarSpawned = PathA.CreateCar();
        }

        public void FadeInText()
        {
            Helper.ChangeUIColor(Text, Color.white, TextFadeDuration);
        }

        public void FadeOutText()
        {
            Helper.ChangeUIColor(Text, Transparent, TextFadeDuration);
        }

        public void SetDiamondCross(int n)
        {
            for (int i = 0; i < n; i++)
            {
                InGameUIManager.Instance.IncreaseCross();
            }
        }

        public void FadeOutDiamonds()
        {
            foreach (var image in Diamonds.GetComponentsInChildren<Image>())
            {
                Helper.ChangeUIColor(image, Helper.ChangeColorAlpha(image.color, 0), TextFadeDuration);
            }
        }

        public void SetState(ITutorialState state)
        {
            state.Init();
        }

        public void ReturnLevelToNormal()
        {
            PathA.enabled = true;
            PathB.enabled = true;
            Light.ProcessInput = true;
        }
    }
}
