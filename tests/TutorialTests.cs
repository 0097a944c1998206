/*
 * Drives the tutorial from the main menu as a player would, using scripted clicks, taps, holds and
 * waits, then checks the scene, the light, the cars and the shown UI after each step. Every check
 * depends on the timing of the steps before it, so the waits cannot be shortened or reordered.
 */
using System.Linq;
using Traffix;
using Traffix.SavedData;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TutorialTests : GameTest
    {
        [Fact]
        public void Tutorial_CrashesTwoCarsToTeach_ClearsTheWreck_ThenRunsAsALevel_AndLeadsToLevel1()
        {
            Engine.LoadScene(SceneLoader.MainMenuIndex);
            Do("wait 0.1", "click Play", "wait 1.2");
            Assert.Equal("Tutorial", Scene);
            Assert.False(GameManager.Instance.CanFail);
            Assert.True(GameProgress.LevelUnlocked(0) && GameProgress.LevelUnlocked(1));

            // After the tap, the light is red and the car on Path A waits at x = -1.6.
            Do("tap Light", "wait 2.5");
            var light = Object.FindObjectOfType<TrafficLight>();
            Assert.False(light.IsGreen);
            var waiting = Object.FindObjectsOfType<Cars>().Single(c => c.CurrentPath.name == "Path A");
            Assert.Equal(new Vector3(-1.6f, 0, 0), waiting.transform.position);

            Do("wait 1.8");
            Assert.True(light.IsGreen);
            // With no further tap, the light is green again 1.8 seconds later and two cars are
            // damaged.
            Assert.Equal(2, Object.FindObjectsOfType<Cars>().Count(c => c.CurrentCarStatus == CarStatus.Damaged));
            Assert.Contains("text Tutorial Text: The crash crossed out a diamond.", Show());
            Assert.Contains("image Diamond 1 [Diamond +Cross]", Show());
            // While the wreck remains, tapping leaves the light green.
            Do("tap Light");
            Assert.True(light.IsGreen);

            // A 1.1-second hold at (-1.2, 0) clears one wreck.
            Do("hold -1.2 0 1.1", "wait 0.1");
            // The cleared wreck went back to the pool, and State5 takes it out again for its new car.
            Assert.NotEqual(CarStatus.Damaged, waiting.CurrentCarStatus);
            Assert.True(waiting.transform.position.x < -8);
            Assert.False(light.IsGreen);
            // The second hold clears the other wreck, and 4 seconds later a new car waits at x =
            // -1.6.
            Do("hold 0 -1.5 1.1", "wait 4");
            Assert.Contains("text Tutorial Text: Tap the light to stop", Show());
            Assert.Contains("object Car(Clone) (-1.60, 0.00, 0.00)", Show());
            Do("tap Light");
            Assert.True(light.IsGreen);
            // Thirty seconds of running after the second tap is enough to complete the level.
            Do("tap Light", "wait 30");
            Assert.Contains("text End Title: Completed!", Show());
            Do("click Play Next", "wait 2");
            Assert.Equal("1", Scene);
        }
    }
}
