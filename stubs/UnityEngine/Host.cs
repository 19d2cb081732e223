// Stand-in for the Unity engine's player loop: UnityEngine.Host (driven by tests and the example, never by src/)
// steps frames, sets input, registers scene builders and resets the world; World is the internal object registry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Host
    {
        public static readonly List<string> Log = new List<string>();
        public static bool Echo;

        public static void Reset()
        {
            World.Reset();
            Log.Clear();
        }

        public static void Step(float dt = 1f / 60f)
        {
            World.Step(dt);
        }

        public static void Run(float seconds, float dt = 1f / 60f)
        {
            double end = World.s_UnscaledTime + seconds - 1e-6;
            while (World.s_UnscaledTime < end) World.Step(dt);
        }

        public static bool RunUntil(Func<bool> cond, float maxSeconds = 30f, float dt = 1f / 60f)
        {
            double end = World.s_UnscaledTime + maxSeconds - 1e-6;
            while (!cond())
            {
                if (World.s_UnscaledTime >= end) return false;
                World.Step(dt);
            }
            return true;
        }

        public static void RegisterScene(string name, Action build)
        {
            SceneManagement.SceneManager.s_Builders[name] = build;
        }

        public static void SetMouse(Vector3 pos, bool held)
        {
            Input.s_MousePosition = pos;
            Input.s_MouseHeld = held;
        }

        public static void PressKey(KeyCode k)
        {
            Input.s_KeysDown.Add(k);
        }

        public static void SetTouches(params Vector2[] positions)
        {
            Input.s_Touches = positions ?? new Vector2[0];
        }

        public static void PointerDown(GameObject go, Vector2 pos)
        {
            PointerEventData d = NewData(pos);
            if (Reachable(go)) ExecuteEvents.Execute(go, d, ExecuteEvents.pointerDownHandler);
        }

        public static void PointerUp(GameObject go, Vector2 pos)
        {
            PointerEventData d = NewData(pos);
            if (Reachable(go)) ExecuteEvents.Execute(go, d, ExecuteEvents.pointerUpHandler);
        }

        /// <summary>
        /// The events go straight to the given object with no raycast, so an object covering it
        /// cannot block the click. Unity's EventSystem instead picks the target by raycasting from
        /// the pointer position.
        /// </summary>
        public static void Click(GameObject go)
        {
            if (!Reachable(go)) return;
            PointerEventData d = NewData(go.transform.position);
            ExecuteEvents.Execute(go, d, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(go, d, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(go, d, ExecuteEvents.pointerClickHandler);
        }

        /// <summary>
        /// Only begin-drag, drag and end-drag are sent. Unity's input module also sends
        /// initializePotentialDrag, pointer down and up, and drop during a real drag.
        /// </summary>
        public static void Drag(GameObject go, Vector2 from, Vector2 to, int steps = 5)
        {
            if (!Reachable(go)) return;
            PointerEventData d = NewData(from);
            SetMouse(from, true);
            ExecuteEvents.Execute(go, d, ExecuteEvents.beginDragHandler);
            for (int i = 1; i <= steps; i++)
            {
                Vector2 p = Vector2.Lerp(from, to, (float)i / steps);
                d.position = p;
                SetMouse(p, true);
                ExecuteEvents.Execute(go, d, ExecuteEvents.dragHandler);
            }
            SetMouse(to, false);
            ExecuteEvents.Execute(go, d, ExecuteEvents.endDragHandler);
        }

        static PointerEventData NewData(Vector2 pos)
        {
            PointerEventData d = new PointerEventData(EventSystem.current);
            d.position = pos;
            return d;
        }

        // A pointer reaches only live, active objects, and not one whose graphics all have raycastTarget off.
        static bool Reachable(GameObject go)
        {
            if (go == null || !go.m_InScene || !go.activeInHierarchy) return false;
            UI.Graphic[] gs = go.GetComponents<UI.Graphic>();
            if (gs.Length == 0) return true;
            foreach (UI.Graphic g in gs)
                if (g.raycastTarget && g.enabled) return true;
            return false;
        }

        public static GameObject Build(string jsonFile)
        {
            return (GameObject)Cloner.Instantiate(PrefabReader.Read(jsonFile), true);
        }

        internal static void Write(string line)
        {
            Log.Add(line);
            if (Echo) Console.WriteLine(line);
        }
    }

    internal static class World
    {
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        internal static double s_Time;
        internal static double s_UnscaledTime;
        internal static bool s_InStep;
        internal static bool s_InEndOfFrame;

        internal static void Reset()
        {
            foreach (GameObject go in Roots()) DestroyNow(go);
            foreach (Object o in s_PendingDestroy) o.m_Destroyed = true;
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_PendingStart.Clear();
            s_PendingDestroy.Clear();
            Coroutine.s_All.Clear();
            SceneManagement.SceneManager.Reset();
            Resources.s_Cache.Clear();
            Input.Reset();
            s_Time = 0;
            s_UnscaledTime = 0;
            Time.s_FrameCount = 0;
            Time.timeScale = 1f;
            Time.s_DeltaTime = 0f;
            s_InStep = false;
            s_InEndOfFrame = false;
        }

        internal static void Step(float dt)
        {
            s_InStep = true;
            try
            {
                SceneManagement.SceneManager.ProcessLoads();
                Time.s_DeltaTime = dt * Time.timeScale;
                s_Time += Time.s_DeltaTime;
                s_UnscaledTime += dt;
                Time.s_FrameCount++;
                if (Input.GetMouseButtonDown(0)) SendMouseDown();
                MonoBehaviour[] starts = s_PendingStart.ToArray();
                s_PendingStart.Clear();
                foreach (MonoBehaviour mb in starts)
                {
                    mb.m_StartQueued = false;
                    if (mb.m_Destroyed || mb.m_Started || !mb.m_EnableCalled) continue;
                    mb.m_Started = true;
                    Send(mb, "Start");
                }
                // Only Update is ticked in this loop, whereas Unity also calls FixedUpdate before
                // Update and LateUpdate after it; scripts that rely on those two never get them
                // here.
                Tick("Update");
                Coroutine.RunPass(false);
                s_InEndOfFrame = true;
                Coroutine.RunPass(true);
                s_InEndOfFrame = false;
                Object[] dead = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object o in dead) DestroyNow(o);
                Input.EndFrame();
            }
            finally
            {
                s_InStep = false;
                s_InEndOfFrame = false;
            }
        }

        static void Tick(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Started && mb.m_EnableCalled && !mb.m_Destroyed) Send(mb, message);
        }

        /// <summary>
        /// Only OnMouseDown is sent, and only to the first collider OverlapPointAll returns.
        /// Unity's mouse messages also include OnMouseUp, OnMouseDrag, OnMouseEnter, OnMouseOver
        /// and OnMouseExit.
        /// </summary>
        static void SendMouseDown()
        {
            foreach (Collider2D c in Physics2D.OverlapPointAll(Input.mousePosition))
            {
                foreach (MonoBehaviour mb in c.gameObject.GetComponents<MonoBehaviour>())
                    if (mb.m_EnableCalled) Send(mb, "OnMouseDown");
                return;
            }
        }

        internal static IEnumerable<GameObject> Roots()
        {
            var r = new List<GameObject>();
            foreach (GameObject go in s_Objects)
                if (go.transform.parent == null && !go.m_Destroyed) r.Add(go);
            return r;
        }

        // Every live object in the scene, depth-first from the roots in order.
        internal static List<GameObject> AllInScene()
        {
            var r = new List<GameObject>();
            foreach (GameObject root in Roots()) Walk(root, r);
            return r;
        }

        static void Walk(GameObject go, List<GameObject> r)
        {
            r.Add(go);
            foreach (Transform c in go.transform.m_Children) Walk(c.gameObject, r);
        }

        internal static void SetRootIndex(GameObject go, int index)
        {
            var roots = new List<GameObject>(Roots());
            roots.Remove(go);
            s_Objects.Remove(go);
            index = Math.Max(0, Math.Min(index, roots.Count));
            if (index == roots.Count) s_Objects.Add(go);
            else s_Objects.Insert(s_Objects.IndexOf(roots[index]), go);
        }

        internal static void AddToScene(GameObject go)
        {
            if (go.m_InScene) return;
            go.m_InScene = true;
            s_Objects.Add(go);
            foreach (Component c in go.m_Components)
                if (c is MonoBehaviour) Register((MonoBehaviour)c);
            foreach (Transform t in go.transform.m_Children) AddToScene(t.gameObject);
        }

        internal static void Register(MonoBehaviour mb)
        {
            if (!s_Behaviours.Contains(mb)) s_Behaviours.Add(mb);
        }

        internal static void Activate(GameObject go)
        {
            if (go.m_Destroyed || !go.m_InScene || !go.activeInHierarchy) return;
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour) ActivateBehaviour((MonoBehaviour)c);
            foreach (Transform t in go.transform.m_Children.ToArray()) Activate(t.gameObject);
        }

        internal static void ActivateBehaviour(MonoBehaviour mb)
        {
            GameObject go = mb.m_GameObject;
            if (mb.m_Destroyed || !go.m_InScene || !go.activeInHierarchy) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Send(mb, "Awake");
                if (mb.m_Destroyed || !go.activeInHierarchy) return;
            }
            if (mb.m_Enabled && !mb.m_EnableCalled)
            {
                mb.m_EnableCalled = true;
                if (!mb.m_Started && !mb.m_StartQueued)
                {
                    mb.m_StartQueued = true;
                    s_PendingStart.Add(mb);
                }
                Send(mb, "OnEnable");
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb == null || !mb.m_EnableCalled) continue;
                mb.m_EnableCalled = false;
                Coroutine.StopAll(mb);
                Send(mb, "OnDisable");
            }
            foreach (Transform t in go.transform.m_Children.ToArray())
                if (!t.gameObject.activeInHierarchy) Deactivate(t.gameObject);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.m_GameObject.m_InScene || !mb.m_GameObject.activeInHierarchy) return;
            if (mb.m_Enabled)
            {
                ActivateBehaviour(mb);
            }
            else if (mb.m_EnableCalled)
            {
                mb.m_EnableCalled = false;
                Send(mb, "OnDisable");
            }
        }

        internal static void Destroy(Object obj, bool immediate)
        {
            if ((object)obj == null || obj.m_Destroyed) return;
            if (immediate) DestroyNow(obj);
            else if (!s_PendingDestroy.Contains(obj)) s_PendingDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            GameObject go = obj as GameObject;
            if ((object)go != null)
            {
                if (go.m_InScene && go.activeInHierarchy) DisableTree(go);
                DestroyTree(go);
                Transform p = go.transform.m_Parent;
                if (p != null) p.m_Children.Remove(go.transform);
                go.transform.m_Parent = null;
                return;
            }
            Component c = obj as Component;
            if ((object)c != null)
            {
                // A Transform is silently left alone here, while Unity refuses to destroy a
                // Transform with a logged error and asks for the GameObject to be destroyed
                // instead.
                if (c is Transform) return;
                DestroyComponent(c);
                c.m_GameObject.m_Components.Remove(c);
                return;
            }
            obj.m_Destroyed = true;
        }

        static void DisableTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb == null || !mb.m_EnableCalled || mb.m_Destroyed) continue;
                mb.m_EnableCalled = false;
                Send(mb, "OnDisable");
            }
            foreach (Transform t in go.transform.m_Children.ToArray()) DisableTree(t.gameObject);
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray()) DestroyComponent(c);
            foreach (Transform t in go.transform.m_Children.ToArray()) DestroyTree(t.gameObject);
            go.m_Destroyed = true;
            s_Objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null)
            {
                if (mb.m_EnableCalled)
                {
                    mb.m_EnableCalled = false;
                    Send(mb, "OnDisable");
                }
                Coroutine.StopAll(mb);
                if (mb.m_Awoken) Send(mb, "OnDestroy");
                Coroutine.StopAll(mb);
                s_Behaviours.Remove(mb);
                s_PendingStart.Remove(mb);
            }
            c.m_Destroyed = true;
        }

        // Clears the roots not kept by DontDestroyOnLoad (scene change).
        internal static void ClearScene()
        {
            foreach (GameObject go in Roots())
                if (!go.m_DontDestroy) DestroyNow(go);
        }

        static MethodInfo FindMessage(Type type, string name)
        {
            Dictionary<string, MethodInfo> d;
            if (!s_Messages.TryGetValue(type, out d)) s_Messages[type] = d = new Dictionary<string, MethodInfo>();
            MethodInfo m;
            if (d.TryGetValue(name, out m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name == name && mi.GetParameters().Length == 0 && !mi.IsGenericMethodDefinition)
                    {
                        m = mi;
                        break;
                    }
                }
                if (m != null) break;
            }
            d[name] = m;
            return m;
        }

        internal static void Send(MonoBehaviour mb, string message)
        {
            MethodInfo m = FindMessage(mb.GetType(), message);
            if (m == null) return;
            object r;
            try
            {
                r = m.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                // The exception is rethrown out of Step with its original stack trace, so a
                // throwing message stops the whole frame. Unity logs such exceptions and goes on
                // calling the other scripts.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            if (message == "Start" && r is IEnumerator) mb.StartCoroutine((IEnumerator)r);
        }
    }
}
