/*
 * Shows a tap target that pops in, then shrinks a range ring toward the icon. A click while the
 * ring is at or below legalRange counts as a hit, and any other click or a ring left unanswered
 * counts as a miss. Show builds a DOTween sequence, and OnClick or the sequence's kill ends it.
 * Both paths report through OnClickAction with the GameObject and a success flag.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ActionIconDown : MonoBehaviour
{
    public Image range;
    public float legalRange;

    Vector3 oriRangeScale;
    bool isLegal;

    Sequence sequence;

    bool complete;
    void Start()
    {
        // Each Show resets the ring to this scale of 2 before it shrinks to 0.9.
        oriRangeScale = Vector3.one * 2;
        EventTriggerListener.Get(gameObject).OnClick += OnClick;
        sequence = DOTween.Sequence();
    }


    public event Action<GameObject, bool> OnClickAction;
    public void Show(Vector3 pos)
    {
        isLegal = false;
        this.transform.position = pos;
        range.transform.localScale = oriRangeScale;
        range.color = Color.white;
        transform.localScale = Vector3.zero;

        complete = true;

        sequence = DOTween.Sequence();
        sequence.Append(transform.DOScale(Vector3.one, 0.3f).OnStart(()=> {
            isLegal = false;
        }).SetAutoKill());

        // The ring shrinks linearly from 2 to 0.9 over one second. With legalRange 1.2 it crosses
        // at (2 − 1.2) / 1.1 ≈ 0.73 s, which leaves about 0.27 s in which a click is a hit.
        sequence.Append(range.transform.DOScale(new Vector3(0.9f, 0.9f, 1f), 1).SetEase(Ease.Linear).OnUpdate(()=> {
            if (!isLegal &&
                range.transform.localScale.x <= legalRange)
            {
                isLegal = true;
                range.color = Color.yellow;
            }
        }).OnKill(()=> {
            range.color = Color.white;
            transform.localScale = Vector3.zero;

            // Only OnClick clears complete, so a kill not caused by a click reports a miss.
            if (complete)
            {
                if (OnClickAction != null)
                    OnClickAction(gameObject, false);
            }
        }));

        sequence.Play();
    }

    public void Hide()
    {
        transform.localScale = Vector3.zero;
        // Removes every listener at once, so later results reach nobody until something subscribes
        // again.
        OnClickAction = null;
    }

    void OnClick(GameObject go, PointerEventData eventData)
    {
        if (ActionCorrect())
        {
            GameObject normal8star = UnityEngine.Object.Instantiate(MyResoucesLoad.Load<GameObject>("8star"));
            normal8star.transform.position = go.transform.position;
            if (OnClickAction != null)
                OnClickAction(go, true);

            isLegal = true;
        }
        else
        {
            if (OnClickAction != null)
                OnClickAction(go, false);

            isLegal = false;
        }

        AudioManager.Instance.PlaySoundEffect("UI/button");

        // Killing without completing still runs OnKill, which resets colour and scale; complete is
        // cleared first, so OnKill reports no second result.
        complete = false;
        sequence.Kill(false);
        transform.localScale = Vector3.zero;
    }

    public bool ActionCorrect()
    {
        return isLegal;
    }
}
