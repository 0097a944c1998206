using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Play
{
    /// <summary>The start's typed commands: each one drives frames and input as a player would.</summary>
    public static class Commands
    {
        public static void Execute(string line)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            string rest = string.Join(" ", words.Skip(1));
            string allButLast = string.Join(" ", words.Skip(1).Take(words.Length - 2));
            switch (words[0])
            {
                case "wait": Engine.Run(Number(words[1])); break;
                case "click": Click(rest); break;
                case "tap": Press(rest, 0); break;
                case "hold": Press(allButLast, Number(words[^1])); break;
                case "key": Engine.Key(Enum.Parse<KeyCode>(rest, true)); Engine.Step(); break;
                case "scroll": Find<UIVerticalScroller>(allButLast)?.SnapToElement(int.Parse(words[^1])); Engine.Step(); break;
                case "pause": Engine.Pause(true); Engine.Step(); break;
                case "resume": Engine.Pause(false); Engine.Step(); break;
                case "show": Debug.Log(Show()); break;
                default: Debug.Log($"unknown command: {words[0]}"); break;
            }
        }

        static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        static T Find<T>(string name) where T : Component
        {
            var found = UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name);
            if (found == null) Debug.Log($"not found: {name}");
            return found;
        }

        /// <summary>Only an active, interactable button under enabled canvases and raycasters takes the tap.</summary>
        static void Click(string name)
        {
            var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name && Clickable(b));
            if (button == null) Debug.Log($"no button to click: {name}");
            else button.onClick.Invoke();
            Engine.Step();
        }

        static bool Clickable(Button b)
            => b.enabled && b.interactable && Visible(b) && b.GetComponentsInParents<GraphicRaycaster>().All(r => r.enabled);

        static bool Visible(Component c) => c.gameObject.activeInHierarchy && c.GetComponentsInParents<Canvas>().All(x => x.enabled);

        static T[] GetComponentsInParents<T>(this Component c)
        {
            var list = new System.Collections.Generic.List<T>();
            for (var t = c.transform; t != null; t = t.parent) list.AddRange(t.GetComponents<T>());
            return list.ToArray();
        }

        /// <summary>Presses the mouse on a named world object or a world point, holds it, then lets go.</summary>
        static void Press(string target, float seconds)
        {
            var parts = target.Split(' ');
            Vector3 world;
            if (parts.Length == 2 && float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var x)
                && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var y))
                world = new Vector3(x, y, 0);
            else
            {
                var t = Find<Transform>(target);
                if (t == null) return;
                world = t.position;
            }
            var pixels = Camera.main.WorldToScreenPoint(world);
            Engine.Mouse(pixels, true);
            Engine.Step();
            if (seconds > 0) Engine.Run(seconds);
            Engine.Mouse(pixels, false);
            Engine.Step();
        }

        /// <summary>The scene, its visible texts and images, the buttons that can be clicked, and the visible world objects.</summary>
        public static string Show()
        {
            var lines = new System.Collections.Generic.List<string> { $"scene {UnityEngine.SceneManagement.SceneManager.GetActiveScene().name}" };
            foreach (var g in UnityEngine.Object.FindObjectsOfType<Graphic>().Where(g => g.enabled && g.color.a > 0.05f && Visible(g)))
                if (g is TMP_Text text)
                    lines.Add($"text {g.name}: {text.text}{Alpha(g.color)}");
                else if (g is Image image && g.GetComponent<Button>() == null)
                    lines.Add($"image {g.name}{(image.sprite ? " " + image.sprite.name : "")}{(image.fillAmount < 1 ? $" fill {image.fillAmount:F2}" : "")}{Alpha(g.color)}{Animation(g.GetComponent<Animator>())}");
            foreach (var b in UnityEngine.Object.FindObjectsOfType<Button>().Where(Clickable))
                lines.Add($"button {b.name}");
            foreach (var r in UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.enabled && r.color.a > 0.05f))
                lines.Add($"object {r.name} {r.transform.position}{Alpha(r.color)}{Animation(r.GetComponent<Animator>())}");
            return string.Join(Environment.NewLine, lines);
        }

        static string Alpha(Color c) => c == Color.white ? "" : c.r == 1 && c.g == 1 && c.b == 1 ? $" alpha {c.a:F2}" : $" {c}";

        static string Animation(Animator a)
            => a == null ? "" : $" [{string.Join(" ", new[] { a.runtimeAnimatorController?.name, a.state }.Concat(a.triggers.Select(t => "+" + t)).Where(s => s != null))}]";
    }
}
