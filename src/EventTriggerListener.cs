using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Relays the pointer events of its GameObject to plain events. A disabled relay relays nothing,
/// because the event system skips disabled behaviours.
/// </summary>
public class EventTriggerListener : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IDragHandler
{
    public delegate void VoidDelegate(GameObject go, PointerEventData eventData);

    public event VoidDelegate OnDown;
    public event VoidDelegate OnUp;
    public event VoidDelegate OnClick;
    public event VoidDelegate OnDragging;

    /// <summary>
    /// When set, a press gives the object a short shrink and return.
    /// </summary>
    public bool showEffect = false;

    public static EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null)
        {
            listener = go.AddComponent<EventTriggerListener>();
        }
        return listener;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (showEffect)
        {
            transform.DOScale(transform.localScale * 0.9f, 0.1f).SetLoops(2, LoopType.Yoyo);
        }
        if (OnDown != null)
        {
            OnDown(gameObject, eventData);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (OnUp != null)
        {
            OnUp(gameObject, eventData);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (OnClick != null)
        {
            OnClick(gameObject, eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (OnDragging != null)
        {
            OnDragging(gameObject, eventData);
        }
    }
}
