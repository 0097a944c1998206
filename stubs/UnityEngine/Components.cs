// Stand-in for Unity's Animator, AudioSource, 2D colliders and Physics2D overlap tests, layers and
// UnityEngine.SceneManagement:
// state kept so a frame can be read back in text; no drawing, sound or physics engine.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        public RuntimeAnimatorController runtimeAnimatorController;
        /// <summary>The last state played and the triggers set since, by name.</summary>
        public string state;
        public List<string> triggers = new List<string>();

        public static int StringToHash(string name)
        {
            int hash = name.Aggregate(17, (h, ch) => h * 31 + ch);
            names[hash] = name;
            return hash;
        }
        /// <summary>
        /// A hash that StringToHash never produced throws KeyNotFoundException here, in Play and
        /// SetTrigger alike, whereas Unity's Animator only logs a warning for an unknown state or
        /// parameter.
        /// </summary>
        public void Play(int stateHash) { state = names[stateHash]; triggers.Clear(); }
        public void SetTrigger(int id) => triggers.Add(names[id]);
        public void StopPlayback() { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute;
        public void Play() { }
        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f) { }
    }

    public class Collider2D : Behaviour
    {
        internal Vector2 center => transform.position;
        /// <summary>
        /// Colliders of any other shape never touch anything here, so CircleCastAll skips them,
        /// unlike Unity, which tests every 2D collider shape.
        /// </summary>
        internal virtual bool Touches(Vector2 point, float radius) => false;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override bool Touches(Vector2 point, float r)
            => Vector2.Distance(point, center) <= r + radius * Mathf.Max(Mathf.Abs(transform.localScale.x), Mathf.Abs(transform.localScale.y));
    }

    /// <summary>An axis-aligned box.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override bool Touches(Vector2 point, float r)
        {
            float hx = size.x * Mathf.Abs(transform.localScale.x) / 2, hy = size.y * Mathf.Abs(transform.localScale.y) / 2;
            var c = center;
            var nearest = new Vector2(Mathf.Clamp(point.x, c.x - hx, c.x + hx), Mathf.Clamp(point.y, c.y - hy, c.y + hy));
            return Vector2.Distance(point, nearest) <= r;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    /// <summary>
    /// CircleCastAll ignores its direction and distance here, whereas Unity sweeps the circle along
    /// them.
    /// </summary>
    public static class Physics2D
    {
        /// <summary>With a zero direction this is an overlap test: every active collider in the mask that the circle touches.</summary>
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
            => Object.FindObjectsOfType<Collider2D>()
                .Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Touches(origin, radius))
                .Select(c => new RaycastHit2D { collider = c }).ToArray();
    }

    public struct LayerMask
    {
        static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Vehicle", "TrafficLight", "CarCollisionLayer1", "CarCollisionLayer2" };
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static int NameToLayer(string name) => string.IsNullOrEmpty(name) ? -1 : System.Array.IndexOf(layers, name);
        public static int GetMask(params string[] names) => names.Select(NameToLayer).Where(i => i >= 0).Aggregate(0, (m, i) => m | (1 << i));
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static int sceneCountInBuildSettings => Engine.scenes.Count;
        public static Scene GetActiveScene() => new Scene { name = Engine.scenes[Engine.activeScene].name, buildIndex = Engine.activeScene };
        /// <summary>Loads at the start of the next frame.</summary>
        public static void LoadScene(string name) => Engine.pendingScene = Engine.scenes.FindIndex(s => s.name == name);
        /// <summary>Reaches progress 0.9 over the next frames, then loads at the first frame that allows activation.</summary>
        public static AsyncOperation LoadSceneAsync(int index)
        {
            var op = new AsyncOperation { scene = index };
            Engine.operations.Add(op);
            return op;
        }
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int index) => index >= 0 && index < Engine.scenes.Count ? Engine.scenes[index].path : "";
    }
}
