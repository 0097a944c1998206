/*
 * Keeps one static list of spare objects for each type T. Despawn runs an optional callback and
 * adds the object to the list. Spawn removes and returns one object: the first that matches a
 * predicate or, with no predicate, the most recently added. It then runs an optional callback on
 * it.
 */
using System.Collections.Generic;

namespace Lean
{
    public static class LeanClassPool<T>
    where T : class
    {
        static List<T> cache = new List<T>();

        public static T Spawn()
        {
            return Spawn(null, null);
        }

        public static T Spawn(System.Action<T> onSpawn)
        {
            return Spawn(null, onSpawn);
        }

        public static T Spawn(System.Predicate<T> match)
        {
            return Spawn(match, null);
        }

        public static T Spawn(System.Predicate<T> match, System.Action<T> onSpawn)
        {
            // With no predicate the index is Count - 1, which is -1 on an empty list, so Spawn
            // returns null rather than creating an object.
            var index = match != null ? cache.FindIndex(match) : cache.Count - 1;

            if (index >= 0)
            {
                var instance = cache[index];

                cache.RemoveAt(index);

                if (onSpawn != null)
                {
                    onSpawn(instance);
                }

                return instance;
            }

            return default(T);
        }

        public static void Despawn(T instance)
        {
            Despawn(instance, null);
        }

        public static void Despawn(T instance, System.Action<T> onDespawn)
        {
            if (instance != null)
            {
                if (onDespawn != null)
                {
                    onDespawn(instance);
                }

                cache.Add(instance);
            }
        }
    }
}
