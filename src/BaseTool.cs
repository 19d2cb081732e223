using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Base of every tool: checklist name and icon, the finished flag, the drag that moves it, its
/// target colliders, and the shared sounds and hints.
/// </summary>
public class BaseTool : MonoBehaviour, IPointerDownHandler
{
    /// <summary>
    /// The checklist key; it must be unique across all the plates of a level.
    /// </summary>
    public string toolName;

    /// <summary>
    /// Its sprite is the tool's checklist icon.
    /// </summary>
    public Image tool_default_Image;

    public bool toolFinished;

    /// <summary>
    /// A tool that cannot be used yet still moves, but reaches none of its targets.
    /// </summary>
    public bool canUse = true;

    public Collider2D[] colliders;
    public Transform collidersContainer;

    [Header("sound")]
    public string clickToolSound;
    public string startDragSound;

    public UnityEvent onToolStart = new UnityEvent();
    public UnityEvent onToolEnd = new UnityEvent();

    /// <summary>
    /// Raised on every finishTool, also when the tool was finished before.
    /// </summary>
    public event Action<BaseTool> OnFinished;

    protected UGUIDrag m_drag;

    public UGUIDrag drag
    {
        get
        {
            if (m_drag == null)
            {
                m_drag = GetComponent<UGUIDrag>();
            }
            return m_drag;
        }
    }

    protected virtual void Start()
    {
        if (drag != null)
        {
            m_drag.OnBeginDragAction += OnDragToolBegin;
            m_drag.OnDragAction += OnDragTool;
            m_drag.OnEndDragAction += OnDragToolEnd;
        }

        if (collidersContainer != null)
        {
            updateContainer();
        }
    }

    /// <summary>
    /// Enabling or disabling the tool does the same to its drag, so a tool switched back on can be
    /// dragged again.
    /// </summary>
    protected virtual void OnEnable()
    {
        SetDragEnable(true);
    }

    protected virtual void OnDisable()
    {
        if (m_drag != null)
        {
            m_drag.enabled = false;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!string.IsNullOrEmpty(clickToolSound))
        {
            AudioManager.Instance.PlaySoundEffect(clickToolSound);
        }
    }

    /// <summary>
    /// A drag cut short by disabling it never ends, so enabling it again also lets the image catch
    /// the pointer again (BroomTool sweeps that way).
    /// </summary>
    public void SetDragEnable(bool enable)
    {
        if (drag != null)
        {
            drag.enabled = enable;
        }
        if (enable && tool_default_Image != null)
        {
            tool_default_Image.raycastTarget = true;
        }
    }

    public void finishTool()
    {
        toolFinished = true;

        if (OnFinished != null)
        {
            OnFinished(this);
        }
    }

    /// <summary>
    /// Rebuilds colliders from the container and its active children.
    /// </summary>
    public void updateContainer()
    {
        colliders = collidersContainer.GetComponentsInChildren<Collider2D>();
    }

    public void showIndicator(Collider2D col, Vector3 offset)
    {
        Indicators.Instance.showIndicator(col, offset);
    }

    public void removeIndicator(string name)
    {
        Indicators.Instance.removeIndicator(name);
    }

    protected void showToolParticles(Vector3 pos)
    {
        GameObject particle = Instantiate(MyResoucesLoad.Load<GameObject>("1toolstar"));
        particle.transform.SetParent(transform.parent, false);
        particle.transform.position = pos;
    }

    protected virtual void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        // An emptied list is filled again from the container for the new drag.
        if ((colliders == null || colliders.Length == 0) && collidersContainer != null)
        {
            updateContainer();
        }

        // The dragged image must not catch the raycasts meant for what lies under it.
        if (tool_default_Image != null)
        {
            tool_default_Image.raycastTarget = false;
        }

        if (!string.IsNullOrEmpty(startDragSound))
        {
            AudioManager.Instance.PlaySoundEffect(startDragSound);
        }

        onToolStart.Invoke();
    }

    /// <summary>
    /// Called on every drag step, after the drag has moved the tool.
    /// </summary>
    protected virtual void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
    }

    protected virtual void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        if (tool_default_Image != null)
        {
            tool_default_Image.raycastTarget = true;
        }

        onToolEnd.Invoke();
    }
}
