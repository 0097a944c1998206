/*
 * Drives whole levels through the play commands from GameTest. Level saves stars, loads a build
 * scene and can click Normal to leave the goal screen; each fact then waits simulated seconds,
 * clicks or taps by name, and reads the result through Show's text listing, Find and
 * GameManager.Instance. Crash spawns one car on each path and puts them almost on top of each
 * other, and FinishCleanly shuts path A so that path B's cars finish the goal of five. Build scene
 * 3 is the level named "1", whose result lands in StarsReceived[1]; scene 4 is "2", at index 2.
 */
using System.Linq;
using Traffix;
using Traffix.MainMenu;
using Traffix.SavedData;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The levels: goal screen, cars, light, crashes, the end screen and pause, driven as play/ drives them.</summary>
    public class LevelTests : GameTest
    {
        /// <summary>
        /// A property rather than a stored field, so it follows whichever level is loaded.
        /// </summary>
        static GameManager Manager => GameManager.Instance;
        /// <summary>
        /// Finds cars by the name of their current path, so tests can see which path has spawned.
        /// </summary>
        static Cars[] CarsOn(string path) => Object.FindObjectsOfType<Cars>().Where(c => c.CurrentPath.name == path).ToArray();

        /// <summary>Loads a build scene with the given stars saved for the first levels, and starts it from its goal screen.</summary>
        void Level(int scene, bool start = true, params int[] stars)
        {
            // Stars go into PlayerPrefs before the load, so the level sees them as it starts.
            SaveStars(stars);
            Engine.LoadScene(scene);
            // The short wait lets the new scene come up before anything is clicked.
            Do("wait 0.1");
            if (start) Do("click Normal", "wait 0.5");
        }

        /// <summary>With path A shut, path B's cars finish the level without an angry driver or a crash.</summary>
        void FinishCleanly()
        {
            // Disabling Path A stops its cars from waiting at the red light long enough to anger a
            // driver. The 30 s give path B time to finish five cars, and the level ends with three
            // stars.
            Find<Path>("Path A").enabled = false;
            Do("wait 30");
        }

        (Cars a, Cars b) Crash(bool vip = false)
        {
            // The two cars are placed 0.3 apart on the axes around the origin, close enough that
            // 0.05 s later both are Damaged.
            var a = Find<Path>("Path A").CreateCar();
            // SetVIP is applied before the crash, so the wreck includes a VIP.
            if (vip) a.SetVIP();
            var b = Find<Path>("Path B").CreateCar();
            a.transform.position = new Vector3(-0.3f, 0, 0);
            b.transform.position = new Vector3(0, -0.3f, 0);
            Do("wait 0.05");
            return (a, b);
        }

        [Fact]
        public void GoalScreen_ShowsTheGoal_ChaosOpensItsPageUntilUnlocked_ThenEveryCountedCarIsAVIP()
        {
            // No stars are saved and start is false: the goal screen stays up and LevelActive is
            // false.
            Level(3, false);
            var show = Show();
            Assert.Contains("text Country: Paris", show);
            Assert.Contains("text Goal: Safely guide 5 cars to their destination.", show);
            // The underline's x scale is 35 per character of the goal sentence.
            Assert.Equal(35 * "Safely guide 5 cars to their destination.".Length, Find<Transform>("Line").localScale.x);
            Assert.False(Manager.LevelActive);
            // Without three stars on this level, Chaos opens its page instead of starting chaos
            // mode.
            Do("click Chaos", "wait 0.25");
            Assert.Contains("text Chaos Title: Chaos Mode alpha 0.", Show());
            // Close plus 1.1 s removes the page, and chaos mode is still off.
            Do("wait 0.35", "click Close", "wait 1.1");
            Assert.DoesNotContain("Chaos Page", Show());
            Assert.False(Manager.ChaosMode);
            // Normal starts the level at once, and the Normal button gives way to Pause.
            Do("click Normal");
            Assert.True(Manager.LevelActive);
            Assert.DoesNotContain("button Normal", Show());
            Assert.Contains("button Pause", Show());

            // Three stars on level 1 unlock chaos. After the reload, Chaos starts the run: 10 s
            // later path B has cars and every car in the scene is a VIP.
            GameProgress.SetStar(1, 3, false);
            Level(3, false);
            Do("click Chaos", "wait 10");
            Assert.True(Manager.ChaosMode);
            Assert.NotEmpty(CarsOn("Path B"));
            Assert.All(Object.FindObjectsOfType<Cars>(), c => Assert.Equal(CarStatus.VIP, c.CurrentCarStatus));
        }

        [Fact]
        public void Driving_CarsSpawnOnBothPaths_ReachTheEnd_FillTheBar_WithAGreenPulseBackToThePool()
        {
            Level(3);
            // At 8.3 s path A has cars and one car has arrived. The bar fills to 0.2, one of five
            // goal cars, and the animator plays Progress_Gain.
            Do("wait 8.3");
            Assert.NotEmpty(CarsOn("Path A"));
            Assert.Equal(0.2f, Find<UnityEngine.UI.Image>("Progress").fillAmount, 3);
            Assert.Equal("Progress_Gain", Find<Animator>("Progress").state);
            // The green pulse clone is active now and inactive again a second later.
            var pulse = Find<Transform>("Pulse Green(Clone)");
            Do("wait 1");
            Assert.False(pulse.gameObject.activeSelf);
        }

        [Fact]
        public void Light_HoldsPathAUntilTapped_AndADriverKeptWaitingGetsAngryAndCrossesADiamond()
        {
            Level(3);
            // By 7 s path A's first car has stopped at x = -1.6, under the red light at that x.
            Do("wait 7");
            var first = CarsOn("Path A").First();
            Assert.Equal(-1.6f, first.transform.position.x, 2);
            Assert.Contains("object Light (-1.60, 1.00, 0.00) [Light Red]", Show());
            // After 8 more seconds of waiting, its status shows Waiting and the first diamond is
            // crossed.
            Do("wait 8");
            Assert.Contains("Status (-1.60, 0.00, 0.00) [Status Waiting]", Show());
            Assert.Contains("image Diamond 1 [Diamond +Cross]", Show());
            // One tap turns the light green, and within 0.3 s the car has moved past -1.6.
            Do("tap Light", "wait 0.3");
            Assert.True(Find<TrafficLight>().IsGreen);
            Assert.True(first.transform.position.x > -1.6f);
            // A second tap turns it red again, and within 3 s some path A car is held at -1.6.
            Do("tap Light", "wait 3");
            Assert.False(Find<TrafficLight>().IsGreen);
            Assert.Contains(CarsOn("Path A"), c => c.transform.position.x == -1.6f);
        }

        [Fact]
        public void Crash_WrecksBothCars_CrossesOneDiamond_AHoldClearsAWreck_AndAWreckedVIPEndsTheLevel()
        {
            Level(3);
            // One crash damages both cars but counts as a single accident, crossing only the first
            // diamond.
            var (a, b) = Crash();
            Assert.Equal(CarStatus.Damaged, a.CurrentCarStatus);
            Assert.Equal(CarStatus.Damaged, b.CurrentCarStatus);
            Assert.Equal(1, Manager.GetAccidentCount);
            Assert.Contains("image Diamond 1 [Diamond +Cross]", Show());
            Assert.Contains("image Diamond 2 [Diamond]", Show());
            // A 0.5 s hold at (-1.2, 0) clears nothing; a 1.1 s hold removes car a and leaves b
            // active.
            Do("hold -1.2 0 0.5");
            Assert.True(a.gameObject.activeSelf);
            Do("hold -1.2 0 1.1");
            Assert.False(a.gameObject.activeSelf);
            Assert.True(b.gameObject.activeSelf);

            // A crash involving a VIP ends the level within 2 s with the VIP Crashed title and
            // saves zero stars at index 1.
            Crash(true);
            Do("wait 2");
            Assert.False(Manager.LevelActive);
            Assert.Contains("text End Title: VIP Crashed!", Show());
            Assert.Equal(LevelState.Stars0, GameProgress.StarsReceived[1]);
        }

        [Fact]
        public void LevelEnd_ShowsTheResult_SavesTheStars_UnlocksTheNext_AndAFirstThreeStarsUnlocksChaos()
        {
            Level(3);
            // Left to run for 34 s with path A open, the level finishes 5 of 5 with no accident
            // but only two stars. The next level unlocks as Stars0 and chaos is not announced.
            Do("wait 34");
            var show = Show();
            Assert.Contains("text End Title: Completed!", show);
            Assert.Contains("text Line 1: Drivers : 5 / 5", show);
            Assert.Contains("text Line 3: Accident : 0", show);
            Assert.Contains("image Tick [TickSuccess]", show);
            Assert.Contains("image Star 2 [StarFail]", show);
            Assert.DoesNotContain("Chaos Unlocked", show);
            Assert.Equal(LevelState.Stars2, GameProgress.StarsReceived[1]);
            Assert.Equal(LevelState.Stars0, GameProgress.StarsReceived[2]);

            Level(3);
            // An end screen without a localized Play Next button still shows its result.
            Play.Scenes.Set(Find<LevelEndScreen>(), "playNextLocalizedButton", null);
            // With path A shut the run earns three stars, the first on this level, and the end
            // screen announces that Chaos Mode is unlocked.
            FinishCleanly();
            Assert.Contains("image Star 3 [StarSuccess]", Show());
            Assert.Contains("text Chaos Unlocked Text: Chaos Mode unlocked!", Show());
            Assert.Equal(LevelState.Stars3, GameProgress.StarsReceived[1]);
        }

        [Fact]
        public void EndScreen_PlaysAgain_PlaysNext_OpensTheLevelList_AndTheChaosPage_AndTheLastLevelCompletesTheGame()
        {
            Level(3);
            FinishCleanly();
            // Rush Hour on the end screen opens the chaos page.
            Do("click Rush Hour", "wait 0.6");
            Assert.Contains("text Chaos Title", Show());
            // Play Again reloads scene "1" at its goal screen.
            Do("click Play Again", "wait 2");
            Assert.Equal("1", Scene);
            Assert.Contains("button Normal", Show());
            Do("click Normal");
            FinishCleanly();
            // Play Next loads scene "2". From there Play Next shows Game Complete and stays put,
            // so "2" is the last level.
            Do("click Play Next", "wait 2");
            Assert.Equal("2", Scene);
            Do("click Normal");
            FinishCleanly();
            Do("click Play Next", "wait 1.1");
            Assert.Equal("2", Scene);
            Assert.Contains("image Game Complete", Show());
            // Continue returns to the main menu without opening the level list.
            Do("click Continue", "wait 2");
            Assert.Equal("MainMenu", Scene);
            Assert.DoesNotContain("Play Level", Show());

            // After scene "2", Level Select opens the menu's list with index 2 selected, the level
            // just played.
            Level(4, true);
            FinishCleanly();
            Do("click Level Select", "wait 4");
            Assert.Equal("MainMenu", Scene);
            Assert.Contains("button Play Level", Show());
            Assert.Equal(2, LevelSelectScreen.Instance.ScrollObject.SelectedIndex);
        }

        [Fact]
        public void Pause_FromTheButtonOrTheBackground_StopsTimeAndLowersTheMusic_ResumeUndoesIt_HomeLeaves()
        {
            Level(3);
            // Pausing stops time, shows the blur and lowers the music to 0.2. Resume puts
            // timeScale and volume back to 1.
            Do("wait 1", "click Pause", "wait 1.1");
            Assert.Equal(0, Time.timeScale);
            Assert.Contains("button Resume", Show());
            Assert.Contains("image Blur", Show());
            Assert.Equal(0.2f, Find<SoundManager>().Music[0].volume, 3);
            Do("click Resume", "wait 1.1");
            Assert.Equal(1, Time.timeScale);
            Assert.DoesNotContain("button Resume", Show());
            Assert.Equal(1f, Find<SoundManager>().Music[0].volume, 3);
            // The pause command, the background case in the test name, also stops time, and the
            // resume command alone does not start it again.
            Do("pause");
            Assert.Equal(0, Time.timeScale);
            Do("resume");
            Assert.Equal(0, Time.timeScale);
            // Home leaves for the main menu even while time is stopped.
            Do("click Home", "wait 2");
            Assert.Equal("MainMenu", Scene);
        }

        [Fact]
        public void ColourBlindMode_IsSaved_SwapsEveryLight_AndTheNextLevelStartsWithIt()
        {
            Level(3);
            // Setting the mode saves 1 under ColorBlindMode and swaps the light's animator
            // controller at once.
            Manager.ColorBlindMode = true;
            Assert.Equal(1, PlayerPrefs.GetInt("ColorBlindMode"));
            Assert.Equal("Light Colour Blind", Find<Animator>("Light").runtimeAnimatorController.name);
            // The next level starts with the colour-blind controller, and clearing the mode swaps
            // it back.
            Level(4);
            Assert.Equal("Light Colour Blind", Find<Animator>("Light").runtimeAnimatorController.name);
            Manager.ColorBlindMode = false;
            Assert.Equal("Light", Find<Animator>("Light").runtimeAnimatorController.name);
        }

        [Fact]
        public void CreateCar_RollsMainOrAnotherPrefabByItsChance_MakesVIPsOnlyOnCountingPaths()
        {
            Level(3);
            var pathB = Find<Path>("Path B");
            var other = Manager.CurrentLevelData.SpawnData.otherCars[0];
            Find<RandomiseCarType>().VIPChance = 0;
            // With VIPChance 0, between 200 and 300 of the 1000 cars from path B use the other
            // prefab.
            var cars = Enumerable.Range(0, 1000).Select(_ => Manager.CreateCar(pathB, Vector3.zero)).ToList();
            Assert.InRange(cars.Count(c => c.name.StartsWith(other.Prefab.name)), 200, 300);
            // Only cars whose names start with "Car" can be VIPs.
            Assert.All(cars, c => Assert.Equal(c.name.StartsWith("Car"), c.CanBeVIP));

            Find<RandomiseCarType>().VIPChance = 1;
            // At VIPChance 1 every car that can be a VIP is one. cars.Take(20) only fixes the
            // count of 20 new cars.
            Assert.All(cars.Take(20).Select(_ => Manager.CreateCar(pathB, Vector3.zero)), c => Assert.Equal(c.CanBeVIP, c.CurrentCarStatus == CarStatus.VIP));
            // With CountPoint off, the path makes no VIPs even at chance 1.
            pathB.CountPoint = false;
            Assert.All(cars.Take(20).Select(_ => Manager.CreateCar(pathB, Vector3.zero)), c => Assert.Equal(CarStatus.Normal, c.CurrentCarStatus));
        }

        /// <summary>
        /// A clean run earns three stars, one angry driver two, a hit plus an angry driver one, and
        /// chaos Stars6. A VIP crash or ten angry drivers save zero, each with its own title.
        /// </summary>
        [Theory]
        [InlineData("", "Completed!", LevelState.Stars3)]
        [InlineData("angry", "Completed!", LevelState.Stars2)]
        [InlineData("hit angry", "Completed!", LevelState.Stars1)]
        [InlineData("chaos", "Chaos Mode Completed!", LevelState.Stars6)]
        [InlineData("vip", "VIP Crashed!", LevelState.Stars0)]
        [InlineData("fail", "Failed!", LevelState.Stars0)]
        public void StarsAndEndStatus_FollowTheRun(string run, string title, LevelState saved)
        {
            // Two entries are saved, so the level at index 1 is open with no stars.
            Level(3, true, 0, 0);
            if (run.Contains("chaos")) Manager.ActivateChaosMode();
            if (run.Contains("hit")) Manager.OnCarHit();
            if (run.Contains("angry")) Manager.OnCarAngry();
            if (run.Contains("vip")) Manager.VIPCrashed();
            if (run.Contains("fail")) for (int i = 0; i < 10; i++) Manager.OnCarAngry();
            var car = Find<Path>("Path B").CreateCar();
            // One car reported as finished five times reaches the goal of five and ends the level.
            // The 2.1 s wait lets the end screen appear.
            for (int i = 0; i < 5; i++) Manager.OnCarFinish(car);
            Do("wait 2.1");
            Assert.Contains($"text End Title: {title}", Show(), System.StringComparison.Ordinal);
            Assert.Equal(saved, GameProgress.StarsReceived[1]);
        }
    }
}
