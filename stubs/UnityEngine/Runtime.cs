// Stand-in for Unity's runtime services: Time, Input, Screen, Camera, Debug, Application, PlayerPrefs,
// Resources, Social, attributes, the named blank assets (Sprite, AudioClip, Material, ...) and UnityEngine.Events.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime => unscaledDeltaTime * timeScale;
        /// <summary>
        /// Always one sixtieth of a second, so time advances per frame and not by the clock, unlike
        /// Unity, which measures each frame.
        /// </summary>
        public static float unscaledDeltaTime => 1f / 60f;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        internal static void Reset() { timeScale = 1f; time = 0; frameCount = 0; }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        static bool held, down;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// Only button 0 can read as pressed; Unity also reports the other buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        internal static void SetMouse(Vector3 pixels, bool press)
        {
            mousePosition = pixels;
            down = press && !held;
            held = press;
        }
        internal static void EndFrame() { down = false; keysDown.Clear(); }
        internal static void Reset() { held = down = false; keysDown.Clear(); mousePosition = Vector3.zero; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080, whereas Unity reports the actual screen or window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        /// <summary>
        /// Takes the first enabled camera found, without Unity's check for the MainCamera tag.
        /// </summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled);
        float UnitsPerPixel => 2 * orthographicSize / Screen.height;
        /// <summary>
        /// Works as an orthographic camera with no rotation and ignores p.z, so the result keeps
        /// the camera's z. With size 5, one unit is 108 pixels, and pixel (960, 540) maps to the
        /// camera position.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
            => transform.position + new Vector3((p.x - Screen.width / 2f) * UnitsPerPixel, (p.y - Screen.height / 2f) * UnitsPerPixel, 0);
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var d = p - transform.position;
            return new Vector3(d.x / UnitsPerPixel + Screen.width / 2f, d.y / UnitsPerPixel + Screen.height / 2f, 0);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log?.Invoke(message?.ToString());
        public static void LogWarning(object message) => Log("Warning: " + message);
        public static void LogError(object message) => Log("Error: " + message);
        public static void LogException(Exception e) => Log("Exception: " + e);
        /// <summary>
        /// Empty here, unlike Unity, which breaks into an attached native debugger.
        /// </summary>
        public static void DebugBreak() { }
    }

    public static class Application
    {
        /// <summary>
        /// Starts at 0 rather than Unity's -1, and setting it leaves deltaTime at its fixed step.
        /// </summary>
        public static int targetFrameRate { get; set; }
        public static void Quit() => Engine.QuitRequested = true;
    }

    /// <summary>Kept in memory and written through to the file that the host names (none: memory only).</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static string file;

        public static void Open(string path)
        {
            values.Clear();
            file = path;
            if (file != null && File.Exists(file))
                foreach (var line in File.ReadAllLines(file).Where(l => l.Contains('\t')))
                    values[line.Substring(0, line.IndexOf('\t'))] = line.Substring(line.IndexOf('\t') + 1);
        }
        public static bool HasKey(string key) => values.ContainsKey(key);
        /// <summary>
        /// Reads the same text store as GetString, so a number saved with SetString still parses;
        /// Unity keeps ints and strings apart.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static void SetString(string key, string value) => Set(key, value);
        public static void Save()
        {
            if (file != null) File.WriteAllLines(file, values.Select(p => p.Key + "\t" + p.Value));
        }
        /// <summary>
        /// Each set rewrites the whole file at once, where Unity writes on Save or on quit.
        /// </summary>
        static void Set(string key, string value)
        {
            values[key] = value;
            Save();
        }
    }

    /// <summary>Files under Resources/ beside the program: a .txt gives a TextAsset, a .json a ScriptableObject with its public fields filled.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type type)
        {
            path = path.Replace('\\', '/');
            if (cache.TryGetValue(path, out var found)) return found;
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            Object asset = null;
            if (File.Exists(file + ".txt"))
                asset = new TextAsset { text = File.ReadAllText(file + ".txt") };
            else if (File.Exists(file + ".json"))
            {
                var so = ScriptableObject.CreateInstance(type);
                foreach (var p in JsonDocument.Parse(File.ReadAllText(file + ".json")).RootElement.EnumerateObject())
                {
                    var f = type.GetField(p.Name);
                    f?.SetValue(so, p.Value.Deserialize(f.FieldType));
                }
                asset = so;
            }
            if (asset != null)
            {
                asset.name = Path.GetFileName(path);
                cache[path] = asset;
            }
            return asset;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        /// <summary>
        /// Only constructs the object; Unity would also send Awake and OnEnable.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type);
    }

    /// <summary>Named blanks: there is no art, sound or shader here.</summary>
    public class Sprite : Object { public Sprite(string name) { this.name = name; } }
    public class AudioClip : Object { public AudioClip(string name) { this.name = name; } }
    public class RuntimeAnimatorController : Object { public RuntimeAnimatorController(string name) { this.name = name; } }
    public class AnimationCurve { }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Material(string name) { this.name = name; }
        public float GetFloat(string property) => floats.TryGetValue(property, out var v) ? v : 0f;
        public void SetFloat(string property, float value) => floats[property] = value;
    }

    public class Renderer : Behaviour { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Canvas : Behaviour { }
    public class Rigidbody2D : Component { }

    public class Social
    {
        /// <summary>
        /// Always false, unlike Unity, where it reflects the platform's sign-in.
        /// </summary>
        public class LocalUser { public bool authenticated => false; }
        public LocalUser localUser { get; } = new LocalUser();
        public static Social Active { get; } = new Social();
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent : ICloneable
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke()
        {
            foreach (var l in listeners.ToList()) l();
        }
        public object Clone()
        {
            var copy = (UnityEvent)MemberwiseClone();
            copy.listeners = listeners.ToList();
            return copy;
        }
    }
}
