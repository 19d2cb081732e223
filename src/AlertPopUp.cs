/*
 * Builds a one-button alert. CreateAlert instantiates the prefab under the root Canvas, and Show
 * fills its text. Start wires the close button and plays the open effect and sound.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;


public class AlertPopUp : SoundView {
    public Text txtInfo;
    ViewEffect m_viewEffect;

    void Start() {
        EventTriggerListener.Get(transform.Find("Content/ButtonClose").gameObject).OnDown += (go, eventData) => {
            OnClickClose();
        };
        m_viewEffect = GetComponent<ViewEffect>();
        m_viewEffect.delayShow(0.1f);
        playOpenSound();
    }

    public void Show(string info) {
        txtInfo.text = info;
    }

    public void OnClickClose() {
        // Clearing enabled below makes later presses do nothing, so the close sound and disappear
        // effect run only once.
        if (enabled) {
            playCloseSound();
            enabled = false;
            m_viewEffect.disAppear();
        }
    }

    public static AlertPopUp CreateAlert()
    {
        RectTransform prefab = MyResoucesLoad.Load<RectTransform>("AlertPopUp");
        // A missing prefab gives null, so callers must check the result before calling Show.
        if (prefab)
        {
            RectTransform popup = GameObject.Instantiate<RectTransform>(prefab);
            popup.SetParent(GameObject.Find("/Canvas").transform);
            popup.localScale = Vector3.one;
            popup.localPosition = Vector3.zero;
            return popup.GetComponent<AlertPopUp>();
        }
        else
            return null;
    }
}
