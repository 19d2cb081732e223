using UnityEngine;
using DG.Tweening;

/// <summary>
/// Scales a UI part in and out. It starts hidden at zero scale (autoShow shows it from Start) and
/// show brings it back to the scale it was laid out with; callers wait tweenTime or
/// tweenTimeDisappear for each to end.
/// </summary>
public class UIEffect : Effect
{
    public float tweenTime = 0.5f;

    public float tweenTimeDisappear = 0.5f;

    protected Vector3 m_showScale;

    protected virtual void Awake()
    {
        m_showScale = transform.localScale;
        transform.localScale = Vector3.zero;
    }

    public override void show()
    {
        transform.DOKill();
        transform.DOScale(m_showScale, tweenTime);
    }

    public virtual void disAppear()
    {
        transform.DOKill();
        transform.DOScale(Vector3.zero, tweenTimeDisappear);
    }
}
