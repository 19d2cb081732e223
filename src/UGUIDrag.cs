using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drags a UI element with the pointer from begin-drag to end-drag; on release it tweens back to
/// where the drag began.
/// </summary>
public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// The point tested against target colliders; the element itself when left empty.
    /// </summary>
    public Transform triggerPos;

    [SerializeField]
    private float backTime = 0.3f;

    public event Action<UGUIDrag, PointerEventData> OnBeginDragAction;
    public event Action<UGUIDrag, PointerEventData> OnDragAction;
    public event Action<UGUIDrag, PointerEventData> OnEndDragAction;
    public event Action<UGUIDrag> OnTweenStartAction;
    public event Action<UGUIDrag> OnTweenOverAction;

    private Vector3 m_startPos;
    private Vector3 m_offset;
    private bool m_isDragging;
    private Tween m_backTween;

    void Awake()
    {
        if (triggerPos == null)
        {
            triggerPos = transform;
        }
        m_startPos = transform.localPosition;
    }

    /// <summary>
    /// A disabled drag lets go of the pointer; it follows again only from the next begin-drag.
    /// </summary>
    void OnDisable()
    {
        m_isDragging = false;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // A drag caught during the return tween keeps the old start, so the element still goes
        // back home afterwards.
        if (m_backTween != null)
        {
            m_backTween.Kill();
            m_backTween = null;
        }
        else
        {
            m_startPos = transform.localPosition;
        }

        m_offset = transform.position - PointerToWorld(eventData);
        m_isDragging = true;

        if (OnBeginDragAction != null)
        {
            OnBeginDragAction(this, eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!m_isDragging)
        {
            return;
        }

        transform.position = PointerToWorld(eventData) + m_offset;

        if (OnDragAction != null)
        {
            OnDragAction(this, eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (OnEndDragAction != null)
        {
            OnEndDragAction(this, eventData);
        }

        // Only an element still following the pointer is sent back; one already sent back or
        // snapped home during the drag is left alone.
        if (m_isDragging)
        {
            BackPosition();
        }
    }

    /// <summary>
    /// Tweens back to the drag's start, raising OnTweenStartAction now and OnTweenOverAction when
    /// the tween ends.
    /// </summary>
    public void BackPosition()
    {
        m_isDragging = false;

        if (m_backTween != null)
        {
            m_backTween.Kill();
        }

        if (OnTweenStartAction != null)
        {
            OnTweenStartAction(this);
        }

        m_backTween = transform.DOLocalMove(m_startPos, backTime).OnComplete(() =>
        {
            m_backTween = null;

            if (OnTweenOverAction != null)
            {
                OnTweenOverAction(this);
            }
        });
    }

    public void BackImmediate()
    {
        m_isDragging = false;

        if (m_backTween != null)
        {
            m_backTween.Kill();
            m_backTween = null;
        }

        transform.localPosition = m_startPos;
    }

    private Vector3 PointerToWorld(PointerEventData eventData)
    {
        Vector3 world;
        RectTransformUtility.ScreenPointToWorldPointInRectangle(transform as RectTransform, eventData.position, Camera.main, out world);
        return world;
    }
}
