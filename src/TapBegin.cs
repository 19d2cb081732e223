/*
 * Shows a pulsing tap prompt; a click raises OnTapBegin, plays a button sound and hides the
 * prompt.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class TapBegin : MonoBehaviour {
    public Transform content;
    private void Start() { }

    public void showTap()
    {
        content.localScale = Vector3.one;
        this.gameObject.SetActive(true);
        // Earlier tweens are killed so repeated showTap calls don't stack; each pulse starts at
        // full size and shrinks to 0.8 and back forever.
        content.DOKill();
        content.DOScale(Vector3.one * 0.8f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        AudioManager.Instance.PlaySoundEffect("Lv4/hannah12");
    }

    public event System.Action OnTapBegin;

    public void OnClick()
    {
        if (OnTapBegin != null)
        {
            OnTapBegin();
        }
        AudioManager.Instance.PlaySoundEffect("UI/button36");
        this.gameObject.SetActive(false);
    }
}
