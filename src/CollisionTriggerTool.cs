using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Tool told about every collider under its trigger point while it is dragged.
/// </summary>
public class CollisionTriggerTool : BaseTool
{
    /// <summary>
    /// Raised when the drag's return tween ends.
    /// </summary>
    public event Action<CollisionTriggerTool> OnToolTweenOver;

    /// <summary>
    /// The scale tool_default_Image had at Start.
    /// </summary>
    protected Vector3 m_cacheToolScale;

    protected override void Start()
    {
        base.Start();

        if (tool_default_Image != null)
        {
            m_cacheToolScale = tool_default_Image.transform.localScale;
        }

        if (m_drag != null)
        {
            m_drag.OnTweenOverAction += (UGUIDrag d) =>
            {
                if (OnToolTweenOver != null)
                {
                    OnToolTweenOver(this);
                }
            };
        }
    }

    protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);

        if (canUse)
        {
            OnToolHover(Physics2D.OverlapPointAll(drag.triggerPos.position));
        }
    }

    /// <summary>
    /// Called on every drag step with the colliders under the trigger point, possibly none.
    /// </summary>
    protected virtual void OnToolHover(Collider2D[] hoverObjs)
    {
    }
}
