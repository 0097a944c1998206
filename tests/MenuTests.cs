/*
 * Drives the opening scenes and the main menu through play commands. MainMenu saves stars and
 * loads the menu scene; each fact then clicks, waits, scrolls or presses keys, and checks the Show
 * listing, the active scene name, PlayerPrefs and the collected Log.
 */
using System.Linq;
using GameHelper;
using Traffix;
using Traffix.MainMenu;
using Traffix.SavedData;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play.Scenes;

namespace Game.Tests
{
    /// <summary>The start, the main menu, the level list and the languages, driven as play/ drives them.</summary>
    public class MenuTests : GameTest
    {
        /// <summary>Starts at the main menu, with the given stars saved for the first levels.</summary>
        void MainMenu(params int[] unlockedStars)
        {
            // Stars are saved before the load so the level list reads them, and the assert
            // confirms the load reached MainMenu.
            SaveStars(unlockedStars);
            Engine.LoadScene(SceneLoader.MainMenuIndex);
            Do("wait 0.1");
            Assert.Equal("MainMenu", Scene);
        }

        [Fact]
        public void Start_FadesTheLogoIn_ThenTheMenuShowsItsTitleWordByWord_AndCyclesTheRoad()
        {
            // Scene 0 is the logo: its alpha is mid-fade at 0.5 s, it is still the logo at 4.5 s,
            // and it has become the menu by 5.1 s.
            Engine.LoadScene(0);
            Do("wait 0.5");
            Assert.InRange(Find<Image>("Logo").color.a, 0.3f, 0.7f);
            Do("wait 4");
            Assert.Equal("Logo", Scene);
            Do("wait 0.6");
            Assert.Equal("MainMenu", Scene);
            // A ScreenFader instance exists once the menu is up.
            Assert.NotNull(ScreenFader.Instance);
            // The title appears word by word: word 2 is missing at first and present 0.7 s later.
            Assert.DoesNotContain("Title Word 2", Show());
            Do("wait 0.7");
            Assert.Contains("Title Word 2", Show());
            var road = Find<SpriteRenderer>("Road");
            Assert.Equal("Road", road.sprite.name);
            // The road keeps the Road sprite while its colour changes within a second.
            var colour = road.color;
            Do("wait 1");
            Assert.NotEqual(colour, road.color);
        }

        [Fact]
        public void Play_OnAFreshSaveLoadsTheTutorial_ThenOpensTheLevelList_AndProgressOutlivesTheRun()
        {
            // A temp file backs PlayerPrefs, so the second Open reads back what the first session
            // wrote.
            var file = System.IO.Path.GetTempFileName();
            PlayerPrefs.Open(file);
            MainMenu();
            // On a fresh save, Play fades out (mid alpha at 0.5 s) and loads the tutorial, where
            // the fade has nearly cleared a second later.
            Do("click Play", "wait 0.5");
            Assert.InRange(Find<ScreenFader>().GetComponent<Image>().color.a, 0.3f, 0.7f);
            Do("wait 1");
            Assert.Equal("Tutorial", Scene);
            Do("wait 1");
            Assert.True(Find<ScreenFader>().GetComponent<Image>().color.a < 0.1f);

            // Reopening the same file, Play now shows the level list in the menu instead of
            // loading the tutorial.
            PlayerPrefs.Open(file);
            Engine.LoadScene(SceneLoader.MainMenuIndex);
            Do("wait 0.1", "click Play", "wait 3");
            Assert.Equal("MainMenu", Scene);
            Assert.Contains("button Play Level", Show());
            System.IO.File.Delete(file);
        }

        [Fact]
        public void SoundButton_MutesAndUnmutes()
        {
            MainMenu();
            // Sound toggles the static Muted flag and the AudioSource's mute, and hides the icon
            // button while muted.
            Do("click Sound");
            Assert.True(SoundManager.Muted);
            Assert.True(Find<AudioSource>().mute);
            Assert.DoesNotContain("button Sound Icon", Show());
            Do("click Sound");
            Assert.False(SoundManager.Muted);
            Assert.Contains("button Sound Icon", Show());
        }

        [Fact]
        public void Escape_ShowsTheToast_ASecondEscapeQuits_OnlyWhileItShows()
        {
            MainMenu();
            // The first Escape shows a toast that is gone by 3.5 s. Only an Escape pressed while
            // the toast shows requests quitting.
            Do("key Escape", "wait 1");
            Assert.Contains("text Toast Text: Press back again to exit", Show());
            Do("wait 2.5");
            Assert.DoesNotContain("Toast Text", Show());
            Do("key Escape", "wait 1");
            Assert.Contains("Toast Text", Show());
            Assert.False(Engine.QuitRequested);
            Do("key Escape");
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void LevelList_ShowsEachLevelsLockOrStars_BrightensTheSelected_AndPlaysOnlyUnlockedOnes()
        {
            // With stars 3 and 1 saved, the tutorial shows 3 stars, Paris 1 star and Tokyo a lock.
            // Only Paris, the selected entry, prints without a colour; the others show RGBA
            // starting 0.600.
            MainMenu(3, 1);
            Do("click Play", "wait 3");
            var show = Show();
            Assert.Contains("text City: Tutorial RGBA(0.600", show);
            Assert.Contains("image Stars 3 stars", show);
            Assert.Contains("text City: Paris\n", show.Replace("\r", ""));
            Assert.Contains("image Stars 1 stars", show);
            Assert.Contains("text City: Tokyo RGBA(0.600", show);
            Assert.Contains("image Lock", show);
            // Scrolling to the locked third entry hides Play Level; back at entry 0 it plays the
            // tutorial.
            Do("scroll Level Scroller 2");
            Assert.DoesNotContain("button Play Level", Show());
            Do("scroll Level Scroller 0", "click Play Level", "wait 2");
            Assert.Equal("Tutorial", Scene);
        }

        [Fact]
        public void HomeOrEscape_LeavesTheList_ForTheMenuWithItsCoverFade()
        {
            MainMenu(0);
            // Home in the list shows a Cover that is gone a second later, leaving the menu without
            // the list.
            Do("click Play", "wait 3", "click Home", "wait 0.2");
            Assert.Contains("object Cover", Show());
            Do("wait 1");
            Assert.DoesNotContain("Cover", Show());
            Assert.DoesNotContain("Play Level", Show());
            // Escape in the list also leaves it, without raising the quit toast.
            Do("click Play", "wait 3", "key Escape", "wait 1");
            Assert.DoesNotContain("Play Level", Show());
            Assert.DoesNotContain("Toast Text", Show());
        }

        [Fact]
        public void Languages_ListsEveryLanguage_AndSavingFrenchReloadsTheMenuInFrench()
        {
            MainMenu(0);
            Do("click Play", "wait 3", "click Languages");
            var names = Show();
            Assert.Contains("text City: Français", names);
            // Languages are listed with LevelButton entries named Language…, one per valid
            // language and with no Image children.
            var languages = Object.FindObjectsOfType<LevelButton>().Where(b => b.name.StartsWith("Language")).ToArray();
            Assert.Equal(LocalizationManager.validLanguages.Count, languages.Length);
            Assert.All(languages, b => Assert.Empty(b.GetComponentsInChildren<Image>()));
            // Entry 5 saves "fr" and the menu comes back in French, with the Play text and the
            // tutorial's city translated. Entry 0 restores English.
            Do("scroll Language Scroller 5", "click Save", "wait 0.1");
            Assert.Equal("fr", PlayerPrefs.GetString("Language"));
            Do("click Play", "wait 3");
            Assert.Contains("text Play Text: Jouer", Show());
            Assert.Contains("text City: Tutoriel", Show());
            Do("click Languages", "scroll Language Scroller 0", "click Save", "wait 0.1", "click Play", "wait 3");
            Assert.Contains("text Play Text: Play", Show());
        }

        [Fact]
        public void CloudButton_TurnsTheCloudChoiceOffAndOnAgain_ThroughTheCloudStandIn()
        {
            MainMenu();
            // The handler reaches the level's GameManager; the test brings one into the menu.
            var go = new GameObject("GameManager");
            go.SetActive(false);
            // levelData is set while the object is inactive, so the GameManager already has it
            // when it wakes.
            Set(go.AddComponent<GameManager>(), "levelData", Resources.Load<LevelData>("Data/LevelData/Level1"));
            go.SetActive(true);
            var list = LevelSelectScreen.Instance;
            // Each press flips UsingCloud. Turning it off logs a sign-out, and turning it back on
            // logs a sign-in.
            list.OnCloudButtonDown();
            Assert.Equal(1, PlayerPrefs.GetInt("UsingCloud"));
            list.OnCloudButtonDown();
            Assert.Equal(0, PlayerPrefs.GetInt("UsingCloud"));
            Assert.Contains("Cloud: sign out", Log);
            Log.Clear();
            list.OnCloudButtonDown();
            Assert.Equal(1, PlayerPrefs.GetInt("UsingCloud"));
            Assert.Contains(Log, l => l.StartsWith("Cloud: sign in"));
        }
    }
}
