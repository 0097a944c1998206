using GameHelper;
using GameHelper.Sound;
using UnityEngine;

namespace Traffix
{
    /// <summary>
    /// Plays the music on Music[0] and the effects on SFX. Pause, unpause and the end screen fade
    /// the music through the FadeMusic on the same object.
    /// </summary>
    public class SoundManager : Singleton<SoundManager>
    {
        [Header("Sources")]
        public AudioSource[] Music;
        public AudioSource SFX;

        [Header("Music")]
        public AudioClip MenuMusic;
        public AudioClip LevelMusic;
        public AudioClip ChaosMusic;

        [Header("Effects")]
        public AudioClip UIForward;
        public AudioClip UIBackward;
        public AudioClip StarSuccess;
        public AudioClip StarFail;
        public AudioClip RHStarSuccess;
        public AudioClip RushHourUnlocked;
        public AudioClip LevelSuccess;
        public AudioClip LevelFailure;
        public AudioClip VIPCrash;
        public AudioClip GameComplete;

        [Header("Volume")]
        public float MusicVolume = 1f;
        public float PauseVolume = 0.2f;
        public float FadeDuration = 1f;

        private static bool _muted;

        /// <summary>
        /// Kept for the whole run; applied to the sources of every new SoundManager.
        /// </summary>
        public static bool Muted
        {
            get { return _muted; }
            set
            {
                _muted = value;
                if (Instance)
                    Instance.ApplyMute();
            }
        }

        public static void PlaySound(AudioClip clip)
        {
            if (Instance)
                Instance.SFX.PlayOneShot(clip);
        }

        private void Awake()
        {
            ApplyMute();
        }

        void ApplyMute()
        {
            foreach (var source in Music)
                source.mute = _muted;
            SFX.mute = _muted;
        }

        public float GetVolume(int id, GameSoundType type)
        {
            return type == GameSoundType.Music ? Music[id].volume : SFX.volume;
        }

        public void SetVolume(float volume, int id, GameSoundType type)
        {
            if (type == GameSoundType.Music)
                Music[id].volume = volume;
            else
                SFX.volume = volume;
        }

        // The level music starts quiet behind the goal screen and rises when the level starts.
        public void OnMainMenuStart() { PlayMusic(MenuMusic, MusicVolume); }
        public void OnGoalScreen() { PlayMusic(LevelMusic, PauseVolume); }
        public void OnChaosMode() { PlayMusic(ChaosMusic, PauseVolume); }
        public void OnLevelStart() { FadeTo(MusicVolume, false); }
        // Time scale is 0 while paused, so these fades run on unscaled time.
        public void OnGamePause() { FadeTo(PauseVolume, true); }
        public void OnGameUnPause() { FadeTo(MusicVolume, true); }
        public void OnEndScreen() { FadeTo(PauseVolume, false); }

        public void OnGameCompletePage() { PlaySound(GameComplete); }
        public void PlayRushHourUnlocked() { PlaySound(RushHourUnlocked); }
        public void PlayStar(bool success) { PlaySound(success ? StarSuccess : StarFail); }
        public void PlayRHStar(bool success) { PlaySound(success ? RHStarSuccess : StarFail); }
        public void PlayUIForward() { PlaySound(UIForward); }
        public void PlayUIBackward() { PlaySound(UIBackward); }

        public void PlayAtLevelEnd(EndGameInfo.EndGameStatus status)
        {
            PlaySound(status == EndGameInfo.EndGameStatus.Success ? LevelSuccess : status == EndGameInfo.EndGameStatus.VIPCrashed ? VIPCrash : LevelFailure);
        }

        void PlayMusic(AudioClip clip, float volume)
        {
            Music[0].clip = clip;
            Music[0].volume = volume;
            Music[0].Play();
        }

        void FadeTo(float volume, bool ignoreTimeScale)
        {
            GetComponent<FadeMusic>().StartFade(0, volume, FadeDuration, null, ignoreTimeScale);
        }
    }
}
