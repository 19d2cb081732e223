/*
 * Shows one checklist entry. It fits a sprite inside the image's current box while keeping the
 * sprite's aspect ratio, and it can pop in a check mark with a sound after a delay.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class CheckListItem : MonoBehaviour
{
	public Image item;

	public GameObject done;

	public void ShowItem(Sprite sprite, bool isDone,float delay = 0)
    {
        // A null sprite hides the slot by making the image fully transparent and hiding the check
        // mark; the old sprite stays assigned.
        if (sprite == null)
        {
            item.color = new Color(1, 1, 1, 0);
            done.SetActive(false);
        }
        else
        {
            item.color = Color.white;
            item.sprite = sprite;
            RectTransform rt = item.rectTransform;
            // The current size is the box to fit into, and SetNativeSize only supplies the aspect
            // ratio. For example, a 100x100 box and a 200x50 sprite take the wider branch and end
            // at 100x25.
            Vector2 size = rt.sizeDelta;
            item.SetNativeSize();

            Vector2 nativeSize = rt.sizeDelta;

            if (nativeSize.x > nativeSize.y)
            {
                rt.sizeDelta = new Vector2(size.x, nativeSize.y * size.x / nativeSize.x);
            }
            else
            {
                rt.sizeDelta = new Vector2(nativeSize.x * size.y / nativeSize.y, size.y);
            }
            done.SetActive(isDone);

            if (isDone)
            {
                Vector3 showScale = done.transform.localScale;
                done.transform.localScale = Vector3.zero;
                done.transform.DOKill();

                // The check mark scales from zero to 1.2 times its stored scale in 0.5 s, plays
                // the pencil sound, and then settles back in 0.2 s, all after the given delay.
                Sequence seq = DOTween.Sequence();
                seq.Append(done.transform.DOScale(showScale*1.2f, 0.5f).OnComplete(delegate
                {
                    AudioManager.Instance.PlaySoundEffect("UI/pencil",1,0);
                }));
                seq.Append(done.transform.DOScale(showScale, 0.2f));
                seq.SetDelay(delay).Play();
            }
        }
    }
}
