// A small replacement of the DOTween tweening library, written from its callers in src/: only the
// members they call, doing the real interpolation. Tweens advance by Time.deltaTime in the Update of
// a behaviour that the library puts in the scene; each takes its start value when it starts.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum LogBehaviour
    {
        ErrorsOnly
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum Ease
    {
        OutQuad,
        Linear,
        InCirc,
        Flash
    }

    public static class DOTween
    {
        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour) => Manager();

        public static Tween To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            return Manager().Add(new Tween { getter = getter, setter = setter, endValue = endValue, duration = duration });
        }

        public static Sequence Sequence() => (Sequence)Manager().Add(new Sequence());

        internal static DOTweenComponent Manager()
        {
            return GameObject.Find("[DOTween]")?.GetComponent<DOTweenComponent>() ?? new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
        }
    }

    public class DOTweenComponent : MonoBehaviour
    {
        internal List<Tween> tweens = new List<Tween>();

        internal Tween Add(Tween tween)
        {
            tweens.Add(tween);
            return tween;
        }

        void Update()
        {
            foreach (Tween tween in tweens.ToList())
            {
                if (tween.Goto(tween.elapsed + Time.deltaTime))
                {
                    tweens.Remove(tween);
                }
            }
        }
    }

    public class Tween
    {
        internal Func<Vector3> getter;
        internal Action<Vector3> setter;
        internal Func<Vector3, Vector3, float, Vector3> curve = (from, to, t) => from + (to - from) * t;
        internal Vector3 endValue;
        internal float duration, elapsed;
        internal int loops = 1;
        internal bool started;
        Ease ease;
        LoopType loopType;
        bool relative;
        Vector3 from, to;

        /// <summary>
        /// -1 loops for ever; a yoyo loop plays forward, the next one back.
        /// </summary>
        public Tween SetLoops(int loops, LoopType loopType)
        {
            this.loops = loops;
            this.loopType = loopType;
            return this;
        }

        /// <summary>
        /// The end value becomes an offset from the start value.
        /// </summary>
        public Tween SetRelative()
        {
            relative = true;
            return this;
        }

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        internal float Length => loops < 0 ? float.PositiveInfinity : duration * loops;

        /// <summary>
        /// Goes to a time in the whole tween, its loops included; true once it is complete.
        /// </summary>
        internal bool Goto(float time)
        {
            elapsed = time;
            bool complete = time >= Length;
            int loop = complete ? loops - 1 : (int)(time / duration);
            float t = complete ? 1 : time / duration - loop;
            Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - t : t);
            return complete;
        }

        internal virtual void Apply(float t)
        {
            if (!started)
            {
                started = true;
                from = getter();
                to = relative ? from + endValue : endValue;
            }
            setter(curve(from, to, Eased(t)));
        }

        float Eased(float t) => ease switch
        {
            Ease.Linear => t,
            Ease.InCirc => 1 - MathF.Sqrt(1 - t * t),
            Ease.Flash => t < 0.5f ? 0 : 1,
            _ => t * (2 - t),
        };
    }

    /// <summary>
    /// Plays its parts by their times; its loops repeat the whole.
    /// </summary>
    public class Sequence : Tween
    {
        List<(float at, Tween tween)> parts = new List<(float at, Tween tween)>();
        float lastAt;

        public Sequence Append(Tween tween) => Insert(duration, tween);

        public Sequence Join(Tween tween) => Insert(lastAt, tween);

        public Sequence Insert(float atPosition, Tween tween)
        {
            DOTween.Manager().tweens.Remove(tween);
            parts.Add((atPosition, tween));
            lastAt = atPosition;
            duration = Math.Max(duration, atPosition + tween.Length);
            return this;
        }

        public float Duration() => duration;

        internal override void Apply(float t)
        {
            foreach ((float at, Tween tween) in parts.Where(part => part.tween.started || t * duration >= part.at))
            {
                tween.Goto(Math.Clamp(t * duration - at, 0, tween.Length));
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(() => target.position, value => target.position = value, endValue, duration);
        }

        public static Tween DOMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.To(() => target.position, value => target.position = new Vector3(value.x, target.position.y, target.position.z), new Vector3(endValue, 0, 0), duration);
        }

        public static Tween DOMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.To(() => target.position, value => target.position = new Vector3(target.position.x, value.y, target.position.z), new Vector3(0, endValue, 0), duration);
        }

        public static Tween DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(() => target.eulerAngles, value => target.eulerAngles = value, endValue, duration);
        }

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(() => target.localScale, value => target.localScale = value, endValue, duration);
        }

        public static Tween DOScaleY(this Transform target, float endValue, float duration)
        {
            return DOTween.To(() => target.localScale, value => target.localScale = new Vector3(target.localScale.x, value.y, target.localScale.z), new Vector3(0, endValue, 0), duration);
        }

        /// <summary>
        /// Shakes the scale about where it was, vibrato half-swings that fade out, the ones below
        /// it scaled by elasticity, and settles back there.
        /// </summary>
        public static Tween DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            Tween tween = DOTween.To(() => target.localScale, value => target.localScale = value, punch, duration).SetEase(Ease.Linear);
            tween.curve = (from, swing, t) =>
            {
                float wave = MathF.Sin(t * vibrato * MathF.PI) * (1 - t);
                return from + swing * (wave < 0 ? wave * elasticity : wave);
            };
            return tween;
        }

        /// <summary>
        /// Adds its own move to the position, on top of whatever else moves it.
        /// </summary>
        public static Tween DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            Vector3 moved = new Vector3();
            return DOTween.To(() => moved, value =>
            {
                target.position = target.position + value - moved;
                moved = value;
            }, byValue, duration);
        }
    }
}
