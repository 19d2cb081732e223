/*
 * Plays the stage 5 fan-meeting level through simulated input and checks what each plate tool
 * leaves behind. Each test opens the level with Open, which sets the level id, can buy the Tools
 * pack and builds the scene from a JSON file. It then acts through helpers that find objects by
 * scene path: Use drags a tool to its target, Stroke presses, moves and releases the mouse, and
 * Tap clicks. Host.Run advances simulated time so tweens and delayed callbacks finish before
 * asserting. The last two tests finish every tool and follow the story until the map scene loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class AppearancesTests : GameTest
{
    /// <summary>
    /// GameObject.Find returns null when nothing matches, so Pos, Tap and the other helpers that
    /// use the result fail with a null reference on a wrong path.
    /// </summary>
    static GameObject Go(string path)
    {
        return GameObject.Find(path);
    }

    static Vector3 Pos(string path)
    {
        return Go(path).transform.position;
    }

    static void Tap(string path)
    {
        Host.Click(Go(path));
    }

    static BaseTool Tool(string name)
    {
        return Get<BaseTool>("Plate/" + name);
    }

    /// <summary>
    /// Returns null when the renderer has no sprite. The logo test relies on this to show that no
    /// logo is drawn yet.
    /// </summary>
    static string Art(string path)
    {
        Sprite s = Get<SpriteRenderer>(path).sprite;
        return s == null ? null : s.texture.name;
    }

    // The fan meeting as the map opens it (stage 5), the plate popped in; owned: whether the Tools pack is bought.
    static void Open(bool owned = true)
    {
        // Set before Build, so the built level sees stage 5 from its first frame.
        GameData.Instance.CurrentLevelId = 5;
        // Buying before Build means the level starts with the pack owned. Open(false) skips it so
        // the locked icons can be tested.
        if (owned) Buy(AppConfigs.Iapid_Tools);
        Build("Appearances.json");
        Host.Run(1f);
    }

    // Drags a plate tool onto its target in the scene.
    static void Use(string tool, string target, float wait)
    {
        Host.Drag(Go("Plate/" + tool), Pos("Plate/" + tool), Pos(target));
        Host.Run(wait);
    }

    // One stroke of the held mouse from x0 to x1 at height y.
    static void Stroke(float x0, float x1, float y)
    {
        // Each Step runs one frame, so the painter sees the press, the move while held and the
        // release as three separate frames.
        Host.SetMouse(new Vector3(x0, y), true);
        Host.Step();
        Host.SetMouse(new Vector3(x1, y), true);
        Host.Step();
        Host.SetMouse(new Vector3(x1, y), false);
        Host.Step();
    }

    static Texture2D Sign
    {
        // The texture the sign's painter draws into, so GetPixel shows the strokes directly.
        get { return Get<SpriteRenderer>("Sign").sprite.texture; }
    }

    [Fact]
    public void HammeringBothNailsStraightensTheBillboard()
    {
        Open();
        Use("hammer", "Board", 2.5f);
        // The hammer is dragged onto each nail and its head is then clicked to strike.
        GameObject hammer = Go("RepairView(Clone)/Content/Hammer"), head = Go("Hammer/Head");
        foreach (string nail in new[] { "Nail_0", "Nail_1" })
        {
            Host.Drag(hammer, hammer.transform.position, Pos(nail));
            Host.Run(0.4f);
            // Three strikes 0.8 s apart take a nail to the sprite named "nail_2".
            for (int i = 0; i < 3; i++)
            {
                Host.Click(head);
                Host.Run(0.8f);
            }
            Assert.Equal("nail_2", Get<Image>(nail).sprite.name);
        }
        // Right after the last nail the tool is not yet finished. After four more seconds it is
        // finished, the board's rotation is back to identity and the repair view is gone.
        Assert.False(Tool("hammer").toolFinished);
        Host.Run(4f);
        Assert.True(Tool("hammer").toolFinished);
        Assert.Equal(Quaternion.identity, Go("Level/Board").transform.localRotation);
        Assert.Null(Go("RepairView(Clone)"));
    }

    static void OpenDiy(bool owned = true)
    {
        Open(owned);
        Use("brush", "Sign", 3.5f);
    }

    [Fact]
    public void DiyPaintsStrokesInAColourTheColourfulLineAndErasesThem()
    {
        OpenDiy();
        Tap("Paint/p0");
        // The same stroke is used for every mode, so the pixels at x 5, 20 and 35 in row 15 all
        // lie under it.
        Stroke(-15, 15, 200);
        Assert.Equal((Color)new Color32(59, 208, 227, 255), Sign.GetPixel(20, 15));
        Tap("Paint/line");
        Stroke(-15, 15, 200);
        // The colourful line gives the two ends of the stroke different colours but keeps them
        // fully opaque.
        Assert.NotEqual(Sign.GetPixel(5, 15), Sign.GetPixel(35, 15));
        Assert.Equal(1f, Sign.GetPixel(35, 15).a);
        Tap("Paint/eraser");
        Stroke(-15, 15, 200);
        Assert.Equal(0f, Sign.GetPixel(20, 15).a);
    }

    [Fact]
    public void DiyBackgroundTakesTheChosenColour()
    {
        OpenDiy();
        Tap("btnBg");
        Tap("Bg/b1");
        // Choice b1 tints the background with the colour (245, 241, 64).
        Assert.Equal((Color)new Color32(245, 241, 64, 255), Get<SpriteRenderer>("SignBg").color);
    }

    [Fact]
    public void DiyTakesTenStickersPinchesOneAndDeletesOneDroppedOffTheSign()
    {
        OpenDiy();
        Tap("btnStick");
        Transform sticks = Go("Sticks").transform;
        // Eleven taps leave only ten children, so the eleventh sticker is not added. The tenth
        // child, at index 9, takes the name "stick_1".
        for (int i = 0; i < 11; i++)
        {
            Tap("Stick/s1");
            Host.Run(0.05f);
        }
        Assert.Equal(10, sticks.childCount);
        Transform last = sticks.GetChild(9);
        Assert.Equal("stick_1", last.name);
        // Two touches 100 apart and then 200 apart double the sticker's scale, from 1 to 2.
        Host.SetTouches(new Vector2(0, 0), new Vector2(100, 0));
        Host.Step();
        Host.SetTouches(new Vector2(0, 0), new Vector2(200, 0));
        Host.Step();
        Assert.Equal(2f, last.localScale.x, 3);
        // Clearing the touches keeps the mouse drag that follows from being read as a pinch.
        Host.SetTouches();
        Host.SetMouse(last.position, true);
        Host.Step();
        // The sticker is dropped at (300, -100), off the sign. After 0.7 s it is destroyed, and
        // Unity's == then reports it as null.
        Host.SetMouse(new Vector3(300, -100), true);
        Host.Step();
        Host.SetMouse(new Vector3(300, -100), false);
        Host.Step();
        Host.Run(0.7f);
        Assert.Equal(9, sticks.childCount);
        Assert.True(last == null);
    }

    [Fact]
    public void DiyIconsStayLockedUntilTheToolsPackThenResetClearsAllAndCloseFinishesTheBrush()
    {
        // Without the pack, choosing b1 leaves the background white. The purchase is reported
        // while the decorations panel is open, and b1 then takes effect.
        OpenDiy(false);
        Tap("btnBg");
        Tap("Bg/b1");
        Host.Run(1f);
        Assert.Equal(Color.white, Get<SpriteRenderer>("SignBg").color);
        Tap("btnDecorations");
        PluginManager.Instance.TestReportPurchase(AppConfigs.Iapid_Tools);
        Host.Run(1f);
        Tap("Bg/b1");
        Assert.NotEqual(Color.white, Get<SpriteRenderer>("SignBg").color);
        Tap("btnPaint");
        Tap("Paint/p0");
        Stroke(-15, 15, 200);
        Tap("btnStick");
        Tap("Stick/s0");
        Host.Run(0.1f);
        // Reset clears the background, the painted strokes and all stickers in one frame, and sets
        // the painter back to the colourful-line mode.
        Tap("btnReset");
        Host.Step();
        Assert.Equal(Color.white, Get<SpriteRenderer>("SignBg").color);
        Assert.Equal(0f, Sign.GetPixel(20, 15).a);
        Assert.Equal(0, Go("Sticks").transform.childCount);
        Assert.Equal(RenderTexturePainter.PaintType.DrawColorfulLine, Get<RenderTexturePainter>("Sign").paintType);
        Tap("btnClose");
        Host.Run(1f);
        Assert.True(Tool("brush").toolFinished);
    }

    [Fact]
    public void CurtainPickedFromTheBarHangsAndFinishesOnSelect()
    {
        Open();
        Use("curtain", "Window", 2.5f);
        Tap("CurtainTools(Clone)/curtain1");
        Host.Run(0.1f);
        Assert.Equal("curtain_1", Art("Window"));
        Tap("btnSelect");
        Host.Run(1.2f);
        Assert.True(Tool("curtain").toolFinished);
        // Once the curtain is selected, the object named Second is left with no children.
        Assert.Equal(0, Go("Second").transform.childCount);
    }

    [Fact]
    public void DecorationStartsWithNumberFourThenTakesThePickedOneAtItsPlace()
    {
        Open();
        Use("decurate", "Deco", 2.5f);
        // The decoration starts as number 4 at (-0.99, 0.17). Picking deco1 changes both the
        // sprite and the position, to (-1.34, 0.71).
        Assert.Equal("decuration_4", Art("Deco"));
        Assert.Equal(new Vector3(-0.99f, 0.17f), Go("Deco").transform.localPosition);
        Tap("DecorationTools(Clone)/deco1");
        Host.Run(0.1f);
        Assert.Equal("decuration_1", Art("Deco"));
        Assert.Equal(new Vector3(-1.34f, 0.71f), Go("Deco").transform.localPosition);
        Tap("btnSelect");
        Host.Run(1.2f);
        Assert.True(Tool("decurate").toolFinished);
    }

    /// <summary>
    /// Choice i opens puzzle P{i}, whose piece f{j} belongs in slot T{i}/s{j}. The four seconds let
    /// the puzzle appear before pieces are dragged.
    /// </summary>
    static void PickLogo(int i)
    {
        Use("logo", "Logo", 0.6f);
        Tap("Choose/l" + i);
        Host.Run(4f);
    }

    static void Place(string piece, string slot)
    {
        Host.Drag(Go(piece), Pos(piece), Pos(slot));
    }

    [Fact]
    public void LogoPuzzleOfFourPiecesShowsTheChosenLogo()
    {
        Open();
        PickLogo(1);
        for (int j = 0; j < 4; j++) Place("P1/f" + j, "T1/s" + j);
        Host.Run(1.3f);
        Assert.Equal("4/4", Get<Text>("Progress").text);
        // With all four pieces placed, the logo is still empty after 1.3 s and is drawn only after
        // five more seconds.
        Assert.Null(Art("Level/Logo"));
        Host.Run(5f);
        Assert.Equal("logo_1", Art("Level/Logo"));
        Assert.True(Tool("logo").toolFinished);
    }

    [Fact]
    public void LogoPieceDroppedOnAnotherSlotGoesBackAndClosingEarlyAborts()
    {
        Open();
        PickLogo(0);
        Vector3 home = Pos("P0/f0");
        // Piece f0 dropped on slot s1 goes back home, the count stays at 0/4 and s1's collider
        // stays on, so s1 can still take its own piece.
        Place("P0/f0", "T0/s1");
        Host.Run(1.5f);
        Assert.Equal("0/4", Get<Text>("Progress").text);
        Assert.Equal(home, Pos("P0/f0"));
        Assert.True(Get<Collider2D>("T0/s1").enabled);
        Place("P0/f0", "T0/s0");
        Host.Run(1.3f);
        Assert.Equal("1/4", Get<Text>("Progress").text);
        // Closing before the puzzle is done removes the view, draws no logo and leaves the tool
        // unfinished. The same tool can then be used again to finish the puzzle.
        Tap("btnClose");
        Host.Run(1f);
        Assert.Null(Go("LogoView(Clone)"));
        Assert.Null(Art("Level/Logo"));
        Assert.False(Tool("logo").toolFinished);

        PickLogo(1);
        for (int j = 0; j < 4; j++) Place("P1/f" + j, "T1/s" + j);
        Host.Run(6.3f);
        Assert.Equal("logo_1", Art("Level/Logo"));
        Assert.True(Tool("logo").toolFinished);
        // After finishing, the logo tool's drag is turned off.
        Assert.False(Tool("logo").drag.enabled);
    }

    static void FinishAllTools()
    {
        // Marks every BaseTool under Plate as finished, then taps the next-tip button to move on
        // to the story.
        foreach (BaseTool tool in Go("Plate").GetComponentsInChildren<BaseTool>()) tool.finishTool();
        Tap("btnNextTip");
    }

    static void AssertLevelDone()
    {
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "MapPage", 45f, 0.05f));
        // After the level, ToCompleteId is 5, DressUpIndex is 0 and the two other indices are -1.
        // The story test sets non-default values first, so this reset is visible.
        Assert.Equal(5, GameData.Instance.ToCompleteId);
        Assert.Equal(0, GameData.Instance.DressUpIndex);
        Assert.Equal(-1, GameData.Instance.NLipIndex);
        Assert.Equal(-1, GameData.Instance.GMakeUpIndex);
    }

    [Fact]
    public void FanMeetingPlaysTheStoryWithTwoAutographsThenTheLevelIsDone()
    {
        Open();
        GameData.Instance.DressUpIndex = 2;
        GameData.Instance.NLipIndex = 3;
        FinishAllTools();
        Host.Run(3f);
        Assert.Equal("I can't believe we are actually having a fans meeting!", Get<Text>("Left/Text").text);
        SignView last = null, view = null;
        for (int k = 0; k < 2; k++)
        {
            // The lambda assigns view, and a view must differ from the previous one to count, so
            // each of the two rounds gets a new SignView.
            Assert.True(Host.RunUntil(() => (view = Object.FindObjectOfType<SignView>()) != null && view != last, 40f, 0.05f));
            last = view;
            Host.Run(1f);
            Stroke(-20, 20, 0);
            Assert.Equal(1f, Get<Image>("Content/Canvas").sprite.texture.GetPixel(30, 20).a);
            Tap("btnDone");
        }
        AssertLevelDone();
    }

    [Fact]
    public void SkipEndsTheFanMeetingAndAToolFinishedTwiceCountsOnce()
    {
        Open();
        BaseTool[] tools = Go("Plate").GetComponentsInChildren<BaseTool>();
        // tools[0] is finished four times and the other three once each. btnNextTip then carries
        // no EventTriggerListener.
        for (int i = 0; i < 4; i++) tools[0].finishTool();
        for (int i = 1; i < 4; i++) tools[i].finishTool();
        Assert.Null(Go("btnNextTip").GetComponent<EventTriggerListener>());
        FinishAllTools();
        Host.Run(3f);
        Tap("btnSkip");
        AssertLevelDone();
    }
}
