// Stand-in for the Unity engine (UnityEngine.Coroutine and the yield instructions): a frame-stepped coroutine scheduler.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;

        public bool isDone
        {
            get { return m_IsDone; }
        }

        public float progress
        {
            // Only 0 or 1 here; Unity's progress also takes values in between while the operation
            // runs.
            get { return m_IsDone ? 1f : 0f; }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        enum Wait { Frame, Seconds, EndOfFrame, Nested, Custom }

        internal static readonly List<Coroutine> s_All = new List<Coroutine>();

        readonly MonoBehaviour m_Owner;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        readonly List<Coroutine> m_Waiters = new List<Coroutine>();
        bool m_Done;
        Wait m_Wait;
        int m_ResumeFrame;
        double m_ResumeTime;
        Coroutine m_WaitingOn;
        CustomYieldInstruction m_Custom;

        Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            s_All.Add(c);
            c.Advance();
            return c;
        }

        internal void Stop()
        {
            m_Done = true;
            s_All.Remove(this);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_All.ToArray())
                if (c.m_Owner == (object)owner) c.Stop();
        }

        void Finish()
        {
            Stop();
            foreach (Coroutine w in m_Waiters.ToArray())
                if (!w.m_Done && w.m_Wait == Wait.Nested && w.m_WaitingOn == this) w.Advance();
        }

        void Advance()
        {
            while (!m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch
                {
                    Stop();
                    // The exception goes on to whoever called Start or RunPass; Unity instead logs
                    // an exception from a coroutine and just ends that coroutine.
                    throw;
                }
                if (m_Done) return;
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0)
                    {
                        Finish();
                        return;
                    }
                    continue;
                }
                if (SetWait(top.Current)) return;
            }
        }

        // Returns false when the routine goes on at once (nested IEnumerator, finished wait).
        bool SetWait(object y)
        {
            m_ResumeFrame = Time.frameCount + 1;
            if (y is WaitForSeconds)
            {
                m_Wait = Wait.Seconds;
                m_ResumeTime = World.s_Time + ((WaitForSeconds)y).m_Seconds;
                return true;
            }
            if (y is WaitForEndOfFrame)
            {
                m_Wait = Wait.EndOfFrame;
                m_ResumeFrame = World.s_InStep && !World.s_InEndOfFrame ? Time.frameCount : Time.frameCount + 1;
                return true;
            }
            if (y is Coroutine)
            {
                Coroutine c = (Coroutine)y;
                if (c.m_Done) return false;
                m_Wait = Wait.Nested;
                m_WaitingOn = c;
                c.m_Waiters.Add(this);
                return true;
            }
            if (y is CustomYieldInstruction)
            {
                m_Custom = (CustomYieldInstruction)y;
                if (!m_Custom.keepWaiting) return false;
                m_Wait = Wait.Custom;
                return true;
            }
            if (y is IEnumerator)
            {
                m_Stack.Push((IEnumerator)y);
                return false;
            }
            // Any other value, an AsyncOperation too, resumes on the next frame; Unity holds a
            // coroutine that yields an AsyncOperation until the operation is done.
            m_Wait = Wait.Frame;
            return true;
        }

        bool Ready(bool endOfFrame)
        {
            if (endOfFrame) return m_Wait == Wait.EndOfFrame && Time.frameCount >= m_ResumeFrame;
            switch (m_Wait)
            {
                case Wait.Frame:
                    return Time.frameCount >= m_ResumeFrame;
                case Wait.Seconds:
                    return Time.frameCount >= m_ResumeFrame && World.s_Time >= m_ResumeTime - 1e-6;
                case Wait.Custom:
                    return Time.frameCount >= m_ResumeFrame && !m_Custom.keepWaiting;
                case Wait.Nested:
                    return m_WaitingOn.m_Done && !s_All.Contains(m_WaitingOn) && m_WaitingOn.m_Stack.Count == 0;
            }
            return false;
        }

        // One scheduler pass: the frame pass after Update, or the end-of-frame pass.
        internal static void RunPass(bool endOfFrame)
        {
            foreach (Coroutine c in s_All.ToArray())
            {
                if (c.m_Done) continue;
                if (c.m_Owner == null)
                {
                    c.Stop();
                    continue;
                }
                if (c.Ready(endOfFrame)) c.Advance();
            }
        }
    }
}
