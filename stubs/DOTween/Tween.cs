// Stand-in for DOTween's core (Tween, Tweener, Ease, LoopType, settings and control): tweens run a normalized setter over engine time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, OutQuad, OutCubic, InExpo, OutExpo, InBounce, OutBounce }
    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, delayDone, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad; // DOTween's default ease
        internal AnimationCurve curve;
        internal bool started, complete, killed;
        internal Action startup;      // captures start values (after the delay)
        internal Action<float> apply; // sets the target at an eased fraction

        // One frame: wait out the delay, capture start values, then advance and apply.
        internal void Step(float dt)
        {
            if (killed) return;
            if (target is UnityEngine.Object o && o == null) { killed = true; return; }
            if (!started)
            {
                if (delayDone + dt < delay) { delayDone += dt; return; }
                dt -= delay - delayDone; delayDone = delay;
                Startup();
            }
            elapsed += dt;
            Goto(elapsed);
        }

        void Startup() { started = true; startup?.Invoke(); }

        void Goto(float time)
        {
            bool done = loops > 0 && time >= duration * loops;
            int loop = done ? loops - 1 : duration > 0 ? (int)(time / duration) : 0;
            float local = done || duration <= 0 ? 1f : (time - loop * duration) / duration;
            apply(Eval(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - local : local));
            if (done) complete = killed = true; // auto-kill on completion
        }

        float Eval(float t)
        {
            if (curve != null) return curve.Evaluate(t);
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
                case Ease.OutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
                case Ease.InExpo: return t <= 0f ? 0f : MathF.Pow(2f, 10f * (t - 1f));
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);
                case Ease.InBounce: return 1f - Bounce(1f - t);
                default: return Bounce(t);
            }
        }

        static float Bounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d; return n * t * t + 0.984375f;
        }

        // Sends the tween to its end (not for infinite loops), then kills it.
        internal void Complete()
        {
            if (killed || loops < 0) return;
            if (!started) Startup();
            Goto(duration * loops);
        }

        internal void Kill(bool complete) { if (complete) Complete(); killed = true; }
    }

    public sealed class Tweener : Tween
    {
        internal Tweener(object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target; this.duration = duration; this.startup = startup; this.apply = apply;
            TweenRunner.Add(this);
        }
    }

    // Hidden per-frame driver on a DontDestroyOnLoad object, created with the first tween.
    internal sealed class TweenRunner : MonoBehaviour
    {
        static TweenRunner instance;
        static readonly List<Tween> live = new List<Tween>();

        internal static void Add(Tween t)
        {
            if (instance == null)
            {
                live.Clear(); // the previous driver was destroyed with everything else
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenRunner>();
            }
            live.Add(t);
        }

        internal static int Kill(object target, bool complete)
        {
            int n = 0;
            foreach (var t in live.ToArray())
                if (!t.killed && ReferenceEquals(t.target, target)) { t.Kill(complete); n++; }
            return n;
        }

        void Update()
        {
            float dt = Time.deltaTime;
            foreach (var t in live.ToArray()) t.Step(dt);
            live.RemoveAll(t => t.killed);
        }
    }

    // Yields while the tween is alive and not complete.
    public sealed class TweenWait : CustomYieldInstruction
    {
        readonly Tween tween;
        internal TweenWait(Tween t) { tween = t; }
        public override bool keepWaiting => !tween.killed && !tween.complete;
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (!t.started) t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; t.curve = null; return t; }
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween { t.curve = animCurve; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (!t.started) { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; }
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static bool IsPlaying(this Tween t) => !t.killed && !t.complete;
        public static TweenWait WaitForCompletion(this Tween t) => new TweenWait(t);
    }
}
