/*
 * Fades a full-screen UI Image between clear and a set color, with one shared instance reached
 * through static calls. Each fade runs as a coroutine that lerps the image color and sets IsFading
 * while it runs. At the end the coroutine calls and clears the static OnCompleted callback.
 * StartFade with a callback stores it after the coroutine starts, and FadeInOut uses that callback
 * to start a fade out once the fade in ends.
 */
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GameHelper
{
    [RequireComponent(typeof(Image))]
    public class ScreenFader : Singleton<ScreenFader>
    {
        [SerializeField]
        private bool FadeOnStart = false;
        [SerializeField]
        private float FadeDuration = 1;
        [SerializeField]
        private FadeType fadeType = FadeType.FadeOut;
        [SerializeField]
        private Sprite[] FadeImages;
        [SerializeField]
        private Color fadeColor = new Color(1f, 1f, 1f, 1f);

        private Image fader;
        public static Action OnCompleted;

        public static bool IsFading { get; private set; }

        public enum FadeType : int
        {
            FadeIn = 0,
            FadeOut = 1
        }

        private void Start()
        {
            // Keeps the parent, with this object under it, alive across scene loads.
            DontDestroyOnLoad(transform.parent);
            fader = GetComponent<Image>();
            if (FadeOnStart)
            {
                Fade(fadeType, FadeDuration);
            }
        }

        private void Fade(FadeType type, float duration)
        {
            // FadeIn goes from clear to fadeColor and covers the screen; FadeOut goes from
            // fadeColor back to clear.
            Color from = type == FadeType.FadeIn ? Color.clear : fadeColor;
            Color to = type == FadeType.FadeIn ? fadeColor : Color.clear;
            StartCoroutine(ChangeColor(from, to, duration));
        }

        private IEnumerator ChangeColor(Color from, Color to, float duration)
        {
            float t = 0;
            fader.color = from;
            IsFading = true;
            while (t < 1)
            {
                fader.color = Color.Lerp(from, to, t);
                // t is the share of duration that has passed. With duration 2 at 60 frames per
                // second each step adds about 0.0083, so the loop runs about 120 frames. The last
                // Lerp value stops short of to, so the color is set to to after the loop.
                t += Time.deltaTime / duration;
                yield return new WaitForEndOfFrame();
            }
            fader.color = to;
            IsFading = false;
            // The callback is static and shared by every fade. It is cleared before its call, so it
            // fires once and a fade it starts keeps its own callback.
            if (OnCompleted != null)
            {
                Action onCompleted = OnCompleted;
                OnCompleted = null;
                onCompleted();
            }

        }

        public void ChangeFadeImage(Sprite sprite)
        {
            fader.sprite = sprite;
        }
        public void ChangeFadeImage(int index)
        {
            // An index at or past the end of the array logs a warning and leaves the sprite
            // unchanged.
            if (index >= FadeImages.Length)
            {
                Debug.LogWarning("ScreenFader: index value greater than array size");
                return;
            }
            ChangeFadeImage(FadeImages[index]);
        }

        #region Static Methods
        public static void StartFade(FadeType type)
        {
            if (Instance == null)
            {
                Debug.LogError("Please Add The ScreenFader To The Scene Before using It");
                return;
            }
            Instance.Fade(type, Instance.FadeDuration);
        }
        public static void StartFade(FadeType type, float duration, Action onCompleted = null)
        {
            if (Instance == null)
            {
                Debug.LogError("Please Add The ScreenFader To The Scene Before using It");
                return;
            }
            Instance.Fade(type, duration);
            // The coroutine has already run up to its first yield, so this assignment still comes
            // before the fade ends and the callback fires for this fade.
            if (onCompleted != null)
            {
                OnCompleted = onCompleted;
            }
        }
        public static void FadeInOut(float fadeInDuration, float fadeOutDuration)
        {
            StartFade(FadeType.FadeIn, fadeInDuration, delegate
            {
                StartFade(FadeType.FadeOut, fadeOutDuration);
            });
        }
        #endregion
    }
}
