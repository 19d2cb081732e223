using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Sits on the root of a second-tool bar. After a pick its confirm button shows; tapping it raises
/// OnSelectItem.
/// </summary>
public class ToolsImageLoader : MonoBehaviour
{
    [SerializeField]
    private GameObject btnSelect;

    public event Action OnSelectItem;

    void Awake()
    {
        // Hidden until the first pick, so nothing can be confirmed before a choice is made.
        btnSelect.SetActive(false);

        EventTriggerListener.Get(btnSelect).OnDown += (GameObject go, PointerEventData eventData) =>
        {
            // Hidden again at once, so one choice is confirmed once.
            btnSelect.SetActive(false);

            if (OnSelectItem != null)
            {
                OnSelectItem();
            }
        };
    }

    public void showSelectBtn()
    {
        btnSelect.SetActive(true);
    }
}
