/*
 * Runs the full shop popup, which offers Full, Tools, Levels and ad removal, plus restore.
 * ShowShop instantiates the ShopPopUp prefab under a parent. Init wires every button on pointer
 * down, starts the scale effects and registers with PopUpManager, which OnDestroy undoes. Each buy
 * handler returns silently while a reward, cross-promotion or daily-reward ad is active, alerts if
 * the package is already owned, and otherwise calls BuyByIapId. CheckIapId applies the resulting
 * unlock flags, and the popup closes on its own only after a Full purchase.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ShopController : PurchaseController {

    public GameObject btnClose;
    public GameObject btnFull;
    public GameObject btnTools;
    public GameObject btnLevels;
    public GameObject btnAds;
    public GameObject btnRestore;

    /// <summary>
    /// Returns nothing, so callers have no handle on this popup. Parenting uses worldPositionStays
    /// false.
    /// </summary>
    public static void ShowShop(Transform parent)
    {
        GameObject shop = GameObject.Instantiate<GameObject>(MyResoucesLoad.Load<GameObject>("ShopPopUp"));
        shop.transform.SetParent(parent, false);
    }

    protected override void Init()
    {
        base.Init();
        EventTriggerListener.Get(btnClose).OnDown += delegate (GameObject go, PointerEventData eventData)
        {
            OnClickClose();
        };
        EventTriggerListener.Get(btnFull).OnDown += delegate (GameObject go, PointerEventData eventData)
        {
            OnClickBuyFull();
        };
        EventTriggerListener.Get(btnTools).OnDown += delegate (GameObject go, PointerEventData eventData)
        {
            OnClickBuyTools();
        };
        EventTriggerListener.Get(btnLevels).OnDown += delegate (GameObject go, PointerEventData eventData)
        {
            OnClickBuyLevels();
        };
        EventTriggerListener.Get(btnAds).OnDown += delegate (GameObject go, PointerEventData eventData)
        {
            OnClickBuyAds();
        };
        EventTriggerListener.Get(btnRestore).OnDown += delegate (GameObject go, PointerEventData eventData)
        {
            OnClickShopRestore();
        };
        StartCoroutine(showEffects());
        playOpenSound();
        //加入弹出栈
        PopUpManager.Instance.addView(this.transform);
    }
    
    /// <summary>
    /// Only a Full purchase closes the popup; single packages leave it open for further buys.
    /// </summary>
    protected override void OnPurchaseSuccess(string iapId)
    {
        base.OnPurchaseSuccess(iapId);
        if (iapId == AppConfigs.Iapid_Full)
        {
            OnClickClose();
        }
    }

    void OnDestroy()
    {
        PopUpManager.Instance.removeView(this.transform);
    }



    /// <summary>
    /// WaitForSeconds follows Time.timeScale, so the effects wait while timeScale is 0. Inactive
    /// ScaleEffects are not collected.
    /// </summary>
    IEnumerator showEffects()
    {
        yield return new WaitForSeconds(0.5f);
        Effect[] effects = transform.GetComponentsInChildren<ScaleEffect>();
        foreach (Effect ef in effects)
        {
            ef.show();
        }

    }

    /// <summary>
    /// Full counts as owned when its flag is set or when all three separate packages are. Owning
    /// only tools and ads, for example, still allows it.
    /// </summary>
    void OnClickBuyFull()
    {
		if (RewardAds.instance != null || PluginManager.Instance.CheckAdIsShowed(AdType.CrossPromotion) || PluginManager.Instance.CheckAdIsShowed(AdType.DailyReward))
		{
			//mermaid shop is running
			return;
		}

		if (UnlockManager.instance.isFullUnlocked|| (UnlockManager.instance.isToolsUnlocked && UnlockManager.instance.isLevelsUnlocked && UnlockManager.instance.isAdsUnlocked))
        {
            Debug.Log("you have already buy it");
            PluginManager.Instance.internalSDk.popAlertDialog("You have already purchased this package!");
            return;
        }
        else
        {
            BuyByIapId(AppConfigs.Iapid_Full);
        }
    }

    void OnClickBuyTools()
    {
		if (RewardAds.instance != null || PluginManager.Instance.CheckAdIsShowed(AdType.CrossPromotion) || PluginManager.Instance.CheckAdIsShowed(AdType.DailyReward))
		{
			//mermaid shop is running
			return;
		}

		if (UnlockManager.instance.isFullUnlocked|| UnlockManager.instance.isToolsUnlocked)
        {
            Debug.Log("you have already buy it");
            PluginManager.Instance.internalSDk.popAlertDialog("You have already purchased this package!");
            return;
        }
        else
        {
            BuyByIapId(AppConfigs.Iapid_Tools);
        }
    }

    void OnClickBuyLevels()
    {
		if (RewardAds.instance != null || PluginManager.Instance.CheckAdIsShowed(AdType.CrossPromotion) || PluginManager.Instance.CheckAdIsShowed(AdType.DailyReward))
		{
			//mermaid shop is running
			return;
		}

		if (UnlockManager.instance.isFullUnlocked || UnlockManager.instance.isLevelsUnlocked)
        {
            Debug.Log("you have already buy it");
            PluginManager.Instance.internalSDk.popAlertDialog("You have already purchased this package!");
            return;
        }
        else
        {
            BuyByIapId(AppConfigs.Iapid_Levels);
        }

    }

    /// <summary>
    /// The ads-only package counts as owned through its own flag or through Full.
    /// </summary>
    void OnClickBuyAds()
    {
        if (RewardAds.instance != null || PluginManager.Instance.CheckAdIsShowed(AdType.CrossPromotion) || PluginManager.Instance.CheckAdIsShowed(AdType.DailyReward))
        {
            //mermaid shop is running
            return;
        }

        if (UnlockManager.instance.isFullUnlocked || UnlockManager.instance.isAdsUnlocked)
        {
            Debug.Log("you have already buy it");
            PluginManager.Instance.internalSDk.popAlertDialog("You have already purchased this package!");
            return;
        }
        else
        {
            BuyByIapId(AppConfigs.Iapid_Ads);
        }
    }

    /// <summary>
    /// Delegates to the inherited Restore with no ownership or ad check.
    /// </summary>
    void OnClickShopRestore()
    {
        Restore();
    }

    /// <summary>
    /// A disabled controller ignores close requests.
    /// </summary>
    void OnClickClose()
    {
        if (this.enabled)
        {
            doClose();
        }
    }

    /// <summary>
    /// Unlike the mini shop, closing here raises no event.
    /// </summary>
    void doClose()
    {
        playCloseSound();
        viewEffect.disAppear();
    }

    /// <summary>
    /// Full and Ads both set IsAdRemovedByIAP. Full and Levels also dismiss an open level-lock
    /// overlay, whose Remove ignores a second call. Any other id is ignored.
    /// </summary>
    protected override void CheckIapId(string iapId)
    {
		if(iapId== AppConfigs.Iapid_Full)
		{
            PluginManager.Instance.IsAdRemovedByIAP = true;
			UnlockManager.instance.isFullUnlocked= true;
			if(SceneLockedController.Instance!=null)
			{
				SceneLockedController.Instance.Remove();
			}
            //remove ads
            Messenger.DispatchEvent("event_unlock_full");
		}
		else if(iapId== AppConfigs.Iapid_Tools)
		{
            UnlockManager.instance.isToolsUnlocked=true;
			Messenger.DispatchEvent("event_unlock_tools");
		}
		else if(iapId==AppConfigs.Iapid_Levels)
		{
			UnlockManager.instance.isLevelsUnlocked = true;
            if (SceneLockedController.Instance != null)
            {
                SceneLockedController.Instance.Remove();
            }
            Messenger.DispatchEvent("event_unlock_levels");
		}
		else if(iapId== AppConfigs.Iapid_Ads)
		{
            PluginManager.Instance.IsAdRemovedByIAP = true;
			UnlockManager.instance.isAdsUnlocked = true;
			Messenger.DispatchEvent("event_unlock_ads");
		}
	}
}
