// Stand-in for the Lean Pool package: clones of a prefab are reused instead of made anew.
// A despawned clone is deactivated (after its delay) and handed out again by the next spawn of its prefab.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Lean
{
    public static class LeanPool
    {
        static readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();
        static readonly Dictionary<GameObject, List<GameObject>> free = new Dictionary<GameObject, List<GameObject>>();

        public static T Spawn<T>(T prefab, Vector3 position, Quaternion rotation) where T : Object
        {
            var template = (prefab as GameObject) ?? ((Component)(Object)prefab).gameObject;
            free.TryGetValue(template, out var list);
            var clone = list?.FirstOrDefault(g => g);
            if (clone != null)
            {
                list.Remove(clone);
                clone.transform.position = position;
                clone.transform.rotation = rotation;
                clone.SetActive(true);
            }
            else
            {
                clone = Object.Instantiate(template, position, rotation);
                prefabOf[clone] = template;
            }
            return prefab is GameObject ? (T)(Object)clone : (T)(Object)clone.GetComponent(typeof(T));
        }

        public static void Despawn(Object clone, float delay = 0f)
        {
            var go = (clone as GameObject) ?? ((Component)clone).gameObject;
            float left = delay;
            Engine.AddTicker(() =>
            {
                left -= Time.deltaTime;
                if (left > 0) return true;
                if (!go) return false;
                if (!prefabOf.TryGetValue(go, out var template))
                {
                    Object.Destroy(go);
                    return false;
                }
                go.SetActive(false);
                if (!free.TryGetValue(template, out var list)) free[template] = list = new List<GameObject>();
                if (!list.Contains(go)) list.Add(go);
                return false;
            }, delay <= 0);
        }

        internal static void Clear()
        {
            prefabOf.Clear();
            free.Clear();
        }
    }
}
