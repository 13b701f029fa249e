// Replacement for the DOTween tweening library (DG.Tweening): tweens, sequences, eases, loops,
// links and callbacks, interpolated over the stand-in engine's frames (EngineHost.Tick).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// Four eases only; the real Ease enum has many more, such as InOutSine, which code using this
    /// stub cannot name.
    /// </summary>
    public enum Ease { Linear, OutQuad, InBack, OutBack }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360 }

    public abstract class Tween
    {
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal GameObject link;
        internal UnityEngine.Object target;
        internal TweenCallback onComplete;
        internal bool active = true;
        internal bool playing = true;
        internal bool completed;
        internal bool started;
        internal bool nested;
        internal float position;

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        private int LoopIndex(float t) =>
            duration <= 0 ? 0 : Math.Min((int)Math.Floor(t / duration), loops < 0 ? int.MaxValue : loops - 1);

        private float Local(float t, int loop) => Math.Clamp(t - loop * duration, 0, duration);

        protected virtual void Startup() { }

        /// <summary>
        /// Applies the tween between two times within one loop, in the loop's own direction.
        /// </summary>
        internal abstract void Evaluate(float from, float to);

        private void Segment(int loop, float from, float to)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1) Evaluate(duration - from, duration - to);
            else Evaluate(from, to);
        }

        /// <summary>
        /// Moves the tween to a time counted over all its loops.
        /// </summary>
        internal void Goto(float to)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            to = Math.Clamp(to, 0, FullDuration);
            if (to < position)
            {
                int l = LoopIndex(to);
                Segment(l, Local(to, l), Local(to, l));
                position = to;
                completed = false;
                return;
            }
            int loop = LoopIndex(position);
            int last = LoopIndex(to);
            float from = position;
            for (; loop < last; loop++)
            {
                Segment(loop, Local(from, loop), duration);
                if (loopType == LoopType.Restart) Evaluate(duration, 0);
                from = (loop + 1) * duration;
            }
            Segment(last, Local(from, last), Local(to, last));
            position = to;
            if (position >= FullDuration && !completed)
            {
                completed = true;
                if (!nested) active = false;
                onComplete?.Invoke();
            }
        }

        internal void Update(float deltaTime)
        {
            if (!active) return;
            if (link is not null && !link || target is not null && !target)
            {
                Kill();
                return;
            }
            if (playing && !completed) Goto(position + deltaTime);
        }

        public bool IsActive() => active;
        public bool IsPlaying() => active && playing && !completed;
        public float Duration(bool includeLoops = true) => includeLoops ? FullDuration : duration;
        public float Elapsed(bool includeLoops = true) => includeLoops ? position : Local(position, LoopIndex(position));
        /// <summary>
        /// There is no Play here to resume a paused tween; the real library offers Play after
        /// Pause.
        /// </summary>
        public void Pause() => playing = false;

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete && !float.IsInfinity(FullDuration)) Goto(FullDuration);
            active = false;
        }
    }

    public class Tweener : Tween
    {
        internal Action startup;
        internal Action<float> apply;

        protected override void Startup() => startup?.Invoke();

        internal override void Evaluate(float from, float to) => apply(EaseCurve.Evaluate(ease, duration <= 0 ? 1 : to / duration));
    }

    /// <summary>
    /// Tweens and callbacks placed on one timeline.
    /// </summary>
    public class Sequence : Tween
    {
        private readonly List<(float start, Tween tween)> tweens = new List<(float, Tween)>();
        private readonly List<(float time, TweenCallback callback)> callbacks = new List<(float, TweenCallback)>();
        private float lastStart;

        internal Sequence() => ease = Ease.Linear;

        public Sequence Append(Tween t) => Insert(lastStart = duration, t);
        public Sequence Join(Tween t) => Insert(lastStart, t);

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            callbacks.Add((duration, callback));
            return this;
        }

        /// <summary>
        /// Private here, while the real Sequence has a public Insert at any position; callers can
        /// place tweens only by Append and Join.
        /// </summary>
        private Sequence Insert(float start, Tween t)
        {
            t.nested = true;
            tweens.Add((start, t));
            duration = Math.Max(duration, start + t.FullDuration);
            return this;
        }

        internal override void Evaluate(float from, float to)
        {
            bool forward = to >= from;
            float low = Math.Min(from, to);
            float high = Math.Max(from, to);
            foreach (var (start, tween) in forward ? tweens : Enumerable.Reverse(tweens))
                if (start <= high && start + tween.FullDuration >= low && (tween.started || forward))
                    tween.Goto(to - start);
            if (forward)
                foreach (var (time, callback) in callbacks.ToList())
                    if (from < time && time <= to) callback?.Invoke();
        }
    }

    internal static class EaseCurve
    {
        private const float Back = 1.70158f;

        public static float Evaluate(Ease ease, float t)
        {
            t = Math.Clamp(t, 0, 1);
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InBack: return t * t * ((Back + 1) * t - Back);
                case Ease.OutBack:
                    t -= 1;
                    return t * t * ((Back + 1) * t + Back) + 1;
                default: return -t * (t - 2);
            }
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        static DOTween() => EngineHost.Tick += Update;

        private static void Update(float deltaTime)
        {
            foreach (var tween in tweens.ToList())
                if (!tween.nested) tween.Update(deltaTime);
            tweens.RemoveAll(t => !t.active || t.nested);
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            tweens.Add(tween);
            return tween;
        }

        internal static Tweener Create<T>(DOGetter<T> getter, DOSetter<T> setter, Func<T, T> endFromStart, float duration,
            Func<T, T, float, T> lerp, UnityEngine.Object target)
        {
            T start = default, end = default;
            return Add(new Tweener
            {
                duration = duration,
                target = target,
                startup = () =>
                {
                    start = getter();
                    end = endFromStart(start);
                },
                apply = f => setter(lerp(start, end, f))
            });
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Create(getter, setter, _ => endValue, duration, (a, b, f) => a + (b - a) * f, null);

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
            Create(getter, setter, _ => endValue, duration, Color.Lerp, null);

        public static Sequence Sequence() => Add(new Sequence());
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T SetLink<T>(this T t, GameObject gameObject) where T : Tween
        {
            t.link = gameObject;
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
        private static Vector3 Lerp(Vector3 a, Vector3 b, float f) => Vector3.LerpUnclamped(a, b, f);

        /// <summary>
        /// The real DOMove also takes an optional snapping flag, absent here.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            DOTween.Create(() => target.position, v => target.position = v, _ => endValue, duration, Lerp, target);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            DOTween.Create(() => target.localPosition, v => target.localPosition = v,
                s => new Vector3(s.x, endValue, s.z), duration, Lerp, target);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            DOTween.Create(() => target.localScale, v => target.localScale = v, _ => endValue, duration, Lerp, target);

        /// <summary>
        /// Fast takes the shortest way to each angle; FastBeyond360 turns the full difference.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            DOTween.Create(() => target.localEulerAngles, v => target.localEulerAngles = v,
                s => mode == RotateMode.FastBeyond360 ? endValue
                    : new Vector3(s.x + Mathf.DeltaAngle(s.x, endValue.x), s.y + Mathf.DeltaAngle(s.y, endValue.y), s.z + Mathf.DeltaAngle(s.z, endValue.z)),
                duration, Lerp, target);

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
            DOTween.Create(() => target.color.a, a =>
            {
                var c = target.color;
                c.a = a;
                target.color = c;
            }, _ => endValue, duration, (a, b, f) => a + (b - a) * f, target);
    }
}
