/*
 * Fills an image bar in count equal steps, one per UpdateBar call, and raises OnFinish when the
 * last step's tween ends.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar:MonoBehaviour
{
    [SerializeField]
    Image bar;

    int count;
    int curPregress=-1;

    public event Action OnFinish;

    public void InitBar(int count)
    {
        this.count = count;
        this.curPregress = 0;

        bar.fillAmount = 0;
    }

    public void UpdateBar()
    {
        // Calls past count are ignored. With count 4, the third call tweens the fill to 0.75.
        if (curPregress >= count)
            return;

        curPregress += 1;
        DOTween.To(() => bar.fillAmount, (p) => bar.fillAmount = p, (float)curPregress / (float)count, 0.3f).SetEase(Ease.Linear).OnComplete(()=> {
            if (OnFinish != null&&curPregress==count)
                OnFinish();
        });
    }

}
