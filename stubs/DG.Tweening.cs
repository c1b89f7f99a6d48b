// Stand-in for DOTween (DG.Tweening): the tweens the game's scripts start on canvas groups,
// materials and transforms. They advance with the frames on scaled time; a duration of 0 sets the
// value at once.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Unset, InSine, OutQuad, InExpo, OutExpo, InOutBack }

    public enum RotateMode { Fast, LocalAxisAdd }

    public enum LoopType { Restart, Incremental }

    public class Tweener
    {
        internal static readonly List<Tweener> running = new List<Tweener>();
        readonly float duration;
        readonly Action<float> apply;
        float elapsed;
        Ease ease = Ease.OutQuad;
        int loops = 1;
        LoopType loopType;

        /// <summary>apply takes the eased progress: 0 at the start value, 1 at the end value.</summary>
        internal Tweener(float duration, Action<float> apply)
        {
            this.duration = duration;
            this.apply = apply;
            if (duration <= 0) apply(1);
            else running.Add(this);
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease == Ease.Unset ? Ease.OutQuad : ease;
            return this;
        }

        /// <summary>
        /// DOTween takes -1 loops as endless; here progress is at once at or past -1, so such a
        /// tween ends on its first frame, at its end value with Restart.
        /// </summary>
        public Tweener SetLoops(int loops, LoopType loopType = LoopType.Restart)
        {
            this.loops = loops;
            this.loopType = loopType;
            return this;
        }

        internal static void Update(float deltaTime)
        {
            foreach (var t in running.ToList())
            {
                t.elapsed += deltaTime;
                float progress = t.elapsed / t.duration + 1e-4f;
                int loop = Math.Min((int)progress, t.loops - 1);
                bool done = progress >= t.loops;
                t.apply(Eased(t.ease, done ? 1 : progress - loop) + (t.loopType == LoopType.Incremental ? loop : 0));
                if (done) running.Remove(t);
            }
        }

        static float Eased(Ease ease, float t)
        {
            const float back = 1.70158f * 1.525f;
            switch (ease)
            {
                case Ease.InSine: return 1 - MathF.Cos(t * MathF.PI / 2);
                case Ease.InExpo: return t <= 0 ? 0 : MathF.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return t >= 1 ? 1 : 1 - MathF.Pow(2, -10 * t);
                case Ease.InOutBack:
                    return t < 0.5f
                        ? MathF.Pow(2 * t, 2) * ((back + 1) * 2 * t - back) / 2
                        : (MathF.Pow(2 * t - 2, 2) * ((back + 1) * (t * 2 - 2) + back) + 2) / 2;
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public static class ShortcutExtensions
    {
        static float Lerp(float a, float b, float t) => a + (b - a) * t;
        static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
        static Color Lerp(Color a, Color b, float t) => new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t));

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float start = target.alpha;
            return new Tweener(duration, t => target.alpha = Lerp(start, endValue, t));
        }

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            var start = target.color;
            return new Tweener(duration, t => target.color = new Color(start.r, start.g, start.b, Lerp(start.a, endValue, t)));
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            var start = target.color;
            return new Tweener(duration, t => target.color = Lerp(start, endValue, t));
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            var start = target.position;
            return new Tweener(duration, t => target.position = Lerp(start, endValue, t));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            var start = target.localPosition;
            return new Tweener(duration, t => target.localPosition = Lerp(start, endValue, t));
        }

        /// <summary>Fast turns to the angles by the short way; LocalAxisAdd turns by them about the local axes.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            var start = target.rotation;
            return new Tweener(duration, t => target.rotation = Rotation(start, endValue, t, mode));
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            var start = target.localRotation;
            return new Tweener(duration, t => target.localRotation = Rotation(start, endValue, t, mode));
        }

        static Quaternion Rotation(Quaternion start, Vector3 angles, float t, RotateMode mode) =>
            mode == RotateMode.LocalAxisAdd ? start * Quaternion.Euler(angles * t) : Quaternion.Slerp(start, Quaternion.Euler(angles), t);
    }
}
