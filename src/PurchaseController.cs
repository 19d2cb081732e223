/*
 * Routes in-app purchase and restore requests to PluginManager and reacts to its events while the
 * component is enabled. In the Unity editor a buy skips the plugin and goes straight through the
 * restore-query path, so CheckIapId runs as if the item were owned. Each reported or restored id
 * ends in CheckIapId, the hook subclasses override to grant the item, and a block layer covers the
 * screen between the plugin's start and end events.
 */
using UnityEngine;

public class PurchaseController : SoundView
{
    public void BuyByIapId(string iapId)
    {
        if (Application.platform == RuntimePlatform.OSXEditor
            || Application.platform == RuntimePlatform.WindowsEditor)
        {
            string[] iapIds = new string[1] { iapId }; 
            OnRestoreQuerySuccess(iapIds);
        }
        else 
        { 
            PluginManager.Instance.PurchaseById(iapId, SkuType.Inapp);
        }
    }
	public void Restore()
	{
		// Without network, the plugin is not called and an alert is shown instead.
		if (PluginManager.netAvailable) {
			PluginManager.Instance.RestoreAllPurchases ();
		}else {
			PluginManager.Instance.internalSDk.popAlertDialog ("Please connect to internet and try again!");
		}
        
    }

    /// <summary>
    /// Paired with the removals in OnDisable, so a disabled or destroyed controller stops receiving
    /// plugin callbacks and the singleton keeps no handlers pointing at it.
    /// </summary>
    void OnEnable()
    {
        PluginManager.Instance.OnPurchaseSuccessEvent += OnPurchaseSuccess;
        PluginManager.Instance.OnRestoreQuerySuccessEvent += OnRestoreQuerySuccess;
        PluginManager.Instance.OnRestoreSuccessEvent += OnRestoreSuccess;

        PluginManager.Instance.OnStartIapEvent += OnProductRequestBegin;
        PluginManager.Instance.OnEndIapEvent += OnProductRequestEnd;
    }

    void OnDisable()
    {
        PluginManager.Instance.OnPurchaseSuccessEvent -= OnPurchaseSuccess;
        PluginManager.Instance.OnRestoreQuerySuccessEvent -= OnRestoreQuerySuccess;
        PluginManager.Instance.OnRestoreSuccessEvent -= OnRestoreSuccess;

        PluginManager.Instance.OnStartIapEvent -= OnProductRequestBegin;
        PluginManager.Instance.OnEndIapEvent -= OnProductRequestEnd;
    }

    /// <summary>
    /// Grants through CheckIapId before the thank-you alert and the block layer removal; a subclass
    /// overriding this must keep those steps or call the base.
    /// </summary>
    protected virtual void OnPurchaseSuccess(string iapId)
    {
        print("OnPurchaseSuccess");
        CheckIapId(iapId);

        PluginManager.Instance.internalSDk.popAlertDialog("Thank you for your purchase.");

        BlockLayer.Remove();
    }

    void OnPurchaseFailed(string iapId)
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Purchase failed.");
    }

    void OnPurchaseCancelled(string iapId)
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Your purchase was canceled. No purchase was made and your account was not charged.");
    }

    void OnRestoreFailed( string iapId )
    {
        PluginManager.Instance.internalSDk.popAlertDialog("We have detected a problem restoring your purchases. No purchases were restored. Please check your device settings and storage and try again later..");
    }

    void OnRestoreQuerySuccess(string[] iapIds)
    {
        // A null or empty array grants nothing.
        if (iapIds != null && iapIds.Length > 0)
        {
            for (int i = 0; i < iapIds.Length; i++)
            {
                string iapId = iapIds[i];
                CheckIapId(iapId);
            }
        }
    }

    void OnRestoreSuccess(string iapId)
    {
    }

    void OnRestoreCancelled(string iapId)
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Sorry, restore transaction failed !");
    }

    void OnNoRestore()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Sorry! It looks like you haven't purchased anything yet.");
    }

    void OnProductRequestBegin()
    {
        BlockLayer.Show(new Color(0, 0, 0, 0.5f));
    }

    void OnProductRequestEnd()
    {
        print("OnProductRequestEnd");
        BlockLayer.Remove(2);
    }

    void OnProductsNotReady()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Purchase not ready.");
    }

    /// <summary>
    /// Empty here, so a bare PurchaseController grants nothing; a subclass overrides this to unlock
    /// the content tied to an id.
    /// </summary>
    protected virtual void CheckIapId(string iapId)
    {

    }
}
