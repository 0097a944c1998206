/*
 * Runs one level: it reads the level's LevelData on Awake, spawns and recycles cars through the
 * pool, turns taps into traffic light and car actions each frame, and counts score, collisions and
 * angry cars. LevelActive, ProcessInput and CanFail gate those events. LevelCompleted clears
 * LevelActive so the level ends only once, then shows the end screen and saves stars. It also
 * handles pausing, the cloud save switch, the color-blind traffic light controllers and scene
 * changes behind a screen fade.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using GameHelper;
using GameHelper.Sound;
using GameHelper.Utility;

using CloudOnce;

namespace Traffix
{
    public class GameManager : Singleton<GameManager>
    {

        #region Fields

        /// <summary>
        /// Instantiated in Awake only when no ScreenFader instance exists yet.
        /// </summary>
        [Tooltip("ScreenfFaderPrefab to make sure there is a screenfader in scene.")]
        [SerializeField]
        private Transform ScreenFaderPrefab;

        /// <summary>
        /// Layers tested by the tap circle in RaycastAllCars.
        /// </summary>
        [Tooltip("Mask Information.")]
        public LayerMask VehicleMask;

        /// <summary>
        /// Layers tested by the tap circle in RaycastTrafficLight.
        /// </summary>
        [Tooltip("Mask Information.")]
        public LayerMask TrafficLightMask;

        /// <summary>
        /// ColorBlindModeChanged gives every TrafficLight whichever of these two controllers
        /// matches ColorBlindMode.
        /// </summary>
        [Header("Color Blind Settings")]
        [Tooltip("ColorBlind Traffic Light Controller.")]
        [SerializeField]
        private RuntimeAnimatorController ColorBlind_TL_Controller;

        [Tooltip("Normal Traffic Light Controller.")]
        [SerializeField]
        private RuntimeAnimatorController Normal_TL_Controller;

        [SerializeField]
        [Header("Level Settings")]
        [Tooltip("Level Data Information.")]
        [Expandable]
        private LevelData levelData;

        private CarsSpawnData CarsData;
        /// <summary>
        /// Score target copied from LevelData.CarNeeded. CurrentScore is clamped to it, and
        /// reaching it ends the level.
        /// </summary>
        private int MaxPoints;
        private int _currentScore;
        /// <summary>
        /// In LevelCompleted, any angry car or any collision costs the matching star. ResetProgress
        /// clears both counts along with the score.
        /// </summary>
        private int _angry;
        private int _collision;
        /// <summary>
        /// Set only by VIPCrashed and never cleared here. While it is set, LevelCompleted awards
        /// zero stars.
        /// </summary>
        private bool _vipCrashed;
        /// <summary>
        /// Mirrors the UsingCloud PlayerPrefs key and is passed to every star save.
        /// </summary>
        private bool _usingCloud;
        private bool ProcessInput;
        /// <summary>
        /// Filled on the first ToggleInteractables call and reused afterwards.
        /// </summary>
        private List<MonoBehaviour> allInteractables;

        /// <summary>
        /// World-space radius of the circle cast around the touch point.
        /// </summary>
        [Range(0f, 1f)]
        [Tooltip("Radius of cicle within which the elements are scanned when we Tap.")]
        [Header("Game Settings")]
        [SerializeField]
        private float TapRadius = 0.5f;

        #endregion

        #region Properties

        public int CurrentScore
        {
            get
            {
                return _currentScore;
            }
            // Clamps the value before updating the UI fill and checking for the end of the level.
            // With MaxPoints 20, setting 25 stores 20, fills the bar to 1 and calls
            // LevelCompleted. The float cast keeps the fill fractional. With MaxPoints 0, the zero
            // set in Start already counts as reaching the target.
            private set
            {
                value = Mathf.Clamp(value, 0, MaxPoints);

                if (Singleton<InGameUIManager>.Instance)
                {
                    Singleton<InGameUIManager>.Instance.ChangeScoreFillAmount((float)value / MaxPoints);
                }

                _currentScore = value;

                if (value >= MaxPoints)
                {
                    LevelCompleted();
                }
            }
        }

        /// <summary>
        /// Fixed world position, the same for every level.
        /// </summary>
        public Vector3 LightSourcePosition
        {
            get
            {
                return new Vector3(-25f, -21.9f, 0);
            }
        }

        /// <summary>
        /// Counts only collisions; angry cars are tracked separately.
        /// </summary>
        public int GetAccidentCount
        {
            get
            {
                return _collision;
            }
        }

        public LevelData CurrentLevelData
        {
            get
            {
                return levelData;
            }
        }

        /**
         * Other Public Properties. Must be readonly from outside.
         **/
        public bool CanFail { get; private set; }

        public bool LevelActive { get; private set; }

        public bool GamePaused { get; private set; }

        public bool ChaosMode { get; private set; }

        /// <summary>
        /// Stored in SavedData.GameSettings. Assigning it re-applies the matching controller to
        /// traffic lights already in the scene.
        /// </summary>
        public bool ColorBlindMode
        {
            get
            {
                return SavedData.GameSettings.ColorBlindMode;
            }
            set
            {
                SavedData.GameSettings.ColorBlindMode = value;
                ColorBlindModeChanged();
            }
        }

        #endregion


        #region Important Functionalities

        /// <summary>
        /// Reads the cloud preference, which defaults to on and is saved as 1 on first run. Then it
        /// copies the level settings and resets the state flags.
        /// </summary>
        void Awake()
        {
            Init();

            Application.targetFrameRate = 60;

            if (PlayerPrefs.HasKey("UsingCloud"))
            {
                _usingCloud = PlayerPrefs.GetInt("UsingCloud") != 0;
            }
            else
            {
                _usingCloud = true;
                PlayerPrefs.SetInt("UsingCloud", 1);
            }

            MaxPoints = levelData.CarNeeded;
            CarsData = levelData.SpawnData;
            LevelActive = true;
            ProcessInput = true;
            ChaosMode = false;
            CanFail = true;

            if (Singleton<ScreenFader>.Instance == null)
            {
                Instantiate(ScreenFaderPrefab);
            }

            // Removing the handler before adding it keeps at most one subscription of this static
            // handler, no matter how many times Awake runs.
            Cloud.OnCloudLoadComplete -= Cloud_OnCloudLoadComplete;
            Cloud.OnCloudLoadComplete += Cloud_OnCloudLoadComplete;
            // Loads progress only while StarsReceived is still null, so progress that was already
            // loaded is reused.
            LoadDataIfNeccesary();

            if (_usingCloud)
            {
                SavedData.GameProgress.UpdatedFromCloud();
            }
        }

        static void Cloud_OnCloudLoadComplete(bool success)
        {
            if (success)
            {
                SavedData.GameProgress.UpdatedFromCloud();
            }
        }
        void Start()
        {
            if (levelData == null)
            {
                Debug.LogError("LevelData not assigned. Cannot Run The Game!");
                Debug.DebugBreak();
            }

            // Going through the setter also resets the score bar in the UI.
            CurrentScore = 0;
        }

        void Update()
        {
            ManageInput();
        }

        /**
         * Simple Methods. 
         */

        public void ResetProgress()
        {
            CurrentScore = 0;
            _collision = 0;
            _angry = 0;
        }

        /// <summary>
        /// Picks a prefab by drawing ind from 1 to 100 + 100 × otherCars count, inclusive. Values
        /// 1–100 give Main, and each further block of 100 belongs to one extra car, whose
        /// Probabilty is compared with the position inside the block. With two extras, ind 150
        /// gives car_idx ceil(1.5) − 2 = 0 and prob 0.5, so otherCars[0] is chosen if its
        /// Probabilty is at least 0.5, otherwise Main. ind 200 gives prob 0, which always passes.
        /// </summary>
        public Cars CreateCar(Path p, Vector3 position)
        {
            // In chaos mode, every car on a counting path is the Main prefab and is made a VIP.
            if (ChaosMode && p.CountPoint)
            {
                return CreateCarForChaosMode(p, position);
            }

            int ind = UnityEngine.Random.Range(1, 101 + 100 * CarsData.otherCars.Length);
            int idx = 0;

            if (ind <= 100)
            {
                idx = 0;
            }
            else
            {
                int car_idx = (int)Mathf.Ceil(ind / 100f) - 2;
                float prob = ind % 100 / 100f;

                if (prob <= CarsData.otherCars[car_idx].Probabilty)
                {
                    idx = car_idx + 1;
                }
                else
                {
                    idx = 0;
                }
            }

            var c = CreateCarGameObject(idx, p, position);

            if (p.CountPoint)
            {
                // Requires a RandomiseCarType component on this GameObject, and only cars on
                // counting paths are passed to it.
                GetComponent<RandomiseCarType>().TestCar(c);
            }

            return c;
        }

        Cars CreateCarForChaosMode(Path p, Vector3 position)
        {
            var c = CreateCarGameObject(0, p, position);
            c.SetVIP();
            return c;
        }

        /// <summary>
        /// The path's corrected direction sets the spawn rotation about z: direction (0, 1) gives
        /// atan2 90°, so the car faces up. Pooled instances can be reused, so enabled state, path,
        /// VIP eligibility and point counting are set again on every spawn. Only the Main prefab
        /// can become VIP.
        /// </summary>
        Cars CreateCarGameObject(int index, Path p, Vector3 position)
        {
            Vector2 dir = Vector2.zero;
            p.CorrectDirection(out dir);
            Quaternion rot = Quaternion.Euler(0, 0, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);

            var c = Lean.LeanPool.Spawn(index == 0 ? CarsData.Main : CarsData.otherCars[index - 1].Prefab, position, rot);
            c.CurrentPath = p;
            c.enabled = true;
            c.CanBeVIP = index == 0;
            c.SetCountPoint(p.CountPoint);

            return c;
        }

        internal bool GetCloudStatus()
        {
            return _usingCloud;
        }
        
        public void DestroyCar(Cars c)
        {
            // The component is disabled before it returns to the pool, and CreateCarGameObject
            // re-enables it on reuse.
            c.enabled = false;
            Lean.LeanPool.Despawn(c);
        }

        /// <summary>
        /// Signs out or in only when the value actually changes, and saves the preference either
        /// way.
        /// </summary>
        internal void TurnOnOffCloud(bool usingCloud)
        {
            if (_usingCloud && !usingCloud)
            {
                Cloud.SignOut();
            }
            else if (!_usingCloud && usingCloud)
            {
                Cloud.SignIn(true, null);
            }

            _usingCloud = usingCloud;
            PlayerPrefs.SetInt("UsingCloud", _usingCloud ? 1 : 0);
        }

        /// <summary>
        /// Ignored in tutorial levels, where CanFail is false, and after the level has ended. Each
        /// counted hit adds a cross in the UI.
        /// </summary>
        public void OnCarHit()
        {
            if (!CanFail || !LevelActive)
            {
                return;
            }

            _collision++;
            Singleton<InGameUIManager>.Instance.IncreaseCross();
        }

        /// <summary>
        /// Gated the same way as OnCarHit, but counted as an angry car rather than a collision.
        /// </summary>
        public void OnCarAngry()
        {
            if (!CanFail || !LevelActive)
            {
                return;
            }

            _angry++;
            Singleton<InGameUIManager>.Instance.IncreaseCross();
        }

        public void OnCarFinish(Cars car)
        {
            if (!LevelActive)
            {
                return;
            }

            // Only Normal or VIP cars on a counting path score. The increment goes through
            // CurrentScore, which can end the level.
            if (car.CurrentCarStatus.InArray(CarStatus.Normal, CarStatus.VIP) && car.CurrentPath.CountPoint)
            {
                CurrentScore++;
            }
        }

        /// <summary>
        /// Stops level events and taps while the goal screen is shown; GameStarted turns them back
        /// on.
        /// </summary>
        public void GameOnGoalScreen()
        {
            LevelActive = false;
            ProcessInput = false;
        }

        public void GameStarted()
        {
            Singleton<SoundManager>.Instance.OnLevelStart();
            LevelActive = true;

            // Taps come back half a second after the level is activated.
            Helper.Instance.WaitAndDo(0.5f, () =>
            {
                ProcessInput = true;
            });

            // Re-applied only when the mode is on; with it off, the lights keep the controller
            // they already have.
            if (ColorBlindMode)
            {
                ColorBlindModeChanged();
            }
        }
        /**
         * Helper Methods
         */

        public void ActivateChaosMode()
        {
            // Affects only how later cars spawn and adds 3 to the stars saved at level end.
            // Nothing here switches chaos mode off.
            ChaosMode = true;
            Singleton<SoundManager>.Instance.OnChaosMode();
        }

        /// <summary>
        /// Runs once per level because LevelActive is cleared first. Stars are 0 if a VIP crashed
        /// or the score is below MaxPoints. Otherwise the count is 1 plus one each for no angry
        /// cars and no collisions, so 0 angry cars and 2 collisions give 2. Chaos mode adds 3, so a
        /// chaos run saves 3 to 6.
        /// </summary>
        void LevelCompleted()
        {
            if (!LevelActive)
            {
                return;
            }

            LevelActive = false;

            int starCount = 0;

            if (_vipCrashed)
            {
                starCount = 0;
            }
            else
            {
                if (CurrentScore == MaxPoints)
                {
                    starCount = 1 + (_angry == 0 ? 1 : 0) + (_collision == 0 ? 1 : 0);
                }
                else
                {
                    starCount = 0;
                }
            }

            // Read before SaveLevelStar at the end overwrites the stored stars, so it compares
            // against the earlier result.
            bool chaosUnlocked = starCount == 3 && GetStarForCurrentLevel() < 3;

            starCount += ChaosMode ? 3 : 0;

            Singleton<InGameUIManager>.Instance.DeactivateUI();
            var info = new EndGameInfo(CurrentScore, MaxPoints, _angry, _collision, _vipCrashed, chaosUnlocked);
            Singleton<InGameMenu>.Instance.ShowEndScreen(info);

            DeactivateAllTrafficLights();

            // After 1.5 s, every car still in the scene is turned off and the level's
            // interactables are deactivated.
            Helper.Instance.WaitAndDo(1.5f, () =>
                {
                    var cars = FindObjectsOfType<Cars>();

                    for (int i = 0; i < cars.Length; i++)
                    {
                        cars[i].TurnOff();
                    }

                    ToggleInteractables(false);

                });

            SaveLevelStar(starCount, _usingCloud);
        }

        /// <summary>
        /// Ignored in tutorials; otherwise it ends the level at once with zero stars.
        /// </summary>
        public void VIPCrashed()
        {
            if (!CanFail)
            {
                return;
            }

            _vipCrashed = true;
            LevelCompleted();
        }


        /**
         * Special methods
         */

        public void AllDiamondCrossed()
        {
            // Ends the level whatever the score, and stars are earned only if the score already
            // equals MaxPoints.
            LevelCompleted();
        }
        #endregion

        #region Paused

        /// <summary>
        /// Pauses when the app goes to the background, but returning to the foreground does not
        /// unpause.
        /// </summary>
        void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus && !GamePaused)
            {
                TogglePauseGame();
            }
        }

        public void TogglePauseGame()
        {
            // The current state is read from Time.timeScale rather than GamePaused, so any nonzero
            // scale counts as running.
            bool pause = Time.timeScale > 0;

            Singleton<InGameMenu>.Instance.TogglePauseUI(pause);
            Time.timeScale = pause ? 0 : 1;
            GamePaused = pause;

            if (pause)
            {
                Singleton<SoundManager>.Instance.OnGamePause();
            }
            else
            {
                Singleton<SoundManager>.Instance.OnGameUnPause();
            }
        }
        #endregion

        #region Input Manager

        /// <summary>
        /// The frame the button goes down checks only traffic lights. Later frames while it is held
        /// check only cars, so holding calls TapDown every frame on each enabled Damaged car under
        /// the circle.
        /// </summary>
        void ManageInput()
        {
            if (!ProcessInput || !LevelActive || GamePaused)
            {
                return;
            }

            if (Input.GetMouseButtonDown(0))
            {
                var trafficLight = RaycastTrafficLight();

                if (trafficLight != null)
                {
                    trafficLight.OnTapDown();
                }
            }
            else if (Input.GetMouseButton(0))
            {
                var cars = RaycastAllCars();

                if (cars.Length == 0)
                {
                    return;
                }

                for (int i = 0; i < cars.Length; i++)
                {
                    if (cars[i] && cars[i].enabled && cars[i].CurrentCarStatus == CarStatus.Damaged)
                    {
                        cars[i].TapDown();
                    }
                }
            }
        }

        TrafficLight RaycastTrafficLight()
        {
            var worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Physics2D works in x and y, so z is zeroed and the origin carries no camera depth.
            worldPoint.z = 0;

            // With a zero direction, the cast reports colliders that overlap the circle at the tap
            // point, and the first hit with a TrafficLight component is returned.
            var hits = Physics2D.CircleCastAll(worldPoint, TapRadius, Vector2.zero, 1, TrafficLightMask);

            foreach (var item in hits)
            {
                var t = item.collider.GetComponent<TrafficLight>();
                if (t != null)
                {
                    return t;
                }
            }

            return null;
        }

        Cars[] RaycastAllCars()
        {
            var worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            worldPoint.z = 0;

            var hits = Physics2D.CircleCastAll(worldPoint, TapRadius, Vector2.zero, 1, VehicleMask);
            var ret = new Cars[hits.Length];

            for (int i = 0; i < ret.Length; i++)
            {
                // An entry is null when the hit collider has no Cars component, and ManageInput
                // skips those entries.
                ret[i] = hits[i].collider.GetComponent<Cars>();
            }

            return ret;
        }
        #endregion

        #region Toggle Interactable
        /// <summary>
        /// FindObjectsOfType returns only active objects, so the list is built once and kept to
        /// switch the same objects back on later. Objects created after the first call are not
        /// included.
        /// </summary>
        public void ToggleInteractables(bool toggleVal)
        {
            if (allInteractables == null)
            {
                allInteractables = new List<MonoBehaviour>();
                allInteractables.AddRange(FindObjectsOfType<Path>());
                allInteractables.AddRange(FindObjectsOfType<PathGroup>());
                allInteractables.AddRange(FindObjectsOfType<Cars>());
                allInteractables.AddRange(FindObjectsOfType<ExtraVehicle>());
                allInteractables.AddRange(FindObjectsOfType<TrafficLight>());
                allInteractables.AddRange(FindObjectsOfType<ControlExtraVehicleSpawn>());
            }

            for (int i = 0; i < allInteractables.Count; i++)
            {
                allInteractables[i].gameObject.SetActive(toggleVal);
            }
        }
        #endregion

        #region Traffic light Helpers
        public void DeactivateAllTrafficLights()
        {
            var tls = FindObjectsOfType<TrafficLight>();

            foreach (var item in tls)
            {
                item.Deactivate();
            }
        }
        #endregion

        #region Sound Methods
        public void ToggleSound(bool value)
        {
            SoundManager.Muted = !value;
        }

        #endregion

        #region Tutorial
        /// <summary>
        /// Marks the level as a tutorial: collisions, angry cars and VIP crashes no longer count,
        /// and level indices 0 and 1 are saved with 0 stars through UnlockLevel1.
        /// </summary>
        public void LevelIsTutorail()
        {
            CanFail = false;
            UnlockLevel1();

            if (ColorBlindMode)
            {
                ColorBlindModeChanged();
            }
        }

        #endregion

        #region Scene Loading Methods

        public AsyncOperation NextLevel()
        {
            return SceneLoader.NextLevelAsync();
        }

        public AsyncOperation RestartLevel()
        {
            return SceneLoader.RestartLevelAsync();
        }

        /// <summary>
        /// LoadLevelSelect and LoadMainMenu load the same MainMenuIndex scene; they differ only in
        /// which menu screen's ShowUI runs first.
        /// </summary>
        public AsyncOperation LoadLevelSelect()
        {
            MainMenu.LevelSelectScreen.ShowUI();
            return LoadScene(SceneLoader.MainMenuIndex);
        }

        public AsyncOperation LoadMainMenu()
        {
            MainMenu.MainMenu.ShowUI();
            return LoadScene(SceneLoader.MainMenuIndex);
        }

        static AsyncOperation LoadLevel(int levelIndex)
        {
            return SceneLoader.LoadLevelAsync(levelIndex);
        }

        static AsyncOperation LoadScene(int levelIndex)
        {
            return SceneLoader.LoadSceneAsync(levelIndex);
        }

        /// <summary>
        /// Resets the time scale to 1 so the fades run even from a paused game, holds back
        /// activation and fades the screen in over 1 s. When that fade completes, it waits for
        /// progress 0.9, where Unity holds a load whose activation is blocked, and then allows
        /// activation. The completed event fades back out over 0.5 s.
        /// </summary>
        static void LoadAsynced(AsyncOperation op, int fadeImgIndex = Constant.FadeImages.White)
        {
            Time.timeScale = 1f;
            ChangeLevelFadingImage(fadeImgIndex);
            op.allowSceneActivation = false;

            op.completed += (AsyncOperation operation) =>
            {
                ScreenFader.StartFade(ScreenFader.FadeType.FadeOut, 0.5f, null);
            };

            ScreenFader.StartFade(ScreenFader.FadeType.FadeIn, 1f, null);

            ScreenFader.OnCompleted += () =>
            {
                Helper.Instance.WaitUntil(() => op.progress >= 0.9f, () =>
                {
                    op.allowSceneActivation = true;
                });
            };
        }

        public void NextLevelAsynced()
        {
            LoadAsynced(NextLevel());
        }

        public void RestartLevelAsynced()
        {
            LoadAsynced(RestartLevel());
        }

        public void LoadMainMenuAsynced()
        {
            LoadAsynced(LoadMainMenu());
        }

        public void LoadLevelSelectAsynced(bool selectCurrentLevel)
        {
            // Level selection is requested right after the load starts, before the menu scene is
            // active.
            LoadAsynced(LoadLevelSelect(), Constant.FadeImages.Purple);
            if (selectCurrentLevel)
            {
                MainMenu.LevelSelectScreen.SelectLevel(SceneLoader.CurrentSceneIndex);
            }
        }

        public static void LoadLevelAsynced(int levelIndex)
        {
            LoadAsynced(LoadLevel(levelIndex));
        }

        public static void LoadSceneAsynced(int sceneIndex)
        {
            LoadAsynced(LoadScene(sceneIndex));
        }

        public static void ChangeLevelFadingImage(int index)
        {
            Singleton<ScreenFader>.Instance.ChangeFadeImage(index);
        }

        #endregion

        #region Saved Data

        public static void LoadData(bool googlePlayGames)
        {
            // The level count is TotalScenes + 1 − ExtraLevel, so 12 scenes and 2 extras give 11
            // entries.
            int levelCount = SceneLoader.TotalScenes + 1 - SceneLoader.ExtraLevel;
            SavedData.GameProgress.Load(levelCount, googlePlayGames);
        }

        public void LoadDataIfNeccesary()
        {
            // Loads only while no progress exists, and passes whether the social user is signed in
            // as the googlePlayGames flag.
            if (SavedData.GameProgress.StarsReceived == null)
            {
                LoadData(Social.Active.localUser.authenticated);
            }
        }

        public int GetStarForCurrentLevel()
        {
            LoadDataIfNeccesary();
            // StarsReceived is indexed by CurrentLevelIndex, and the stored state is cast to int
            // and reduced by 1.
            return (int)SavedData.GameProgress.StarsReceived[SceneLoader.CurrentLevelIndex] - 1;
        }

        public bool IsNextLevelUnlocked()
        {
            // The last level reports its next level as unlocked; otherwise the next entry must not
            // be Locked.
            if (SceneLoader.IsLastLevel())
            {
                return true;
            }

            LoadDataIfNeccesary();
            return SavedData.GameProgress.StarsReceived[SceneLoader.CurrentLevelIndex + 1] != SavedData.LevelState.Locked;
        }

        void UnlockLevel1()
        {
            // Saves 0 stars for level indices 0 and 1, using the cloud setting currently in use.
            SavedData.GameProgress.SetStar(0, 0, _usingCloud);
            SavedData.GameProgress.SetStar(1, 0, _usingCloud);
        }

        static void SaveLevelStar(int starCount, bool useSaveCloud)
        {
            SavedData.GameProgress.SetStar(ResolvedLevelIndex(), starCount, useSaveCloud);
        }

        static int ResolvedLevelIndex()
        {
            // Maps the current scene index to a level index for saving, while the star lookups
            // above use CurrentLevelIndex directly.
            return SceneLoader.FromSceneToLevel(SceneLoader.CurrentSceneIndex);
        }

        #endregion

        #region Color Blind

        void ColorBlindModeChanged()
        {
            RuntimeAnimatorController controller = ColorBlindMode ? ColorBlind_TL_Controller : Normal_TL_Controller;
            // Traffic lights are found on each call, so a light created later gets the controller
            // only on the next call.
            var tls = FindObjectsOfType<TrafficLight>();

            for (int i = 0; i < tls.Length; i++)
            {
                tls[i].SetAnimationController(controller);
            }
        }

        #endregion
    }
}
