/*
 * A popup with one button. Once the show animation ends, a finger hint pulses over the button. A
 * press removes the hint, runs the callback given to show, disables the button listener and hides
 * the popup two seconds later.
 */
using System;
using System.Collections;
using UnityEngine;

public class RemoteControlView : PopView
{
    [SerializeField]
    GameObject btn;

    FingerTips m_finger;

    Action onClick;
    protected override void Start()
    {
        base.Start();
        OnShowEnd += InitBtn;
    }

    public void show(Vector3 startPos,Action onClick)
    {
        base.show(startPos);
        // This is read at press time, so it can be set after base.show has started.
        this.onClick = onClick;
    }

    void InitBtn()
    {
        m_finger = FingerTips.Create(content);

        m_finger.showScale(btn.transform.position, Vector3.one, Vector3.one * 0.75f, 0.35f, -1);
        EventTriggerListener.Get(btn).OnDown += (go, e) =>
        {
            Destroy(m_finger.gameObject);
            if (onClick != null)
                onClick();

            StartCoroutine(DelayHide());
        };
    }

    IEnumerator DelayHide()
    {
        EventTriggerListener.Get(btn).enabled=false;
        yield return new WaitForSeconds(2);
        hide();
    }
}
