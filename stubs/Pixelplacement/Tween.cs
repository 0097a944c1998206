// Stand-in for the Pixelplacement tween library: changes a colour or a shader float over a duration after a
// delay, then calls the completion callback. A new tween of the same target and property replaces the old one.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Pixelplacement
{
    public static class Tween
    {
        public enum LoopType { None }

        static readonly Dictionary<(object, string), object> running = new Dictionary<(object, string), object>();

        public static void Color(Graphic target, UnityEngine.Color endValue, float duration, float delay, AnimationCurve easeCurve = null,
            LoopType loop = LoopType.None, Action startCallback = null, Action completeCallback = null, bool unscaledTime = false)
            => Run(target, "color", () => target.color, c => target.color = c, UnityEngine.Color.Lerp, endValue, duration, delay, startCallback, completeCallback, unscaledTime);

        public static void Color(SpriteRenderer target, UnityEngine.Color endValue, float duration, float delay, AnimationCurve easeCurve = null,
            LoopType loop = LoopType.None, Action startCallback = null, Action completeCallback = null, bool unscaledTime = false)
            => Run(target, "color", () => target.color, c => target.color = c, UnityEngine.Color.Lerp, endValue, duration, delay, startCallback, completeCallback, unscaledTime);

        public static void ShaderFloat(Material target, string propertyName, float endValue, float duration, float delay, AnimationCurve easeCurve = null,
            LoopType loop = LoopType.None, Action startCallback = null, Action completeCallback = null, bool unscaledTime = false)
            => Run(target, propertyName, () => target.GetFloat(propertyName), v => target.SetFloat(propertyName, v), Mathf.Lerp, endValue, duration, delay, startCallback, completeCallback, unscaledTime);

        /// <summary>With no delay and no duration the value is set at once.</summary>
        static void Run<T>(object target, string property, Func<T> get, Action<T> set, Func<T, T, float, T> lerp, T end,
            float duration, float delay, Action start, Action complete, bool unscaled)
        {
            var id = new object();
            var key = (target, property);
            running[key] = id;
            float elapsed = -delay;
            bool begun = false;
            T from = default(T);
            Engine.AddTicker(() =>
            {
                if (!ReferenceEquals(running.GetValueOrDefault(key), id) || (target is UnityEngine.Object o && !o)) return false;
                if (!begun && elapsed >= 0)
                {
                    begun = true;
                    from = get();
                    start?.Invoke();
                }
                if (begun)
                {
                    float t = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
                    set(lerp(from, end, t));
                    if (t >= 1)
                    {
                        running.Remove(key);
                        complete?.Invoke();
                        return false;
                    }
                }
                elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                return true;
            }, delay <= 0 && duration <= 0);
        }
    }
}
