using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Holds a level's tools as children. It starts moved out by hideOffset, slides in with PopTools
/// and out with HideTools. HideTools and SetBlock(true) block its tools' input until a PopTools
/// ends.
/// </summary>
public class ToolsPlate : MonoBehaviour
{
    [SerializeField]
    private Vector3 hideOffset = new Vector3(-200, 0, 0);
    [SerializeField]
    private float tweenTime = 0.5f;

    /// <summary>
    /// Raised when the plate has slid in.
    /// </summary>
    public event Action OnPopTools;

    private Vector3 m_showPos;

    /// <summary>
    /// The drags and tap tools this plate switched off; only these are switched on again.
    /// </summary>
    private List<Behaviour> m_blocked = new List<Behaviour>();

    void Awake()
    {
        // The place it is built at is where it shows.
        m_showPos = transform.localPosition;
        transform.localPosition = m_showPos + hideOffset;
    }

    /// <summary>
    /// Input comes back only once the slide-in ends.
    /// </summary>
    public void PopTools(float delay = 0)
    {
        SetBlock(true);

        transform.DOKill();
        transform.DOLocalMove(m_showPos, tweenTime).SetDelay(delay).SetEase(Ease.OutBack).OnComplete(() =>
        {
            SetBlock(false);

            if (OnPopTools != null)
            {
                OnPopTools();
            }
        });
    }

    public void HideTools(float delay = 0)
    {
        SetBlock(true);

        transform.DOKill();
        transform.DOLocalMove(m_showPos + hideOffset, tweenTime).SetDelay(delay).SetEase(Ease.InBack);
    }

    /// <summary>
    /// Blocking switches off the enabled drags and tap tools under the plate; unblocking switches
    /// on just those, so a drag a tool turned off itself stays off.
    /// </summary>
    public void SetBlock(bool block)
    {
        if (!block)
        {
            foreach (Behaviour behaviour in m_blocked)
            {
                if (behaviour != null)
                {
                    behaviour.enabled = true;
                }
            }
            m_blocked.Clear();
            return;
        }

        foreach (UGUIDrag drag in GetComponentsInChildren<UGUIDrag>())
        {
            if (drag.enabled)
            {
                drag.enabled = false;
                m_blocked.Add(drag);
            }
        }

        foreach (CollisionClickTool tool in GetComponentsInChildren<CollisionClickTool>())
        {
            if (tool.enabled)
            {
                tool.enabled = false;
                m_blocked.Add(tool);
            }
        }
    }
}
