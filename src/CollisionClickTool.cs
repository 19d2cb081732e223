using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Tool used with a tap. An item locked with lockTool opens the mini shop on a tap instead, for as
/// long as its pack is not owned.
/// </summary>
public class CollisionClickTool : BaseTool, IPointerClickHandler
{
    /// <summary>
    /// Preset in the prefab or set from the child order by the controllers; the painting swatches
    /// use -1 for the colourful line and -2 for the eraser.
    /// </summary>
    public int toolIndex;

    public event Action<CollisionClickTool> OnPastered;

    private bool m_isLocked;
    private bool m_listening;
    private MiniShopController.ShopType m_shopType;
    private GameObject m_lockIcon;
    private MiniShopController m_miniShop;

    /// <summary>
    /// The paid-item lock: until the pack of this type is bought, the full pack is bought or a
    /// video unlock of the pack is saved, a lock icon shows at lockOffset and a tap opens the mini
    /// shop.
    /// </summary>
    public void lockTool(MiniShopController.ShopType type, Vector2 lockOffset = default(Vector2), float lockScale = 1)
    {
        m_shopType = type;

        if (!m_listening)
        {
            m_listening = true;
            Messenger.AddListener("event_unlock_full", RefreshLock);
            Messenger.AddListener("event_unlock_tools", RefreshLock);
            Messenger.AddListener("event_unlock_levels", RefreshLock);
        }

        m_isLocked = true;
        RefreshLock();
        if (!m_isLocked)
        {
            return;
        }

        if (m_lockIcon == null)
        {
            m_lockIcon = Instantiate(MyResoucesLoad.Load<GameObject>("LockIcon"));
            m_lockIcon.transform.SetParent(transform, false);
        }
        m_lockIcon.transform.localPosition = lockOffset;
        m_lockIcon.transform.localScale = Vector3.one * lockScale;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!canUse)
        {
            return;
        }

        // Checked again on every tap, so an unlock made elsewhere counts at once.
        if (m_isLocked)
        {
            RefreshLock();
        }

        if (m_isLocked)
        {
            // One mini shop at a time for this item; the reference reads null once it is closed.
            if (m_miniShop == null)
            {
                m_miniShop = MiniShopController.ShowMiniShop(GameObject.Find("TopCanvas").transform, m_shopType);
                m_miniShop.OnGetFree += OnGetFree;
            }
            return;
        }

        if (OnPastered != null)
        {
            OnPastered(this);
        }
    }

    private bool IsOwned()
    {
        UnlockManager unlock = UnlockManager.instance;

        if (unlock.isFullUnlocked)
        {
            return true;
        }

        bool packBought = m_shopType == MiniShopController.ShopType.Tools ? unlock.isToolsUnlocked : unlock.isLevelsUnlocked;
        return packBought || unlock.isUnlocked(m_shopType.ToString());
    }

    /// <summary>
    /// Lifts the lock once the pack is owned. Also reached from the mini shop's free unlock after
    /// this item may have been destroyed, which is then ignored (Messenger drops such listeners
    /// itself).
    /// </summary>
    private void RefreshLock()
    {
        if (!this)
        {
            return;
        }

        if (m_isLocked && IsOwned())
        {
            m_isLocked = false;

            if (m_lockIcon != null)
            {
                Destroy(m_lockIcon);
                m_lockIcon = null;
            }
        }
    }

    /// <summary>
    /// A watched video unlocks the whole pack for a time, saved under the pack's name ("Tools" or
    /// "Levels").
    /// </summary>
    private void OnGetFree()
    {
        UnlockManager.instance.SaveUnlock(UnlockManager.UnLockTime.UnLockInTime, m_shopType.ToString());
        RefreshLock();
    }
}
