/*
 * Fades one music track's volume linearly to a target level and can run a callback afterwards.
 * Starting a new fade stops any fade already running on this component, and the stopped fade's
 * callback is never called.
 */
using UnityEngine;
using System.Collections;

using GameHelper.Sound;

namespace Traffix
{
    public class FadeMusic : MonoBehaviour
    {

        public void StartFade(int id, float finalVolume, float duration, System.Action onCompletedCallback = null, bool ignoreTimeScale = false)
        {
            if (id == -1)
            {
                return;
            }

            StopAllCoroutines();
            StartCoroutine(Fade(id, finalVolume, duration, onCompletedCallback, ignoreTimeScale));
        }

        IEnumerator Fade(int id, float finalVolume, float duration, System.Action onCompletedCallback = null, bool ignoreTimeScale = false)
        {
            float time = 0f;
            float start = SoundManager.Instance.GetVolume(id, GameSoundType.Music);

            System.Func<bool> test = () =>
            {
                SoundManager.Instance.SetVolume(Mathf.Lerp(start, finalVolume, time), id, GameSoundType.Music);
                // Progress is normalized to 0–1. With a duration of 2 at 60 fps, each frame adds
                // about 0.0083, so the fade takes about 120 frames. When ignoreTimeScale is false
                // and the time scale is 0, the fade does not advance.
                time += (ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime) / duration;
                return time < 1f;
            };

            yield return new WaitWhile(test);
            SoundManager.Instance.SetVolume(finalVolume, id, GameSoundType.Music);

            if (onCompletedCallback != null)
            {
                onCompletedCallback();
            }
        }
    }
}
