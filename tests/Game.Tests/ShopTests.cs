/*
 * Checks the shop, the mini shop, the locked-level overlay and the gift box on a freshly built
 * ShopLevel. Store requests show up only as log lines, and packs are granted only when a test
 * reports a purchase, restore or ad reward through the plugin's Test hooks. Every unlock event is
 * recorded in m_events, so tests assert which packs unlocked and in what order. Refusals show as a
 * missing PurchaseById log line and as the alert message the plugin kept last.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
    /// <summary>
    /// Unlock event names in the order they were raised, filled by the listeners added in the
    /// constructor.
    /// </summary>
    readonly List<string> m_events = new List<string>();
    static PluginManager Sdk { get { return PluginManager.Instance; } }
    static UnlockManager Unlocks { get { return UnlockManager.instance; } }

    public ShopTests()
    {
        Build("ShopLevel.json");
        foreach (string e in new[] { "event_unlock_full", "event_unlock_tools", "event_unlock_levels", "event_unlock_ads" })
        {
            string name = e;
            Messenger.AddListener(name, () => m_events.Add(name));
        }
    }

    static Transform Top { get { return GameObject.Find("TopCanvas").transform; } }

    static void Tap(Component view, string path)
    {
        Host.Click(view.transform.Find(path).gameObject);
    }

    static bool Requested(string iapId)
    {
        // Matches the exact log line, e.g. "PluginManager.PurchaseById: " + id + " (Inapp)".
        return Host.Log.Contains("PluginManager.PurchaseById: " + iapId + " (Inapp)");
    }

    static ShopController OpenShop()
    {
        ShopController.ShowShop(Top);
        // The view is looked up after 1.5 s rather than taken from ShowShop.
        Host.Run(1.5f);
        return Object.FindObjectOfType<ShopController>();
    }

    static MiniShopController OpenMiniShop(MiniShopController.ShopType type)
    {
        MiniShopController mini = MiniShopController.ShowMiniShop(Top, type);
        Host.Run(1f);
        return mini;
    }

    [Fact]
    public void FullShopOpensWithItsEffectsAndCloses()
    {
        ShopController shop = OpenShop();
        Assert.Equal(Vector3.one, shop.transform.localScale);
        Assert.Equal(Vector3.one, shop.transform.Find("Content/btnFull").localScale);

        Tap(shop, "Content/btnClose");
        Host.Run(1f);
        Assert.Null(Object.FindObjectOfType<ShopController>());
    }

    [Fact]
    public void BuyingStartsAStoreRequestUnderAHalfDarkBlockLayerAndNoPathGrantsWithoutAReportedSuccess()
    {
        ShopController shop = OpenShop();
        foreach (string btn in new[] { "btnFull", "btnTools", "btnLevels", "btnAds" })
        {
            Tap(shop, "Content/" + btn);
            // Each tap puts up a block layer at alpha 0.5, which is gone within 3 s with no result
            // reported.
            Assert.Equal(0.5f, GameObject.Find("BlockLayer(Clone)/mask").GetComponent<Image>().color.a);
            Host.Run(3f);
            Assert.Null(GameObject.Find("BlockLayer(Clone)"));
        }
        Assert.True(Requested(AppConfigs.Iapid_Full) && Requested(AppConfigs.Iapid_Ads));
        // With the network on, restore reaches the plugin.
        PluginManager.netAvailable = true;
        Tap(shop, "Content/btnRestore");
        Tap(shop, "Content/btnClose");
        Host.Run(3f);

        MiniShopController mini = OpenMiniShop(MiniShopController.ShopType.Tools);
        foreach (string btn in new[] { "btnFull", "imgDecorations/btnDecorations", "btnGetFree" })
        {
            Tap(mini, "Content/" + btn);
            Host.Run(3f);
        }

        Assert.True(Requested(AppConfigs.Iapid_Tools) && Host.Log.Contains("PluginManager.RestoreAllPurchases"));
        // Nothing was reported, so no pack, no ad removal, no event and no alert follow the
        // requests.
        Assert.False(Unlocks.isFullUnlocked || Unlocks.isToolsUnlocked || Unlocks.isLevelsUnlocked || Unlocks.isAdsUnlocked);
        Assert.False(Sdk.IsAdRemovedByIAP);
        Assert.False(Unlocks.isUnlocked("Tools"));
        Assert.Empty(m_events);
        Assert.Null(Sdk.internalSDk.LastAlertMessage);
    }

    [Fact]
    public void ReportedPurchasesGrantTheirPackAndOnlyFullOrLevelsLiftTheOverlay()
    {
        bool removed = false;
        // The overlay opens a mini shop by itself, found after 2 s, and its btnMainShop swaps it
        // for the full shop.
        SceneLockedController.Show("Stage", null, () => removed = true);
        Host.Run(2f);
        Tap(Object.FindObjectOfType<MiniShopController>(), "Content/btnMainShop");
        Host.Run(1f);
        Assert.Null(Object.FindObjectOfType<MiniShopController>());
        ShopController shop = Object.FindObjectOfType<ShopController>();

        // Tools and Ads are granted at once, but neither lifts the overlay nor closes the shop.
        Sdk.TestReportPurchase(AppConfigs.Iapid_Tools);
        Assert.True(Unlocks.isToolsUnlocked);
        Assert.False(Sdk.IsAdRemovedByIAP);
        Sdk.TestReportPurchase(AppConfigs.Iapid_Ads);
        Assert.True(Sdk.IsAdRemovedByIAP && Unlocks.isAdsUnlocked);
        Host.Run(1f);
        Assert.False(removed);
        Assert.True(shop != null);

        // Full saves Unlock_Full = 1 in PlayerPrefs, shows the thank-you alert, and within 1 s
        // lifts the overlay and closes the shop.
        Sdk.TestReportPurchase(AppConfigs.Iapid_Full);
        Assert.Equal(1, PlayerPrefs.GetInt("Unlock_Full", 0));
        Assert.Equal("Thank you for your purchase.", Sdk.internalSDk.LastAlertMessage);
        Host.Run(1f);
        Assert.True(removed);
        Assert.Null(SceneLockedController.Instance);
        Assert.Null(Object.FindObjectOfType<ShopController>());
        Assert.Equal(new[] { "event_unlock_tools", "event_unlock_ads", "event_unlock_full" }, m_events);
    }

    [Fact]
    public void OwnedPacksAreNotBoughtAgain()
    {
        // With Tools, Levels and Ads owned, every button is refused, Full included.
        Buy(AppConfigs.Iapid_Tools, AppConfigs.Iapid_Levels, AppConfigs.Iapid_Ads);
        ShopController shop = OpenShop();
        foreach (string btn in new[] { "btnFull", "btnTools", "btnLevels", "btnAds" })
            Tap(shop, "Content/" + btn);
        Assert.Equal("You have already purchased this package!", Sdk.internalSDk.LastAlertMessage);
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("PluginManager.PurchaseById"));
    }

    [Fact]
    public void PurchasesAreRefusedWhileARewardedPopUpOrAnAdIsUp()
    {
        MiniShopController mini = OpenMiniShop(MiniShopController.ShopType.Levels);
        // With the reward pop-up up and then an ad reported shown, neither shop starts a request.
        Sdk.TestReportRewardAdReady();
        Tap(mini, "Content/btnGetFree");
        Host.Step();
        Assert.NotNull(RewardAds.instance);
        Tap(mini, "Content/btnFull");
        Tap(mini, "Content/imgLevels/btnLevels");
        Sdk.TestReportAdShown(AdType.DailyReward);
        ShopController shop = OpenShop();
        Tap(shop, "Content/btnAds");
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("PluginManager.PurchaseById"));

        // Once the reward is reported and the ad removed, the same Ads button goes through.
        Sdk.TestReportAdReward("itemName", 1, true);
        Sdk.TestReportAdRemoved(AdType.DailyReward);
        Tap(shop, "Content/btnAds");
        Assert.True(Requested(AppConfigs.Iapid_Ads));
    }

    [Fact]
    public void RestoreNeedsTheNetworkAndGrantsOnlyWhatTheStoreReports()
    {
        ShopController shop = OpenShop();
        Tap(shop, "Content/btnRestore");
        // Offline, restore only shows the alert and never calls the plugin.
        Assert.Equal("Please connect to internet and try again!", Sdk.internalSDk.LastAlertMessage);
        Assert.DoesNotContain("PluginManager.RestoreAllPurchases", Host.Log);

        PluginManager.netAvailable = true;
        Tap(shop, "Content/btnRestore");
        // Only the reported Levels pack is granted. The alert is still the offline one, so this
        // restore sets no new message.
        Sdk.TestReportRestore(AppConfigs.Iapid_Levels);
        Assert.True(Unlocks.isLevelsUnlocked);
        Assert.False(Unlocks.isFullUnlocked || Unlocks.isToolsUnlocked || Sdk.IsAdRemovedByIAP);
        Assert.Equal(new[] { "event_unlock_levels" }, m_events);
        Assert.Equal("Please connect to internet and try again!", Sdk.internalSDk.LastAlertMessage);
    }

    [Fact]
    public void MiniShopOffersItsPackageAndItsMainShopButtonSwapsToTheFullShop()
    {
        MiniShopController tools = OpenMiniShop(MiniShopController.ShopType.Tools);
        // Each type shows its own package image and hides the other.
        Assert.True(tools.imgDecorations.activeSelf);
        Assert.False(tools.imgLevels.activeSelf);
        MiniShopController levels = OpenMiniShop(MiniShopController.ShopType.Levels);
        Assert.True(levels.imgLevels.activeSelf);
        Tap(levels, "Content/imgLevels/btnLevels");
        Assert.True(Requested(AppConfigs.Iapid_Levels));

        bool closed = false;
        // OnClose is raised when btnMainShop closes the view.
        tools.OnClose += () => closed = true;
        Tap(tools, "Content/btnMainShop");
        Host.Run(1f);
        Assert.True(closed);
        Assert.True(tools == null);
        Assert.NotNull(Object.FindObjectOfType<ShopController>());
    }

    [Fact]
    public void LockedLevelOverlayOpensTheLevelsMiniShopAndOnlyAWatchedVideoUnlocksIt()
    {
        bool removed = false;
        SceneLockedController.Show("Stage", null, () => removed = true);
        SceneLockedController overlay = SceneLockedController.Instance;
        Host.Run(2f);
        // After 2 s the mask is at alpha 0.7 (to 3 places) and the lock button at least full size.
        Assert.Equal(0.7f, overlay.mask.color.a, 3);
        Assert.True(overlay.btnLock.localScale.x >= 1f);
        MiniShopController mini = Object.FindObjectOfType<MiniShopController>();
        Assert.True(mini.imgLevels.activeSelf);

        Tap(mini, "Content/btnGetFree");
        Host.Run(1f);
        // With no ad ready, the tap only logs and no RewardAds appears.
        Assert.Contains("PluginManager.ShowRewardAdOrShowCrossIfRewardNotReady: no ad ready", Host.Log);
        Assert.Null(Object.FindObjectOfType<RewardAds>());
        Sdk.TestReportRewardAdReady();
        Tap(mini, "Content/btnGetFree");
        Host.Step();
        // A reward reported with true closes the mini shop but leaves Stage locked; the same
        // report with false below unlocks it.
        Sdk.TestReportAdReward("itemName", 1, true);
        Host.Run(1f);
        Assert.True(mini == null);
        Assert.False(Unlocks.isUnlocked("Stage"));

        // Tapping the lock opens the mini shop again.
        Host.Click(overlay.btnLock.gameObject);
        Host.Run(1f);
        Sdk.TestReportRewardAdReady();
        Tap(Object.FindObjectOfType<MiniShopController>(), "Content/btnGetFree");
        Host.Step();
        Sdk.TestReportAdReward("itemName", 1, false);
        Host.Run(1f);
        Assert.True(Unlocks.isUnlocked("Stage"));
        Assert.True(removed);
        Assert.Null(SceneLockedController.Instance);
        // The video unlocks only Stage, not the Levels pack.
        Assert.False(Unlocks.isLevelsUnlocked);
    }

    [Fact]
    public void LockedLevelOverlayGoesWithABoughtLevelsPackAndItsMapButtonQuits()
    {
        bool quit = false, removed = false;
        SceneLockedController.Show("Stage", () => quit = true, () => removed = true);
        Host.Run(2f);
        // btnMap runs the quit callback passed to Show.
        Host.Click(GameObject.Find("CanvasUI/SceneLocked(Clone)/btnMap"));
        Assert.True(quit);

        // The tap only starts the request; the overlay waits for the reported purchase.
        Tap(Object.FindObjectOfType<MiniShopController>(), "Content/imgLevels/btnLevels");
        Host.Run(1f);
        Assert.False(removed);
        Sdk.TestReportPurchase(AppConfigs.Iapid_Levels);
        Host.Run(1f);
        Assert.True(removed && Unlocks.isLevelsUnlocked);
        Assert.Null(Object.FindObjectOfType<MiniShopController>());
        // A 17unlock effect is left in the scene after the Levels purchase.
        Assert.NotNull(GameObject.Find("17unlock(Clone)"));
        Assert.Equal(new[] { "event_unlock_levels" }, m_events);
    }

    [Fact]
    public void RestoringFullAndLevelsTogetherLiftsTheOverlayOnce()
    {
        int removed = 0;
        SceneLockedController.Show("Stage", null, () => removed++);
        Host.Run(2f);
        Tap(Object.FindObjectOfType<MiniShopController>(), "Content/btnMainShop");
        Host.Run(1f);
        // Full and Levels each lift the overlay, but its removal callback runs once.
        Sdk.TestReportRestore(AppConfigs.Iapid_Full, AppConfigs.Iapid_Levels);
        Host.Run(1f);
        Assert.Equal(1, removed);
    }

    [Fact]
    public void GiftBoxOpensOnceAndSavesItsRandomReward()
    {
        PresentView view = Build("ShopPresent.json").GetComponent<PresentView>();
        bool done = false;
        view.OnComplete = () => done = true;
        Host.Run(1f);
        // Before OnAnimComplete the tap is ignored and box1 stays closed.
        Host.Click(view.box1.gameObject);
        Assert.Equal("box", view.box1.sprite.name);

        view.OnAnimComplete();
        // Only the first tap after that opens a box; box3 stays closed.
        Host.Click(view.box2.gameObject);
        Host.Click(view.box3.gameObject);
        Assert.Equal("box_open", view.box2.sprite.name);
        Assert.Equal("box", view.box3.sprite.name);
        Assert.True(Host.RunUntil(() => done, 10f));
        string img = view.reward.sprite.texture.name;
        // The reward is random, so each unlock is checked against the image shown: Tools exactly
        // when gift_tools, Stage exactly when gift_stage.
        Assert.True(Unlocks.isUnlocked("Tools") == (img == "gift_tools"));
        Assert.True(Unlocks.isUnlocked("Stage") == (img == "gift_stage"));
    }
}
