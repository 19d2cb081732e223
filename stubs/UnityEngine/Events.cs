// Stand-in for the Unity engine (UnityEngine.Events): UnityEvent with runtime listeners and persistent (serialized) calls.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    internal class PersistentCall
    {
        /// <summary>
        /// No call state is kept, so every persistent call with a target runs; in Unity a call
        /// whose state is Off is skipped.
        /// </summary>
        public Object target;
        public string methodName;
        // The object argument of a one-parameter call (Unity's "Object" argument mode); null: no parameter.
        public Object argument;

        internal void Invoke()
        {
            if (target == null) return;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = (object)argument == null
                    ? t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null)
                    : t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new[] { argument.GetType() }, null);
                if (m == null) continue;
                try
                {
                    m.Invoke(target, (object)argument == null ? null : new object[] { argument });
                }
                catch (TargetInvocationException e)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
                return;
            }
            throw new MissingMethodException(target.GetType().Name, methodName);
        }
    }

    public abstract class UnityEventBase
    {
        [SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        internal void AddPersistentListener(Object target, string methodName, Object argument = null)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        protected void InvokePersistent()
        {
            foreach (PersistentCall c in m_PersistentCalls.ToArray()) c.Invoke();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_Calls.Add(call);
        }

        public void Invoke()
        {
            InvokePersistent();
            foreach (UnityAction a in m_Calls.ToArray()) a();
        }
    }
}
