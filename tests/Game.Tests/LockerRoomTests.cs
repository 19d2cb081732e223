/*
 * Plays the locker room level for both twins, each addressed by a suffix t of "N" or "G" that
 * picks the plate (Plate + t), the twin root (t) and the pop view names. Small helpers chain into
 * larger ones: Sew finishes the sewing view, Costume adds the cloth, and Dress runs every tool in
 * the order in which each becomes usable. Tests therefore start from states that earlier steps
 * build. Pop views are found by their "(Clone)" names under LockerRoom/UI, and RunUntil polls for
 * them to disappear. Skeleton slots are read through Slot.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LockerRoomTests : GameTest
{
    /// <summary>
    /// Runs before every test. The level id is set before Build so it is already in place when the
    /// level starts, and the 1 s run lets start-up finish before any tap.
    /// </summary>
    public LockerRoomTests()
    {
        GameData.Instance.CurrentLevelId = 2;
        Build("LockerRoom.json");
        Host.Run(1f);
    }

    // Hidden objects too, which GameObject.Find skips.
    static GameObject Go(string path) { return GameObject.Find("LockerRoom").transform.Find(path).gameObject; }
    /// <summary>
    /// Pop views are clones under LockerRoom/UI, so the name carries "(Clone)". GameObject.Find
    /// returns null once the view is destroyed, which is what the RunUntil checks wait for.
    /// </summary>
    static GameObject View(string name) { return GameObject.Find("LockerRoom/UI/" + name + "(Clone)"); }
    /// <summary>
    /// The suffix goes on both the plate and the tool: Tool("N", "yarn") resolves PlateN/yarnN.
    /// </summary>
    static BaseTool Tool(string t, string name) { return Go("Plate" + t + "/" + name + t).GetComponent<BaseTool>(); }

    // The attachment a twin's slot shows now (null: empty); the skeleton keeps its slots to itself.
    static string Slot(string t, string slot)
    {
        return Shown(Go(t + "/npc").GetComponent<SkeletonAnimation>().skeleton, slot);
    }

    static void Drag(GameObject go, Vector2 to, int steps = 5)
    {
        // Starts from the object's current position. More steps make a longer gesture, and that is
        // used where the view follows the drag itself: the sewing mat at 25 steps, the wand at 26,
        // the spray at 30.
        Host.Drag(go, go.transform.position, to, steps);
    }

    static void DragTool(string t, string tool, string target, int steps = 5)
    {
        // Drops a plate tool on a named part of the twin's skeleton; DragTool("N", "shoes",
        // "feet") drags PlateN/shoesN to N/npc/feet.
        Drag(Go("Plate" + t + "/" + tool + t), Go(t + "/npc/" + target).transform.position, steps);
    }

    static void Switch(string btn)
    {
        Host.Click(Go("Role/" + btn));
        // The 1.2 s wait lets the switch finish before the other twin's plate is touched.
        Host.Run(1.2f);
    }

    static void Sew(string t)
    {
        Host.Click(Go("Plate" + t + "/sartorius" + t));
        Host.Run(0.6f);
        GameObject mat = Part("SartoriusView_" + t, "mat");
        Drag(mat, (Vector2)mat.transform.position + new Vector2(0, 100), 25);
        Assert.True(Host.RunUntil(() => View("SartoriusView_" + t) == null, 10f));
        Host.Step();
    }

    /// <summary>
    /// Every draggable part and label of a pop view lives under its content node.
    /// </summary>
    static GameObject Part(string view, string path) { return View(view).transform.Find("content/" + path).gameObject; }

    static void Fit(string t, int piece, int target)
    {
        // Drags piece number piece onto target t{target}; equal numbers count as a fit, and 1.3 s
        // is left for each fit to settle.
        GameObject p = Part("AccessoriesView_" + t, "piece" + piece);
        Drag(p, Part("AccessoriesView_" + t, "t" + target).transform.position);
        Host.Run(1.3f);
    }

    static void Accessories(string t)
    {
        DragTool(t, "accessories", "body");
        // The pieces are dragged only after this 3.4 s wait, the same delay every puzzle test uses
        // after opening the view.
        Host.Run(3.4f);
        for (int i = 0; i < 5; i++) Fit(t, i, i);
        Assert.True(Host.RunUntil(() => View("AccessoriesView_" + t) == null, 5f));
    }

    static void MixSpray(string t)
    {
        // Pours bottles b0 to b4 into the vat with 3.2 s between pours, then drags the wand 260
        // units left in 26 steps. The progress bar must read full (fillAmount 1) before the view
        // closes itself.
        string v = "SprayMakeView_" + t;
        Host.Click(Go("Plate" + t + "/sprayMake" + t));
        Host.Run(0.6f);
        for (int i = 0; i < 5; i++)
        {
            Drag(Part(v, "b" + i), Part(v, "vat").transform.position);
            Host.Run(3.2f);
        }
        Host.Run(0.5f);
        GameObject wand = View(v).transform.Find("content/wand").gameObject;
        Drag(wand, (Vector2)wand.transform.position - new Vector2(260, 0), 26);
        Assert.Equal(1f, View(v).transform.Find("progress/bar").GetComponent<Image>().fillAmount);
        Assert.True(Host.RunUntil(() => View(v) == null, 10f));
        Host.Step();
    }

    static void Costume(string t)
    {
        Sew(t);
        DragTool(t, "cloth", "body");
    }

    static void Dress(string t)
    {
        // Costume comes first because the cloth makes yarn, accessories, headdress and sprayMake
        // usable. Headdress comes before shoes because the shoes tool only appears after the
        // headdress drop, and sprayMake comes before spray.
        Costume(t);
        DragTool(t, "yarn", "body");
        Accessories(t);
        DragTool(t, "headdress", "head");
        // One frame so the shoes tool, swapped in by the headdress drop, is active before it is
        // dragged.
        Host.Step();
        DragTool(t, "shoes", "feet");
        MixSpray(t);
        DragTool(t, "spray", "body", 30);
        // 0.5 s so spray is swapped back to sprayMake, as SprayingTheCostume checks.
        Host.Run(0.5f);
    }

    [Fact]
    public void SwitchingTwinShowsGabbiAndHerToolsOpenHerViews()
    {
        Switch("g");
        // The hidden twin is scaled to 0 on x rather than deactivated.
        Assert.Equal(0f, Go("N").transform.localScale.x);
        Assert.Equal(1f, Go("G").transform.localScale.x);
        // The other twin's button takes taps again after the switch.
        Assert.True(Go("Role/n").GetComponent<Image>().raycastTarget);
        Host.Click(Go("PlateG/sartoriusG"));
        Assert.NotNull(View("SartoriusView_G"));
    }

    [Fact]
    public void SewingRaisesTheClothAndSwapsInTheClothToolWhileClosingEarlyAborts()
    {
        Host.Click(Go("PlateN/sartoriusN"));
        Host.Run(0.6f);
        // btnClose reacts to PointerDown and closes the view before the mat is pulled, so clothN
        // must stay inactive.
        Host.PointerDown(Part("SartoriusView_N", "btnClose"), Vector2.zero);
        Host.Run(1f);
        Assert.Null(View("SartoriusView_N"));
        Assert.False(Go("PlateN/clothN").activeSelf);

        Sew("N");
        Assert.True(Go("PlateN/clothN").activeSelf);
        Assert.False(Go("PlateN/sartoriusN").activeSelf);
    }

    [Fact]
    public void PuttingOnTheCostumeUnlocksYarnAccessoriesHeaddressAndSprayMaking()
    {
        Sew("N");
        DragTool("N", "yarn", "body");
        Host.Click(Go("PlateN/sprayMakeN"));
        // Before the cloth is on, the yarn drop shows nothing and sprayMake opens no view.
        Assert.Null(Slot("N", "HUGS0248_Role1_10"));
        Assert.Null(View("SprayMakeView_N"));
        DragTool("N", "cloth", "body");
        Assert.Equal("HUGS0248_Role1_9", Slot("N", "qunzi"));
        Assert.True(Tool("N", "sartorius").toolFinished);
        // sartoriusN comes back active once the cloth is on, now marked finished.
        Assert.True(Go("PlateN/sartoriusN").activeSelf);
        foreach (string tool in new[] { "yarn", "accessories", "headdress", "sprayMake" })
            Assert.True(Tool("N", tool).canUse);
    }

    [Fact]
    public void TutuYarnGoesOnAndFinishesItsTool()
    {
        Costume("N");
        DragTool("N", "yarn", "body");
        // For this slot the expected attachment has the same name as the slot.
        Assert.Equal("HUGS0248_Role1_10", Slot("N", "HUGS0248_Role1_10"));
        Assert.True(Tool("N", "yarn").toolFinished);
    }

    [Fact]
    public void FivePiecesFittedCountToFiveThenTheAccessoriesGoOn()
    {
        Costume("N");
        DragTool("N", "accessories", "body");
        Assert.False(Go("PlateN/accessoriesN").activeSelf);
        Host.Run(3.4f);
        for (int i = 0; i < 5; i++) Fit("N", i, i);
        Assert.Equal("5 / 5", Part("AccessoriesView_N", "count").GetComponent<Text>().text);
        Assert.True(Host.RunUntil(() => View("AccessoriesView_N") == null, 5f));
        Assert.Equal("HUGS0248_Role1_4", Slot("N", "HUGS0248_Role1_4"));
        Assert.True(Tool("N", "accessories").toolFinished);
        Assert.True(Go("PlateN/accessoriesN").activeSelf);
    }

    [Fact]
    public void APieceDroppedOnAnotherTargetGoesBackAndCountsNothing()
    {
        Costume("N");
        DragTool("N", "accessories", "body");
        Host.Run(3.4f);
        Vector3 home = Part("AccessoriesView_N", "piece0").transform.position;
        // A wrong target sends the piece back to its recorded home, and the counter text stays
        // empty rather than "0 / 5".
        Fit("N", 0, 1);
        Assert.Equal(home, Part("AccessoriesView_N", "piece0").transform.position);
        Assert.Equal("", Part("AccessoriesView_N", "count").GetComponent<Text>().text);
        Fit("N", 0, 0);
        Assert.Equal("1 / 5", Part("AccessoriesView_N", "count").GetComponent<Text>().text);
    }

    [Fact]
    public void HeaddressSwapsInTheShoesWhoseDropFinishesTheHeaddress()
    {
        Costume("N");
        DragTool("N", "headdress", "head");
        Host.Step();
        Assert.Equal("HUGS0248_Role1_3", Slot("N", "HUGS0248_Role1_3"));
        Assert.False(Go("PlateN/headdressN").activeSelf);
        Assert.True(Go("PlateN/shoesN").activeSelf);
        DragTool("N", "shoes", "feet");
        Assert.Equal("HUGS0248_Role1_12", Slot("N", "HUGS0248_Role1_12"));
        // The shoes drop also empties the HUGS0248_Role1_xunlian_2 slot.
        Assert.Null(Slot("N", "HUGS0248_Role1_xunlian_2"));
        Assert.True(Go("PlateN/headdressN").activeSelf);
        Assert.True(Tool("N", "headdress").toolFinished);
    }

    [Fact]
    public void FivePoursAndAFullWandBarMakeTheSpray()
    {
        Costume("N");
        MixSpray("N");
        Assert.False(Go("PlateN/sprayMakeN").activeSelf);
        Assert.True(Go("PlateN/sprayN").activeSelf);
    }

    [Fact]
    public void SprayingTheCostumeShowsTheSparkleAndFinishesSprayMaking()
    {
        Costume("N");
        MixSpray("N");
        DragTool("N", "spray", "body", 30);
        // flash is checked right after the drop, before the 0.5 s that swaps spray back to
        // sprayMake.
        Assert.True(Go("N/npc/flash").activeSelf);
        Assert.True(Tool("N", "sprayMake").toolFinished);
        Host.Run(0.5f);
        Assert.False(Go("PlateN/sprayN").activeSelf);
        Assert.True(Go("PlateN/sprayMakeN").activeSelf);
    }

    [Fact]
    public void BothTwinsDressedEndTheLevelAsShowWithoutMakeUp()
    {
        Dress("N");
        Switch("g");
        Dress("G");
        // With both twins dressed, ToCompleteId and DressUpIndex become 2 while the makeup indices
        // stay -1. MapPage must load within 10 s more.
        Assert.True(Host.RunUntil(() => GameData.Instance.ToCompleteId == 2, 5f));
        Assert.Equal(2, GameData.Instance.DressUpIndex);
        Assert.Equal(-1, GameData.Instance.NLipIndex);
        Assert.Equal(-1, GameData.Instance.GMakeUpIndex);
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "MapPage", 10f));
    }

    [Fact]
    public void NikkiDoneFirstMakesGabbisButtonWiggle()
    {
        Dress("N");
        // Only the g button rotates; a nonzero z angle within 2 s shows the wiggle has begun.
        Assert.True(Host.RunUntil(() => Go("Role/g").transform.localEulerAngles.z != 0, 2f));
        Assert.Equal(0f, Go("Role/n").transform.localEulerAngles.z);
    }

    [Fact]
    public void ClosingThePuzzleEarlyGivesTheToolBackUnfinished()
    {
        Costume("N");
        DragTool("N", "accessories", "body");
        Host.Run(1f);
        // Closed 1 s after opening, before any piece is fitted.
        Host.PointerDown(Part("AccessoriesView_N", "btnClose"), Vector2.zero);
        Assert.True(Host.RunUntil(() => View("AccessoriesView_N") == null, 2f));
        Assert.True(Go("PlateN/accessoriesN").activeSelf);
        Assert.False(Tool("N", "accessories").toolFinished);
    }
}
