/*
 * Runs a yes/no confirmation. CreateAlert instantiates it under TopCanvas, Show sets the text and
 * adds the caller's handler, and a press on yes or close records the answer and starts the
 * disappear effect. The handler gets that answer only when the effect reports its end. The popup
 * registers with PopUpManager in Init and unregisters in OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ConfirmPopUpController : SoundView
{
    public Text txtInfo;
    ViewEffect m_viewEffect;

    /// <summary>
    /// Stays false unless yes is pressed, so a close press reports false.
    /// </summary>
    bool m_result = false;

    public event Action<bool> OnCallBack;

    protected override void Init ()
    {
        base.Init();
        EventTriggerListener.Get(transform.Find("Content/btn_close").gameObject).OnDown += (go, eventData) => 
        {
            OnClickNO();
        };
        EventTriggerListener.Get(transform.Find("Content/btn_yes").gameObject).OnDown += (go, eventData) => 
        {
            OnClickYES();
        };
        m_viewEffect = GetComponent<ViewEffect>();
        m_viewEffect.OnDisAppearEnd += () => 
        {
            if(OnCallBack!=null)
                OnCallBack.Invoke(m_result);
        };
        m_viewEffect.delayShow(0.1f);
        playOpenSound();
        PopUpManager.Instance.addView(transform);
    }

    void OnDestroy()
    {
        PopUpManager.Instance.removeView(transform);
    }
    
    public void Show(string info, Action<bool> callBack)
    {
        txtInfo.text = info;
        // The handler is added with +=, so each Show call adds another handler that also runs on
        // close.
        OnCallBack += callBack;
    }

    void OnClickYES()
    {
        if (enabled)
        {
            m_result = true;
            Close();
        }
    }

    void OnClickNO()
    {
        if (enabled)
        {
            m_result = false;
            Close();
        }
    }

    void OnClickClose()
    {
        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button");
            m_result = false;
            Close();
        }
    }

    void Close()
    {
        playCloseSound();
        // Disabling the component turns the enabled checks in the click handlers into a one-time
        // latch.
        enabled = false;
        m_viewEffect.disAppear();
    }

    public static ConfirmPopUpController CreateAlert()
    {
        RectTransform prefab = MyResoucesLoad.Load<RectTransform>("ConfirmPopUp");
        if (prefab)
        {
            RectTransform popup = GameObject.Instantiate<RectTransform>(prefab);
            popup.SetParent(GameObject.Find("TopCanvas").transform,false);
            popup.localScale = Vector3.one;
            popup.localPosition = Vector2.zero;
            return popup.GetComponent<ConfirmPopUpController>();
        }
        else
            return null;
    }
}
