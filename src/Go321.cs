/*
 * Plays a countdown. It shows the mask, plays a sound and steps numImage through sprites, one
 * every 0.7 s, each with a pulse to 1.4 and back. It then hides the image and the mask and raises
 * OnAnimationEnd.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Go321:MonoBehaviour
{
    public Sprite[] sprites;

    public Transform mask;

    public Image numImage;

    void Start()
    {

    }

    public event Action OnAnimationEnd;
    public void show321GO()
    {
        StartCoroutine(changeSprite());
    }

    IEnumerator changeSprite()
    {
        mask.gameObject.SetActive(true);
        numImage.color = new Color(1, 1, 1, 1);

        AudioManager.Instance.PlaySoundEffect("Lv4/ShortCountdown");

        for (int i = 0; i < sprites.Length; i++)
        {
            numImage.sprite = sprites[i];
            numImage.SetNativeSize();
            transform.localScale = Vector3.one;

            var seq = DOTween.Sequence();
            seq.Append(numImage.transform.DOScale(1.4f, 0.3f));
            seq.Append(numImage.transform.DOScale(1f, 0.3f));
            seq.Play();
            // Each pulse takes 0.6 s of the 0.7 s slot, so four sprites give 2.8 s before the end
            // event.
            yield return new WaitForSeconds(0.7f);
        }

        numImage.sprite = null;
        numImage.color = new Color(1, 1, 1, 0);
        mask.gameObject.SetActive(false);

        if (OnAnimationEnd != null)
            OnAnimationEnd();
    }
}
