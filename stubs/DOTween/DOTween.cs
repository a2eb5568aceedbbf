// Stand-in for DOTween (DG.Tweening): a small working tween library with the members the scripts
// call. Tweens read their start value on their first update and advance once a frame, driven by a
// hidden MonoBehaviour in the engine's loop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset,
        Linear,
        OutQuad,
    }

    public abstract class Tween
    {
        internal object id;
        internal object target;
        internal Action onUpdate;
        internal Action onComplete;
        internal bool independentUpdate;
        internal bool speedBased;
        internal Ease ease = Ease.OutQuad;
        internal float duration;
        internal bool active = true;
        private bool _started;
        private float _elapsed;

        /// <summary>
        /// Stops the tween where it is; OnComplete never runs.
        /// </summary>
        public void Kill()
        {
            active = false;
        }

        /// <summary>
        /// Jumps to the end value, runs OnUpdate once there, then runs OnComplete.
        /// </summary>
        public void Complete()
        {
            if (active)
                Update(float.PositiveInfinity);
        }

        internal void Update(float deltaTime)
        {
            Startup();
            _elapsed += deltaTime;
            float t = duration <= 0 ? 1 : Math.Min(1, _elapsed / duration);
            Apply(ease == Ease.Linear ? t : 1 - (1 - t) * (1 - t));
            onUpdate?.Invoke();
            if (t >= 1 && active)
            {
                active = false;
                onComplete?.Invoke();
            }
        }

        private void Startup()
        {
            if (_started)
                return;
            _started = true;
            float distance = ReadStart();
            if (speedBased)
                duration = duration > 0 ? distance / duration : 0;
        }

        /// <summary>
        /// Reads the start value and answers the distance to the end value.
        /// </summary>
        internal abstract float ReadStart();
        internal abstract void Apply(float easedTime);
    }

    public abstract class Tweener : Tween
    {
    }

    internal sealed class Tweener<T> : Tweener
    {
        private readonly Func<T> _getter;
        private readonly Action<T> _setter;
        private readonly T _endValue;
        private readonly Func<T, T, float, T> _lerp;
        private readonly Func<T, T, float> _distance;
        private T _startValue;

        public Tweener(Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, float> distance)
        {
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
            _lerp = lerp;
            _distance = distance;
            this.duration = duration;
        }

        internal override float ReadStart()
        {
            _startValue = _getter();
            return _distance(_startValue, _endValue);
        }

        internal override void Apply(float easedTime) => _setter(_lerp(_startValue, _endValue, easedTime));
    }

    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static TweenRunner _runner;

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return Add(new Tweener<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => Math.Abs(b - a)));
        }

        public static Tweener To(Func<int> getter, Action<int> setter, int endValue, float duration)
        {
            return Add(new Tweener<int>(getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * t), (a, b) => Math.Abs(b - a)));
        }

        /// <summary>
        /// Kills every tween whose id or target is the given object; none of them completes.
        /// </summary>
        public static int Kill(object targetOrId)
        {
            var killed = _tweens.Where(t => t.active && (Equals(t.id, targetOrId) || Equals(t.target, targetOrId))).ToList();
            killed.ForEach(t => t.Kill());
            return killed.Count;
        }

        private static Tweener Add(Tweener tween)
        {
            if (_runner == null)
            {
                _tweens.Clear();
                _runner = new GameObject("[DOTween]").AddComponent<TweenRunner>();
            }
            _tweens.Add(tween);
            return tween;
        }

        internal static void Update()
        {
            foreach (var tween in _tweens.ToList())
            {
                if (tween.active)
                    tween.Update(tween.independentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
            }
            _tweens.RemoveAll(t => !t.active);
        }
    }

    /// <summary>
    /// The hidden object whose Update advances every tween once a frame.
    /// </summary>
    internal class TweenRunner : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetId<T>(this T t, object id) where T : Tween
        {
            t.id = id;
            return t;
        }

        public static T OnUpdate<T>(this T t, Action action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, Action action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>
        /// True runs the tween on unscaled time, so it moves at timeScale 0 too.
        /// </summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.independentUpdate = isIndependentUpdate;
            return t;
        }

        /// <summary>
        /// The duration given becomes units per second.
        /// </summary>
        public static T SetSpeedBased<T>(this T t) where T : Tween
        {
            t.speedBased = true;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return SetTarget(DOTween.To(() => target.volume, v => target.volume = v, endValue, duration), target);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return SetTarget(DOTween.To(() => target.alpha, v => target.alpha = v, endValue, duration), target);
        }

        private static Tweener SetTarget(Tweener tween, object target)
        {
            tween.target = target;
            return tween;
        }
    }
}
