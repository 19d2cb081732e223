/*
 * Plays a uniform scale animation chosen by scaleType when show is called, either from Start after
 * delay when autoShow is set or by other code. Start first collapses the object to zero, so it
 * stays invisible until show runs, and ScaleType.None leaves it at zero.
 */
using UnityEngine;
using DG.Tweening;

public class ScaleEffect : Effect
{
    public ScaleType scaleType;

    public float scaleFrom = 0f;

    public float tweenTime = 0.5f;

    public float scaleTo = 1f;

    protected override void Start()
    {
        transform.localScale = Vector3.zero;

        if (autoShow)
        {
            delayShow(delay);
        }
    }

    public override void show()
    {
        if (scaleType == ScaleType.Enter)
        {
            ScaleEnter();
        }
        else if (scaleType == ScaleType.Loop)
        {
            ScaleLoop();
        }
        else if (scaleType == ScaleType.EnterAndLoop)
        {
            ScaleEnterAndLoop();
        }
    }

    void ScaleEnter()
    {
        transform.localScale = Vector3.one * scaleFrom;
        transform.DOScale(Vector3.one * scaleTo, tweenTime);
    }

    void ScaleLoop()
    {
        transform.localScale = Vector3.one * scaleFrom;
        transform.DOScale(Vector3.one * scaleTo, tweenTime).SetLoops(-1, LoopType.Yoyo);
    }

    /// <summary>
    /// Unlike the other modes, this tweens from the current scale to scaleFrom before looping
    /// between scaleFrom and scaleTo forever.
    /// </summary>
    void ScaleEnterAndLoop()
    {
        transform.DOScale(Vector3.one * scaleFrom, tweenTime).OnComplete(() =>
        {
            transform.DOScale(Vector3.one * scaleTo, tweenTime).SetLoops(-1, LoopType.Yoyo);
        });
    }

    public enum ScaleType
    {
        None,
        Enter,
        Loop,
        EnterAndLoop
    }
}
