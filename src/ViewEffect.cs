using System;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Pop-up show/hide effect. The view shows once and is destroyed when its disappear ends.
/// </summary>
public class ViewEffect : UIEffect
{
    public event Action OnShowStart;
    public event Action OnShowEnd;
    public event Action OnDisAppearEnd;

    private bool m_isShown;
    private bool m_isDisAppearing;

    /// <summary>
    /// Only the first call shows: ConfirmPopUp and RateUS call delayShow(0.1f) and SoundView.Start
    /// calls show right after. A delayed show that comes after disAppear is dropped too.
    /// </summary>
    public override void show()
    {
        if (m_isShown || m_isDisAppearing)
        {
            return;
        }
        m_isShown = true;

        if (OnShowStart != null)
        {
            OnShowStart();
        }

        transform.DOKill();
        transform.localScale = Vector3.zero;
        transform.DOScale(m_showScale, tweenTime).OnComplete(() =>
        {
            if (OnShowEnd != null)
            {
                OnShowEnd();
            }
        });
    }

    /// <summary>
    /// OnDisAppearEnd is raised before the pop-up's GameObject is destroyed. Later calls do nothing.
    /// </summary>
    public override void disAppear()
    {
        if (m_isDisAppearing)
        {
            return;
        }
        m_isDisAppearing = true;

        transform.DOKill();
        transform.DOScale(Vector3.zero, tweenTimeDisappear).OnComplete(() =>
        {
            if (OnDisAppearEnd != null)
            {
                OnDisAppearEnd();
            }
            Destroy(gameObject);
        });
    }
}
