using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Tool dropped into a zone: OnEnterZone fires when the drag's trigger point enters one of its
/// colliders.
/// </summary>
public class CollisionEnterTool : BaseTool
{
    public event Action<CollisionEnterTool, Collider2D> OnEnterZone;

    /// <summary>
    /// Colliders the trigger point is inside, so staying inside does not count as a new entry.
    /// </summary>
    private List<Collider2D> m_inside = new List<Collider2D>();

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        m_inside.Clear();

        base.OnDragToolBegin(drag, eventData);
    }

    protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);

        if (!canUse || colliders == null)
        {
            return;
        }

        Collider2D[] hits = Physics2D.OverlapPointAll(drag.triggerPos.position);

        foreach (Collider2D col in colliders)
        {
            if (col == null)
            {
                continue;
            }

            if (Array.IndexOf(hits, col) < 0)
            {
                m_inside.Remove(col);
                continue;
            }

            if (m_inside.Contains(col))
            {
                continue;
            }

            m_inside.Add(col);

            // One entry per drag step; the handlers usually stop the drag.
            if (OnEnterZone != null)
            {
                OnEnterZone(this, col);
            }
            break;
        }
    }
}
