// Stand-in for DOTween's Tween, Tweener and DOTween (the real package is not available here).
using System;
using System.Collections.Generic;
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
        internal bool active = true, playing = true, started;
        internal Action begin;
        internal Action<float> apply;

        void Start() { if (!started) { started = true; begin(); } }

        /// <summary>Advances by dt; true when the tween has just finished (end value applied).</summary>
        internal bool Advance(float dt)
        {
            if (!playing) return false;
            elapsed += dt;
            if (elapsed < delay) return false;
            Start();
            float t = elapsed - delay;
            if (loops >= 0 && t >= duration * loops) { ApplyEnd(); return true; }
            int loop = (int)(t / duration);
            float frac = t / duration - loop;
            apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - frac : frac);
            return false;
        }

        void ApplyEnd()
        {
            Start();
            apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0 : 1);
        }

        /// <summary>Removes the tween; when `complete` (finite loops, target alive) first jumps to the end and fires onComplete.</summary>
        internal void Stop(bool complete)
        {
            if (!active) return;
            complete &= loops >= 0 && !TargetGone;
            if (complete) ApplyEnd();
            End(complete);
        }

        internal void End(bool complete)
        {
            active = false;
            DOTween.Remove(this);
            if (complete) onComplete?.Invoke();
        }

        internal bool TargetGone => target == null;
    }

    public class Tweener : Tween
    {
        internal static Tweener Make(UnityEngine.Object target, float duration, Action begin, Action<float> apply)
        {
            var t = new Tweener { target = target, duration = duration, begin = begin, apply = apply };
            DOTween.Add(t);
            return t;
        }

        /// <summary>From the value `get` gives at the start to `end`, in straight steps.</summary>
        internal static Tweener To(UnityEngine.Object target, float duration, Func<float> get, Action<float> set, float end)
        {
            float s = 0;
            return Make(target, duration, () => s = get(), p => set(s + (end - s) * p));
        }

        internal static Tweener To(UnityEngine.Object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end)
        {
            Vector3 s = default;
            return Make(target, duration, () => s = get(), p => set(s + (end - s) * p));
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

        /// <summary>Kills every tween, completing each first when `complete`.</summary>
        public static void KillAll(bool complete = false)
        {
            foreach (var t in tweens.ToArray()) t.Stop(complete);
        }

        internal static void Tick(float dt)
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active) continue;
                if (t.TargetGone) t.Stop(false);
                else if (t.Advance(dt))
                    try { t.End(true); }
                    catch (Exception e) { Engine.Report(e); } // as DOTween logs a callback's exception and goes on
            }
        }
    }

    /// <summary>Hidden DontDestroyOnLoad object that advances the tweens every frame.</summary>
    internal class DOTweenRunner : MonoBehaviour
    {
        void Update() => DOTween.Tick(Time.deltaTime);
    }

    public static class TweenExtensions
    {
        /// <summary>A null tween is ignored, as in DOTween (the game kills before the first tween exists).</summary>
        public static void Kill(this Tween t, bool complete = false) { if (t != null) t.Stop(complete); }
        public static void Complete(this Tween t) => t.Stop(true);
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
        public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
    }

    /// <summary>Eases are accepted and run linearly.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
    }
}
