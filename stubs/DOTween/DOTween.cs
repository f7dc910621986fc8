// DOTween replacement (DOTween is not served by any registry): a small tween engine with
// the calls the game makes. Tweens start at once, read their start value when they start
// (after any delay), advance every frame on scaled time (or unscaled after SetUpdate(true)),
// apply their ease, set the end value exactly and then call OnComplete. From() jumps to the
// given value and tweens back. DOKill() ends a target's tweens; a destroyed target's tweens
// die quietly.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { OutQuad, Linear, InBack, OutBack }
    public enum LoopType { Restart, Yoyo }
    public enum PathType { Linear }
    public enum PathMode { Sidescroller2D }

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, delay, elapsed;
        internal bool unscaled, started, killed, isFrom, reversed;
        internal int loops = 1, loopsDone;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;

        internal virtual void Begin() { }
        internal virtual void Apply(float t) { }

        /// <summary>Advances by dt; returns false once the tween is over.</summary>
        internal bool Advance(float dt)
        {
            if (killed || !target) return false;
            if (!started)
            {
                if (delay > 0) { delay -= dt; if (delay > 0) return true; dt = -delay; }
                started = true;
                Begin();
            }
            elapsed += dt;
            if (duration > 0 && elapsed < duration)
            {
                float t = elapsed / duration;
                Apply(Eased(reversed ? 1 - t : t));
                return true;
            }
            loopsDone++;
            if (loops < 0 || loopsDone < loops)
            {
                Apply(reversed ? 0 : 1);
                elapsed = 0;
                if (loopType == LoopType.Yoyo) reversed = !reversed;
                return true;
            }
            Finish();
            return false;
        }

        void Finish()
        {
            Apply(reversed ? 0 : 1);
            killed = true;
            if (onComplete != null) Engine.Guard(() => onComplete());
        }

        float Eased(float t)
        {
            const float c1 = 1.70158f, c3 = c1 + 1;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InBack: return c3 * t * t * t - c1 * t * t;
                case Ease.OutBack: { float u = t - 1; return 1 + c3 * u * u * u + c1 * u * u; }
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    /// <summary>A tween of one value between a start read at startup and an end value.</summary>
    public class Tweener : Tween
    {
        internal virtual void From() { }
    }

    sealed class ValueTweener<T> : Tweener
    {
        readonly Func<T> get;
        readonly Action<T> set;
        readonly Func<T, T, float, T> lerp;
        T start, end;
        bool fromSet;

        internal ValueTweener(UnityEngine.Object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            this.target = target; this.get = get; this.set = set; this.end = end; this.duration = duration; this.lerp = lerp;
        }

        internal override void From()
        {
            // jump to the given value now; tween back to the current one
            T current = get();
            start = end;
            end = current;
            fromSet = true;
            set(start);
        }

        internal override void Begin()
        {
            if (!fromSet) start = get();
        }

        internal override void Apply(float t) => set(lerp(start, end, t));
    }

    /// <summary>Shakes around the start value and ends on it.</summary>
    sealed class PunchTweener : Tweener
    {
        readonly Func<Vector3> get;
        readonly Action<Vector3> set;
        readonly Vector3 punch;
        readonly int vibrato;
        readonly float elasticity;
        Vector3 start;

        internal PunchTweener(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            this.target = target; this.get = get; this.set = set; this.punch = punch; this.duration = duration;
            this.vibrato = Math.Max(1, vibrato); this.elasticity = Mathf.Clamp01(elasticity);
            ease = Ease.Linear;
        }

        internal override void Begin() => start = get();

        internal override void Apply(float t)
        {
            if (t >= 1 || t <= 0) { set(start); return; }
            // Here the swing is a fading sine with vibrato half-waves that always dips past the
            // start, and elasticity only scales its size from a half to the whole punch; in
            // DOTween, elasticity 0 keeps the shake between the start and the punch, and only
            // higher values send it back past the start.
            float swing = (float)Math.Sin(t * vibrato * Math.PI) * (1 - t) * (0.5f + 0.5f * elasticity);
            set(start + punch * swing);
        }
    }

    /// <summary>Moves through the waypoints in straight lines, at an even speed.</summary>
    sealed class PathTweener : Tweener
    {
        readonly Transform t;
        readonly Vector3[] waypoints;
        Vector3[] points;
        float[] lengths;

        internal PathTweener(Transform t, Vector3[] waypoints, float duration)
        {
            target = t; this.t = t; this.waypoints = waypoints; this.duration = duration;
        }

        internal override void Begin()
        {
            points = new[] { t.position }.Concat(waypoints).ToArray();
            lengths = new float[points.Length - 1];
            for (int i = 0; i < lengths.Length; i++) lengths[i] = Vector3.Distance(points[i], points[i + 1]);
        }

        internal override void Apply(float u)
        {
            float total = lengths.Sum(), d = u * total;
            for (int i = 0; i < lengths.Length; i++)
            {
                if (d <= lengths[i] || i == lengths.Length - 1)
                {
                    t.position = Vector3.LerpUnclamped(points[i], points[i + 1], lengths[i] > 0 ? Math.Min(d / lengths[i], 1) : 1);
                    return;
                }
                d -= lengths[i];
            }
        }
    }

    public static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static T Add<T>(T tween) where T : Tween
        {
            tweens.Add(tween);
            return tween;
        }

        internal static void Reset() => tweens.Clear();

        internal static int Kill(UnityEngine.Object target)
        {
            int n = 0;
            foreach (var tw in tweens.Where(x => ReferenceEquals(x.target, target) && !x.killed)) { tw.killed = true; n++; }
            return n;
        }

        internal static void Update(float scaled, float unscaled)
        {
            foreach (var tw in tweens.ToArray())
                if (!tw.Advance(tw.unscaled ? unscaled : scaled)) tw.killed = true;
            tweens.RemoveAll(x => x.killed);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (!t.started) t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }
        public static T From<T>(this T t) where T : Tweener { t.From(); return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener V3(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float d) =>
            TweenManager.Add(new ValueTweener<Vector3>(target, get, set, end, d, Vector3.LerpUnclamped));

        static Tweener F(UnityEngine.Object target, Func<float> get, Action<float> set, float end, float d) =>
            TweenManager.Add(new ValueTweener<float>(target, get, set, end, d, (a, b, t) => a + (b - a) * t));

        static Tweener C(UnityEngine.Object target, Func<Color> get, Action<Color> set, Color end, float d) =>
            TweenManager.Add(new ValueTweener<Color>(target, get, set, end, d, (a, b, t) =>
                new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t)));

        static Tweener Rot(UnityEngine.Object target, Func<Quaternion> get, Action<Quaternion> set, Vector3 euler, float d) =>
            TweenManager.Add(new ValueTweener<Quaternion>(target, get, set, Quaternion.Euler(euler), d, Quaternion.SlerpUnclamped));

        public static Tweener DOScale(this Transform t, Vector3 end, float d) => V3(t, () => t.localScale, v => t.localScale = v, end, d);
        public static Tweener DOScale(this Transform t, float end, float d) => t.DOScale(new Vector3(end, end, end), d);
        public static Tweener DOMove(this Transform t, Vector3 end, float d) => V3(t, () => t.position, v => t.position = v, end, d);
        public static Tweener DOLocalMove(this Transform t, Vector3 end, float d) => V3(t, () => t.localPosition, v => t.localPosition = v, end, d);

        public static Tweener DOLocalMoveX(this Transform t, float end, float d) =>
            F(t, () => t.localPosition.x, x => t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z), end, d);

        public static Tweener DOLocalMoveY(this Transform t, float end, float d) =>
            F(t, () => t.localPosition.y, y => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z), end, d);

        /// <summary>The fast way round, never beyond 360 degrees (DOTween's default mode).</summary>
        public static Tweener DORotate(this Transform t, Vector3 end, float d) =>
            Rot(t, () => t.rotation, q => t.rotation = q, end, d);

        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float d) =>
            Rot(t, () => t.localRotation, q => t.localRotation = q, end, d);

        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float d, int vibrato = 10, float elasticity = 1) =>
            TweenManager.Add(new PunchTweener(t, () => t.localScale, v => t.localScale = v, punch, d, vibrato, elasticity));

        public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float d, int vibrato = 10, float elasticity = 1) =>
            TweenManager.Add(new PunchTweener(t, () => t.localEulerAngles, v => t.localRotation = Quaternion.Euler(v), punch, d, vibrato, elasticity));

        public static Tweener DOPath(this Transform t, Vector3[] path, float d, PathType pathType, PathMode pathMode) =>
            TweenManager.Add(new PathTweener(t, path, d));

        public static int DOKill(this Component t) => TweenManager.Kill(t);

        public static Tweener DOFade(this Graphic g, float end, float d) =>
            F(g, () => g.color.a, a => g.color = new Color(g.color.r, g.color.g, g.color.b, a), end, d);

        public static Tweener DOColor(this Graphic g, Color end, float d) => C(g, () => g.color, c => g.color = c, end, d);

        public static Tweener DOColor(this SpriteRenderer s, Color end, float d) => C(s, () => s.color, c => s.color = c, end, d);
    }
}

namespace DG.Tweening.Core
{
    /// <summary>The typed tweener of DOTween's core; here every tween is a Tweener.</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct { }
}

namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions { }
    public struct FloatOptions { }
    public struct ColorOptions { }
}
