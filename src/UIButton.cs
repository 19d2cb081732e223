using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Marks a page button that pops in when the page is ready (the map does this as its intro ends,
/// to the rope swing sound).
/// </summary>
public class UIButton : MonoBehaviour
{
    private static List<UIButton> m_buttons = new List<UIButton>();

    private Vector3 m_scale;

    void Awake()
    {
        m_scale = transform.localScale;
        m_buttons.Add(this);
    }

    void OnDestroy()
    {
        m_buttons.Remove(this);
    }

    /// <summary>
    /// Every UIButton in the open scenes is activated and grows from nothing to its own scale.
    /// </summary>
    public static void ShowUIButton()
    {
        foreach (UIButton button in m_buttons.ToArray())
        {
            button.show();
        }
    }

    private void show()
    {
        gameObject.SetActive(true);
        transform.localScale = Vector3.zero;
        transform.DOScale(m_scale, 0.5f).SetEase(Ease.OutBack);
    }
}
