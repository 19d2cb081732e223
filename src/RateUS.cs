/*
 * Shows a rating prompt in one of two variants chosen by RateUSType. ShowRateUS loads the matching
 * prefab under a parent and adds an optional close callback. Declining the automatic variant opens
 * the click variant and passes the callback on, so it runs when that second prompt closes instead.
 * The popup registers with PopUpManager in Init and unregisters in OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class RateUS : SoundView
{
    /// <summary>
    /// Static, so it holds the type of the most recent ShowRateUS call, shared by every open
    /// prompt.
    /// </summary>
    private static RateUSType m_type;//提示类型
    public GameObject btnOk;
    public GameObject btnCancel;

    ViewEffect m_viewEffect;

    private bool m_clickEnable = true;
    
    /// <summary>
    /// 点击按钮的回调函数
    /// </summary>
    public event Action OnCloseCallBack;


    public static void ShowRateUS(Transform parent, RateUSType type, Action callBack = null)
    {
        m_type = type;
        string path = type == RateUSType.ByAuto ? "list_rateUS_Auto" : "list_rateUS_Click";

        GameObject go = GameObject.Instantiate<GameObject>(MyResoucesLoad.Load<GameObject>(path));
        go.transform.SetParent(parent, false);

        if (callBack != null)
        {
            go.GetComponent<RateUS>().OnCloseCallBack += callBack;
        }
    }
    protected override void Init()
    {
        base.Init();
        //初始化关闭按钮
        EventTriggerListener.Get(btnCancel).OnDown += (go, eventDt) =>
        {
            OnClickCancel();
        };
        EventTriggerListener.Get(btnOk).OnDown += (go, evengData) =>
        {
            OnClickOk();
        };
        m_viewEffect = GetComponent<ViewEffect>();
        m_viewEffect.delayShow(0.1f);
        playOpenSound();
        PopUpManager.Instance.addView(transform);
    }

    void OnDestroy()
    {
        PopUpManager.Instance.removeView(transform);
    }

    //拒绝评分按钮
    private void OnClickCancel()
    {
        if (!m_clickEnable) return;
        // This flag makes each prompt answer only its first press.
        m_clickEnable = false;

        //如果在自动弹框，则点击后需要再次弹出手动评分按钮
        if (m_type == RateUSType.ByAuto)
        {
            // This call sets m_type to ByClick before the new prompt exists.
            ShowRateUS(transform.parent, RateUSType.ByClick, OnCloseCallBack);
        }
        else
        {
            if (OnCloseCallBack != null)
                OnCloseCallBack();
        }
        close();
    }

    //提示评分按钮
    private void OnClickOk()
    {
        if (!m_clickEnable) return;
        m_clickEnable = false;

        //跳转新的链接
        PluginManager.Instance.internalSDk.rateUs();
        if (OnCloseCallBack != null)
            OnCloseCallBack();
        close();

    }
        
    private void close()
    {
        playCloseSound();

        //隐藏面板
        m_viewEffect.disAppear();
    }

    public enum RateUSType
    {
        ByClick = 0,
        ByAuto = 1,
    }
}
