// Stand-in for DOTween (DG.Tweening, not served by any registry): the shortcuts that the scripts
// call. Each tween takes its start value when it is made, moves linearly to the end value over its
// duration in scaled time, driven by the engine's frame loop, then calls OnComplete. A tween whose
// target is destroyed stops.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        static readonly List<Tween> running = new List<Tween>();

        internal UnityEngine.Object target;
        internal Action<float> apply;
        internal float duration, elapsed;
        internal TweenCallback onComplete;

        static Tween()
        {
            Engine.tweens += Update;
            Engine.reset += running.Clear;
        }

        internal static Tweener Start(UnityEngine.Object target, float duration, Action<float> apply)
        {
            var tween = new Tweener { target = target, duration = duration, apply = apply };
            running.Add(tween);
            return tween;
        }

        internal static int Kill(UnityEngine.Object target) => running.RemoveAll(t => ReferenceEquals(t.target, target));

        static void Update()
        {
            foreach (Tween t in running.ToArray())
            {
                if (!t.target)
                {
                    running.Remove(t);
                    continue;
                }
                t.elapsed += Time.deltaTime;
                t.apply(t.duration > 0 ? Math.Min(1, t.elapsed / t.duration) : 1);
                if (t.elapsed >= t.duration)
                {
                    running.Remove(t);
                    t.onComplete?.Invoke();
                }
            }
        }
    }

    public class Tweener : Tween
    {
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>Stops the running tweens of the target where they are; returns how many.</summary>
        public static int DOKill(this Component target) => Tween.Kill(target);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.localPosition;
            return Tween.Start(target, duration, k => target.localPosition = start + (endValue - start) * k);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            float start = target.localPosition.y;
            return Tween.Start(target, duration, k =>
                target.localPosition = new Vector3(target.localPosition.x, start + (endValue - start) * k, target.localPosition.z));
        }

        public static Tweener DOMoveY(this Rigidbody target, float endValue, float duration)
        {
            Transform t = target.transform;
            float start = t.position.y;
            return Tween.Start(target, duration, k => t.position = new Vector3(t.position.x, start + (endValue - start) * k, t.position.z));
        }

        public static Tweener DOFieldOfView(this Camera target, float endValue, float duration)
        {
            float start = target.fieldOfView;
            return Tween.Start(target, duration, k => target.fieldOfView = start + (endValue - start) * k);
        }
    }
}
