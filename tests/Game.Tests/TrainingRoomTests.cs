/*
 * Covers the level 1 training room. Each test class instance enters it the way the map does and
 * waits for the loading overlay to go. The helpers address objects under the TrainingRoom root.
 * Stroke sends raw EventSystem drag events so a test controls the timing and whether the finger
 * lifts, and Dots turns a group's dot indices into such a stroke. The flow the tests follow is
 * fixed: dress both twins, press next to reach the warm-up, join three dot groups in turn, then
 * the level completes and returns to the map. xUnit creates a new instance for each test, so every
 * test starts freshly in the room.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TrainingRoomTests : GameTest
{
    // Entered as the map enters stage 1: the level starts once the loading overlay has gone.
    public TrainingRoomTests()
    {
        // Mapping the scene name to Build lets the scene change below construct the room from its
        // JSON.
        Host.RegisterScene("TrainingRoom", () => Build("TrainingRoom.json"));
        GameData.Instance.CurrentLevelId = 1;
        MySceneManager.Instance.replaceScene(MySceneManager.LevelScenes[0], true, false);
        // The RunUntil result is not asserted; the constructor only waits up to 10 s, then one
        // more second.
        Host.RunUntil(() => SceneLoading.current == null, 10f);
        Host.Run(1f);
    }

    static GameObject Go(string path) => GameObject.Find("TrainingRoom/" + path);
    static Vector2 Pos(string path) => Go(path).transform.position;
    static float Scale(string path) => Go(path).transform.localScale.x;
    static float Tilt(string path) => Go(path).transform.localEulerAngles.z;
    /// <summary>
    /// Null is returned when the image has no sprite.
    /// </summary>
    static string Sprite(string path) => Go(path).GetComponent<Image>().sprite?.name;
    static SkeletonAnimation Npc(string twin) => Go("Room/" + twin).GetComponent<SkeletonAnimation>();
    /// <summary>
    /// Null is returned when track 0 is empty; DotsOutOfOrder relies on this for "no pose yet".
    /// </summary>
    static string Anim(string twin) => Npc(twin).state.GetCurrent(0)?.Animation.Name;
    static bool Scene(string name, float max = 5f) => Host.RunUntil(() => SceneManager.GetActiveScene().name == name, max);

    // The attachment a twin's slot shows now (null: empty); the skeleton keeps its slots to itself.
    static string Slot(string twin, string slot) => Shown(Npc(twin).skeleton, slot);

    // A finger held down over frames: it presses at the first point, moves on to each later one 0.4 s apart, and lets go.
    static PointerEventData Stroke(string path, bool release, params Vector2[] pts)
    {
        GameObject go = Go(path);
        // One event object is reused for the whole stroke, and only its position changes between
        // events.
        var d = new PointerEventData(EventSystem.current) { position = pts[0] };
        // The first point gets only the begin-drag event, not a drag event.
        ExecuteEvents.Execute(go, d, ExecuteEvents.beginDragHandler);
        for (int i = 1; i < pts.Length; i++)
        {
            // With three points, the stroke spans 0.8 s of game time.
            Host.Run(0.4f);
            d.position = pts[i];
            ExecuteEvents.Execute(go, d, ExecuteEvents.dragHandler);
        }
        // When release is false the drag stays open, so the caller can keep moving the returned
        // event, as the comb test does.
        if (release) ExecuteEvents.Execute(go, d, ExecuteEvents.endDragHandler);
        return d;
    }

    static void Dots(int group, params int[] order)
    {
        var pts = new Vector2[order.Length];
        // Dots are found as Dots/g{group}/p{index} and visited in the given order; Dots(0, 2, 1,
        // 0) runs the group backwards.
        for (int i = 0; i < order.Length; i++) pts[i] = Pos("Dots/g" + group + "/p" + order[i]);
        // The stroke goes to the Dots object itself, at each dot's position.
        Stroke("Dots", true, pts);
    }

    static void DragTo(string tool, string target, int steps = 5) => Host.Drag(Go(tool), Pos(tool), Pos(target), steps);

    // Dresses the twin on screen: clothes, shoes, and a comb pass whose last steps rub her hair.
    static void Dress(string t)
    {
        DragTo("Plate" + t + "/cloth", "Room/" + t + "/zone/body");
        DragTo("Plate" + t + "/shoes", "Room/" + t + "/zone/feet");
        // Eighty steps give the comb enough drag events over the hair to reach the finished state.
        DragTo("Plate" + t + "/comb", "Room/" + t + "/zone/hair", 80);
    }

    static void Switch(string btn)
    {
        Host.Click(Go("Role/" + btn));
        // The 1.2 s covers the switch, which ignores taps while it runs.
        Host.Run(1.2f);
    }

    static void DressBothAndGoNext()
    {
        Dress("N");
        Switch("g");
        Dress("G");
        Host.Run(1f);
        Host.Click(Go("Btns/next"));
        Host.Run(2f);
    }

    // The buttons every level shares: the checklist ticks the finished tools, the shop opens.
    [Fact]
    public void TheChecklistTicksTheDoneToolsAndTheShopOpens()
    {
        // Creates an empty CanvasUI under a Level object before the checklist is opened.
        new GameObject("CanvasUI").transform.SetParent(new GameObject("Level").transform, false);
        DragTo("PlateN/cloth", "Room/N/zone/body");
        Host.Run(3f);
        Host.Click(Go("Btns/check"));
        Host.Run(2f);
        CheckListView view = CheckListView.instance;
        // Only the cloth was used, so item 0 is ticked and item 1 is not.
        Assert.True(view.checkItems[0].done.activeSelf);
        Assert.False(view.checkItems[1].done.activeSelf);
        Host.Click(Go("Btns/shop"));
        Host.Run(1f);
        Assert.NotNull(Object.FindObjectOfType<ShopController>());
    }

    [Fact]
    public void TheRoleButtonSwapsTheTwinAndHerPlate()
    {
        // Nikki is shown first, so Gabbi's zone starts at scale 0.
        Assert.Equal(0f, Scale("Room/G/zone"));
        Switch("g");
        Assert.Equal(0f, Scale("Room/N/zone"));
        Assert.Equal(1f, Scale("Room/G/zone"));
        // The plate that is away sits at x -100 and the shown plate at x 100.
        Assert.Equal(-100f, Go("PlateN").transform.localPosition.x, 2);
        Assert.Equal(100f, Go("PlateG").transform.localPosition.x, 2);
        Assert.Equal("btn_G_off", Sprite("Role/g"));
        Switch("n");
        Assert.Equal(1f, Scale("Room/N/zone"));
        Assert.Equal(100f, Go("PlateN").transform.localPosition.x, 2);
        Assert.Equal("btn_N_off", Sprite("Role/n"));
    }

    [Fact]
    public void TheShownTwinsButtonAndASecondTapDuringTheSwitchAreIgnored()
    {
        Switch("n");
        Assert.Equal(1f, Scale("Room/N/zone"));
        Host.Click(Go("Role/g"));
        // Had the second tap been taken, the twins would have switched back; instead isN is false
        // and Gabbi is shown.
        Host.Click(Go("Role/g"));
        Host.Run(1.2f);
        Assert.False(Go("Role").GetComponent<TrainingRoomRoleChangeBtn>().isN);
        Assert.Equal(1f, Scale("Room/G/zone"));
    }

    [Fact]
    public void TrainingClothesAndBalletShoesDraggedOntoNikkiChangeHerAttachmentsAndFinishTheTools()
    {
        Vector2 home = Pos("PlateN/cloth");
        DragTo("PlateN/cloth", "Room/N/zone/body");
        // The cloth attachment now fills the slot, and the xiuxianfu slot is emptied.
        Assert.Equal("HUGS0248_role1_17", Slot("N", "HUGS0248_role1_17"));
        Assert.Null(Slot("N", "xiuxianfu"));
        Assert.True(Get<BaseTool>("PlateN/cloth").toolFinished);
        Assert.NotNull(GameObject.Find("UI/1toolstar(Clone)"));
        Host.Run(0.6f);
        // After 0.6 s the tool is back at its start position and fully opaque.
        Assert.Equal(home, Pos("PlateN/cloth"));
        Assert.Equal(1f, Get<Image>("PlateN/cloth").color.a);

        DragTo("PlateN/shoes", "Room/N/zone/feet");
        Assert.Equal("HUGS0248_role1_19", Slot("N", "xiezi"));
        Assert.Null(Slot("N", "hongxiezi"));
        Assert.True(Get<BaseTool>("PlateN/shoes").toolFinished);
    }

    [Fact]
    public void CombingGabbiZoomsInTakesHerHatOffAndStepsTheHairThreeTimes()
    {
        Switch("g");
        // Only the press happens here; it starts the hat animation before any drag.
        PointerEventData d = Stroke("PlateG/comb", false, Pos("PlateG/comb"));
        Assert.Equal("bianzhuang_maozi", Anim("G"));
        Host.Run(0.6f);
        // The room is zoomed to 1.2 for combing and returns to 1 once the comb is finished.
        Assert.Equal(1.2f, Scale("Room"), 3);
        Assert.Equal("bianzhuang2", Anim("G"));
        Assert.NotNull(GameObject.Find("Indicators/Indicator(Clone)"));
        Vector2 hair = Pos("Room/G/zone/hair");
        string[] steps = { "HUGS0248_role2_2", "HUGS0248_role2_2", "HUGS0248_role2_4" };
        for (int i = 0; i < 3; i++)
        {
            // Each step moves 10 units right so every drag has a new position; after each one the
            // hair slot is checked against that step's expected attachment.
            d.position = hair + new Vector2(10 * i, 0);
            ExecuteEvents.Execute(Go("PlateG/comb"), d, ExecuteEvents.dragHandler);
            Assert.Equal(steps[i], Slot("G", "HUGS0248_role2_3"));
        }
        Assert.True(Get<BaseTool>("PlateG/comb").toolFinished);
        Assert.False(Get<Collider2D>("G/zone/hair").enabled);
        Assert.NotNull(GameObject.Find("UI/18stepfinish(Clone)"));
        Host.Run(0.6f);
        Assert.Equal(1f, Scale("Room"), 3);
        Assert.Null(GameObject.Find("Indicators/Indicator(Clone)"));
    }

    [Fact]
    public void NikkiDoneAloneBringsThePraiseAndWigglesGabbisButtonUntilSwitched()
    {
        Dress("N");
        Host.Run(0.9f);
        // No wiggle at 0.9 s; it must start within the next 0.5 s, and once Gabbi is shown it must
        // not return within 5 s.
        Assert.Equal(0f, Tilt("Role/g"));
        Assert.True(Host.RunUntil(() => Tilt("Role/g") != 0, 0.5f));
        Switch("g");
        Host.Run(5f);
        Assert.False(Host.RunUntil(() => Tilt("Role/g") != 0, 5f));
    }

    [Fact]
    public void WithEveryToolDoneTheNextButtonLeadsToTheWarmUp()
    {
        Dress("N");
        Switch("g");
        // The next button stays at scale 0 until both twins are dressed.
        Assert.Equal(0f, Scale("Btns/next"));
        Dress("G");
        Host.Run(1f);
        Assert.True(Scale("Btns/next") >= 1f);
        Host.Click(Go("Btns/next"));
        Host.Run(2f);
        Assert.Equal(1f, Scale("Bg"));
        // The twins move to the AN and AG markers at scale 0.8, and the check button is hidden.
        Assert.Equal(Pos("AN"), Pos("Room/N"));
        Assert.Equal(Pos("AG"), Pos("Room/G"));
        Assert.Equal(0.8f, Scale("Room/N"), 3);
        Assert.Equal(0f, Scale("Btns/check"));
        Assert.Equal(-100f, Go("PlateG").transform.localPosition.x, 2);
        Assert.Equal(150f, ((RectTransform)Go("Role").transform).anchoredPosition.x, 2);
        Assert.True(Go("Dots").activeSelf);
    }

    [Fact]
    public void JoiningEachGroupsDotsInOrderBringsItsPose()
    {
        DressBothAndGoNext();
        // The fingertip hint shows until the first group has been joined.
        Assert.NotNull(GameObject.Find("Dots/FingerTips(Clone)"));
        Dots(0, 0, 1, 2);
        Assert.Null(GameObject.Find("Dots/FingerTips(Clone)"));
        Assert.Equal(2, Go("Dots").GetComponentsInChildren<ParticleSystem>().Length);
        Host.Run(2.6f);
        // The pose plays first, then its idle 0.5 s later.
        Assert.Equal("zhuibeidongzuo_qian", Anim("N"));
        Host.Run(0.5f);
        Assert.Equal("zhunbeidongzuo_daiji", Anim("N"));
        Host.Run(1f);
        Dots(1, 0, 1, 2);
        Host.Run(2.6f);
        Assert.Equal("zhunbeidongzuo_qian", Anim("G"));
        Host.Run(1.5f);
        Dots(2, 0, 1, 2);
        Host.Run(3f);
        // After all three groups, a further drag over the dots no longer moves the cursor.
        Vector3 cursor = Go("Dots/cursor").transform.position;
        Host.Drag(Go("Dots"), Pos("Dots/g2/p2"), Pos("Dots/g2/p0"));
        Assert.Equal(cursor, Go("Dots/cursor").transform.position);
    }

    [Fact]
    public void DotsOutOfOrderOrLetGoEarlyLeaveTheGroupToStartOver()
    {
        DressBothAndGoNext();
        // A backwards pass and then a pass that stops short at p1 both leave group 0 reset: only
        // p0 accepts touches, p2 is hidden, and line l0 is back to its dotted sprite.
        Dots(0, 2, 1, 0);
        Dots(0, 0, 1);
        Host.Run(3f);
        Assert.Null(Anim("N"));
        Assert.True(Get<Collider2D>("g0/p0").enabled);
        Assert.False(Get<Collider2D>("g0/p2").enabled);
        Assert.Equal(0f, Scale("Dots/g0/p2"));
        Assert.Equal("imaginaryLine", Sprite("Dots/g0/l0"));
        Dots(0, 0, 1, 2);
        Host.Run(3f);
        Assert.Equal("zhunbeidongzuo_daiji", Anim("N"));
    }

    [Fact]
    public void TheRoutineEndsTheLevelWithTheTrainingLookAndGoesBackToTheMap()
    {
        GameData.Instance.NLipIndex = 2;
        GameData.Instance.GMakeUpIndex = 1;
        DressBothAndGoNext();
        for (int g = 0; g < 3; g++)
        {
            Dots(g, 0, 1, 2);
            // Each group gets 4.5 s for its pose before the next stroke.
            Host.Run(4.5f);
        }
        Host.Run(1.5f);
        Assert.Equal("dongzuo3", Anim("N"));
        Assert.Equal("dongzuo3", Anim("G"));
        Assert.Contains(AudioManager.Instance.GetComponents<AudioSource>(), a => a.isPlaying && !a.loop && a.clip.name == "trainingBGM");
        // The level is not yet complete while the routine plays; it completes within the following
        // 24 s.
        Assert.Equal(0, GameData.Instance.ToCompleteId);
        Host.Run(24f);
        Assert.Equal(1, GameData.Instance.ToCompleteId);
        // Completion sets DressUpIndex to 1 and resets both makeup indices to -1.
        Assert.Equal(1, GameData.Instance.DressUpIndex);
        Assert.Equal(-1, GameData.Instance.NLipIndex);
        Assert.Equal(-1, GameData.Instance.GMakeUpIndex);
        // The loading overlay is shown, and the scene goes to LoadingPage and then to MapPage.
        Assert.NotNull(SceneLoading.current);
        Assert.True(Scene("LoadingPage"));
        Assert.True(Scene("MapPage"));
    }

    [Fact]
    public void HomeAsksFirstAndYesLeavesForTheMapWithoutCompletingTheLevel()
    {
        Host.Click(Go("Btns/home"));
        Host.Run(0.5f);
        // The confirm popup opens under TopCanvas.
        Host.Click(GameObject.Find("TopCanvas/ConfirmPopUp(Clone)/Content/btn_yes"));
        Assert.True(Scene("MapPage", 10f));
        // Leaving through home does not set ToCompleteId.
        Assert.Equal(0, GameData.Instance.ToCompleteId);
    }
}
