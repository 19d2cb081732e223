/*
 * Shows one GameObject at a time from steps, moving forward or back on request. Start takes the
 * first active entry as the current step; with none active, the index stays 0 and no step is
 * tracked.
 */
using UnityEngine;

/// <summary>
/// 步骤收集器
/// </summary>
public class StepCollect : MonoBehaviour
{
    public GameObject[] steps;

    public bool isRecycle;

    private GameObject m_active;

    public GameObject active
    {
        get { return m_active; }
    }

    private int m_stepIndex;

    public int stepIndex
    {
        get { return m_stepIndex; }
    }

    void Start ()
    {
	    for (int i = 0; i < steps.Length; i++)
	    {
	        if (steps[i].activeSelf)
	        {
	            m_active = steps[i];
	            m_stepIndex = i;
	            break;
	        }
	    }
	}

    /// <summary>
    /// Without isRecycle, going past the end parks the index at Length and leaves the last step
    /// visible; with it, the index wraps to 0.
    /// </summary>
    public void NextStep()
    {
        m_stepIndex++;

        if (isRecycle)
        {
            if (m_stepIndex >= steps.Length)
            {
                m_stepIndex = 0;
            }
        }
        else
        {
            if (m_stepIndex >= steps.Length)
            {
                m_stepIndex = steps.Length;
                return;
            }
        }

        var _next = steps[m_stepIndex];

        if (m_active)
        {
            m_active.SetActive(false);
        }
        _next.SetActive(true);
        m_active = _next;
    }

    /// <summary>
    /// With isRecycle the index stops at 0 instead of wrapping and re-shows the first step; without
    /// it the index parks at -1.
    /// </summary>
    public void PrevStep()
    {
        m_stepIndex--;

        if (isRecycle)
        {
            if (m_stepIndex < 0)
            {
                m_stepIndex = 0;
            }
        }
        else
        {
            if (m_stepIndex < 0)
            {
                m_stepIndex = -1;
                return;
            }
        }

        var _prev = steps[m_stepIndex];

        if (m_active)
        {
            m_active.SetActive(false);
        }
        _prev.SetActive(true);
        m_active = _prev;
    }

    /// <summary>
    /// True on the last step or beyond either end; with 3 steps, index 2, 3 and -1 all count as
    /// over.
    /// </summary>
    public bool IsOver()
    {
        return m_stepIndex + 1 >= steps.Length || m_stepIndex < 0;
    }
}
