/*
 * Exercises the shared pop-ups on a freshly built ShopLevel: confirm and alert dialogs, the
 * rate-us flow, the block layer, PopUpManager's count of open views, and the check list. Each
 * pop-up opens through its static factory and is driven by clicks on child paths. It is checked
 * again after Host has run its close. A destroyed Unity object compares equal to null, which the
 * == null asserts rely on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PopUpTests : GameTest
{
    public PopUpTests()
    {
        Build("ShopLevel.json");
    }

    static Transform Top { get { return GameObject.Find("TopCanvas").transform; } }

    static void Tap(Component view, string path)
    {
        Host.Click(view.transform.Find(path).gameObject);
    }

    [Fact]
    public void ConfirmAnswersAfterItClosesAndOnlyYesIsTrue()
    {
        var answers = new List<bool>();
        ConfirmPopUpController yes = ConfirmPopUpController.CreateAlert();
        yes.Show("Reset?", answers.Add);
        Host.Run(1f);
        Assert.Equal("Reset?", yes.txtInfo.text);
        // The answer is not given on click, only once the close has run.
        Tap(yes, "Content/btn_yes");
        Assert.Empty(answers);
        Host.Run(1f);
        Assert.True(yes == null);

        ConfirmPopUpController no = ConfirmPopUpController.CreateAlert();
        no.Show("Quit?", answers.Add);
        Host.Run(1f);
        // After close, the yes tap is ignored, so false is the only answer this dialog adds.
        Tap(no, "Content/btn_close");
        Tap(no, "Content/btn_yes");
        Host.Run(1f);
        Assert.Equal(new[] { true, false }, answers);
    }

    [Fact]
    public void RateUsOkAsksForARatingAndCancelOnTheAutoVariantHandsOnToTheClickVariant()
    {
        int calls = 0;
        RateUS.ShowRateUS(Top, RateUS.RateUSType.ByAuto, () => calls++);
        Host.Run(1f);
        // Cancel on the ByAuto view makes no callback and replaces it with the list_rateUS_Click
        // view.
        Tap(Object.FindObjectOfType<RateUS>(), "Content/btnCancel");
        Host.Run(1f);
        RateUS click = Object.FindObjectOfType<RateUS>();
        Assert.Equal("list_rateUS_Click(Clone)", click.name);
        Assert.Equal(0, calls);

        // Ok calls back once and asks the plugin to rate; the cancel after it adds no second call.
        Tap(click, "Content/btnOk");
        Tap(click, "Content/btnCancel");
        Host.Run(1f);
        Assert.Equal(1, calls);
        Assert.Contains("PluginManager.rateUs", Host.Log);
        Assert.Null(Object.FindObjectOfType<RateUS>());
    }

    [Fact]
    public void AlertShowsItsTextAndCloses()
    {
        new GameObject("Canvas");
        AlertPopUp alert = AlertPopUp.CreateAlert();
        alert.Show("Saved!");
        Host.Run(1f);
        Assert.Equal("Saved!", alert.txtInfo.text);
        Assert.Equal(Vector3.one, alert.transform.localScale);
        Tap(alert, "Content/ButtonClose");
        Host.Run(1f);
        Assert.True(alert == null);
    }

    [Fact]
    public void BlockLayerShowsAndGoesWithAndWithoutFading()
    {
        BlockLayer.Show(Color.black);
        Assert.Equal(Color.black, GameObject.Find("BlockLayer(Clone)/mask").GetComponent<Image>().color);
        // Destroy takes effect at the end of a frame, hence the short run before the check.
        BlockLayer.Remove();
        Host.Run(0.1f);
        Assert.Null(GameObject.Find("BlockLayer(Clone)"));

        bool shown = false, gone = false;
        // The fade-in goes from alpha 0 to 1 within 0.6 s. The fade-out callback has not run at
        // 0.3 s but has run by 0.8 s, by which time the mask is destroyed.
        BlockLayer.Show(Color.black, true, () => shown = true);
        Image mask = GameObject.Find("BlockLayer(Clone)/mask").GetComponent<Image>();
        Assert.Equal(0f, mask.color.a);
        Host.Run(0.6f);
        Assert.True(shown);
        Assert.Equal(1f, mask.color.a);
        BlockLayer.Remove(0, true, () => gone = true);
        Host.Run(0.3f);
        Assert.False(gone);
        Host.Run(0.5f);
        Assert.True(gone);
        Assert.True(mask == null);
    }

    [Fact]
    public void PopUpManagerCountsTheOpenViews()
    {
        ShopController.ShowShop(Top);
        MiniShopController.ShowMiniShop(Top, MiniShopController.ShopType.Tools);
        RateUS.ShowRateUS(Top, RateUS.RateUSType.ByClick);
        ConfirmPopUpController confirm = ConfirmPopUpController.CreateAlert();
        Host.Run(1f);
        // The four open views are counted; closing the confirm and the full shop leaves 2.
        Assert.Equal(4, PopUpManager.Instance.getViewCount());
        Tap(confirm, "Content/btn_close");
        Tap(Object.FindObjectOfType<ShopController>(), "Content/btnClose");
        Host.Run(1f);
        Assert.Equal(2, PopUpManager.Instance.getViewCount());
    }

    [Fact]
    public void CheckListShowsOneAtATimeWithTicksForTheDoneItems()
    {
        Sprite icon = Resources.Load<Sprite>("photoCard1");
        var items = new List<CheckListView.CheckItemData>
        {
            new CheckListView.CheckItemData { sprite = icon, isDone = true },
            new CheckListView.CheckItemData { sprite = icon, isDone = false },
        };
        CheckListView.ShowCheckList(Vector3.zero, items);
        CheckListView view = CheckListView.instance;
        // A second call while a list is up adds nothing: CanvasUI keeps one child and instance
        // stays the first view.
        CheckListView.ShowCheckList(Vector3.zero, items);
        Host.Run(2f);
        Assert.Equal(1, GameObject.Find("Level/CanvasUI").transform.childCount);
        Assert.True(view.checkItems[0].done.activeSelf);
        Assert.Equal(Vector3.one, view.checkItems[0].done.transform.localScale);
        Assert.False(view.checkItems[1].done.activeSelf);
        // checkItems has a third slot beyond the two items given, and its image stays transparent.
        Assert.Equal(0f, view.checkItems[2].item.color.a);

        Host.Click(view.btnClose);
        Host.Run(1f);
        Assert.Null(CheckListView.instance);
        Assert.True(view == null);
    }
}
