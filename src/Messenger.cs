using System;
using System.Collections.Generic;

/// <summary>
/// String-keyed event bus: listeners added for an event name run, in the order added, each time
/// that name is dispatched.
/// </summary>
public static class Messenger
{
    private static Dictionary<string, Action> m_listeners = new Dictionary<string, Action>();

    public static void AddListener(string eventName, Action handler)
    {
        Action listeners;
        m_listeners.TryGetValue(eventName, out listeners);
        m_listeners[eventName] = listeners + handler;
    }

    public static void DispatchEvent(string eventName)
    {
        Action listeners;
        if (!m_listeners.TryGetValue(eventName, out listeners) || listeners == null)
        {
            return;
        }
        foreach (Action handler in listeners.GetInvocationList())
        {
            // Callers never remove their listeners, so a listener whose object was destroyed with
            // its scene is dropped here instead of being called.
            UnityEngine.Object owner = handler.Target as UnityEngine.Object;
            if (handler.Target is UnityEngine.Object && owner == null)
            {
                m_listeners[eventName] -= handler;
                continue;
            }
            handler();
        }
    }
}
