using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drags a world sprite by its Collider2D with the mouse or first touch, read from Input each
/// frame. Of several stacked sprites only the front one (smallest z) is picked up.
/// </summary>
public class SpriteDrag : MonoBehaviour
{
    /// <summary>
    /// When on, a press over a UI element does not pick the sprite up.
    /// </summary>
    public bool dragCheckUGUI;

    /// <summary>
    /// Added to z while dragged, so the dragged sprite draws in front.
    /// </summary>
    public float dragOffsetZ;

    /// <summary>
    /// When on, the sprite's origin sits on the pointer; otherwise it keeps its offset from the
    /// point where it was picked up.
    /// </summary>
    public bool isDragOriginPoint;

    public event Action<SpriteDrag> OnDragAction;
    public event Action<SpriteDrag> OnEndDragAction;

    private bool m_isDragging;
    private Vector3 m_offset;
    private float m_z;

    void Update()
    {
        Vector3 world = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        if (!m_isDragging)
        {
            if (!Input.GetMouseButtonDown(0) || !IsFrontHit(world))
            {
                return;
            }
            if (dragCheckUGUI && EventSystem.current != null && EventSystem.current.IsPointerOverGameObject())
            {
                return;
            }

            m_isDragging = true;
            m_z = transform.position.z;
            m_offset = isDragOriginPoint ? Vector3.zero : transform.position - world;
        }

        if (Input.GetMouseButton(0))
        {
            transform.position = new Vector3(world.x + m_offset.x, world.y + m_offset.y, m_z + dragOffsetZ);

            if (OnDragAction != null)
            {
                OnDragAction(this);
            }
        }
        else
        {
            m_isDragging = false;
            transform.position = new Vector3(transform.position.x, transform.position.y, m_z);

            if (OnEndDragAction != null)
            {
                OnEndDragAction(this);
            }
        }
    }

    private bool IsFrontHit(Vector3 world)
    {
        SpriteDrag front = null;

        foreach (Collider2D col in Physics2D.OverlapPointAll(world))
        {
            SpriteDrag drag = col.GetComponent<SpriteDrag>();
            if (drag != null && drag.enabled && (front == null || drag.transform.position.z < front.transform.position.z))
            {
                front = drag;
            }
        }

        return front == this;
    }
}
