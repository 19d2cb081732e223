// Stand-in for the Unity engine (UnityEngine.EventSystems): pointer event data, handler interfaces and ExecuteEvents.
// There is no raycasting: the Host hands events straight to a GameObject.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        protected override void OnEnable()
        {
            if (current == null) current = this;
        }

        protected override void OnDisable()
        {
            if (current == this) current = null;
        }

        // True when the mouse is over an active UI graphic that is a raycast target (its rect, screen = world).
        public bool IsPointerOverGameObject()
        {
            Vector3 m = Input.mousePosition;
            foreach (GameObject go in World.AllInScene())
            {
                if (!go.activeInHierarchy) continue;
                RectTransform rt = go.transform as RectTransform;
                if (rt == null) continue;
                foreach (UI.Graphic g in go.GetComponents<UI.Graphic>())
                {
                    if (!g.enabled || !g.raycastTarget) continue;
                    // The rect is taken as centred on the position, with sizeDelta times lossy
                    // scale as its size, ignoring pivot, anchors, rotation, masks and draw order;
                    // Unity finds the hit through its raycasters instead.
                    Vector3 c = rt.position, s = rt.lossyScale;
                    float hw = System.Math.Abs(rt.sizeDelta.x * s.x) / 2f, hh = System.Math.Abs(rt.sizeDelta.y * s.y) / 2f;
                    if (m.x >= c.x - hw && m.x <= c.x + hw && m.y >= c.y - hh && m.y <= c.y + hh) return true;
                }
            }
            return false;
        }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped in this stub; Unity's BaseEventData keeps it for
        /// the handlers to read.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerDownHandler> pointerDownHandler
        {
            get { return (h, d) => h.OnPointerDown((PointerEventData)d); }
        }

        public static EventFunction<IPointerUpHandler> pointerUpHandler
        {
            get { return (h, d) => h.OnPointerUp((PointerEventData)d); }
        }

        public static EventFunction<IPointerClickHandler> pointerClickHandler
        {
            get { return (h, d) => h.OnPointerClick((PointerEventData)d); }
        }

        public static EventFunction<IBeginDragHandler> beginDragHandler
        {
            get { return (h, d) => h.OnBeginDrag((PointerEventData)d); }
        }

        public static EventFunction<IDragHandler> dragHandler
        {
            get { return (h, d) => h.OnDrag((PointerEventData)d); }
        }

        public static EventFunction<IEndDragHandler> endDragHandler
        {
            get { return (h, d) => h.OnEndDrag((PointerEventData)d); }
        }

        // Every component on the target implementing T gets the event; disabled behaviours and inactive objects get nothing.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy) return false;
            var handlers = new List<T>();
            foreach (Component c in target.GetComponents<Component>())
            {
                if (!(c is T)) continue;
                Behaviour b = c as Behaviour;
                if (b != null && !b.isActiveAndEnabled) continue;
                handlers.Add((T)(object)c);
            }
            foreach (T h in handlers)
            {
                Component c = (Component)(object)h;
                if (c == null) continue;
                // An exception from a handler propagates and the remaining handlers are skipped;
                // Unity's ExecuteEvents logs it and goes on to the next handler.
                functor(h, eventData);
            }
            return handlers.Count > 0;
        }
    }
}
