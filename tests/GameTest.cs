using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Play;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Every test starts from a reset engine and the game's statics as they were at first load, with the
    /// build scenes registered and Debug lines collected; an exception logged during a test fails it.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        static readonly List<(FieldInfo field, object value)> statics = typeof(Traffix.GameManager).Assembly.GetTypes()
            .Where(t => !t.IsGenericTypeDefinition)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(f => !f.IsLiteral && !f.IsInitOnly)
            .Select(f => (f, f.GetValue(null))).ToList();

        protected readonly List<string> Log = new List<string>();

        protected GameTest()
        {
            foreach (var (field, value) in statics) field.SetValue(null, value);
            Engine.Reset();
            Engine.Log = Log.Add;
            Scenes.Register();
        }

        /// <summary>Runs play's commands, one a line.</summary>
        protected void Do(params string[] commands)
        {
            foreach (var c in commands) Commands.Execute(c);
        }

        protected string Show() => Commands.Show();

        protected static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

        /// <summary>Saves the given stars for the first levels, as a finished run would.</summary>
        protected static void SaveStars(int[] stars)
        {
            for (int i = 0; i < stars.Length; i++) PlayerPrefs.SetInt("Level" + i, stars[i] + 1);
        }

        protected static T Find<T>(string name = null) where T : UnityEngine.Object
            => UnityEngine.Object.FindObjectsOfType<T>().First(o => name == null || o.name == name);

        public void Dispose()
        {
            Assert.DoesNotContain(Log, l => l.StartsWith("Exception"));
        }
    }
}
