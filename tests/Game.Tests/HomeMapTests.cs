/*
 * Drives the home page and level map through clicks, keys and simulated time. Open registers a
 * scene name with a builder for a JSON file, loads it through SceneManager and steps one frame so
 * its components start. Map first writes progress into GameData, so the map reads it when it
 * starts. Child finds objects under the root named Level, and Answer taps a confirm pop-up. The
 * tests check locks, saved outfit data, story text, rating pop-ups and scene changes.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class HomeMapTests : GameTest
{
    static GameData Data => GameData.Instance;
    static string Scene => SceneManager.GetActiveScene().name;

    static void Open(string scene, string file)
    {
        // The builder is registered before the load, so LoadScene can make the scene's objects.
        Host.RegisterScene(scene, () => Build(file));
        SceneManager.LoadScene(scene);
        Host.Step();
    }

    static void Home() { Open("HomePage", "Home.json"); }

    // Progress as the levels leave it: stages 1..done complete, max unlocked, the level just left, the one finished.
    static void Map(int done = 0, int max = 0, int current = -1, int toComplete = 0)
    {
        // For example, done 4 completes stages 1, 2, 3 and 4 in order.
        for (int i = 1; i <= done; i++) Data.completeLevel(i);
        Data.setMaxAvailableId(max);
        Data.CurrentLevelId = current;
        Data.ToCompleteId = toComplete;
        Open("MapPage", "Map.json");
    }

    /// <summary>
    /// Transform.Find also finds inactive children. The ?. turns a missing path into null, which
    /// lets tests assert that something is absent.
    /// </summary>
    static GameObject Child(string path) { return GameObject.Find("Level").transform.Find(path)?.gameObject; }
    static LevelInfo Stage(int id) { return Child("CanvasUI/levels/L" + id).GetComponent<LevelInfo>(); }
    static string Talk(string side) { return Child("CanvasUI/StoryTalkView(Clone)/" + side + "/Text").GetComponent<Text>().text; }

    static void Answer(bool yes)
    {
        // The frame lets the pop-up appear before its button is clicked, and the second of time
        // lets it close.
        Host.Step();
        Host.Click(Child("TopCanvas/ConfirmPopUp(Clone)/Content/" + (yes ? "btn_yes" : "btn_close")));
        Host.Run(1f);
    }

    // --- Home ---

    [Fact]
    public void IntroEndsWithThePlayButtonShown()
    {
        Home();
        // The play button is still hidden at 8 s and shown by 9.5 s, when the "daiji" animation is
        // playing.
        Host.Run(8f);
        Assert.False(Child("CanvasUI/btn_play").activeSelf);
        Host.Run(1.5f);
        Assert.True(Child("CanvasUI/btn_play").activeSelf);
        Assert.Equal("daiji", Get<SkeletonAnimation>("Level/ani").state.GetCurrent(0).Animation.Name);
    }

    [Fact]
    public void PlayGoesToTheMap()
    {
        Home();
        Host.Run(9f);
        Host.Click(Child("CanvasUI/btn_play"));
        Assert.True(Host.RunUntil(() => Scene == "MapPage", 10f));
    }

    [Fact]
    public void ShopOpensTheShop()
    {
        Home();
        Host.Click(Child("CanvasUI/btn_shop"));
        Assert.NotNull(Child("TopCanvas/ShopPopUp(Clone)"));
    }

    [Fact]
    public void RateUsOpensTheRatePopUp()
    {
        Home();
        Host.Click(Child("CanvasUI/btn_rateus"));
        Assert.NotNull(Child("TopCanvas/list_rateUS_Auto(Clone)"));
    }

    [Fact]
    public void PrivacyOpensItsUrl()
    {
        Home();
        Host.Click(Child("CanvasUI/btn_privacy"));
        Assert.Contains("OpenURL: http://www.studio.example/privacy-policy/", Host.Log);
    }

    [Fact]
    public void ResetDeclinedKeepsProgressAndConfirmedClearsIt()
    {
        Home();
        for (int i = 1; i <= 3; i++) Data.completeLevel(i);
        Data.setMaxAvailableId(4);
        Host.Click(Child("CanvasUI/btn_reset"));
        // Declining keeps MaxAvailableId at 4 and CurMaxCompleteLevel at 3, and confirming sets
        // both to 0.
        Answer(false);
        Assert.Equal(4, Data.MaxAvailableId);
        Assert.Equal(3, Data.CurMaxCompleteLevel);

        Host.Click(Child("CanvasUI/btn_reset"));
        Answer(true);
        Assert.Equal(0, Data.MaxAvailableId);
        Assert.Equal(0, Data.CurMaxCompleteLevel);
    }

    [Fact]
    public void EscapeAsksOnceThenYesQuits()
    {
        Home();
        // A second Escape while the question is open adds no second pop-up, so TopCanvas has one
        // child.
        Host.PressKey(KeyCode.Escape);
        Host.Step();
        Host.PressKey(KeyCode.Escape);
        Host.Step();
        Assert.Equal(1, Child("TopCanvas").transform.childCount);
        Answer(true);
        Assert.Contains("PluginManager.QuitGame", Host.Log);
    }

    // --- Map ---

    [Fact]
    public void StageLocksFollowMaxAvailableId()
    {
        // Locks follow MaxAvailableId, not the completed count: with max 2, stages 1 and 2 are
        // open and 3 and 5 are locked.
        Map(done: 1, max: 2);
        Assert.False(Stage(1).Locked);
        Assert.False(Stage(2).Locked);
        Assert.True(Stage(3).Locked);
        Assert.True(Stage(5).Locked);
    }

    [Fact]
    public void TwinsWearTheSavedOutfitAndMakeUp()
    {
        // Set before Map, so the twins load them on start. For example, eyeshadow index 3 gives
        // the texture N_eyeshadow_3, and lip index 1 gives G_mouth_1_0.
        Data.DressUpIndex = (int)MapGirlsController.ClothType.Show;
        Data.GLipIndex = Data.NLipIndex = Data.GMakeUpIndex = Data.NMakeUpIndex = Data.GEyeBrowIndex = Data.NEyeBrowIndex = 1;
        Data.GEyeLashIndex = Data.NEyeLashIndex = 2;
        Data.GEyeShadowIndex = Data.NEyeShadowIndex = 3;
        Map(done: 1, max: 2);
        Host.Run(0.5f);

        SkeletonAnimation girls = Get<SkeletonAnimation>("Level/girls");
        Assert.Equal("map_stand_by", girls.state.GetCurrent(0).Animation.Name); // every make-up layer loaded
        Assert.Equal("N_dress_B", Shown(girls.skeleton, "N_cloth"));
        Assert.Equal("N_eyeshadow_3", TextureOf(girls.skeleton, "N_eyeshadow", "N_eyeshadow5"));
        Assert.Equal("N_lash_2", TextureOf(girls.skeleton, "N_lash", "N_lash0"));
        Assert.Equal("G_mouth_1_0", TextureOf(girls.skeleton, "G_mouth", "G_mouth_0"));
    }


    [Fact]
    public void ReturningWithAFinishedLevelCompletesItAndEverySecondTimeAsksForARating()
    {
        // A finished level 2 is completed as soon as the map loads. A rating pop-up then holds
        // back the unlock of stage 3 until OK is tapped.
        Map(done: 1, max: 2, current: 2, toComplete: 2);
        Assert.Equal(2, Data.CurMaxCompleteLevel);
        GameObject rate = Child("TopCanvas/list_rateUS_Auto(Clone)");
        Host.Run(25f);
        Assert.Equal(2, Data.MaxAvailableId); // the map waits for the rating pop-up
        Host.Click(rate.transform.Find("Content/btnOk").gameObject);
        Assert.Contains("PluginManager.rateUs", Host.Log);
        Assert.True(Host.RunUntil(() => Data.MaxAvailableId == 3, 30f));
    }

    [Fact]
    public void TheLevelStoryPlaysThenUnlocksTheNextStage()
    {
        // On the first completion no rating pop-up shows. Stage 2 stays locked while the story
        // plays and unlocks once it ends.
        Map(max: 1, current: 1, toComplete: 1);
        Host.Run(4f);
        Assert.Null(Child("TopCanvas/list_rateUS_Auto(Clone)")); // first completion: no rating
        Assert.Equal("That was quite a warm up! I suddenly feel energized!", Talk("Right"));
        Assert.True(Stage(2).Locked);
        Assert.True(Host.RunUntil(() => !Stage(2).Locked, 10f));
        Assert.Equal(2, Data.MaxAvailableId);
    }

    [Fact]
    public void SkipJumpsToTheUnlock()
    {
        Map(max: 1, current: 1, toComplete: 1);
        GameObject skip = Child("CanvasUI/btns/skip");
        // The skip button is clicked only after it has scaled in to full size.
        Assert.True(Host.RunUntil(() => skip.transform.localScale.x >= 1f, 5f));
        Host.Click(skip);
        Host.Run(1f);
        Assert.Equal(2, Data.MaxAvailableId);
        Assert.False(Stage(2).Locked);
    }

    [Fact]
    public void FirstVisitPlaysTheIntroAndUnlocksStageOne()
    {
        // With no progress at all, the intro story plays and then unlocks stage 1.
        Map();
        Host.Run(3.5f);
        Assert.Equal("Hi, my name is Nikki.", Talk("Left"));
        Assert.True(Host.RunUntil(() => Data.MaxAvailableId == 1, 40f));
        Assert.False(Stage(1).Locked);
    }

    [Fact]
    public void AfterStageFiveTheFinalePlaysAndTheStagesBob()
    {
        // The finale view appears within 15 s and stage 5 moves vertically afterwards.
        // MaxAvailableId stays at 5.
        Map(done: 4, max: 5, current: 5, toComplete: 5);
        Assert.True(Host.RunUntil(() => Child("CanvasUI/2levefinish(Clone)") != null, 15f));
        float y = Stage(5).transform.localPosition.y;
        Host.Run(4.5f);
        Assert.NotEqual(y, Stage(5).transform.localPosition.y);
        Assert.Equal(5, Data.MaxAvailableId);
    }

    [Fact]
    public void TappingAnUnlockedStageLoadsItsLevelAndALockedOneDoesNothing()
    {
        Map(done: 1, max: 2);
        Host.Run(2f);
        // Tapping a locked stage leaves CurrentLevelId at -1 and starts no SceneLoading.
        Host.Click(Stage(3).gameObject);
        Host.Run(1f);
        Assert.Equal(-1, Data.CurrentLevelId);
        Assert.Null(SceneLoading.current);

        Host.Click(Stage(2).gameObject);
        Assert.Equal(2, Data.CurrentLevelId);
        Assert.True(Host.RunUntil(() => Scene == "LockerRoom", 10f));
    }

    [Fact]
    public void HomeConfirmedReturnsToTheHomePage()
    {
        // HomePage is registered first because confirming the home button loads it.
        Host.RegisterScene("HomePage", () => Build("Home.json"));
        Map(done: 1, max: 2);
        Host.Run(2f);
        Host.Click(Child("CanvasUI/btns/home"));
        Answer(true);
        Assert.True(Host.RunUntil(() => Scene == "HomePage", 15f));
        Assert.NotNull(Get<HomeUIController>("Level"));
    }

    [Fact]
    public void UnlockLevelsEventOpensEveryStage()
    {
        Map(done: 1, max: 2);
        Host.Run(2f);
        // The event raises both MaxAvailableId and CurMaxCompleteLevel to 5.
        Messenger.DispatchEvent("event_unlock_levels");
        Assert.Equal(5, Data.MaxAvailableId);
        Assert.Equal(5, Data.CurMaxCompleteLevel);
        for (int i = 1; i <= 5; i++) Assert.False(Stage(i).Locked);
    }

    // --- Branches ---

    [Fact]
    public void LeavingALevelUnfinishedPlaysNoStory()
    {
        // ToCompleteId stays 0, so no story plays, max stays 2 and LevelCompleteTimes stays 1.
        Map(done: 1, max: 2, current: 2);
        Host.Run(12f);
        Assert.Null(Child("CanvasUI/StoryTalkView(Clone)"));
        Assert.Equal(2, Data.MaxAvailableId);
        Assert.Equal(1, Data.LevelCompleteTimes);
    }

    [Fact]
    public void FinishingACompletedStageAgainKeepsTheProgress()
    {
        Host.RegisterScene("MapPage", () => Build("Map.json"));
        for (int i = 1; i <= 3; i++) Data.completeLevel(i);
        Data.setMaxAvailableId(4);
        Data.CurrentLevelId = 1;
        // levelDone on stage 1 again goes to the map without lowering max 4, and stage 4 can still
        // be tapped.
        UIController level = new GameObject("Level").AddComponent<UIController>();
        level.enabled = false;
        level.levelDone();
        Assert.True(Host.RunUntil(() => Scene == "MapPage", 10f));
        Host.Run(15f);
        Assert.Equal(4, Data.MaxAvailableId);
        Host.Click(Stage(4).gameObject);
        Assert.Equal(4, Data.CurrentLevelId);
    }

    [Fact]
    public void AStoryCutOffByAQuitReplaysOnTheNextReturn()
    {
        // Stage 2 is complete while max is still 2, as when the game is quit during the story. The
        // map still unlocks stage 3.
        Map(done: 2, max: 2, current: 2);
        Assert.True(Host.RunUntil(() => Data.MaxAvailableId == 3, 30f));
    }
}
