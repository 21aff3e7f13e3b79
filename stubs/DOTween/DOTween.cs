// Stand-in for DOTween (DG.Tweening), a working replacement: tweens advance every engine frame by
// Time.deltaTime, take their start value when they first run, ease, complete and are killed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InBack,
        OutBack,
        InOutCubic
    }

    public static class DOTween
    {
        /// <summary>
        /// Does nothing here. DOTween's Init sets up the library and its update object, which this
        /// code instead finds or makes when a tween is added.
        /// </summary>
        public static void Init()
        {
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        public static Tweener ToAlpha(Func<Color> getter, Action<Color> setter, float endValue, float duration)
        {
            return Add(new Tweener(() => getter().a, a =>
            {
                var c = getter();
                c.a = a;
                setter(c);
            }, endValue, duration));
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            var driver = UnityEngine.Object.FindObjectOfType<DOTweenDriver>() ?? new GameObject("[DOTween]").AddComponent<DOTweenDriver>();
            driver.Tweens.Add(tween);
            return tween;
        }
    }

    // The engine object that advances the tweens of its scene each frame.
    internal class DOTweenDriver : MonoBehaviour
    {
        internal readonly List<Tween> Tweens = new List<Tween>();

        private void Update()
        {
            foreach (var tween in Tweens.ToArray())
            {
                if (!tween.Killed && !tween.InSequence)
                {
                    tween.Advance(Time.deltaTime);
                    tween.Killed = tween.Complete && tween.AutoKill;
                }
                if (tween.Killed || tween.InSequence)
                {
                    Tweens.Remove(tween);
                }
            }
        }
    }

    public abstract class Tween
    {
        /// <summary>
        /// Tweens here default to Linear when no ease is set. DOTween's default ease is OutQuad, so
        /// a tween with no ease set moves differently here.
        /// </summary>
        internal Ease EaseType = Ease.Linear;
        internal bool AutoKill = true;
        internal bool Killed;
        internal bool Backwards;
        internal bool Complete;
        internal bool InSequence;
        internal TweenCallback OnCompleteCallback;

        // Advances by dt and returns the part of dt left over once the tween has ended.
        internal abstract float Advance(float dt);

        internal void Finish()
        {
            Complete = true;
            if (OnCompleteCallback != null)
            {
                OnCompleteCallback();
            }
        }
    }

    public class Tweener : Tween
    {
        private readonly Func<float> _getter;
        private readonly Action<float> _setter;
        private readonly float _to;
        private readonly float _duration;
        private float _from;
        private float _elapsed;
        private bool _started;

        internal Tweener(Func<float> getter, Action<float> setter, float to, float duration)
        {
            _getter = getter;
            _setter = setter;
            _to = to;
            _duration = duration;
        }

        internal override float Advance(float dt)
        {
            if (!_started)
            {
                _from = _getter();
                _started = true;
            }
            if (Backwards ? _elapsed <= 0 : Complete)
            {
                return dt;
            }
            _elapsed += Backwards ? -dt : dt;
            float left = Math.Max(0, _elapsed - _duration);
            _elapsed = Math.Max(0, Math.Min(_duration, _elapsed));
            _setter(_from + (_to - _from) * Evaluate(_duration > 0 ? _elapsed / _duration : 1));
            if (!Backwards && _elapsed >= _duration)
            {
                Finish();
            }
            return left;
        }

        private float Evaluate(float t)
        {
            const float s = 1.70158f;
            switch (EaseType)
            {
                case Ease.InBack:
                    return t * t * ((s + 1) * t - s);
                case Ease.OutBack:
                    t -= 1;
                    return t * t * ((s + 1) * t + s) + 1;
                case Ease.InOutCubic:
                    return t < 0.5f ? 4 * t * t * t : 1 - (float)Math.Pow(-2 * t + 2, 3) / 2;
                default:
                    return t;
            }
        }
    }

    public class Sequence : Tween
    {
        private readonly List<Tween> _tweens = new List<Tween>();
        private int _index;

        public Sequence Append(Tween tween)
        {
            tween.InSequence = true;
            _tweens.Add(tween);
            return this;
        }

        internal override float Advance(float dt)
        {
            while (_index < _tweens.Count)
            {
                dt = _tweens[_index].Advance(dt);
                if (!_tweens[_index].Complete)
                {
                    return 0;
                }
                _index++;
            }
            if (!Complete)
            {
                Finish();
            }
            return dt;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.EaseType = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.OnCompleteCallback = action;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t.AutoKill = autoKillOnCompletion;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t)
        {
            if (t != null)
            {
                t.Killed = true;
            }
        }

        public static void PlayForward(this Tween t)
        {
            if (t != null)
            {
                t.Backwards = false;
            }
        }

        public static void PlayBackwards(this Tween t)
        {
            if (t != null)
            {
                t.Backwards = true;
                t.Complete = false;
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(() => target.position.x, x =>
            {
                var p = target.position;
                p.x = x;
                target.position = p;
            }, endValue, duration));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(() => target.position.y, y =>
            {
                var p = target.position;
                p.y = y;
                target.position = p;
            }, endValue, duration));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(() => target.localPosition.x, x => target.localPosition.x = x, endValue, duration));
        }
    }
}
