/*
 * Animates a pop-up panel in from a given world point and back out. show moves content to that
 * point at showStartScale and activates it, then, once the optional preloader finishes, tweens it
 * back to its original position and to scaleTo while playing the open sound. hide shrinks content
 * to zero and deactivates the object when the tween ends. m_isShow makes repeat calls do nothing,
 * and the four events mark the start and end of each transition.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class PopView : BaseLoad
{
    public PreLoadResourcesManager preload;

    public Transform content;

    /// <summary>
    /// Seeded from activeSelf in Start, so a panel placed active in the scene counts as already
    /// shown.
    /// </summary>
    private bool m_isShow;

    public float tweenTime = 0.5f;

    public Vector3 showStartScale = Vector3.zero;
    public Vector3 scaleTo = Vector3.one;
    public Vector3 hideStartScale = Vector3.one;

    [Header("sound")]
    public string openSoundPath = "UI/pop_up_open";
    public string closeSoundPath = "UI/pop_up_close";

    public event Action OnShow;
    public event Action OnShowEnd;
    public event Action OnClose;
    public event Action OnCloseEnd;

    public bool isShow
    {
        get { return m_isShow; }
    }

    protected virtual void Start ()
    {
        m_isShow = gameObject.activeSelf;
	}

    public virtual void show(Vector3 startPos)
    {
        if (m_isShow)
        {
            return;
        }
        m_isShow = true;

        if (content == null)
        {
            content = transform;
        }

        // Keeps content's current depth so only x and y jump to startPos; the position before the
        // jump becomes the tween target.
        Vector3 start = startPos;

        start.z = content.position.z;
        var endPosition = content.position;

        content.position = start;

        content.localScale = showStartScale;

        gameObject.SetActive(true);

        if (preload != null)
        {
            preload.StartPreLoad(() => { onShow(startPos, endPosition); });
        }
        else
        {
            onShow(startPos, endPosition);
        }
    }

    void onShow(Vector3 startPos, Vector3 endPosition)
    {
        if (OnShow != null)
        {
            OnShow();
        }

        // Stops any running hide tween so its completion cannot deactivate the panel partway
        // through showing.
        content.DOKill();

        content.DOMove(endPosition, tweenTime);

        content.DOScale(scaleTo, tweenTime).OnComplete(() =>
        {
            if (OnShowEnd != null)
            {
                OnShowEnd();
            }
        });

        AudioManager.Instance.PlaySoundEffect(openSoundPath);
    }

    public virtual void hide()
    {
        if (!m_isShow)
        {
            return;
        }
        m_isShow = false;

        if (OnClose != null)
        {
            OnClose();
        }

        content.DOKill();

        // When content is not at hideStartScale, it tweens there over 0.2 s first; a panel caught
        // mid-show at scale 0.6 grows to 1, then shrinks to 0.
        if (content.localScale != hideStartScale)
        {
            content.DOScale(hideStartScale, 0.2f).OnComplete(() =>
            {
                content.DOScale(Vector3.zero, tweenTime).OnComplete(() =>
                {
                    gameObject.SetActive(false);

                    if (OnCloseEnd != null)
                    {
                        OnCloseEnd();
                    }
                });
            }); 
        }
        else
        {
            content.DOScale(Vector3.zero, tweenTime).OnComplete(() =>
            {
                gameObject.SetActive(false);

                if (OnCloseEnd != null)
                {
                    OnCloseEnd();
                }
            });
        }

        AudioManager.Instance.PlaySoundEffect(closeSoundPath);
    }
}
