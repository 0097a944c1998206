using System;
using GameHelper.Utilities;
using Pixelplacement;
using UnityEngine;
using UnityEngine.UI;

namespace GameHelper
{
    public class Helper : Singleton<Helper>
    {
        /// <summary>
        /// Runs the action after the given seconds (scaled time), on a WaitClass removed afterwards.
        /// </summary>
        public void WaitAndDo(float seconds, Action action)
        {
            var wait = gameObject.AddComponent<WaitClass>();
            wait.Wait = new WaitClass.Waiting(seconds, () =>
            {
                action();
                Destroy(wait);
            });
        }

        /// <summary>
        /// Runs the action once the test returns true, checked every frame.
        /// </summary>
        public void WaitUntil(Func<bool> test, Action action)
        {
            var wait = gameObject.AddComponent<WaitWhileClass>();
            wait.WaitWhile = new WaitWhileClass.While(test, () =>
            {
                action();
                Destroy(wait);
            });
        }

        /// <summary>
        /// Runs the action once the test returns false.
        /// </summary>
        public void WaitWhile(Func<bool> test, Action action)
        {
            WaitUntil(() => !test(), action);
        }

        public static void ChangeUIColor(Graphic graphic, Color color, float duration)
        {
            Tween.Color(graphic, color, duration, 0);
        }

        public static void ChangeSpriteColor(SpriteRenderer renderer, Color color, float duration)
        {
            Tween.Color(renderer, color, duration, 0);
        }

        public static Color ChangeColorAlpha(Color color, float alpha)
        {
            color.a = alpha;
            return color;
        }
    }
}
