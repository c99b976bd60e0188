// Stand-in for the DOTween tween library (DG.Tweening). Written from what src/ calls; not the
// library's code. Tweens advance in the engine stand-in's frame loop on scaled time, read their
// start value when they first run, set the end value exactly at the end and then call OnComplete
// once.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease
    {
        OutQuad,
        Linear,
        InQuart,
    }

    public enum PathType
    {
        Linear,
    }

    public enum PathMode
    {
        Full3D,
    }

    public delegate void TweenCallback();

    public class Tween
    {
        internal object target;
        internal float duration;
        internal double elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool started;
        internal Action begin;
        internal Action<float> apply;

        internal float Eased(float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InQuart:
                    return t * t * t * t;
                default:
                    return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public class Tweener : Tween
    {
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener To(object target, float duration, Action begin, Action<float> apply)
        {
            Tweener t = new Tweener { target = target, duration = duration, begin = begin, apply = apply };
            tweens.Add(t);
            return t;
        }

        internal static int Kill(object target)
        {
            return tweens.RemoveAll(t => t.target == target);
        }

        internal static void Step(float dt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!tweens.Contains(t))
                {
                    continue;
                }
                if (t.target is UnityEngine.Object o && o == null)
                {
                    tweens.Remove(t);
                    continue;
                }
                if (!t.started)
                {
                    t.started = true;
                    t.begin();
                }
                t.elapsed += dt;
                bool end = t.elapsed + 1e-6 >= t.duration;
                t.apply(end ? 1 : t.Eased((float)(t.elapsed / t.duration)));
                if (end)
                {
                    tweens.Remove(t);
                    if (t.onComplete != null)
                    {
                        t.onComplete();
                    }
                }
            }
        }

        internal static void Reset()
        {
            tweens.Clear();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener Float(Transform target, float duration, Func<float> get, Action<float> set, float to)
        {
            float from = 0;
            return DOTween.To(target, duration, () => from = get(), k => set(from + (to - from) * k));
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return Float(target, duration, () => target.position.x, v => target.position = new Vector3(v, target.position.y, target.position.z), endValue);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Float(target, duration, () => target.position.y, v => target.position = new Vector3(target.position.x, v, target.position.z), endValue);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Float(target, duration, () => target.localPosition.x, v => target.localPosition = new Vector3(v, target.localPosition.y, target.localPosition.z), endValue);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Float(target, duration, () => target.localPosition.y, v => target.localPosition = new Vector3(target.localPosition.x, v, target.localPosition.z), endValue);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Float(target, duration, () => target.localScale.y, v => target.localScale = new Vector3(target.localScale.x, v, target.localScale.z), endValue);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return DOTween.To(target, duration, () => from = target.localScale, k => target.localScale = Vector3.Lerp(from, endValue, k));
        }

        /// <summary>Moves along straight lines through the points, at an even speed over the whole path.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            List<Vector3> points = new List<Vector3>();
            return DOTween.To(target, duration, () =>
            {
                points.Add(target.position);
                points.AddRange(path);
            }, k =>
            {
                float total = 0;
                for (int i = 1; i < points.Count; i++)
                {
                    total += Vector3.Distance(points[i - 1], points[i]);
                }
                float left = total * k;
                for (int i = 1; i < points.Count; i++)
                {
                    float leg = Vector3.Distance(points[i - 1], points[i]);
                    if (left <= leg || i == points.Count - 1)
                    {
                        target.position = leg > 0 ? Vector3.Lerp(points[i - 1], points[i], Math.Min(1, left / leg)) : points[i];
                        return;
                    }
                    left -= leg;
                }
            });
        }

        /// <summary>Kills the target's tweens; their OnComplete is not called.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            // The complete argument is ignored, so tweens are always dropped without reaching
            // their end values or calling OnComplete. DOTween's DOKill with complete set to true
            // completes the tweens first.
            return DOTween.Kill(target);
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            Color from = Color.white;
            return DOTween.To(target, duration, () => from = target.color, k => target.color = Color.Lerp(from, endValue, k));
        }

        /// <summary>Types endValue in over the duration.</summary>
        public static Tweener DOText(this Text target, string endValue, float duration)
        {
            return DOTween.To(target, duration, () => { }, k => target.text = endValue.Substring(0, (int)(endValue.Length * k)));
        }
    }
}
