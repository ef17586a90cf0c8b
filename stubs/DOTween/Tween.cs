// Tween replacement (DG.Tweening): not DOTween; tweens move values over game time, stepped by a behaviour it adds to the scene.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Only three of DOTween's eases exist here, and a tween whose ease is never set moves
    /// linearly, where DOTween defaults to OutQuad.
    /// </summary>
    public enum Ease { Linear, InQuad, OutBack }

    public enum RotateMode { Fast, FastBeyond360 }

    public delegate void TweenCallback();

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, delay, time;
        internal bool active = true, playing = true, backwards, started;
        internal Ease ease;
        internal TweenCallback onComplete;
        internal Func<Vector3> get;
        internal Action<Vector3> set;
        internal Vector3 from, to;
        internal bool fromSet, toStart, wrap;
        internal Func<float, Vector3> offset;

        public bool IsActive() => active;

        public bool IsPlaying() => active && playing;

        public void Play() => playing = true;

        public void PlayForward()
        {
            backwards = false;
            playing = true;
        }

        public void PlayBackwards()
        {
            backwards = true;
            playing = true;
        }

        /// <summary>
        /// Takes no complete argument, unlike DOTween's Kill(bool); it only flags the tween, and
        /// the runner drops it at the end of its next Update.
        /// </summary>
        public void Kill() => active = false;

        public void Complete()
        {
            if (!active)
                return;
            time = duration;
            Apply();
            active = false;
            onComplete?.Invoke();
        }

        internal void Step(float dt)
        {
            if (target == null)
                active = false;
            if (!active || !playing)
                return;
            if (delay > 0)
            {
                delay -= dt;
                if (delay > 1e-4f)
                    return;
            }
            time += backwards ? -dt : dt;
            if (time >= duration - 1e-4f)
                Complete();
            else if (backwards && time <= 0)
            {
                time = 0;
                Apply();
                playing = false;
            }
            else
                Apply();
        }

        void Apply()
        {
            if (!started)
            {
                started = true;
                if (!fromSet)
                    from = get();
                if (toStart)
                    to = from;
                if (wrap)
                    from = new Vector3(Near(to.x, from.x), Near(to.y, from.y), Near(to.z, from.z));
            }
            float t = duration > 0 ? time / duration : 1;
            Vector3 v = from + (to - from) * Eased(t);
            set(offset == null || t >= 1 ? v : v + offset(t));
        }

        // The angle equal to b that is nearest to a.
        static float Near(float a, float b) => a + ((b - a) % 360 + 540) % 360 - 180;

        float Eased(float t)
        {
            switch (ease)
            {
                case Ease.InQuad:
                    return t * t;
                case Ease.OutBack:
                    t -= 1;
                    return 1 + t * t * (2.70158f * t + 1.70158f);
                default:
                    return t;
            }
        }
    }

    public class Tweener : Tween
    {
        public Tweener From(float value, bool setImmediately = true, bool isRelative = false)
        {
            from = new Vector3(value, value, value);
            if (isRelative)
                from += get();
            fromSet = true;
            if (setImmediately)
                set(from);
            return this;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            t.playing = false;
            return t;
        }
    }

    // Steps every live tween once a frame; added to the scene when the first tween of a scene is made.
    internal class TweenRunner : MonoBehaviour
    {
        static TweenRunner instance;
        readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            if (instance == null)
                instance = new GameObject("[DOTween]").AddComponent<TweenRunner>();
            instance.tweens.Add(t);
        }

        internal static void Kill(UnityEngine.Object target)
        {
            if (instance != null)
                foreach (Tween t in instance.tweens)
                    if (t.target == target)
                        t.active = false;
        }

        void Update()
        {
            foreach (Tween t in tweens.ToArray())
                t.Step(Time.deltaTime);
            tweens.RemoveAll(t => !t.active);
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    // A namespace that only `using` lines name needs a type to exist in another assembly.
    internal class Placeholder { }
}
