/*
 * A two-button toggle between the N and G roles. The button of the current role is not clickable;
 * the other one is. A click swaps both sprites, makes both buttons inert, plays a sound, flips
 * m_isN and raises ChangeState with the new value. The buttons stay inert until a caller invokes
 * LockBtn(false). Show and Hide slide the panel horizontally and block or unblock the listeners.
 * ShowBtnTip repeatedly wiggles the other role's button with a bell until the role changes or a
 * newer tip starts.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TrainingRoomRoleChangeBtn : MonoBehaviour
{
    [SerializeField] private Image          btn_N;
    [SerializeField] private Image          btn_G;
    [SerializeField] private Sprite         btn_N_Enabled;
    [SerializeField] private Sprite         btn_N_Unenabled;
    [SerializeField] private Sprite         btn_G_Enabled;
    [SerializeField] private Sprite         btn_G_Unenabled;

    private          RectTransform m_rectTrans;

    private bool m_showTip;
    /// <summary>
    /// Each tip loop keeps the round it was started with and keeps running only while this counter
    /// still equals it.
    /// </summary>
    private int m_tipRound;
    private bool m_isN = true;

    public event System.Action<bool>  ChangeState;
    public bool isN
    {
        get { return m_isN; }
    }

	// Use this for initialization
	void Start ()
    {
        m_rectTrans = GetComponent<RectTransform>();

        m_isN = true;
        btn_N.sprite = btn_N_Unenabled;
        btn_G.sprite = btn_G_Enabled;

        EventTriggerListener.Get(btn_N.gameObject).OnDown += (go, eventData) =>
        {
            btn_N.sprite = btn_N_Unenabled;
            btn_G.sprite = btn_G_Enabled;

            // Both buttons stay unclickable after a switch until LockBtn(false) is called.
            LockBtn(true);
            AudioManager.Instance.PlaySoundEffect("Lv1/nikkibtn");
            OnChangeState();
        };

        EventTriggerListener.Get(btn_G.gameObject).OnDown += (go, eventData) =>
        {
            btn_N.sprite = btn_N_Enabled;
            btn_G.sprite = btn_G_Unenabled;

            LockBtn(true);
            AudioManager.Instance.PlaySoundEffect("Lv1/gabbibtn");
            OnChangeState();
        };

        // The starting role is N, so only the G button accepts clicks at first.
        btn_N.raycastTarget = false;
        btn_G.raycastTarget = true;
    }

    public void LockBtn(bool lockBtn)
    {
        if (lockBtn)
        {
            btn_N.raycastTarget = false;
            btn_G.raycastTarget = false;
        }
        else
        {
            // For example, after switching to G (m_isN false), unlocking makes only btn_N
            // clickable again.
            if(!m_isN)
                btn_N.raycastTarget = true;
            else
                btn_G.raycastTarget = true;
        }
    }

    private void OnChangeState()
    {
        m_isN = !m_isN;

        // Clearing this ends any running tip loop at the end of its current cycle.
        m_showTip = false;

        if (ChangeState != null)
            ChangeState(m_isN);
    }

    public void SetBlock(bool block)
    {
        // This disables the listener components themselves, independently of the raycastTarget
        // flags set by LockBtn.
        EventTriggerListener.Get(btn_N.gameObject).enabled = !block;
        EventTriggerListener.Get(btn_G.gameObject).enabled = !block;
    }

    public void Show(float delay = 0)
    {
        // The panel slides to x = -80 with an overshoot, and clicks are unblocked only after the
        // slide completes. Hide, in contrast, blocks immediately before sliding to x = 150.
        m_rectTrans.DOAnchorPosX(-80, 0.5f, false).SetDelay(delay).SetEase(Ease.OutBack).OnComplete
            (
                () =>
                {
                    SetBlock(false);
                }
            );
    }

    public void Hide(float delay = 0)
    {
        SetBlock(true);

        m_rectTrans.DOAnchorPosX(150, 0.5f, false).SetDelay(delay).SetEase(Ease.InBack);
    }

    /// <summary>
    /// A hint loop still running from an earlier call ends after its current cycle.
    /// </summary>
    public void ShowBtnTip()
    {
        m_showTip = true;

        // The pre-increment makes the new loop's round equal the counter, so every older loop
        // fails the check.
        StartCoroutine(DoBtnTip(++m_tipRound));
    }

    private IEnumerator DoBtnTip(int round)
    {
        // The target button is chosen once, when the loop starts, as the button for the role not
        // currently active.
        var tipTrans = m_isN ? btn_G.transform : btn_N.transform;

        // The condition is checked only between cycles. One cycle is 0.15 + 3 × 0.3 + 0.15 + 3 =
        // 4.2 s, so stopping can lag by up to that long.
        while (m_showTip && round == m_tipRound)
        {
            yield return tipTrans.DOLocalRotate(Vector3.forward * 20, 0.15f).SetEase(Ease.OutQuad).WaitForCompletion();

            AudioManager.Instance.PlaySoundEffect("Lv1/Bell");

            // Three yoyo loops go from +20 to -20, back to +20, then to -20, and the next tween
            // returns the button to zero.
            yield return
                tipTrans.DOLocalRotate(Vector3.forward * (-20), 0.3f)
                        .SetEase(Ease.InOutQuad)
                        .SetLoops(3, LoopType.Yoyo).WaitForCompletion();

            yield return
                tipTrans.DOLocalRotate(Vector3.zero, 0.15f)
                        .SetEase(Ease.InQuad).WaitForCompletion();

            yield return new WaitForSeconds(3f);
        }
    }
}
