// Stand-in for DOTween (DG.Tweening): only the shortcuts and settings the game's scripts call.
// Tweens advance with UnityEngine.EngineLoop's frame (scaled deltaTime), linearly, start value taken after the delay.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal UnityEngine.Object target;
        internal Func<Vector3> get;
        internal Action<Vector3> set;
        internal Vector3 from, to;
        internal float duration, delay, elapsed;
        internal bool started, finished;
        internal TweenCallback onComplete;
    }

    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
            => DOTween.Add(target, () => new Vector3(target.color.a, 0f), v => { var c = target.color; c.a = v.x; target.color = c; }, new Vector3(endValue, 0f), duration);
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
            => DOTween.Add(target, () => new Vector3(target.alpha, 0f), v => target.alpha = v.x, new Vector3(endValue, 0f), duration);
        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => DOTween.Add(target, () => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue), duration);
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener Add(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 to, float duration)
        {
            var t = new Tweener { target = target, get = get, set = set, to = to, duration = duration };
            tweens.Add(t);
            return t;
        }

        internal static void Clear() => tweens.Clear();

        /// <summary>
        /// Every tween here moves linearly, unlike DOTween, whose default ease is Ease.OutQuad.
        /// Values in between differ, but the end value and the time it is reached match.
        /// </summary>
        internal static void Advance(float dt)
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.finished) continue;
                if (!t.target) { t.finished = true; continue; }
                if (!t.started)
                {
                    t.delay -= dt;
                    if (t.delay > 1e-6f) continue;
                    t.started = true;
                    t.from = t.get();
                    t.elapsed = -t.delay;
                }
                else t.elapsed += dt;
                if (t.elapsed >= t.duration - 1e-5f)
                {
                    t.set(t.to);
                    t.finished = true;
                    try { t.onComplete?.Invoke(); }
                    catch (Exception e) { Debug.LogException(e); }
                }
                else t.set(Vector3.Lerp(t.from, t.to, t.elapsed / t.duration));
            }
            tweens.RemoveAll(t => t.finished);
        }
    }
}
