// Working replacement for DOTween (DG.Tweening), written from the game's calls: the chainable
// settings and callbacks, and the controls Play, Kill and WaitForCompletion.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        /// <summary>Sets the ease of a Tweener (a Sequence always runs in linear time).</summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.m_delay = delay;
            return t;
        }

        /// <summary>loops -1 repeats until killed.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.m_loops = loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.m_loops = loops;
            t.m_loopType = loopType;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            t.m_autoKill = autoKillOnCompletion;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_onStart = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_onUpdate = action;
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_onStepComplete = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_onKill = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Tweens already play from their first update (autoplay), so there is nothing left to start.</summary>
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }

        /// <summary>Kills the tween; with complete it first jumps to its end (firing OnComplete). As in
        /// DOTween, a null tween is ignored.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null) t.DoKill(complete);
        }

        /// <summary>A yield instruction that ends when the tween completes or is killed.</summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween t)
        {
            return new WaitForTween(t);
        }

        class WaitForTween : CustomYieldInstruction
        {
            readonly Tween m_tween;

            public WaitForTween(Tween tween)
            {
                m_tween = tween;
            }

            public override bool keepWaiting
            {
                get { return m_tween.m_active && !m_tween.m_complete; }
            }
        }
    }
}
