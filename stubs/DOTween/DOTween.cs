// Stand-in for DOTween (DG.Tweening; the plug-in isn't available here). Tweens interpolate
// linearly over game time: each frame of Engine.Step moves them, after their delay.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Unset, Linear }

    public enum RotateMode { Fast, FastBeyond360 }

    public enum AxisConstraint { None }

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal Action begin;
        internal Action<float> apply;
        internal bool begun, completed, killed;

        internal void Update(float deltaTime)
        {
            if (target is UnityEngine.Object o && !o)
            {
                killed = true;
                return;
            }
            if (delay > 0)
            {
                delay -= deltaTime;
                if (delay > 0) return;
                deltaTime = -delay;
            }
            elapsed += deltaTime;
            Complete(elapsed >= duration);
        }

        internal void Complete(bool end)
        {
            if (!begun)
            {
                begun = true;
                begin?.Invoke();
            }
            apply(end || duration <= 0 ? 1 : elapsed / duration);
            completed = end;
        }
    }

    public class Tweener : Tween { }

    sealed class WaitForTween : YieldInstruction
    {
        internal Tween tween;

        internal override bool KeepWaiting
        {
            get { return !tween.completed && !tween.killed; }
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            Engine.Frame += dt =>
            {
                foreach (Tween t in tweens.ToList())
                    if (!t.completed && !t.killed) t.Update(dt);
                tweens.RemoveAll(t => t.completed || t.killed);
            };
            Engine.Unloaded += tweens.Clear;
        }

        internal static Tweener Add(object target, float duration, Action begin, Action<float> apply)
        {
            var t = new Tweener { target = target, duration = duration, begin = begin, apply = apply };
            tweens.Add(t);
            return t;
        }

        internal static int Kill(object target, bool complete)
        {
            List<Tween> found = tweens.Where(t => t.target == target && !t.killed && !t.completed).ToList();
            foreach (Tween t in found)
            {
                if (complete) t.Complete(true);
                t.killed = true;
            }
            return found.Count;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = 0;
            return Add(setter.Target, duration, () => start = getter(), t => setter(start + (endValue - start) * t));
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            Color s = default(Color);
            return Add(setter.Target, duration, () => s = getter(), t => setter(new Color(
                s.r + (endValue.r - s.r) * t, s.g + (endValue.g - s.g) * t, s.b + (endValue.b - s.b) * t, s.a + (endValue.a - s.a) * t)));
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// snapping is ignored here, whereas DOTween itself rounds the tweened values to whole
        /// numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 s = Vector3.zero;
            return DOTween.Add(target, duration, () => s = target.position, t => target.position = Vector3.Lerp(s, endValue, t));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 s = Vector3.zero;
            return DOTween.Add(target, duration, () => s = target.localPosition, t => target.localPosition = Vector3.Lerp(s, endValue, t));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return LocalAxis(target, 0, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return LocalAxis(target, 1, endValue, duration);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return LocalAxis(target, 2, endValue, duration);
        }

        static Tweener LocalAxis(Transform target, int axis, float endValue, float duration)
        {
            float s = 0;
            return DOTween.Add(target, duration, () => s = Axis(target.localPosition, axis), t =>
            {
                Vector3 p = target.localPosition;
                float v = s + (endValue - s) * t;
                target.localPosition = new Vector3(axis == 0 ? v : p.x, axis == 1 ? v : p.y, axis == 2 ? v : p.z);
            });
        }

        static float Axis(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, endValue, duration, mode, false);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, endValue, duration, mode, true);
        }

        /// <summary>Euler angles move to the end values, the short way round unless FastBeyond360.</summary>
        static Tweener Rotate(Transform target, Vector3 endValue, float duration, RotateMode mode, bool local)
        {
            Vector3 s = Vector3.zero, delta = Vector3.zero;
            return DOTween.Add(target, duration, () =>
            {
                s = local ? target.localEulerAngles : target.eulerAngles;
                delta = mode == RotateMode.FastBeyond360 ? endValue - s
                    : new Vector3(Shortest(s.x, endValue.x), Shortest(s.y, endValue.y), Shortest(s.z, endValue.z));
            }, t =>
            {
                if (local) target.localEulerAngles = s + delta * t;
                else target.eulerAngles = s + delta * t;
            });
        }

        static float Shortest(float from, float to)
        {
            float d = (to - from) % 360;
            if (d > 180) d -= 360;
            if (d < -180) d += 360;
            return d;
        }

        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration, AxisConstraint axisConstraint = AxisConstraint.None, Vector3? up = null)
        {
            Quaternion s = Quaternion.identity, e = Quaternion.identity;
            return DOTween.Add(target, duration, () =>
            {
                s = target.rotation;
                e = Quaternion.LookRotation(towards - target.position, up ?? Vector3.up);
            }, t => target.rotation = Quaternion.Slerp(s, e, t));
        }

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            Color s = Color.white;
            return DOTween.Add(target, duration, () => s = target.color, t =>
                target.color = new Color(s.r, s.g, s.b, s.a + (endValue - s.a) * t));
        }

        /// <summary>Kills the target's tweens, first moving them to their end when complete is true.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        /// <summary>
        /// The ease is ignored, so every tween here runs linearly, whereas DOTween itself applies
        /// the ease and defaults to OutQuad, not linear.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            return t;
        }

        /// <summary>
        /// The curve is ignored too, unlike DOTween, which shapes the tween's progress by it.
        /// </summary>
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Yielded in a coroutine, waits until the tween completes or is killed.</summary>
        public static YieldInstruction WaitForCompletion(this Tween t)
        {
            return new WaitForTween { tween = t };
        }
    }
}
