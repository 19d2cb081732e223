/*
 * Runs single components the way the code that places them would, without a scene root. Each test
 * either builds bare objects with Add<T> and fills public fields by hand, or builds a small JSON
 * scene. It then advances frames with Host.Step or Host.Run and checks positions, scales, counts
 * or callbacks. GameTest resets the world and static fields for every test, so nothing carries
 * over between them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The components that no scene root calls: each job as whoever places the component would run it.
/// </summary>
public class ComponentTests : GameTest
{
    static T Add<T>(string name) where T : Component
    {
        // Makes a new root object with only this component. Fields set after this call but before
        // the first Host.Step are in place when Start runs.
        return new GameObject(name).AddComponent<T>();
    }

    [Fact]
    public void CharacterIconWalksKeyPointByKeyPointAndReportsTheEnd()
    {
        CharacterIcon icon = Add<CharacterIcon>("Icon");
        icon.keyPoints = new[] { new Vector3(0, 0, 0), new Vector3(2, 0, 0), new Vector3(2, 2, 0) };
        int ends = 0;
        icon.OnMoveEnd += () => ends++;
        // Across both calls OnMoveEnd is counted once. The icon crosses one segment of length 2
        // per simulated second, so it is at point 1 after one second and at point 2 after two.
        icon.moveToIndex(0, true);
        icon.moveToIndex(2, false);

        Host.Run(1f);
        Assert.True(icon.Moving);
        Assert.Equal(1, icon.CurrentIndex);
        Host.Run(1f);
        Assert.False(icon.Moving);
        Assert.Equal(1, ends);
        Assert.Equal(2, icon.CurrentIndex);
        Assert.Equal(new Vector3(2, 2, 0), icon.transform.position);
    }

    [Fact]
    public void ScrollButtonMovesTheMapWhileHeldAndPagesStopAtTheBounds()
    {
        ScrollMap map = Build("CompMap.json").GetComponent<ScrollMap>();
        Host.Step();
        GameObject btn = GameObject.Find("BtnRight");

        // Holding the right button for one simulated second and releasing moves the content to x =
        // -100.
        Host.PointerDown(btn, Vector2.zero);
        Host.Run(1f);
        Host.PointerUp(btn, Vector2.zero);
        Host.Run(0.5f);
        Assert.Equal(-100, map.mapContent.position.x, 1);

        // Asking for page 3 stops the content at x = -768.
        map.moveToPage(3, true);
        Host.Run(1.1f);
        Assert.Equal(-768, map.mapContent.position.x, 1);
    }

    [Fact]
    public void StepCollectShowsOneStepAtATimeAndWrapsInCycleMode()
    {
        StepCollect steps = Add<StepCollect>("Steps");
        steps.steps = new[] { new GameObject("A"), new GameObject("B"), new GameObject("C") };
        steps.steps[1].SetActive(false);
        steps.steps[2].SetActive(false);
        steps.isRecycle = true;
        System.Func<string> shown = () => string.Concat(steps.steps.Where(s => s.activeSelf).Select(s => s.name));
        // One frame runs Start before the steps are driven, with only A active at that point.
        Host.Step();

        steps.NextStep();
        Assert.Equal("B", shown());
        steps.NextStep();
        Assert.True(steps.IsOver());
        // In cycle mode NextStep after C wraps to A, while PrevStep at A stays at index 0.
        steps.NextStep();
        Assert.Equal("A", shown());
        steps.PrevStep();
        Assert.Equal("A", shown());
        Assert.Equal(0, steps.stepIndex);

        steps.isRecycle = false;
        // Without cycling, two PrevStep calls and one NextStep from A still show A. Four NextStep
        // calls and one PrevStep then end on C.
        steps.PrevStep();
        steps.PrevStep();
        steps.NextStep();
        Assert.Equal("A", shown());
        steps.NextStep();
        steps.NextStep();
        steps.NextStep();
        steps.NextStep();
        steps.PrevStep();
        Assert.Equal("C", shown());
    }

    // Filled before its Start, the checklist still knows the tool; each show of the next-tip button takes a tap.
    [Fact]
    public void SharedButtonsKeepAnEarlyChecklistAndTakeATapAfterEachNextTipShow()
    {
        PublicBtnListController btns = Add<PublicBtnListController>("Btns");
        btns.btnShop = new GameObject("shop");
        btns.btnHome = new GameObject("home");
        btns.btnCheck = new GameObject("check");
        btns.btnNextTip = new GameObject("next");
        BaseTool tool = Add<BaseTool>("cloth");
        tool.toolName = "cloth";
        tool.tool_default_Image = tool.gameObject.AddComponent<Image>();
        // The checklist is filled before the first frame. UpdateCheckList for "cloth" still finds
        // the tool and turns the check button.
        btns.InitCheckList(new System.Collections.Generic.List<BaseTool[]> { new[] { tool } });
        Host.Step();
        btns.UpdateCheckList("cloth", true);
        Host.Run(0.5f);
        Assert.NotEqual(0f, btns.btnCheck.transform.localEulerAngles.z);

        var taps = new System.Collections.Generic.List<string>();
        // The second ShowNextTipBtn adds its own tap, so each show fires its own callback once.
        btns.ShowNextTipBtn(() => taps.Add("first"));
        Host.PointerDown(btns.btnNextTip, Vector2.zero);
        btns.ShowNextTipBtn(() => taps.Add("second"));
        Host.PointerDown(btns.btnNextTip, Vector2.zero);
        Assert.Equal(new[] { "first", "second" }, taps);
    }

    [Fact]
    public void PopViewWithoutContentShowsItsOwnTransform()
    {
        PopView view = Add<PopView>("View");
        // With no content set, the view scales its own transform from zero to one within 0.6 s.
        view.show(new Vector3(100, 100, 0));
        Assert.Equal(Vector3.zero, view.transform.localScale);
        Host.Run(0.6f);
        Assert.Equal(Vector3.one, view.transform.localScale);
    }

    [Fact]
    public void ProgressorTweensToTheClampedPercentAndResetsAtOnce()
    {
        Progressor progressor = Add<Progressor>("Progressor");
        progressor.progressBar = new GameObject("Bar").transform;
        // Reset sets the bar's x scale to 0 at once and keeps y and z at 1.
        progressor.reset();
        Assert.Equal(new Vector3(0, 1, 1), progressor.progressBar.localScale);

        // The value 150 is treated as full. Halfway through the tween the scale lies between 0.1
        // and 0.9, and it ends at 1.
        progressor.setProgress(150);
        Host.Run(0.25f);
        Assert.InRange(progressor.progressBar.localScale.x, 0.1f, 0.9f);
        Host.Run(0.3f);
        Assert.Equal(1, progressor.progressBar.localScale.x, 3);
    }

    [Fact]
    public void ReplayOnMouseDownReloadsTheCurrentLevel()
    {
        Host.RegisterScene("LockerRoom", () => new GameObject("LockerRoomRoot"));
        GameData.Instance.CurrentLevelId = 2;
        UIController ui = Add<UIController>("UI");
        // The UIController is disabled, so Unity does not run its Update during the test.
        ui.enabled = false;
        BoxCollider2D box = Add<BoxCollider2D>("Replay");
        box.size = new Vector2(100, 100);
        box.transform.position = new Vector3(300, 200, 0);
        box.gameObject.AddComponent<Replay>().uiController = ui;
        Host.Step();

        // The point (320, 210) lies inside the 100 × 100 box centred at (300, 200), so the press
        // hits the Replay object and loads LockerRoom.
        Host.SetMouse(new Vector3(320, 210, 0), true);
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "LockerRoom", 10f));
    }

    [Fact]
    public void ReplayButtonHidesOnPressAndSlidesBackWhenShown()
    {
        GameObject bar = new GameObject("Bar");
        bar.transform.position = new Vector3(640, 100, 0);
        ReplayController replay = Add<ReplayController>("BtnReplay");
        replay.transform.SetParent(bar.transform, false);
        int clicks = 0;
        replay.OnClickReplay += () => clicks++;
        Host.Step();

        // A click followed by a direct replay() call counts one click and hides the button.
        Host.Click(replay.gameObject);
        replay.replay();
        Assert.Equal(1, clicks);
        Assert.False(replay.gameObject.activeSelf);

        // The button starts at y 0 and slides up to its parent's y of 100. It then pulses above
        // scale 1 and counts clicks again.
        replay.showReplayBtn();
        Assert.Equal(0, replay.transform.position.y);
        Host.Run(0.6f);
        Assert.Equal(100, replay.transform.position.y, 3);
        Host.Run(0.15f);
        Assert.True(replay.transform.localScale.x > 1f);
        Host.Click(replay.gameObject);
        Assert.Equal(2, clicks);

        // Showing it again stops the pulse from the earlier show, so the scale stays the same for
        // 0.4 s.
        replay.showReplayBtn();
        float scale = replay.transform.localScale.x;
        Host.Run(0.4f);
        Assert.Equal(scale, replay.transform.localScale.x); // the earlier show's pulse is gone
    }

    [Fact]
    public void PhotoCardShowsItsPictureFliesAndGoesAway()
    {
        new GameObject("Canvas");
        PhotoCard card = PhotoCard.createCard();
        Vector3 endPos = Vector3.zero;
        card.OnShowEnd += () => endPos = card.transform.position;
        // Card 2 uses the sprite "photoCard2" at size 4 × 4. It flies from the origin to (200,
        // 100) in 0.5 s, raises OnShowEnd there and is destroyed.
        card.showCard(2, new Vector3(0, 0, 0), new Vector3(200, 100, 0), 0.5f);
        Host.Step();

        Assert.Equal("photoCard2", card.GetComponent<Image>().sprite.name);
        Assert.Equal(new Vector2(4, 4), ((RectTransform)card.transform).sizeDelta);
        Host.Run(0.6f);
        Assert.Equal(new Vector3(200, 100, 0), endPos);
        Assert.True(card == null);
    }

    [Fact]
    public void AnchorOffsetPinsToTheCornerAfterTheFirstFrame()
    {
        GameObject parent = new GameObject("Parent");
        parent.transform.localScale = new Vector3(0.5f, 0.5f, 1);
        Native2dAnchorOffset anchor = Add<Native2dAnchorOffset>("Anchored");
        anchor.transform.SetParent(parent.transform, false);
        // The start position (7, 7) and the parent's half scale do not matter. x and y come from
        // the top-right corner moved by the offset, and z stays at 5.
        anchor.transform.position = new Vector3(7, 7, 5);
        anchor.position = Native2dAnchorOffset.Position.TOP_RIGHT;
        anchor.offset = new Vector2(-40, -20);

        Host.Step();
        Assert.Equal(new Vector3(1260, 710, 5), anchor.transform.position);
    }

    [Fact]
    public void ScaleEffectStartsHiddenAndScalesInAfterItsDelay()
    {
        ScaleEffect effect = Add<ScaleEffect>("Effect");
        effect.scaleType = ScaleEffect.ScaleType.Enter;
        effect.autoShow = true;
        effect.delay = 0.5f;

        // With a 0.5 s delay the scale is still zero at 0.4 s and has reached one by 1.1 s.
        Host.Run(0.4f);
        Assert.Equal(Vector3.zero, effect.transform.localScale);
        Host.Run(0.7f);
        Assert.Equal(Vector3.one, effect.transform.localScale);
    }

    [Fact]
    public void BroomSweepsEachSpotThenFinishesAfterTheLast()
    {
        Build("CompBroom.json");
        Host.Step();
        BroomTool broom = Get<BroomTool>("Broom");
        int swept = 0;
        broom.OnRubSuccessEvent += (tool, col) => swept++;

        // Dragging to x 330 sweeps Dust1. Drag stays off during the sweep, and afterwards the
        // broom is back at its start with its first frame, drag on and raycasts on.
        Host.Drag(broom.gameObject, new Vector2(100, 100), new Vector2(330, 100), 10);
        Assert.False(broom.drag.enabled);
        Host.Run(1f);
        Assert.Equal(1, swept);
        Assert.False(GameObject.Find("Spots").transform.Find("Dust1").gameObject.activeSelf);
        Assert.True(broom.drag.enabled);
        Assert.Equal(new Vector3(100, 100, 0), broom.transform.position);
        Assert.Same(broom.sweepAniFrames[0], broom.tool_default_Image.sprite);
        Assert.False(broom.toolFinished);
        Assert.True(broom.tool_default_Image.raycastTarget);

        // The longer drag to x 530 sweeps the last spot. The broom then finishes and drag stays
        // off.
        Host.Drag(broom.gameObject, new Vector2(100, 100), new Vector2(530, 100), 10);
        Host.Run(1f);
        Assert.Equal(2, swept);
        Assert.True(broom.toolFinished);
        Assert.False(broom.drag.enabled);
    }
}
