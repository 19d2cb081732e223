/*
 * Runs a compact purchase popup for either tools or levels. ShowMiniShop instantiates the prefab
 * under a parent and records the shop type. Init then wires the shared buttons, plus the one buy
 * button and image that match that type. Each buy handler returns silently while a RewardAds view
 * exists or a cross-promotion or daily-reward ad is showing; otherwise it alerts that the package
 * is owned or calls BuyByIapId. CheckIapId turns a purchased id into unlock flags and broadcasts
 * an event. Closing plays a sound, starts the view's disappear effect and raises OnClose.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MiniShopController : PurchaseController {

	public GameObject btnClose;
	public GameObject btnFull;
	public GameObject btnMainShop;
	public GameObject btnDecorations;
	public GameObject btnLevels;
	public GameObject btnGetFree;


	/// <summary>
	/// Init activates only one of these two images, chosen by m_shopType.
	/// </summary>
	public GameObject imgDecorations;
	public GameObject imgLevels;
	public event Action OnGetFree;
	public event Action OnPurchaseSuccessAction;
	public event Action OnClose;

	public enum ShopType
	{
		Tools,
		Levels,
	}
	/// <summary>
	/// Defaults to Tools when never assigned, because Tools is the first enum member (value 0).
	/// </summary>
	private ShopType m_shopType;

	/// <summary>
	/// Write-only. The value is read only in Init, so it must be assigned before Init runs for the
	/// Levels branch to take effect.
	/// </summary>
	public ShopType shopType{
		set{
			m_shopType = value;
		}
	}

	/// <summary>
	/// Parents the popup with worldPositionStays false, so it takes the parent's layout. It returns
	/// the controller so callers can subscribe to OnGetFree, OnPurchaseSuccessAction or OnClose.
	/// </summary>
	public static MiniShopController ShowMiniShop(Transform parent, ShopType shopType)
    {
        GameObject root = GameObject.Instantiate(MyResoucesLoad.Load<GameObject>("MiniShopPopUp"));
        root.transform.SetParent(parent, false);
        MiniShopController shop = root.transform.GetComponent<MiniShopController>();
		shop.shopType = shopType;
        return shop;
    }

    /// <summary>
    /// Handlers fire on pointer down rather than on click. Because of the type branch, a Tools shop
    /// never reacts to btnLevels and a Levels shop never reacts to btnDecorations.
    /// </summary>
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
        EventTriggerListener.Get(btnMainShop).OnDown += delegate (GameObject go, PointerEventData eventData)
        {
            OnClickMainShop();
        };
		EventTriggerListener.Get(btnGetFree).OnDown += delegate (GameObject go, PointerEventData eventData)
		{
			OnClickGetFree();
		};

		if (m_shopType == ShopType.Tools)
		{
			imgDecorations.SetActive(true);
			EventTriggerListener.Get(btnDecorations).OnDown += delegate (GameObject go, PointerEventData eventData)
			{
				OnClickBuyTools();
			};
		}
		else
		{
			imgLevels.SetActive(true);
			EventTriggerListener.Get(btnLevels).OnDown += delegate (GameObject go, PointerEventData eventData)
			{
				OnClickBuyLevels();
			};
		}

		// Registering with PopUpManager here pairs with removeView in OnDestroy.
		StartCoroutine(showEffects());
		playOpenSound();
		//加入弹出栈
		PopUpManager.Instance.addView(this.transform);
    }

	/// <summary>
	/// Subscribers hear of the purchase before the popup starts closing. OnClickClose checks
	/// enabled, so a disabled controller still raises the action but stays open.
	/// </summary>
	protected override void OnPurchaseSuccess(string iapId)
	{
		base.OnPurchaseSuccess(iapId);

		if (OnPurchaseSuccessAction != null)
		{
			OnPurchaseSuccessAction();
		}
		
		OnClickClose();
	}

    void OnDestroy()
    {
        PopUpManager.Instance.removeView(this.transform);
    }

    /// <summary>
    /// WaitForSeconds follows Time.timeScale, so the effects wait while timeScale is 0.
    /// GetComponentsInChildren with no argument skips inactive ScaleEffects.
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
    /// Full counts as owned either by its own flag or when tools, levels and ads are all unlocked
    /// separately. For example, owning tools and levels but not ads still lets Full be bought.
    /// </summary>
    void OnClickBuyFull()
    {
		if (RewardAds.instance != null || PluginManager.Instance.CheckAdIsShowed(AdType.CrossPromotion) || PluginManager.Instance.CheckAdIsShowed(AdType.DailyReward))
		{
			//mermaid shop is running
			return;
		}
        if (UnlockManager.instance.isFullUnlocked || (UnlockManager.instance.isToolsUnlocked && UnlockManager.instance.isLevelsUnlocked && UnlockManager.instance.isAdsUnlocked))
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

    /// <summary>
    /// Tools counts as owned whether it was bought alone or as part of Full.
    /// </summary>
    void OnClickBuyTools()
    {
		if (RewardAds.instance != null || PluginManager.Instance.CheckAdIsShowed(AdType.CrossPromotion) || PluginManager.Instance.CheckAdIsShowed(AdType.DailyReward))
		{
			//mermaid shop is running
			return;
		}

		if (UnlockManager.instance.isFullUnlocked || UnlockManager.instance.isToolsUnlocked)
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
    /// Closes this popup, which also raises OnClose, before opening the main shop under the object
    /// named TopCanvas.
    /// </summary>
    void OnClickMainShop()
    {
        doClose();
        ShopController.ShowShop(GameObject.Find("TopCanvas").transform);
        
    }

    /// <summary>
    /// Spawns a RewardAds view under TopCanvas and listens for its reward. If the prefab fails to
    /// load, nothing happens. The subscription is in place before RewardAds.Start shows the ad,
    /// since Start runs after this method returns.
    /// </summary>
    void OnClickGetFree()
    {
		if (RewardAds.instance != null || PluginManager.Instance.CheckAdIsShowed(AdType.CrossPromotion) || PluginManager.Instance.CheckAdIsShowed(AdType.DailyReward))
		{
			//mermaid shop is running
			return;
		}

		RectTransform shopPopUpPrefab = MyResoucesLoad.Load<RectTransform>("RewardAds");

        if (shopPopUpPrefab)
        {
            Transform shopTrans = GameObject.Instantiate(shopPopUpPrefab);
			RewardAds c = shopTrans.GetComponent<RewardAds>();
			c.OnReward += getFreeSuccess;
            shopTrans.SetParent(GameObject.Find("TopCanvas").transform, false);
        }
    }
	

	void getFreeSuccess(string itemName,int amount,bool isSkipped)
	{
		// A skipped reward still closes the popup but does not raise OnGetFree.
		if (!isSkipped&&OnGetFree != null)
        {
            OnGetFree();
        }
		doClose();
	}

    /// <summary>
    /// The enabled check makes a disabled controller ignore close requests, including the one made
    /// after a purchase.
    /// </summary>
    void OnClickClose()
    {
        if (this.enabled)
		{
			doClose();
		}
    }

	/// <summary>
	/// Destroys nothing directly. OnClose is raised as soon as disAppear returns.
	/// </summary>
	void doClose()
	{
		playCloseSound();
		viewEffect.disAppear();
		if (OnClose!=null)
		{
			OnClose();
		}
	}

    /// <summary>
    /// Maps a purchased id to unlock state. Full also removes ads and, like Levels, dismisses any
    /// open level-lock overlay. Tools only sets its flag and broadcasts. Any other id is ignored.
    /// </summary>
    protected override void CheckIapId(string iapId)
    {
        if (iapId == AppConfigs.Iapid_Full)
        {
            PluginManager.Instance.IsAdRemovedByIAP = true;
            UnlockManager.instance.isFullUnlocked = true;
            if (SceneLockedController.Instance != null)
            {
                SceneLockedController.Instance.Remove();
            }
            //remove ads
            Messenger.DispatchEvent("event_unlock_full");
        }
        else if (iapId == AppConfigs.Iapid_Tools)
        {
            UnlockManager.instance.isToolsUnlocked = true;
			Messenger.DispatchEvent("event_unlock_tools");
		}
		else if (iapId == AppConfigs.Iapid_Levels)
		{
			UnlockManager.instance.isLevelsUnlocked = true;
			if (SceneLockedController.Instance != null)
            {
                SceneLockedController.Instance.Remove();
            }
            Messenger.DispatchEvent("event_unlock_levels");
		}
	}
}
