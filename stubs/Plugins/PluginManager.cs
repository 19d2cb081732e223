// Stand-in for the studio's ads, billing and analytics SDK (PluginManager, with its internalSDk and
// adsPlugin). It answers unpaid: no purchase succeeds, a restore finds nothing, no ad is ever ready.
// Only the test-only methods at the end (never called by src/ or example/) report a purchase, a
// restore, a rewarded video ready, an ad reward or an ad on screen.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PluginManager
{
    private static PluginManager m_instance;

    public static PluginManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new PluginManager();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Whether the device is online. False unless a test sets it.
    /// </summary>
    public static bool netAvailable = false;

    public bool IsAdRemovedByIAP { get; set; }
    public int showBannerSceneIdx;
    public bool isIap;

    public InternalSDK internalSDk = new InternalSDK();
    public AdsPlugin adsPlugin = new AdsPlugin();

    public event Action<string> OnPurchaseSuccessEvent;
    public event Action<string[]> OnRestoreQuerySuccessEvent;
    public event Action<string> OnRestoreSuccessEvent;
    public event Action OnStartIapEvent;
    public event Action OnEndIapEvent;

    public event Action<string, int, bool> OnAdsRewardHandler;
    public event Action<AdType> OnAdsShowHandler;
    public event Action<AdType> OnAdsRemoveHandler;
    public event Action<AdType> OnAdsWillRemoveHandler;

    private readonly HashSet<AdType> m_adsOnScreen = new HashSet<AdType>();
    private bool m_rewardAdReady;

    /// <summary>
    /// A store request starts and ends at once; the store never reports a success.
    /// </summary>
    public void PurchaseById(string iapId, SkuType type)
    {
        Debug.Log("PluginManager.PurchaseById: " + iapId + " (" + type + ")");
        if (OnStartIapEvent != null)
        {
            OnStartIapEvent();
        }
        if (OnEndIapEvent != null)
        {
            OnEndIapEvent();
        }
    }

    /// <summary>
    /// The store is asked and reports an empty list: nothing was bought.
    /// </summary>
    public void RestoreAllPurchases()
    {
        Debug.Log("PluginManager.RestoreAllPurchases");
        if (OnStartIapEvent != null)
        {
            OnStartIapEvent();
        }
        if (OnRestoreQuerySuccessEvent != null)
        {
            OnRestoreQuerySuccessEvent(new string[0]);
        }
        if (OnEndIapEvent != null)
        {
            OnEndIapEvent();
        }
    }

    /// <summary>
    /// Calls back once, at once, with the network status.
    /// </summary>
    public void AddNetworkCheckCallBack(Action<string> callBack)
    {
        string status = netAvailable ? "network available" : "network not available";
        Debug.Log("PluginManager.AddNetworkCheckCallBack: " + status);
        if (callBack != null)
        {
            callBack(status);
        }
    }

    /// <summary>
    /// No rewarded video or cross promotion is ready unless a test reported one; a ready video
    /// shows (once) and its reward comes later through TestReportAdReward.
    /// </summary>
    public bool ShowRewardAdOrShowCrossIfRewardNotReady(Action callBack)
    {
        if (m_rewardAdReady)
        {
            m_rewardAdReady = false;
            Debug.Log("PluginManager.ShowRewardAdOrShowCrossIfRewardNotReady: rewarded video shows");
            return true;
        }
        Debug.Log("PluginManager.ShowRewardAdOrShowCrossIfRewardNotReady: no ad ready");
        return false;
    }

    /// <summary>
    /// True only while a test has reported that ad type on screen.
    /// </summary>
    public bool CheckAdIsShowed(AdType adType)
    {
        return m_adsOnScreen.Contains(adType);
    }

    public void QuitGame()
    {
        Debug.Log("PluginManager.QuitGame");
    }

    /// <summary>
    /// Test-only (nothing in src/ or example/ calls it): the store reports a successful purchase of iapId.
    /// </summary>
    public void TestReportPurchase(string iapId)
    {
        if (OnPurchaseSuccessEvent != null)
        {
            OnPurchaseSuccessEvent(iapId);
        }
    }

    /// <summary>
    /// Test-only (nothing in src/ or example/ calls it): the store's restore finds these ids. The
    /// query result carries them all, then each is reported restored.
    /// </summary>
    public void TestReportRestore(params string[] iapIds)
    {
        if (OnRestoreQuerySuccessEvent != null)
        {
            OnRestoreQuerySuccessEvent(iapIds);
        }
        foreach (string iapId in iapIds)
        {
            if (OnRestoreSuccessEvent != null)
            {
                OnRestoreSuccessEvent(iapId);
            }
        }
    }

    /// <summary>
    /// Test-only (nothing in src/ or example/ calls it): a rewarded video has loaded, so the next
    /// ShowRewardAdOrShowCrossIfRewardNotReady shows it.
    /// </summary>
    public void TestReportRewardAdReady()
    {
        m_rewardAdReady = true;
    }

    /// <summary>
    /// Test-only (nothing in src/ or example/ calls it): a rewarded video ends with this reward.
    /// </summary>
    public void TestReportAdReward(string itemName, int amount, bool skipped)
    {
        if (OnAdsRewardHandler != null)
        {
            OnAdsRewardHandler(itemName, amount, skipped);
        }
    }

    /// <summary>
    /// Test-only (nothing in src/ or example/ calls it): an ad of this type comes on screen;
    /// CheckAdIsShowed reports it until TestReportAdRemoved.
    /// </summary>
    public void TestReportAdShown(AdType adType)
    {
        m_adsOnScreen.Add(adType);
        if (OnAdsShowHandler != null)
        {
            OnAdsShowHandler(adType);
        }
    }

    /// <summary>
    /// Test-only (nothing in src/ or example/ calls it): the ad of this type is about to go and then
    /// goes off screen.
    /// </summary>
    public void TestReportAdRemoved(AdType adType)
    {
        if (OnAdsWillRemoveHandler != null)
        {
            OnAdsWillRemoveHandler(adType);
        }
        m_adsOnScreen.Remove(adType);
        if (OnAdsRemoveHandler != null)
        {
            OnAdsRemoveHandler(adType);
        }
    }

    /// <summary>
    /// The SDK's native dialogs and store links.
    /// </summary>
    public class InternalSDK
    {
        /// <summary>
        /// The last message shown by popAlertDialog, for tests to read.
        /// </summary>
        public string LastAlertMessage { get; private set; }

        public void popAlertDialog(string message)
        {
            LastAlertMessage = message;
            Debug.Log("PluginManager.popAlertDialog: " + message);
        }

        public void rateUs()
        {
            Debug.Log("PluginManager.rateUs");
        }
    }

    /// <summary>
    /// The SDK's interstitial ads. None is ever ready.
    /// </summary>
    public class AdsPlugin
    {
        public bool ShowAd(int adType)
        {
            Debug.Log("PluginManager.adsPlugin.ShowAd(" + (AdType)adType + "): no ad ready");
            return false;
        }
    }
}
