/*
 * Plays the makeup room level through its pop views: the makeup bar with brow, lip, shadow and
 * lash tabs, the painting tools, and the staged nail care view. Items are locked until a pack
 * purchase or an ad reward is reported. Most tests therefore open a view, tap a locked icon, Buy,
 * and tap again. Results are read as the texture a skeleton attachment draws (Tex) and as each
 * BaseTool's toolFinished flag. Once both twins' tools are finished, btnNextTip appears, and
 * tapping it saves the chosen indices and loads MapPage.
 */
using Spine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Level 3, the makeup room: MakeUpRoomController with its twins, plates and pop views.</summary>
public class MakeUpRoomTests : GameTest
{
    /// <summary>
    /// GameObject.Find only finds active objects, and a bare name such as "lipIcons" or a short
    /// path such as "c0/paper" matches at any depth.
    /// </summary>
    static GameObject Go(string path) { return GameObject.Find(path); }
    /// <summary>
    /// Each tap waits 1.5 s so that whatever it starts can finish before the next assertion.
    /// </summary>
    static void Tap(string path) { Host.Click(Go(path)); Host.Run(1.5f); }
    static bool Done(string path) { return Get<BaseTool>(path).toolFinished; }
    static Vector3 Scale(string path) { return Go(path).transform.localScale; }

    static void DragTo(string path, float x, float y, int steps = 5)
    {
        GameObject g = Go(path);
        Host.Drag(g, g.transform.position, new Vector2(x, y), steps);
    }

    /// <summary>
    /// The level is built inside each test, not in a constructor, so a test can set GameData first
    /// (ResetPutsBack and NextButton do).
    /// </summary>
    static void Start()
    {
        Build("MakeUpRoom.json");
        Host.Run(1f);
    }

    /// <summary>
    /// Hides the inherited Buy within this class. It reports a purchase through the test hook,
    /// defaulting to the Tools pack, and runs 1 s.
    /// </summary>
    static void Buy(string iapId = null)
    {
        PluginManager.Instance.TestReportPurchase(iapId ?? AppConfigs.Iapid_Tools);
        Host.Run(1f);
    }

    /// <summary>The texture file the twin's makeup attachment now draws (null: the skeleton's own).</summary>
    static string Tex(string role, string slot, string attachment)
    {
        return TextureOf(Get<MapGirlsController>(role).AniController.skeleton, slot, attachment);
    }

    static void OpenMakeUp(string r)
    {
        // Both views open by dragging the plate tool to screen point (640, 450); the 4 s wait lets
        // the view come up before icons are tapped.
        DragTo("plate" + r + "/lip" + r, 640, 450);
        Host.Run(4f);
    }

    static void OpenPaint(string r)
    {
        DragTo("plate" + r + "/paint" + r, 640, 450);
        Host.Run(4f);
    }

    /// <summary>Nail care stage 1: paper, clipper, then file, until the decorate stage is up.</summary>
    static void Groom(string r)
    {
        Tap("plate" + r + "/clip" + r);
        DragTo("c0/paper", 740, 300, 20);
        DragTo("c0/clipper", 600, 300);
        // 4 s after the clipper and 9 s after the file, the same waits under which NailCareGoes
        // sees each stage finish.
        Host.Run(4f);
        DragTo("c0/file", 600, 300);
        Host.Run(9f);
    }

    [Fact]
    public void SwitchTwinShowsGabbiAndHerPlateAndIgnoresASecondTapMidSwitch()
    {
        Start();
        // The first click starts the switch and Tap clicks again at once, mid-switch. That second
        // tap must be ignored, so G is still the one shown.
        Host.Click(Go("roleBtn/btnG"));
        Tap("roleBtn/btnG");
        Host.Run(1f);
        Assert.Equal(Vector3.one, Scale("CanvasUI/roleG"));
        Assert.Equal(Vector3.zero, Scale("CanvasUI/roleN"));
        // The shown twin's plate sits at its local origin.
        Assert.Equal(Vector3.zero, Go("plateG").transform.localPosition);
        Assert.True(Get<Image>("roleBtn/btnN").raycastTarget);
    }

    [Fact]
    public void MakeUpTabShowsItsLockedIconBar()
    {
        Start();
        OpenMakeUp("N");
        Tap("tabLip");
        // Only the selected tab's bar moves under icons; the others stay children of the view
        // clone, as browIcons does here.
        Assert.Equal("icons", Go("lipIcons").transform.parent.name);
        Assert.Equal("MakeUpView_N(Clone)", Go("browIcons").transform.parent.name);
        Assert.NotNull(Go("lipIcons/i1/LockIcon(Clone)"));
    }

    [Fact]
    public void LockedMakeUpIconOpensTheMiniShopAndAppliesNothing()
    {
        Start();
        OpenMakeUp("N");
        Tap("browIcons/i1");
        Assert.NotNull(Go("TopCanvas/MiniShopPopUp(Clone)"));
        // The brow keeps its default texture N_eyebrow_-1, and the mini shop opens instead.
        Assert.Equal("N_eyebrow_-1", Tex("roleN", "N_eyebrow", "N_eyebrow0"));
    }

    [Fact]
    public void BoughtToolsPackLetsEachMakeUpIconApplyItsPng()
    {
        Start();
        OpenMakeUp("N");
        Tap("browIcons/i1");
        Buy();
        // Each row gives the tab, the icon bar, the slot, the attachment, and the texture icon i1
        // must put on it.
        foreach (string[] c in new[] {
            new[] { "tabBrow", "browIcons", "N_eyebrow", "N_eyebrow0", "N_eyebrow_1" },
            new[] { "tabLip", "lipIcons", "N_mouth", "N_mouth_0", "N_mouth_1_0" },
            new[] { "tabShadow", "shadowIcons", "N_eyeshadow", "N_eyeshadow5", "N_eyeshadow_1" },
            new[] { "tabLash", "lashIcons", "N_lash", "N_lash0", "N_lash_1" } })
        {
            Tap(c[0]);
            Tap(c[1] + "/i1");
            Assert.Equal(c[4], Tex("roleN", c[2], c[3]));
        }
        // The lock badges are removed once Tools is bought.
        Assert.Null(Go("lipIcons/i1/LockIcon(Clone)"));
    }

    [Fact]
    public void ResetPutsBackTheSavedMakeUp()
    {
        // Saved indices set before Start are drawn at load: brow 0 gives N_eyebrow_0 and shadow 1
        // gives N_eyeshadow_1.
        GameData.Instance.NEyeBrowIndex = GameData.Instance.NEyeLashIndex = 0;
        GameData.Instance.NEyeShadowIndex = 1;
        Start();
        Assert.Equal("N_eyebrow_0", Tex("roleN", "N_eyebrow", "N_eyebrow0"));
        Assert.Equal("N_eyeshadow_1", Tex("roleN", "N_eyeshadow", "N_eyeshadow5"));
        OpenMakeUp("N");
        Tap("browIcons/i1");
        // btnGetFree followed by a reported "Tools" ad reward unlocks the icon without a purchase.
        Host.Click(Go("btnGetFree"));
        PluginManager.Instance.TestReportAdReward("Tools", 1, false);
        Tap("browIcons/i1");
        Assert.Equal("N_eyebrow_1", Tex("roleN", "N_eyebrow", "N_eyebrow0"));
        // Reset returns to the saved index 0, not to the skeleton default.
        Tap("btnReset");
        Assert.Equal("N_eyebrow_0", Tex("roleN", "N_eyebrow", "N_eyebrow0"));
    }

    [Fact]
    public void PaintPickChangesTheMakeUpTexture()
    {
        Start();
        OpenPaint("N");
        Tap("PaintingTools_N(Clone)/i1");
        // With only a tap and nothing bought, the N_make_up slot shows nothing.
        Assert.Null(Shown(Get<MapGirlsController>("roleN").AniController.skeleton, "N_make_up"));
        Buy(AppConfigs.Iapid_Full);
        Tap("PaintingTools_N(Clone)/i1");
        Assert.Equal("N_makeup_1", Tex("roleN", "N_make_up", "N_makeup_2"));
    }

    [Fact]
    public void ConfirmingThePaintPopsThePlateBackAndFinishesTheTool()
    {
        Start();
        OpenPaint("N");
        Tap("PaintingTools_N(Clone)/i0");
        Buy();
        Tap("PaintingTools_N(Clone)/i0");
        Tap("btnSelect");
        Host.Run(1f);
        Assert.Equal(Vector3.zero, Go("plateN").transform.localPosition);
        // The paint view under second is destroyed.
        Assert.Equal(0, Go("second").transform.childCount);
        Assert.True(Done("plateN/paintN"));
    }

    [Fact]
    public void NailCareGoesPaperClipperThenTheFileWhichWaitsForTheClipper()
    {
        Start();
        Tap("plateN/clipN");
        DragTo("c0/paper", 740, 300, 20);
        Assert.True(Done("c0/paper"));
        // Filing before clipping: even after 7 s the file is not finished.
        DragTo("c0/file", 600, 300);
        Host.Run(7f);
        Assert.False(Done("c0/file"));
        DragTo("c0/clipper", 600, 300);
        Host.Run(4f);
        Assert.True(Done("c0/clipper"));
        DragTo("c0/file", 600, 300);
        Host.Run(9f);
        Assert.True(Done("c0/file"));
        // The next stage, c1, is scaled up once the file is done.
        Assert.Equal(Vector3.one, Scale("content/c1"));
    }

    [Fact]
    public void NailColourStickAndDiamondAreLockedItems()
    {
        Start();
        Groom("N");
        Tap("colorIcons/i0");
        Assert.NotNull(Go("TopCanvas/MiniShopPopUp(Clone)"));
        Buy();
        foreach (string part in new[] { "Color", "Stick", "Diamond" })
        {
            Tap("c1/tab" + part);
            Tap(part.ToLower() + "Icons/i1");
            // An applied colour, stick or diamond shows on the hand image at a white tint.
            Assert.Equal(Color.white, Get<Image>("hand/" + part.ToLower()).color);
        }
    }

    [Fact]
    public void NailDoneFinishesTheClipTool()
    {
        Start();
        Groom("N");
        Tap("btnDone");
        Assert.True(Done("plateN/clipN"));
        Assert.Null(Go("ClipView_N(Clone)"));
    }

    [Fact]
    public void NextButtonEndsTheLevelWithTheChosenMakeUp()
    {
        // With CurrentLevelId 3 the completion saves ToCompleteId 3, as asserted below.
        GameData.Instance.CurrentLevelId = 3;
        Start();
        OpenMakeUp("N");
        Tap("lipIcons/i1");
        Buy();
        Tap("lipIcons/i1");
        Tap("btnClose");
        OpenPaint("N");
        Tap("PaintingTools_N(Clone)/i0");
        Tap("btnSelect");
        Groom("N");
        Tap("btnDone");
        Tap("roleBtn/btnG");
        OpenMakeUp("G");
        Tap("btnClose");
        OpenPaint("G");
        Tap("PaintingTools_G(Clone)/i1");
        Tap("btnSelect");
        Groom("G");
        Tap("btnDone");
        Tap("btnNextTip");
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "MapPage"));
        GameData d = GameData.Instance;
        // In order: DressUpIndex 2, ToCompleteId 3, NLipIndex 1 (lip icon i1), NMakeUpIndex 0 (N
        // painted with i0), GMakeUpIndex 1 (G painted with i1).
        Assert.Equal(new[] { 2, 3, 1, 0, 1 }, new[] { d.DressUpIndex, d.ToCompleteId, d.NLipIndex, d.NMakeUpIndex, d.GMakeUpIndex });
        Assert.All(new[] { d.NEyeBrowIndex, d.NEyeLashIndex, d.NEyeShadowIndex, d.GLipIndex, d.GEyeBrowIndex, d.GEyeLashIndex, d.GEyeShadowIndex }, i => Assert.Equal(-1, i));
    }

    [Fact]
    public void OneTwinsToolsAloneHintTheSwitchAndARepeatedFinishCountsOnce()
    {
        Start();
        // Every N tool is finished twice; btnNextTip staying hidden shows a repeat finish is not
        // counted again.
        foreach (BaseTool t in Go("plateN").GetComponentsInChildren<BaseTool>()) { t.finishTool(); t.finishTool(); }
        // Finishing one twin alone only rotates the other twin's button.
        Assert.True(Host.RunUntil(() => Go("roleBtn/btnG").transform.localRotation != Quaternion.identity, 3f));
        Assert.Equal(Vector3.zero, Scale("btnNextTip"));
        foreach (BaseTool t in Go("plateG").GetComponentsInChildren<BaseTool>()) t.finishTool();
        Host.Run(1f);
        Assert.NotEqual(Vector3.zero, Scale("btnNextTip"));
    }

    [Fact]
    public void ClosingNailCareBeforeTheEndLeavesTheClipToolUndone()
    {
        Start();
        Tap("plateN/clipN");
        // Closed while still at the first nail stage.
        Tap("btnClose");
        Assert.Null(Go("ClipView_N(Clone)"));
        Assert.False(Done("plateN/clipN"));
    }
}
