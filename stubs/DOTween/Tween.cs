// Working replacement for DOTween (DG.Tweening), written from the game's calls: Tween, Tweener and
// Sequence, and how they move through time.
//
// Rules (as DOTween unless said otherwise):
// - A tween plays on its own from the next update (autoplay); Play() has nothing left to do.
// - Time counts from creation: first the delay, then OnStart (once, when the start value is read),
//   then the loops. Each update applies the value, fires OnUpdate, OnStepComplete for every loop
//   that ended, and OnComplete when the last loop ended. A completed tween with autoKill (the
//   default) is then killed. Killing fires OnKill; killing a Sequence kills its nested tweens first.
// - Zero-duration tweens complete on their first update. Start values read once are reused on
//   every loop.
// - A tween whose target (a UnityEngine.Object) has been destroyed is killed quietly, without
//   callbacks; inside a Sequence the whole Sequence goes.
// - Sequences hold tweens placed one after the other by Append and run in linear time.
//   An empty Sequence completes (and is killed) on its first update. A Sequence that has started,
//   completed or been killed takes no new tweens: the tween given to Append plays on its own.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object m_target;
        internal float m_delay;
        internal int m_loops = 1;
        internal LoopType m_loopType = LoopType.Restart;
        internal Ease m_ease = Ease.OutQuad;
        internal bool m_autoKill = true;
        internal TweenCallback m_onStart;
        internal TweenCallback m_onUpdate;
        internal TweenCallback m_onStepComplete;
        internal TweenCallback m_onComplete;
        internal TweenCallback m_onKill;

        internal Sequence m_sequence;      // the Sequence this tween is nested in
        internal float m_sequenceStart;    // where it starts inside that Sequence
        internal bool m_active = true;     // false once killed
        internal bool m_started;
        internal bool m_complete;
        internal float m_time;             // time since the tween began, delay included
        internal int m_completedLoops;

        /// <summary>Length of one loop.</summary>
        internal abstract float Duration { get; }

        /// <summary>Delay plus all loops.</summary>
        internal float FullDuration
        {
            get { return m_loops < 0 ? float.PositiveInfinity : m_delay + Duration * m_loops; }
        }

        /// <summary>Reads the start values (once).</summary>
        internal abstract void Startup();

        /// <summary>Puts the target where loop number loopIndex is after loopTime of it.</summary>
        internal abstract void ApplyAt(int loopIndex, float loopTime, bool backwards);

        /// <summary>One update of a tween that is not nested.</summary>
        internal void Step(float dt)
        {
            if (m_complete)
                return;
            Goto(m_time + dt);
            if (m_active && m_complete && m_autoKill)
                DoKill(false);
        }

        /// <summary>Moves the tween to the given time, firing the callbacks it passes.</summary>
        internal void Goto(float time)
        {
            m_time = time;
            if (time < m_delay)
                return;
            if (!m_started)
            {
                if (TargetGone())
                    return;
                m_started = true;
                Startup();
                if (m_onStart != null)
                    m_onStart();
                if (!m_active)
                    return;
            }

            float duration = Duration;
            float t = time - m_delay;
            bool done;
            int completed;
            int loopIndex;
            float loopTime;
            if (duration <= 0f)
            {
                done = true;
                completed = m_loops < 0 ? 1 : m_loops;
            }
            else
            {
                done = m_loops >= 0 && t >= duration * m_loops;
                completed = done ? m_loops : (int)(t / duration);
            }
            if (done)
            {
                loopIndex = completed - 1;
                loopTime = duration;
            }
            else
            {
                loopIndex = completed;
                loopTime = t - completed * duration;
            }

            ApplyAt(loopIndex, loopTime, m_loopType == LoopType.Yoyo && loopIndex % 2 == 1);
            if (!m_active)
                return;
            if (m_onUpdate != null)
                m_onUpdate();
            while (m_active && m_completedLoops < completed)
            {
                m_completedLoops++;
                if (m_onStepComplete != null)
                    m_onStepComplete();
            }
            if (m_active && done && !m_complete)
            {
                m_complete = true;
                if (m_onComplete != null)
                    m_onComplete();
            }
        }

        /// <summary>Back to the start of its time, keeping the start values read (for a Sequence's next loop).</summary>
        internal virtual void Rewind()
        {
            m_time = 0f;
            m_complete = false;
            m_completedLoops = 0;
        }

        /// <summary>
        /// Kills the tween: with complete, it first goes to its end (infinite loops are not
        /// completed, only killed). Fires the OnKill of the nested tweens, then its own.
        /// </summary>
        internal void DoKill(bool complete)
        {
            if (!m_active)
                return;
            if (complete && !m_complete && m_loops >= 0)
                Goto(FullDuration);
            if (!m_active)
                return;
            m_active = false;
            TweenManager.Remove(this);
            KillNested();
            if (m_onKill != null)
                m_onKill();
        }

        internal virtual void KillNested()
        {
        }

        /// <summary>Kills without any callback (destroyed target, engine reset).</summary>
        internal virtual void KillQuietly()
        {
            m_active = false;
            TweenManager.Remove(this);
        }

        internal virtual bool TargetGone()
        {
            UnityEngine.Object o = m_target as UnityEngine.Object;
            if (ReferenceEquals(o, null) || o != null)
                return false;
            Tween root = this;
            while (root.m_sequence != null)
                root = root.m_sequence;
            root.KillQuietly();
            return true;
        }
    }

    /// <summary>A tween of one value from where it is when the tween starts to an end value.</summary>
    public class Tweener : Tween
    {
        internal float m_duration;
        Action m_startup;
        Action<float> m_apply;

        internal Tweener(object target, float duration, Action startup, Action<float> apply)
        {
            m_target = target;
            m_duration = duration;
            m_startup = startup;
            m_apply = apply;
            TweenManager.Add(this);
        }

        internal override float Duration
        {
            get { return m_duration; }
        }

        internal override void Startup()
        {
            m_startup();
        }

        internal override void ApplyAt(int loopIndex, float loopTime, bool backwards)
        {
            if (TargetGone())
                return;
            float fraction = m_duration > 0f ? loopTime / m_duration : 1f;
            if (fraction > 1f)
                fraction = 1f;
            if (backwards)
                fraction = 1f - fraction;
            m_apply(EaseManager.Evaluate(m_ease, fraction));
        }
    }

    /// <summary>Tweens played one after the other.</summary>
    public class Sequence : Tween
    {
        readonly List<Tween> m_children = new List<Tween>();
        int m_currentLoop;

        internal Sequence()
        {
            m_ease = Ease.Linear;
            TweenManager.Add(this);
        }

        internal override float Duration
        {
            get
            {
                if (m_children.Count == 0)
                    return 0f;
                Tween last = m_children[m_children.Count - 1];
                return last.m_sequenceStart + last.FullDuration;
            }
        }

        /// <summary>Adds the tween at the end of the Sequence, unless the Sequence has started or been killed.</summary>
        public Sequence Append(Tween t)
        {
            if (!m_active || m_started)
                return this;
            t.m_sequenceStart = Duration;
            t.m_sequence = this;
            TweenManager.Remove(t);
            m_children.Add(t);
            return this;
        }

        internal override void Startup()
        {
        }

        internal override void ApplyAt(int loopIndex, float loopTime, bool backwards)
        {
            if (backwards)
                throw new NotImplementedException("Yoyo loops on a Sequence");
            if (loopIndex > m_currentLoop)
            {
                // Finish the loop left behind, then rewind the nested tweens for the new one.
                for (int i = 0; i < m_children.Count && m_active; i++)
                    if (!m_children[i].m_complete)
                        m_children[i].Goto(m_children[i].FullDuration);
                if (!m_active)
                    return;
                for (int i = 0; i < m_children.Count; i++)
                    m_children[i].Rewind();
                m_currentLoop = loopIndex;
            }
            // At the loop's end every nested tween ends too, even where float sums fall just short.
            bool end = loopTime >= Duration;
            for (int i = 0; i < m_children.Count && m_active; i++)
            {
                Tween child = m_children[i];
                float local = loopTime - child.m_sequenceStart;
                if (local < 0f)
                    break;
                if (child.m_complete)
                    continue;
                child.Goto(end ? child.FullDuration : Math.Min(local, child.FullDuration));
            }
        }

        internal override void Rewind()
        {
            base.Rewind();
            m_currentLoop = 0;
            for (int i = 0; i < m_children.Count; i++)
                m_children[i].Rewind();
        }

        internal override void KillNested()
        {
            for (int i = 0; i < m_children.Count; i++)
                m_children[i].DoKill(false);
        }

        internal override void KillQuietly()
        {
            base.KillQuietly();
            for (int i = 0; i < m_children.Count; i++)
                m_children[i].KillQuietly();
        }

        internal override bool TargetGone()
        {
            return false;
        }
    }
}
