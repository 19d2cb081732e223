using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Tool rubbed over its colliders: every drag step that moves the trigger point far enough over a
/// collider counts one rub for that collider's name, and rubCount rubs complete it.
/// </summary>
public class RubTool : BaseTool
{
    /// <summary>
    /// Rubs a collider needs before it is done.
    /// </summary>
    public int rubCount = 10;

    /// <summary>
    /// How far the trigger point must move between two counted rubs.
    /// </summary>
    [SerializeField]
    private float rubDistance = 5f;

    public event Action<RubTool, Collider2D> OnRubEvent;
    public event Action<RubTool, Collider2D> OnRubSuccessEvent;

    private Dictionary<string, int> m_rubCounts = new Dictionary<string, int>();
    private Vector3 m_lastRubPos;

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);

        m_lastRubPos = drag.triggerPos.position;
    }

    protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);

        Vector3 pos = drag.triggerPos.position;
        if (!canUse || colliders == null || Vector2.Distance(pos, m_lastRubPos) < rubDistance)
        {
            return;
        }
        m_lastRubPos = pos;

        Collider2D[] hits = Physics2D.OverlapPointAll(pos);

        foreach (Collider2D col in colliders)
        {
            if (col == null || Array.IndexOf(hits, col) < 0)
            {
                continue;
            }

            // Counted before OnRub, so the handlers read the count including this rub.
            int count = getCount(col.name) + 1;
            m_rubCounts[col.name] = count;

            OnRub(col);

            if (count == rubCount)
            {
                OnRubEnd(col);
            }
        }
    }

    /// <summary>
    /// Called once per counted rub.
    /// </summary>
    protected virtual void OnRub(Collider2D col)
    {
        if (OnRubEvent != null)
        {
            OnRubEvent(this, col);
        }
    }

    /// <summary>
    /// Called once, when a collider reaches rubCount: its hint arrow goes.
    /// </summary>
    protected virtual void OnRubEnd(Collider2D col)
    {
        removeIndicator(col.gameObject.name);
        if (OnRubSuccessEvent != null)
        {
            OnRubSuccessEvent(this, col);
        }
    }

    public virtual void ResetStatus()
    {
        m_rubCounts.Clear();
    }

    public int getCount(string colliderName)
    {
        int count;
        m_rubCounts.TryGetValue(colliderName, out count);
        return count;
    }
}
