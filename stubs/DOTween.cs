// Stand-in for DOTween (DG.Tweening): tweens and sequences that move the values the game's scripts
// animate, advanced by a DOTween component's Update. Written from what the callers need.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        InOutQuad
    }

    public delegate void TweenCallback();

    /// <summary>
    /// A tween plays from its creation; its start value is read when it first runs.
    /// </summary>
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;

        /// <summary>
        /// Moves to the given time, 0 to duration.
        /// </summary>
        internal abstract void Goto(float position);

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InQuad:
                    return t * t;
                case Ease.OutQuad:
                    return 1f - (1f - t) * (1f - t);
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                default:
                    return t;
            }
        }
    }

    public sealed class Tweener : Tween
    {
        private readonly Action start;
        private readonly Action<float> apply;
        private bool begun;

        internal Tweener(object target, float duration, Action start, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.start = start;
            this.apply = apply;
        }

        internal override void Goto(float position)
        {
            if (!begun)
            {
                begun = true;
                start();
            }
            apply(Evaluate(ease, duration <= 0f ? 1f : Mathf.Clamp01(position / duration)));
        }
    }

    /// <summary>
    /// Steps placed on one timeline; the sequence's ease applies to the whole timeline.
    /// </summary>
    public sealed class Sequence : Tween
    {
        private readonly List<(float at, Tween tween, TweenCallback callback)> steps = new List<(float, Tween, TweenCallback)>();
        private float lastStart;
        private float reached = -1f;

        public Sequence()
        {
            ease = Ease.Linear;
        }

        public Sequence Append(Tween tween)
        {
            lastStart = duration;
            return Join(tween);
        }

        public Sequence Join(Tween tween)
        {
            DOTween.tweens.Remove(tween);
            steps.Add((lastStart, tween, null));
            duration = Math.Max(duration, lastStart + tween.duration);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            steps.Add((duration, null, callback));
            return this;
        }

        public Sequence Play()
        {
            return this;
        }

        internal override void Goto(float position)
        {
            float time = duration <= 0f ? 0f : Evaluate(ease, Mathf.Clamp01(position / duration)) * duration;
            foreach ((float at, Tween tween, TweenCallback callback) in steps)
            {
                if (time < at)
                {
                    continue;
                }
                if (tween != null && reached < at + tween.duration)
                {
                    tween.Goto(time - at);
                }
                else if (callback != null && reached < at)
                {
                    callback();
                }
            }
            reached = time;
        }
    }

    /// <summary>
    /// The component whose Update advances every playing tween by Time.deltaTime.
    /// </summary>
    public sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            foreach (Tween tween in DOTween.tweens.ToArray())
            {
                if (!DOTween.tweens.Contains(tween))
                {
                    continue;
                }
                tween.elapsed += Time.deltaTime;
                tween.Goto(Math.Min(tween.elapsed, tween.duration));
                if (tween.elapsed >= tween.duration)
                {
                    DOTween.tweens.Remove(tween);
                }
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        public static DOTweenComponent instance { get; private set; }

        public static void Init()
        {
            if (!instance)
            {
                GameObject holder = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(holder);
                instance = holder.AddComponent<DOTweenComponent>();
            }
        }

        /// <summary>
        /// The destroy argument is ignored here and only the tween list is cleared, whereas
        /// DOTween, given true, also destroys its own object and resets its initialisation.
        /// </summary>
        public static void Clear(bool destroy = false)
        {
            tweens.Clear();
        }

        /// <summary>
        /// complete is ignored here, so tweens are dropped where they stand, whereas DOTween, given
        /// true, first sends them to their end values.
        /// </summary>
        public static int KillAll(bool complete = false)
        {
            int count = tweens.Count;
            tweens.Clear();
            return count;
        }

        /// <summary>
        /// Only tweens whose target is this very object are removed, and complete is ignored,
        /// whereas DOTween also matches tween ids and can complete tweens before killing them.
        /// </summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            return tweens.RemoveAll(tween => ReferenceEquals(tween.target, targetOrId));
        }

        public static Sequence Sequence()
        {
            return Play(new Sequence());
        }

        internal static T Play<T>(T tween) where T : Tween
        {
            Init();
            tweens.Add(tween);
            return tween;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float from = 0f;
            return DOTween.Play(new Tweener(target, duration, () => from = target.color.a,
                t => target.color = new Color(target.color.r, target.color.g, target.color.b, from + (endValue - from) * t)));
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            Color from = default;
            return DOTween.Play(new Tweener(target, duration, () => from = target.color, t => target.color = Color.Lerp(from, endValue, t)));
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            Vector2 from = default;
            return DOTween.Play(new Tweener(target, duration, () => from = target.anchoredPosition, t => target.anchoredPosition = Vector2.Lerp(from, endValue, t)));
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            Vector2 from = default;
            return DOTween.Play(new Tweener(target, duration, () => from = target.sizeDelta, t => target.sizeDelta = Vector2.Lerp(from, endValue, t)));
        }
    }
}
