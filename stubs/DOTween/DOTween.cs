// Stand-in for DOTween (DG.Tweening): tweens that run over game time, driven every frame from an object of
// their own, and end at exactly their end value before calling OnComplete.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    public enum Ease { OutBack = 1, OutQuint, InQuint, OutQuart, OutCubic }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { FastBeyond360 = 1 }

    public class Tween
    {
        internal object id, target;
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease? ease;
        internal bool active = true, started;
        internal Action begin;
        internal Action<float> apply;
        internal Action finish;
        TweenCallback onComplete;

        public Tween SetEase(Ease ease) { this.ease = ease; return this; }
        public Tween OnComplete(TweenCallback action) { onComplete = action; return this; }
        public Tween SetDelay(float delay) { this.delay = delay; return this; }
        public Tween SetLoops(int loops, LoopType loopType) { this.loops = loops; this.loopType = loopType; return this; }
        public Tween SetId(object id) { this.id = id; return this; }

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete) Complete();
            active = false;
        }

        internal void Step(float dt)
        {
            if (delay > 0) { delay -= dt; if (delay > 0) return; dt = -delay; delay = 0; }
            if (!started) { started = true; begin(); }
            elapsed += dt;
            if (loops >= 0 && elapsed >= duration * loops) { Complete(); return; }
            float cycle = duration <= 0 ? 1 : elapsed / duration, t = cycle - (float)Math.Floor(cycle);
            if (loopType == LoopType.Yoyo && ((int)cycle) % 2 == 1) t = 1 - t;
            apply(Eased(t));
        }

        void Complete()
        {
            active = false;
            if (!started) { started = true; begin(); }
            finish();
            if (onComplete != null) onComplete();
        }

        float Eased(float t)
        {
            switch (ease)
            {
                case Ease.OutBack: { float s = 1.70158f, u = t - 1; return u * u * ((s + 1) * u + s) + 1; }
                case Ease.OutQuint: return 1 - (float)Math.Pow(1 - t, 5);
                case Ease.InQuint: return (float)Math.Pow(t, 5);
                case Ease.OutQuart: return 1 - (float)Math.Pow(1 - t, 4);
                case Ease.OutCubic: return 1 - (float)Math.Pow(1 - t, 3);
                default: return t * (2 - t);
            }
        }
    }

    public class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static Runner runner;

        class Runner : MonoBehaviour
        {
            void Update()
            {
                foreach (var t in tweens.ToList()) if (t.active) t.Step(Time.deltaTime);
                tweens.RemoveAll(t => !t.active);
            }
        }

        internal static bool Running { get { return tweens.Any(t => t.active && t.loops >= 0); } }

        internal static void Reset()
        {
            tweens.Clear();
            runner = null;
        }

        internal static Tween Add<T>(DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp, object target = null)
        {
            if (!runner) runner = new GameObject { name = "[DOTween]" }.AddComponent<Runner>();
            T start = default(T);
            var tween = new Tween { duration = duration, target = target };
            tween.begin = () => start = getter();
            tween.apply = t => setter(lerp(start, end, t));
            tween.finish = () => setter(end);
            tweens.Add(tween);
            return tween;
        }

        public static Tween To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);
        }

        public static Tween To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Add(getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * t));
        }

        public static Tween To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Add(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);
        }

        public static Tween To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Add(getter, setter, endValue, duration, Color.Lerp);
        }

        public static Tween To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return To(() => startValue, setter, endValue, duration);
        }

        static IEnumerable<Tween> Matching(object idOrTarget)
        {
            return tweens.Where(t => t.active && (Equals(t.id, idOrTarget) || Equals(t.target, idOrTarget))).ToList();
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            var found = Matching(targetOrId).ToList();
            foreach (var t in found) t.Kill(complete);
            return found.Count;
        }

        public static bool IsTweening(object targetOrId) { return Matching(targetOrId).Any(); }

        public static int KillAll(bool complete = false)
        {
            var all = tweens.Where(t => t.active).ToList();
            foreach (var t in all) t.Kill(complete);
            return all.Count;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(() => target.localScale, v => target.localScale = v, endValue, duration, Vector3.Lerp, target);
        }

        public static Tween DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(() => target.position, v => target.position = v, endValue, duration, Vector3.Lerp, target);
        }

        public static Tween DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            return DOTween.Add(() => target.rotation.eulerAngles, v => target.rotation = Quaternion.Euler(v.x, v.y, v.z), endValue, duration, Vector3.Lerp, target);
        }

        // Shakes around the scale it started from, and ends there.
        public static Tween DOShakeScale(this Transform target, float duration, float strength, int vibrato, float randomness)
        {
            // In this stub the randomness argument is ignored, and the shake is a fixed sine that
            // fades linearly, moving all three axes together. DOTween's shake picks random
            // directions instead.
            Vector3 start = target.localScale;
            return DOTween.Add(() => 0f, t => target.localScale = start + Vector3.one * (strength * (1 - t) * (float)Math.Sin(t * vibrato * Math.PI)), 1f, duration,
                (a, b, t) => t, target);
        }

        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
    }
}
