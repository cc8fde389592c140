// Stand-in for DOTween's Tween, Tweener and DOTween (the real package is not available here).
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>A running tween: advanced each frame by a hidden runner, drives its value through `apply` (0..1).</summary>
    public abstract class Tween
    {
        public TweenCallback onComplete;
        internal UnityEngine.Object target;
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool active = true, playing = true, started;
        internal Action begin;
        internal Action<float> apply;

        void Start() { if (!started) { started = true; begin?.Invoke(); } }

        /// <summary>Advances by dt; true when the tween has just finished (end value applied).</summary>
        internal bool Advance(float dt)
        {
            if (!playing) return false;
            elapsed += dt;
            if (elapsed < delay) return false;
            Start();
            float t = elapsed - delay;
            if (loops >= 0 && (duration <= 0 || t >= duration * Math.Max(loops, 1))) { ApplyEnd(); return true; }
            if (duration <= 0) { apply(1); return false; }
            int loop = (int)(t / duration);
            float frac = t / duration - loop;
            apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - frac : frac);
            return false;
        }

        void ApplyEnd()
        {
            Start();
            int last = Math.Max(loops, 1) - 1;
            apply(loopType == LoopType.Yoyo && last % 2 == 1 ? 0 : 1);
        }

        /// <summary>Removes the tween; when `complete` (finite loops, target alive) first jumps to the end and fires onComplete.</summary>
        internal void Stop(bool complete)
        {
            if (!active) return;
            complete &= loops >= 0 && !TargetGone;
            if (complete) ApplyEnd();
            active = false;
            DOTween.Remove(this);
            if (complete) onComplete?.Invoke();
        }

        internal bool TargetGone => target is not null && target == null;
    }

    public class Tweener : Tween
    {
        internal static Tweener Make(UnityEngine.Object target, float duration, Action begin, Action<float> apply)
        {
            var t = new Tweener { target = target, duration = duration, begin = begin, apply = apply };
            DOTween.Add(t);
            return t;
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenRunner runner;

        internal static void Add(Tween t)
        {
            if (runner == null)
            {
                tweens.Clear(); // tweens of an earlier engine run (Engine.Reset destroyed the runner)
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenRunner>();
            }
            tweens.Add(t);
        }

        internal static void Remove(Tween t) => tweens.Remove(t);

        /// <summary>Kills every tween (completing each first when `complete`); returns how many were killed.</summary>
        public static int KillAll(bool complete = false)
        {
            var all = tweens.ToArray();
            int n = 0;
            foreach (var t in all) if (t.active) { t.Stop(complete); n++; }
            return n;
        }

        internal static void Tick(float dt)
        {
            ExceptionDispatchInfo error = null;
            foreach (var t in tweens.ToArray())
            {
                if (!t.active) continue;
                if (t.TargetGone) { t.active = false; tweens.Remove(t); continue; }
                if (!t.Advance(dt)) continue;
                t.active = false;
                tweens.Remove(t);
                try { t.onComplete?.Invoke(); }
                catch (Exception e) { error ??= ExceptionDispatchInfo.Capture(e); }
            }
            error?.Throw();
        }
    }

    /// <summary>Hidden DontDestroyOnLoad object that advances the tweens every frame.</summary>
    internal class DOTweenRunner : MonoBehaviour
    {
        void Update() => DOTween.Tick(Time.deltaTime);
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) { if (t != null) t.Stop(complete); }
        public static void Complete(this Tween t) { if (t != null) t.Stop(true); }
        public static T Pause<T>(this T t) where T : Tween { if (t != null) t.playing = false; return t; }
        public static T Play<T>(this T t) where T : Tween { if (t != null) t.playing = true; return t; }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
    }
}
