/*
 * Checks helper and game classes one at a time against the test engine. Each fact builds its
 * objects, moves simulated time on with Engine.Step or Engine.Run, and asserts on the state that
 * follows. Private fields are read through Get and written through Set, which comes from
 * Play.Scenes by the static using. Since the class derives from GameTest, an Exception line logged
 * during a fact fails it when the fact is disposed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameHelper;
using GameHelper.UI;
using GameHelper.Utilities;
using Lean;
using Traffix;
using Traffix.SavedData;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play.Scenes;

namespace Game.Tests
{
    public class CoreTests : GameTest
    {
        /// <summary>
        /// Instance fields of any visibility, so Get can reach private fields such as the pool's
        /// clones list.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        /// <summary>
        /// Looks the field up on the runtime type. GetField returns null for an unknown name, so a
        /// mistyped name fails here with a NullReferenceException rather than with a failed
        /// assertion.
        /// </summary>
        static object Get(object o, string f) => o.GetType().GetField(f, Any).GetValue(o);

        /// <summary>
        /// A bare reference type for LeanClassPool: Assert.Same tells pooled items apart by
        /// identity, and Id gives the predicates something to match.
        /// </summary>
        class Item { public int Id; }

        [Fact]
        public void LocalizationFindsCodesIgnoringCaseAndSpaces_InALanguageSetBeforeTheFirstLookup()
        {
            // French is chosen before any GetMessage call, as the test name asks. Switching to
            // English afterwards must still change the messages that come back.
            LocalizationManager.userLanguage = "fr";
            Assert.Equal("Jouer", LocalizationManager.GetMessage("play"));
            LocalizationManager.userLanguage = "en";
            // An upper-case code and a code with its space removed both resolve to the same
            // message, so lookup ignores case and spaces.
            Assert.Equal("Play Again", LocalizationManager.GetMessage("PLAY AGAIN"));
            Assert.Equal("Play Again", LocalizationManager.GetMessage("playagain"));
            // An unknown code yields "?", not null or an exception.
            Assert.Equal("?", LocalizationManager.GetMessage("no such code"));
        }

        [Fact]
        public void ProgressKeepsBestUnlocksNextAndReloads()
        {
            // Sized for three levels, which is also the length StarsReceived must have after the
            // reload below.
            GameProgress.Load(3, false);
            // A zero-star result still marks level 0 as played (Stars0) but leaves level 1 Locked.
            // The later two-star run is what unlocks it.
            GameProgress.SetStar(0, 0, false);
            Assert.Equal(LevelState.Stars0, GameProgress.StarsReceived[0]);
            Assert.Equal(LevelState.Locked, GameProgress.StarsReceived[1]);
            GameProgress.SetStar(0, 2, false);
            // A worse result afterwards does not lower the saved best, so level 0 stays at Stars2.
            GameProgress.SetStar(0, 1, false);
            Assert.Equal(LevelState.Stars2, GameProgress.StarsReceived[0]);
            Assert.Equal(LevelState.Stars0, GameProgress.StarsReceived[1]);

            // Loading again reads the saved state back: the best result of level 0, the unlocked
            // level 1 and the still locked level 2.
            GameProgress.Load(3, false);
            Assert.Equal(new[] { LevelState.Stars2, LevelState.Stars0, LevelState.Locked }, GameProgress.StarsReceived);
        }

        [Fact]
        public void EndGameInfoGivesStatusAndCarsCrossed()
        {
            // With the same 7 of 10 cars, the third and fourth arguments alone decide between
            // Failure and VIPCrashed, while 10 of 10 gives Success.
            Assert.Equal(EndGameInfo.EndGameStatus.Success, new EndGameInfo(10, 10, 5, 5, true, false).Status);
            Assert.Equal(EndGameInfo.EndGameStatus.Failure, new EndGameInfo(7, 10, 4, 6, true, false).Status);
            Assert.Equal(EndGameInfo.EndGameStatus.VIPCrashed, new EndGameInfo(7, 10, 1, 1, true, false).Status);
            // GetCarCrossed formats the first two arguments as "7 / 10".
            Assert.Equal("7 / 10", new EndGameInfo(7, 10, 1, 1, true, false).GetCarCrossed());
        }

        [Fact]
        public void PoolsSpawnDespawnAndReuse()
        {
            var prefab = Engine.Prefab(new GameObject("P"));
            var pool = new GameObject("pool").AddComponent<SimplePooling>();
            pool.Prefab = prefab;
            pool.SpawnPrefab();
            pool.SpawnPrefab();
            // ToList copies the list, so later checks hold on to the first two instances whatever
            // the pool does to its own list.
            var clones = ((List<GameObject>)Get(pool, "clones")).ToList();
            Assert.True(clones[0].activeSelf && clones[1].activeSelf && clones[0] != clones[1]);
            // Despawn deactivates the later clone, clones[1], and leaves clones[0] alone; the
            // check comes after one frame.
            pool.DespawnPrefab();
            Engine.Step();
            Assert.True(clones[0].activeSelf);
            Assert.False(clones[1].activeSelf);
            // A new spawn reuses the inactive clone at the same index instead of making a third
            // object.
            pool.SpawnPrefab();
            Assert.Same(clones[1], ((List<GameObject>)Get(pool, "clones"))[1]);
            Assert.True(clones[1].activeSelf);

            var delayed = new GameObject("delayed").AddComponent<SimpleDelayedPooling>();
            delayed.Prefab = Engine.Prefab(new GameObject("D"));
            // With a 0.5 s delay the clone is still active at 0.4 s and inactive by 0.6 s, with no
            // despawn call from the test.
            delayed.DespawnDelay = 0.5f;
            delayed.SpawnPrefab();
            // Single also proves that one spawn made exactly one D(Clone) object.
            var clone = Object.FindObjectsOfType<GameObject>().Single(g => g.name == "D(Clone)");
            Engine.Run(0.4f);
            Assert.True(clone.activeSelf);
            Engine.Run(0.2f);
            Assert.False(clone.activeSelf);

            // An empty class pool returns null rather than making a new item.
            Assert.Null(LeanClassPool<Item>.Spawn());
            Item a = new Item { Id = 1 }, b = new Item { Id = 2 }, c = new Item { Id = 3 };
            int despawned = 0, spawned = 0;
            // Despawn runs its callback once per item, so the count is three.
            foreach (var i in new[] { a, b, c }) LeanClassPool<Item>.Despawn(i, _ => despawned++);
            Assert.Equal(3, despawned);
            // Both b and c match Id >= 2, and b comes back, so a predicate search meets b before
            // c. The plain Spawn that follows then returns c, the last item added.
            Assert.Same(b, LeanClassPool<Item>.Spawn(x => x.Id >= 2));
            // A predicate that matches nothing returns null and takes nothing out, since c and a
            // still come back afterwards.
            Assert.Null(LeanClassPool<Item>.Spawn(x => x.Id == 9));
            Assert.Same(c, LeanClassPool<Item>.Spawn());
            // The overload that takes an action runs it on the item it returns, exactly once.
            Assert.Same(a, LeanClassPool<Item>.Spawn(_ => spawned++));
            Assert.Equal(1, spawned);
            // Three spawns have emptied the pool again.
            Assert.Null(LeanClassPool<Item>.Spawn());
        }

        [Fact]
        public void ScreenFaderFadesOnceAndKeepsSpriteForBadIndex()
        {
            var parent = new GameObject("canvas");
            var go = new GameObject("fader");
            go.transform.SetParent(parent.transform);
            var image = go.AddComponent<Image>();
            var fader = go.AddComponent<ScreenFader>();
            var first = new Sprite("first");
            // FadeImages holds a single sprite, so index 1 later is out of range.
            Set(fader, "FadeImages", new[] { first });
            Engine.Step();

            int done = 0;
            // StartFade is static and reaches the fader without the local reference.
            ScreenFader.StartFade(ScreenFader.FadeType.FadeIn, 1f, () => done++);
            Engine.Run(0.5f);
            // Halfway through a one-second fade-in the alpha is near 0.5 and the callback has not
            // run yet.
            Assert.InRange(image.color.a, 0.4f, 0.6f);
            Assert.Equal(0, done);
            // Past the duration the alpha is exactly 1 and the callback has run once.
            Engine.Run(0.6f);
            Assert.Equal(1f, image.color.a);
            Assert.Equal(1, done);

            // A fade-out without a callback ends at Color.clear, with every channel at 0, and
            // leaves the counter unchanged.
            ScreenFader.StartFade(ScreenFader.FadeType.FadeOut, 1f);
            Engine.Run(1.1f);
            Assert.Equal(Color.clear, image.color);
            Assert.Equal(1, done);

            // A callback that starts another fade keeps that fade's own callback.
            ScreenFader.StartFade(ScreenFader.FadeType.FadeIn, 0.5f, () => ScreenFader.StartFade(ScreenFader.FadeType.FadeOut, 0.5f, () => done++));
            // The 1.2 s covers both 0.5 s fades. Only the inner fade's callback counts, so done
            // rises by one.
            Engine.Run(1.2f);
            Assert.Equal(Color.clear, image.color);
            Assert.Equal(2, done);

            fader.ChangeFadeImage(0);
            Assert.Same(first, image.sprite);
            // Index 1 is past the one-entry array: the sprite stays and a warning is logged rather
            // than an exception, which Dispose would fail on.
            fader.ChangeFadeImage(1);
            Assert.Same(first, image.sprite);
            Assert.Contains(Log, l => l.StartsWith("Warning: ScreenFader"));
        }

        [Fact]
        public void WaitersFireOnceAndWaitRunsAgainAfterReset()
        {
            var wait = new GameObject("w").AddComponent<WaitClass>();
            int waited = 0;
            // The callback fires once at 0.5 s and not again while time runs on. ResetTime starts
            // the same countdown over from zero.
            wait.Wait = new WaitClass.Waiting(0.5f, () => waited++);
            Engine.Run(0.4f);
            Assert.Equal(0, waited);
            Engine.Run(0.2f);
            Assert.Equal(1, waited);
            Engine.Run(0.5f);
            Assert.Equal(1, waited);
            wait.ResetTime();
            Engine.Run(0.4f);
            Assert.Equal(1, waited);
            Engine.Run(0.2f);
            Assert.Equal(2, waited);

            var whileWait = new GameObject("ww").AddComponent<WaitWhileClass>();
            bool ready = false;
            int fired = 0;
            // The callback fires on the first frame after the condition turns true, only once, and
            // the waiter then reports Done.
            whileWait.WaitWhile = new WaitWhileClass.While(() => ready, () => fired++);
            Engine.Run(0.2f);
            Assert.Equal(0, fired);
            ready = true;
            Engine.Step();
            Assert.Equal(1, fired);
            Engine.Run(0.2f);
            Assert.Equal(1, fired);
            Assert.True(whileWait.Done);
        }

        [Fact]
        public void CameraResizeScalesOnlyForNarrowerTarget()
        {
            var cam = new GameObject("cam").AddComponent<Camera>();
            // The 1.5 target shrinks orthographicSize below 5, Unity's default. The wider 2.0
            // target leaves it at 5, so only a target narrower than the screen rescales.
            cam.gameObject.AddComponent<CameraResize>().targetAspect = 1.5f;
            var wide = new GameObject("wide").AddComponent<Camera>();
            wide.gameObject.AddComponent<CameraResize>().targetAspect = 2f;
            Engine.Step();
            Assert.Equal(4.22f, cam.orthographicSize, 2);
            Assert.Equal(5f, wide.orthographicSize);
        }

        [Fact]
        public void EscapeClicksTheButton()
        {
            var button = new GameObject("b").AddComponent<Button>();
            button.gameObject.AddComponent<ClickOnBackPress>();
            int clicks = 0;
            button.onClick.AddListener(() => clicks++);
            Engine.Step();
            Assert.Equal(0, clicks);
            // No click happens before the key; after Escape, the two frames give exactly one
            // click.
            Engine.Key(KeyCode.Escape);
            Engine.Step();
            Engine.Step();
            Assert.Equal(1, clicks);
        }

        [Fact]
        public void FadeMusicReachesVolumeThenCallsBack()
        {
            var go = new GameObject("sound");
            // The object stays inactive while Music and SFX are wired, so both components already
            // see them when SetActive(true) wakes them.
            go.SetActive(false);
            var source = go.AddComponent<AudioSource>();
            var sound = go.AddComponent<SoundManager>();
            sound.Music = new[] { source };
            sound.SFX = source;
            var fade = go.AddComponent<FadeMusic>();
            go.SetActive(true);

            int called = 0;
            // With -1 as the first argument the source is still at volume 1 after 0.5 s and the
            // callback has not run.
            fade.StartFade(-1, 0.2f, 1f, () => called++);
            Engine.Run(0.5f);
            Assert.Equal(1f, source.volume);
            Assert.Equal(0, called);

            // With index 0 and 1 s given, the volume is between 0.21 and 0.4 at 0.9 s, and exactly
            // 0.2 with one callback by 1.1 s.
            fade.StartFade(0, 0.2f, 1f, () => called++);
            Engine.Run(0.9f);
            Assert.InRange(source.volume, 0.21f, 0.4f);
            Assert.Equal(0, called);
            Engine.Run(0.2f);
            Assert.Equal(0.2f, source.volume);
            Assert.Equal(1, called);
        }
    }
}
