// Stand-in for the Unity engine (UnityEngine.GameObject): hierarchy node holding components, active flags, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_InScene;
        internal bool m_DontDestroy;
        Transform m_Transform;

        public int layer;
        public string tag = "Untagged";

        public GameObject(string name) : this(name, false, true)
        {
        }

        internal GameObject(string name, bool rect, bool inScene)
        {
            this.name = name;
            m_Transform = rect ? new RectTransform() : new Transform();
            Attach(m_Transform);
            if (inScene) World.AddToScene(this);
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            if (m_InScene && c is MonoBehaviour) World.Register((MonoBehaviour)c);
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.parent)
                    if (!t.gameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (!was && now) World.Activate(this);
            else if (was && !now) World.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return m_Transform;
            if (type == typeof(RectTransform))
            {
                if (m_Transform is RectTransform) return m_Transform;
                RectTransform rt = new RectTransform();
                rt.ReplaceFrom(m_Transform);
                int i = m_Components.IndexOf(m_Transform);
                m_Transform.m_Destroyed = true;
                m_Transform = rt;
                rt.m_GameObject = this;
                m_Components[i] = rt;
                return rt;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            c.OnAdded();
            if (m_InScene && activeInHierarchy && c is MonoBehaviour) World.ActivateBehaviour((MonoBehaviour)c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && c is T) return (T)(object)c;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var r = new List<T>();
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && c is T) r.Add((T)(object)c);
            return r.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var r = new List<T>();
            if (includeInactive || activeInHierarchy) Collect(this, r, includeInactive);
            return r.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> r, bool includeInactive)
        {
            foreach (Component c in go.m_Components)
                if (!c.m_Destroyed && c is T) r.Add((T)(object)c);
            foreach (Transform child in go.transform.m_Children)
                if (includeInactive || child.gameObject.m_ActiveSelf) Collect(child.gameObject, r, includeInactive);
        }

        // "/A/B": from a root; "A/B": any object whose path ends so; "A": any object of that name. Active objects only.
        public static GameObject Find(string name)
        {
            bool fromRoot = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in World.AllInScene())
            {
                if (!go.activeInHierarchy) continue;
                Transform t = go.transform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.gameObject.name == parts[i])
                {
                    t = t.parent;
                    i--;
                }
                if (i < 0 && (!fromRoot || t == null)) return go;
            }
            return null;
        }
    }
}
