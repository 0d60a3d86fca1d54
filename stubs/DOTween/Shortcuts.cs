// Stand-in for DOTween's shortcut extensions (ShortcutExtensions, DOTweenModuleUI): tweens on Unity objects' own properties.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        internal static float L(float a, float b, float t) => a + (b - a) * t;
        internal static float Snap(float v, bool snap) => snap ? MathF.Round(v) : v;
        internal static Vector3 L3(Vector3 a, Vector3 b, float t, bool snap = false) =>
            new Vector3(Snap(L(a.x, b.x, t), snap), Snap(L(a.y, b.y, t), snap), Snap(L(a.z, b.z, t), snap));

        // A float tween from the value at start-up to end.
        internal static Tweener F(object target, Func<float> get, Action<float> set, float end, float duration, bool snap = false)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = get(), t => set(Snap(L(from, end, t), snap)));
        }

        internal static Tweener V3(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, bool snap = false)
        {
            Vector3 from = default;
            return new Tweener(target, duration, () => from = get(), t => set(L3(from, end, t, snap)));
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            V3(target, () => target.position, v => target.position = v, endValue, duration, snapping);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            F(target, () => target.position.y, y => { var p = target.position; p.y = y; target.position = p; }, endValue, duration, snapping);

        public static Tweener DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false) =>
            F(target, () => target.position.z, z => { var p = target.position; p.z = z; target.position = p; }, endValue, duration, snapping);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            V3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            F(target, () => target.localPosition.y, y => { var p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration, snapping);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            V3(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            DOScale(target, new Vector3(endValue, endValue, endValue), duration);

        // Shortest way per axis from the start angles to endValue.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = default, delta = default;
            return new Tweener(target, duration, () =>
            {
                from = target.eulerAngles;
                delta = new Vector3(Delta(from.x, endValue.x), Delta(from.y, endValue.y), Delta(from.z, endValue.z));
            }, t => target.eulerAngles = new Vector3(from.x + delta.x * t, from.y + delta.y * t, from.z + delta.z * t));
        }

        static float Delta(float a, float b) => ((b - a) % 360f + 540f) % 360f - 180f;

        // Straight line to endValue with numJumps parabolic hops of height jumpPower on top (a linear sequence in DOTween).
        public static Tweener DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            Vector3 from = default;
            int jumps = Math.Max(1, numJumps);
            var tw = new Tweener(target, duration, () => from = target.localPosition, t =>
            {
                float f = t * jumps - MathF.Floor(t * jumps);
                if (t >= 1f) f = 0f;
                var p = L3(from, endValue, t);
                p.y += jumpPower * 4f * f * (1f - f);
                target.localPosition = snapping ? L3(p, p, 0f, true) : p;
            });
            tw.ease = Ease.Linear;
            return tw;
        }

        // Oscillates the scale around its start with decaying amplitude; elasticity (0..1) scales the swing back.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 from = default;
            float el = Math.Clamp(elasticity, 0f, 1f);
            int vib = Math.Max(1, vibrato);
            return new Tweener(target, duration, () => from = target.localScale, t =>
            {
                float s = MathF.Sin(t * MathF.PI * vib);
                if (s < 0f) s *= el;
                s *= 1f - t;
                target.localScale = new Vector3(from.x + punch.x * s, from.y + punch.y * s, from.z + punch.z * s);
            });
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true) =>
            DOShakePosition(target, duration, new Vector3(strength, strength, strength), vibrato, randomness, snapping, fadeOut);

        /// <summary>
        /// Shakes the world position, while DOTween's Transform.DOShakePosition shakes
        /// localPosition; the two differ whenever the parent is moved, turned or scaled.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            Vector3 from = default; Func<float, Vector3> shake = null;
            return new Tweener(target, duration, () => { from = target.position; shake = Shake(duration, strength, vibrato, randomness, fadeOut); },
                t => { var o = shake(t); target.position = L3(from, new Vector3(from.x + o.x, from.y + o.y, from.z + o.z), 1f, snapping); });
        }

        public static Tweener DOShakeRotation(this Camera target, float duration, float strength = 90f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            Vector3 from = default; Func<float, Vector3> shake = null;
            return new Tweener(target, duration,
                () => { from = target.transform.localEulerAngles; shake = Shake(duration, new Vector3(strength, strength, strength), vibrato, randomness, fadeOut); },
                t => { var o = shake(t); target.transform.localEulerAngles = new Vector3(from.x + o.x, from.y + o.y, from.z + o.z); });
        }

        // Random offsets, vibrato per second, each turning back from the last by up to `randomness` degrees' worth,
        // shrinking to nothing when fadeOut; zero at both ends, linear in between.
        static Func<float, Vector3> Shake(float duration, Vector3 strength, int vibrato, float randomness, bool fadeOut)
        {
            int n = Math.Max(2, (int)(vibrato * duration));
            float r = Math.Clamp(randomness / 180f, 0f, 1f);
            var pts = new Vector3[n + 1];
            Vector3 dir = Rand();
            for (int i = 1; i < n; i++)
            {
                Vector3 rnd = Rand();
                dir = Norm(new Vector3(-dir.x * (1f - r) + rnd.x * r, -dir.y * (1f - r) + rnd.y * r, -dir.z * (1f - r) + rnd.z * r));
                float k = fadeOut ? 1f - (float)i / n : 1f;
                pts[i] = new Vector3(dir.x * strength.x * k, dir.y * strength.y * k, dir.z * strength.z * k);
            }
            return t =>
            {
                float x = Math.Clamp(t, 0f, 1f) * n;
                int i = Math.Min((int)x, n - 1);
                return L3(pts[i], pts[i + 1], x - i);
            };
        }

        static Vector3 Rand() => Norm(new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)));

        static Vector3 Norm(Vector3 v)
        {
            float m = MathF.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
            return m > 1e-5f ? new Vector3(v.x / m, v.y / m, v.z / m) : new Vector3(0f, 1f, 0f);
        }

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration) =>
            F(target, () => target.orthographicSize, v => target.orthographicSize = v, endValue, duration);

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            Color from = default;
            return new Tweener(target, duration, () => from = target.color,
                t => target.color = new Color(L(from.r, endValue.r, t), L(from.g, endValue.g, t), L(from.b, endValue.b, t), L(from.a, endValue.a, t)));
        }

        // Kills the tweens whose target is this object (completing them first if asked); returns how many.
        public static int DOKill(this Component target, bool complete = false) => TweenRunner.Kill(target, complete);
        public static int DOKill(this Material target, bool complete = false) => TweenRunner.Kill(target, complete);
    }

    public static class DOTweenModuleUI
    {
        static Tweener V2(RectTransform target, Func<Vector2> get, Action<Vector2> set, Vector2 end, float duration, bool snap)
        {
            Vector2 from = default;
            return new Tweener(target, duration, () => from = get(), t => set(new Vector2(
                ShortcutExtensions.Snap(ShortcutExtensions.L(from.x, end.x, t), snap), ShortcutExtensions.Snap(ShortcutExtensions.L(from.y, end.y, t), snap))));
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            V2(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, snapping);

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            ShortcutExtensions.F(target, () => target.anchoredPosition.y, y => { var p = target.anchoredPosition; p.y = y; target.anchoredPosition = p; }, endValue, duration, snapping);

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            V2(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, snapping);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            ShortcutExtensions.F(target, () => target.alpha, a => target.alpha = a, endValue, duration);

        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false) =>
            ShortcutExtensions.F(target, () => target.value, v => target.value = v, endValue, duration, snapping);
    }
}
