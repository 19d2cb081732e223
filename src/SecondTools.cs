/*
 * Start shifts a tool holder 200 units left; popTools slides it to local x 0 and hideTools back to
 * -200, each playing the rope sound. loadSecondTools instantiates a prefab as a child, and
 * hideTools can destroy the first child once the slide ends, then raises OnHideTools.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class SecondTools : MonoBehaviour
{
    public event Action OnPopTools;
    public event Action OnHideTools;

    void Start()
    {
        transform.localPosition += new Vector3(-200, 0, 0);
    }

    /// <summary>
    /// Moves to local x 0 after delay, so the slide is only visible because Start moved the holder
    /// off first.
    /// </summary>
    public void popTools(float delay = 1f)
    {
        transform.DOLocalMoveX(0, 1f).SetEase(Ease.OutBack).SetDelay(delay).OnComplete(() =>
        {
            if (OnPopTools != null)
            {
                OnPopTools();
            }
        });

        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_RopeSwing, 1f, 0.5f);
    }

    public void hideTools(float delay = 0, bool destroy = true)
    {
        transform.DOLocalMoveX(-200, 1f).SetDelay(delay).OnComplete(() =>
        {
            if (destroy && transform.childCount > 0)
            {
                DestroyImmediate(transform.GetChild(0).gameObject);
            }

            if (OnHideTools != null)
            {
                OnHideTools();
            }
        });

        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_RopeSwing, 1f, delay);
    }

    public Transform loadSecondTools(string url)
    {
        Transform toolPrefab = MyResoucesLoad.Load<Transform>(url);

        Transform newTool = GameObject.Instantiate(toolPrefab);

        newTool.SetParent(transform, false);

        return newTool;
    }
}
