// Stand-in for DOTween (DG.Tweening): sequences, transform/colour tweens, loops, SetTarget and DOKill, advanced on the frame loop by a hidden runner.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // OutQuad is DOTween's default ease; src only ever sets Linear.
    public enum Ease { Linear, OutQuad }

    public abstract class Tween
    {
        internal int loops = 1;
        internal bool killed;
        float position;
        int completedLoops;

        internal abstract float Duration { get; }
        // Moves forward inside the current loop to pos (0..Duration).
        internal abstract void GotoPosition(float pos);
        // Puts everything back at the start of a loop.
        internal abstract void Rewind();
        internal abstract bool TargetGone();
        internal abstract bool HasTarget(UnityEngine.Object target);

        internal void Step(float dt)
        {
            if (TargetGone()) { killed = true; return; }
            position += dt;
            while (position >= Duration)
            {
                GotoPosition(Duration);
                if (killed) return;
                completedLoops++;
                if (loops != -1 && completedLoops >= loops) { killed = true; return; }
                if (Duration <= 0) return;
                position -= Duration;
                Rewind();
            }
            GotoPosition(position);
        }

        internal void Complete()
        {
            GotoPosition(Duration);
            killed = true;
        }
    }

    public sealed class Tweener : Tween
    {
        readonly UnityEngine.Object target;
        readonly float duration;
        readonly Func<Action<float>> setup;
        Action<float> apply;
        internal Ease ease = Ease.OutQuad;

        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> setup)
        {
            this.target = target;
            this.duration = duration;
            this.setup = setup;
            DOTween.Add(this);
        }

        internal override float Duration => duration;

        internal override void GotoPosition(float pos)
        {
            if (apply == null) apply = setup(); // start value is taken when the tween is first reached
            float t = duration <= 0 ? 1f : Math.Min(pos / duration, 1f);
            apply(ease == Ease.Linear ? t : -t * (t - 2f));
        }

        internal override void Rewind()
        {
            if (apply != null) apply(0f);
        }

        internal override bool TargetGone() => target == null;
        internal override bool HasTarget(UnityEngine.Object t) => ReferenceEquals(target, t);
    }

    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float start;
            public Tween tween;
            public TweenCallback callback;
            public bool done;
        }

        readonly List<Item> items = new List<Item>();
        float duration;
        // Like DOTween's, a sequence has no target unless SetTarget gives it one; DOKill finds it by that alone.
        internal object target;

        internal Sequence() { DOTween.Add(this); }

        internal override float Duration => duration;

        public Sequence Append(Tween t)
        {
            DOTween.Remove(t);
            items.Add(new Item { start = duration, tween = t });
            // Only one loop of the appended tween is counted, and its SetLoops is not used inside
            // the sequence, unlike DOTween, where a nested tween's finite loops add to the
            // sequence's length.
            duration += t.Duration;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(new Item { start = duration, callback = callback });
            return this;
        }

        internal override void GotoPosition(float pos)
        {
            foreach (Item item in items)
            {
                if (item.start > pos) break;
                if (item.done) continue;
                if (item.callback != null)
                {
                    item.done = true;
                    item.callback();
                    if (killed) return;
                    continue;
                }
                float local = pos - item.start;
                item.tween.GotoPosition(Math.Min(local, item.tween.Duration));
                if (local >= item.tween.Duration) item.done = true;
            }
        }

        internal override void Rewind()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                if (items[i].tween != null) items[i].tween.Rewind();
                items[i].done = false;
            }
        }

        internal override bool TargetGone() => items.Exists(i => i.tween != null && i.tween.TargetGone());
        internal override bool HasTarget(UnityEngine.Object t) => target != null && ReferenceEquals(target, t);
    }

    public static class DOTween
    {
        static readonly List<Tween> active = new List<Tween>();
        static DOTweenRunner runner;

        public static Sequence Sequence() => new Sequence();

        internal static void Add(Tween t)
        {
            if (runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                runner = go.AddComponent<DOTweenRunner>();
                UnityEngine.Object.DontDestroyOnLoad(go);
            }
            active.Add(t);
        }

        internal static void Remove(Tween t) => active.Remove(t);

        internal static void Update(float dt)
        {
            foreach (Tween t in active.ToArray())
                if (!t.killed) t.Step(dt);
            active.RemoveAll(t => t.killed);
        }

        internal static int Kill(UnityEngine.Object target, bool complete)
        {
            int n = 0;
            foreach (Tween t in active.ToArray())
            {
                if (t.killed || !t.HasTarget(target)) continue;
                if (complete) t.Complete();
                t.killed = true;
                n++;
            }
            active.RemoveAll(t => t.killed);
            return n;
        }
    }

    // The hidden "[DOTween]" object's component: advances every live tween each frame.
    internal sealed class DOTweenRunner : MonoBehaviour
    {
        void Update() => DOTween.Update(Time.deltaTime);
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// Only a Tweener takes an ease here, while DOTween's SetEase is generic over any tween,
        /// sequences included.
        /// </summary>
        public static Tweener SetEase(this Tweener t, Ease ease)
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops;
            return t;
        }

        /// <summary>
        /// Only sequences take a target here, while DOTween's SetTarget works on any tween.
        /// </summary>
        public static Sequence SetTarget(this Sequence s, object target)
        {
            s.target = target;
            return s;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// DOTween's DOLocalMove also takes an optional snapping flag, which this one lacks.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                Vector3 from = target.localPosition;
                return f => target.localPosition = Vector3.LerpUnclamped(from, endValue, f);
            });

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                Vector3 from = target.localScale;
                Vector3 to = new Vector3(endValue, endValue, endValue);
                return f => target.localScale = Vector3.LerpUnclamped(from, to, f);
            });

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                Color from = target.color;
                return f => target.color = Color.Lerp(from, endValue, f);
            });

        public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                Color from = target.color;
                return f => target.color = Color.Lerp(from, endValue, f);
            });

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
