// Working replacement for DOTween (DG.Tweening), written from the game's calls: the static DOTween
// entry points, the list of running tweens and the hidden "[DOTween]" object that steps them.
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return new Sequence();
        }

        /// <summary>Tweens a float read through the getter (when the tween starts) to endValue, writing through the setter.</summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(null, duration, () => from = getter(), p => setter(from + (endValue - from) * p));
        }

        /// <summary>Kills every tween (firing OnKill); returns how many were killed.</summary>
        public static int KillAll()
        {
            Tween[] all = TweenManager.s_tweens.ToArray();
            int count = 0;
            foreach (Tween t in all)
            {
                if (t.m_active)
                {
                    t.DoKill(false);
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>The tweens that are not nested in a Sequence, and the object whose Update steps them.</summary>
    internal static class TweenManager
    {
        internal static readonly List<Tween> s_tweens = new List<Tween>();
        internal static DOTweenComponent s_host;

        internal static void Add(Tween t)
        {
            if (s_host == null)
            {
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                s_host = go.AddComponent<DOTweenComponent>();
            }
            if (!s_tweens.Contains(t))
                s_tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            s_tweens.Remove(t);
        }

        internal static void Update(float dt)
        {
            // Tweens made during this update start with the next one.
            Tween[] now = s_tweens.ToArray();
            foreach (Tween t in now)
            {
                if (t.m_active && t.m_sequence == null)
                    t.Step(dt);
            }
        }

        internal static int KillTarget(object target, bool complete)
        {
            Tween[] all = s_tweens.ToArray();
            int count = 0;
            foreach (Tween t in all)
            {
                if (t.m_active && ReferenceEquals(t.m_target, target))
                {
                    t.DoKill(complete);
                    count++;
                }
            }
            return count;
        }

        /// <summary>Drops every tween without callbacks (the host was destroyed).</summary>
        internal static void Clear()
        {
            foreach (Tween t in s_tweens.ToArray())
                t.KillQuietly();
            s_tweens.Clear();
            s_host = null;
        }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>Lives on the hidden "[DOTween]" object; steps the tweens every frame in scaled time.</summary>
    internal class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            TweenManager.Update(Time.deltaTime);
        }

        void OnDestroy()
        {
            if (TweenManager.s_host == this)
                TweenManager.Clear();
        }
    }
}
