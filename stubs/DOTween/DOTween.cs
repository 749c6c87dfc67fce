// Stand-in for DOTween (DG.Tweening): tweens that run over their duration in the frame loop, then OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only part of DOTween's Ease list is present here; Expo, Circ, Back, Elastic and others are
    /// absent.
    /// </summary>
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad,
        InCubic, OutCubic, InOutCubic, InBounce, OutBounce, InOutBounce
    }

    /// <summary>A running tween: captures its start on the first update, eases 0..1 over the duration.</summary>
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal Action onStart;
        internal Action<float> onApply;
        internal bool started;
        internal bool active = true;

        public bool IsActive()
        {
            return active;
        }

        /// <summary>
        /// IsPlaying equals IsActive here, since tweens cannot be paused in this stub; in DOTween a
        /// paused tween is active but not playing.
        /// </summary>
        public bool IsPlaying()
        {
            return active;
        }

        public float Duration()
        {
            return duration;
        }

        public float Elapsed()
        {
            return elapsed;
        }

        public void Kill(bool complete = false)
        {
            if (!active)
            {
                return;
            }
            if (complete)
            {
                Finish();
            }
            active = false;
        }

        internal bool TargetGone()
        {
            return target is UnityEngine.Object o && o == null;
        }

        internal void Step(float dt)
        {
            if (!active)
            {
                return;
            }
            if (TargetGone())
            {
                active = false;
                return;
            }
            if (!started)
            {
                started = true;
                onStart?.Invoke();
            }
            elapsed += dt;
            if (elapsed >= duration)
            {
                Finish();
                return;
            }
            onApply?.Invoke(Easing.Evaluate(ease, elapsed / duration));
        }

        private void Finish()
        {
            if (!started)
            {
                started = true;
                onStart?.Invoke();
            }
            elapsed = duration;
            onApply?.Invoke(1f);
            active = false;
            onComplete?.Invoke();
        }
    }

    public class Tweener : Tween
    {
    }

    /// <summary>
    /// This Sequence has no Append, Join or Insert and is only what DOJump returns, while a DOTween
    /// Sequence is a timeline of other tweens.
    /// </summary>
    public class Sequence : Tween
    {
    }

    internal static class Easing
    {
        public static float Evaluate(Ease ease, float t)
        {
            const float halfPi = (float)(Math.PI / 2);
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * halfPi);
                case Ease.OutSine: return (float)Math.Sin(t * halfPi);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
                case Ease.OutBounce: return Bounce(t);
                case Ease.InBounce: return 1f - Bounce(1f - t);
                case Ease.InOutBounce: return t < 0.5f ? (1f - Bounce(1f - 2f * t)) * 0.5f : Bounce(2f * t - 1f) * 0.5f + 0.5f;
                default: return t * (2f - t); // OutQuad, DOTween's default
            }
        }

        private static float Bounce(float t)
        {
            if (t < 1f / 2.75f)
            {
                return 7.5625f * t * t;
            }
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();

        /// <summary>Called once a frame by the engine loop; tweens use scaled time, as DOTween's default.</summary>
        public static void ManualUpdate(float deltaTime, float unscaledDeltaTime)
        {
            // The unscaledDeltaTime argument is ignored. Each tween steps only by scaled
            // deltaTime, and only when this method is called, whereas DOTween updates tweens by
            // itself each frame and can put single tweens on unscaled time.
            foreach (Tween t in _tweens.ToArray())
            {
                try
                {
                    t.Step(deltaTime);
                }
                catch (Exception e)
                {
                    t.active = false;
                    Debug.LogException(e);
                }
            }
            _tweens.RemoveAll(t => !t.active);
        }

        public static int Kill(object target, bool complete = false)
        {
            int count = 0;
            foreach (Tween t in _tweens.ToArray())
            {
                if (t.active && Equals(t.target, target))
                {
                    t.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        public static int KillAll(bool complete = false)
        {
            int count = 0;
            foreach (Tween t in _tweens.ToArray())
            {
                if (t.active)
                {
                    t.Kill(complete);
                    count++;
                }
            }
            _tweens.Clear();
            return count;
        }

        public static int TotalPlayingTweens()
        {
            return _tweens.FindAll(t => t.active).Count;
        }

        internal static T Add<T>(T tween, object target, float duration, Action start, Action<float> apply) where T : Tween
        {
            tween.target = target;
            tween.duration = Math.Max(0f, duration);
            tween.onStart = start;
            tween.onApply = apply;
            _tweens.Add(tween);
            return tween;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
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
        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            float from = 0f;
            return DOTween.Add(new Tweener(), target, duration, () => from = target.localScale.x, e =>
            {
                Vector3 s = target.localScale;
                target.localScale = new Vector3(from + (endValue - from) * e, s.y, s.z);
            });
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            float from = 0f;
            return DOTween.Add(new Tweener(), target, duration, () => from = target.localScale.y, e =>
            {
                Vector3 s = target.localScale;
                target.localScale = new Vector3(s.x, from + (endValue - from) * e, s.z);
            });
        }

        /// <summary>Moves to endValue (world) while hopping numJumps times jumpPower high; the ease applies to the whole move.</summary>
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            Vector3 from = Vector3.zero;
            int jumps = Math.Max(1, numJumps);
            return DOTween.Add(new Sequence(), target, duration, () => from = target.position, e =>
            {
                float phase = e * jumps - (float)Math.Floor(e * jumps);
                float hop = e >= 1f ? 0f : jumpPower * 4f * phase * (1f - phase);
                Vector3 p = new Vector3(from.x + (endValue.x - from.x) * e, from.y + (endValue.y - from.y) * e + hop,
                    from.z + (endValue.z - from.z) * e);
                target.position = snapping ? new Vector3((float)Math.Round(p.x), (float)Math.Round(p.y), (float)Math.Round(p.z)) : p;
            });
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }

    public static class DOTweenModuleSprite
    {
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            float from = 0f;
            return DOTween.Add(new Tweener(), target, duration, () => from = target.color.a, e =>
            {
                Color c = target.color;
                target.color = new Color(c.r, c.g, c.b, from + (endValue - from) * e);
            });
        }
    }
}
