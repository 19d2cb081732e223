/*
 * Drives the level 4 stage scene through a simulated host that advances game time and sends drags,
 * clicks and pointer presses, then checks scene objects found by path. The helpers build on each
 * other: Open loads the scene, UseRemote and AllTools apply the tools, and ToDance carries the
 * level on to the tap-to-begin prompt. Hit waits for the timing ring before it taps. The remote
 * has to come first, because the other tools only unlock after it. Backdrop and sparkle picks also
 * need the tools pack bought beforehand.
 */
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StageTests : GameTest
{
    // The map has picked stage 4; once the backdrop has swayed (3 s) the tools are set up.
    static void Open()
    {
        // The level id is set before Build; the ending test later expects this same id in
        // ToCompleteId.
        GameData.Instance.CurrentLevelId = 4;
        Build("Stage.json");
        // The wait is the 3 s sway plus 0.2 s of margin.
        Host.Run(3.2f);
    }

    static GameObject Find(string path) { return GameObject.Find(path); }
    /// <summary>
    /// Tools are children of ToolsPlate, so the name is the child's path under it.
    /// </summary>
    static CollisionEnterTool Tool(string name) { return Get<CollisionEnterTool>("ToolsPlate/" + name); }
    /// <summary>
    /// The backdrop is identified by its texture name, such as "BG_-1" while the stage is dark or
    /// "BG_2" after a pick.
    /// </summary>
    static string BgName() { return Get<SpriteRenderer>("Stage/Bg").sprite.texture.name; }
    /// <summary>
    /// Only the first child of SecondTools is treated as the open bar.
    /// </summary>
    static Transform Bar() { return Get<SecondTools>("SecondTools").transform.GetChild(0); }

    static void DragTo(string tool, string zone)
    {
        // Each drop zone under Zones has its own name; for example, "Lamp1Tool" is dragged onto
        // "Lamp1".
        Host.Drag(Tool(tool).gameObject, Tool(tool).transform.position, Find("Zones/" + zone).transform.position);
    }

    static void UseRemote()
    {
        DragTo("Remote", "Remote");
        // One second lets the remote's view open before its button is pressed; the following 3 s
        // let the stage switch on.
        Host.Run(1f);
        Host.PointerDown(Find("Content/btn"), Vector2.zero);
        Host.Run(3f);
    }

    // Taps item i of the open second-tool bar, then its confirm button.
    static void Pick(int i)
    {
        Host.Click(Bar().GetChild(i).gameObject);
        Host.Run(0.1f);
        // The confirm button is found by name, because the items are addressed by child index.
        Host.PointerDown(Bar().Find("btnSelect").gameObject, Vector2.zero);
        Host.Run(1.5f);
    }

    static void AllTools()
    {
        // The pack is bought first; without it, the backdrop item opens the mini shop instead of
        // applying.
        Buy(AppConfigs.Iapid_Tools);
        UseRemote();
        DragTo("BgTool", "Bg");
        Host.Run(5f);
        Pick(2);
        DragTo("Lamp1Tool", "Lamp1");
        DragTo("Lamp2Tool", "Lamp2");
        DragTo("Wand", "Wand");
        Host.Run(4f);
        Pick(1);
    }

    // All five tools, the next-tip button, the host's line skipped, the walk-in, then the tap.
    static void ToDance()
    {
        Open();
        AllTools();
        Host.PointerDown(Find("Btns/Next"), Vector2.zero);
        Host.Run(3f);
        Host.PointerDown(Find("Btns/Skip"), Vector2.zero);
        Host.Run(8f);
        Host.Click(Find("CanvasUI/TapBegin"));
        Host.Run(3f);
    }

    static List<bool> Reports()
    {
        var reports = new List<bool>();
        // The handler is attached only after ToDance, so the list records one flag per icon report
        // from that point on: true for a hit, false for a miss.
        Get<ActionIconDown>("DanceBtn/Icon").OnClickAction += (go, hit) => reports.Add(hit);
        return reports;
    }

    static void Hit()
    {
        Image range = Get<Image>("Icon/Range");
        // The test fails if the range image has not turned yellow within 4 s.
        Assert.True(Host.RunUntil(() => range.color == Color.yellow, 4f));
        Host.Click(Find("DanceBtn/Icon"));
    }

    static string Anim(string who) { return Get<SkeletonAnimation>("Stage/" + who).state.GetCurrent(0).Animation.Name; }

    static string Skin(string who, string slot, string att)
    {
        return TextureOf(Get<SkeletonAnimation>("Stage/" + who).skeleton, slot, att);
    }

    [Fact]
    public void RemoteSwitchesTheStageOnAndUnlocksTheOtherTools()
    {
        Open();
        // The lamp tool is locked until the remote has been used.
        Assert.False(Tool("Lamp1Tool").canUse);
        UseRemote();
        Assert.True(Get<ParticleSystem>("LightOpen").isPlaying);
        Assert.Equal("BG_-1", BgName());
        Assert.Null(Find("RemoteControlView(Clone)"));
        Assert.True(Tool("Remote").toolFinished && Tool("Remote").gameObject.activeSelf);
        Assert.True(Tool("BgTool").canUse && Tool("Lamp1Tool").canUse && Tool("Lamp2Tool").canUse && Tool("Wand").canUse);
    }

    [Fact]
    public void BackdropItemsWaitForTheToolsPackThenAPickLoadsItsBackdrop()
    {
        Open();
        UseRemote();
        DragTo("BgTool", "Bg");
        Host.Run(5f);
        Assert.Equal("BG_5", BgName());
        // With no purchase, tapping item 2 opens the mini shop and leaves the backdrop unchanged.
        Host.Click(Bar().GetChild(2).gameObject);
        Host.Run(0.1f);
        Assert.NotNull(Find("MiniShopPopUp(Clone)"));
        Assert.Equal("BG_5", BgName());

        // The purchase is reported straight through the plugin manager, while the bar is still
        // open.
        PluginManager.Instance.TestReportPurchase(AppConfigs.Iapid_Tools);
        Pick(2);
        Assert.Equal("BG_2", BgName());
        Assert.Equal(Color.blue, Get<ParticleSystem>("BgChange").main.startColor.color);
        Assert.True(Tool("BgTool").toolFinished);
    }

    [Fact]
    public void LampsLightOnlyAfterTheRemote()
    {
        Open();
        DragTo("Lamp1Tool", "Lamp1");
        Host.Run(1f);
        // A lamp dropped before the remote stays fully transparent.
        Assert.Equal(0f, Get<SpriteRenderer>("Stage/Lamp1").color.a);
        UseRemote();
        DragTo("Lamp1Tool", "Lamp1");
        DragTo("Lamp2Tool", "Lamp2");
        Host.Run(1f);
        Assert.Equal(1f, Get<SpriteRenderer>("Stage/Lamp1").color.a);
        Assert.Equal(1f, Get<SpriteRenderer>("Stage/Lamp2").color.a);
        Assert.True(Tool("Lamp1Tool").toolFinished && Tool("Lamp2Tool").toolFinished);
    }

    [Fact]
    public void WandSparklesComeFromTheSceneParticleBar()
    {
        Open();
        UseRemote();
        Buy(AppConfigs.Iapid_Tools);
        DragTo("Wand", "Wand");
        Host.Run(4f);
        Assert.NotNull(Find("Stage/Sparkles"));
        Assert.StartsWith("SceneParticleTools", Bar().name);
        Pick(1);
        Assert.Equal("photoCard2", Get<ParticleSystemRenderer>("Stage/Sparkles").material.mainTexture.name);
        Assert.Equal(Color.green, Get<ParticleSystem>("Stage/Sparkles").main.startColor.color);
        Assert.True(Tool("Wand").toolFinished);
    }

    [Fact]
    public void ShowPutsTheSavedMakeupOnTheTwinsAndSkipRunsTheWalkInOnce()
    {
        GameData d = GameData.Instance;
        // Index 1 is set for every makeup part of both twins, so each checked attachment should
        // show a texture ending in _1.
        d.NLipIndex = d.NMakeUpIndex = d.NEyeLashIndex = d.NEyeShadowIndex = d.NEyeBrowIndex = 1;
        d.GLipIndex = d.GMakeUpIndex = d.GEyeLashIndex = d.GEyeShadowIndex = d.GEyeBrowIndex = 1;
        Open();
        AllTools();
        Host.PointerDown(Find("Btns/Next"), Vector2.zero);
        Host.Run(3f);
        Assert.StartsWith("Ladies and gentlemen", Get<Text>("Right/Text").text);
        Assert.Equal("kaichang", Anim("Presenter"));
        Assert.Equal("N_mouth_1_0", Skin("N", "zuiba", "N_mouth_0_0"));
        Assert.Equal("N_eyebrow_1", Skin("N", "meimao", "N_eyebrow_0"));
        Assert.Equal("G_makeup_1", Skin("G", "huawen", "G_makeup_3"));
        Assert.Equal("G_lash_1", Skin("G", "yanjiemao_2", "G_lash_-1"));

        Host.PointerDown(Find("Btns/Skip"), Vector2.zero);
        // One second after the skip, N is already on the walk-in animation; 20 s later she has
        // reached her idle.
        Host.Run(1f);
        Assert.Equal("kaichang", Anim("N"));
        Host.Run(20f);
        Assert.Equal("nv1_daiji_2", Anim("N"));
        Assert.Equal(1, Get<SecondTools>("SecondTools").transform.childCount);
        Assert.True(Find("CanvasUI/TapBegin").activeSelf);
    }

    [Fact]
    public void TapToBeginCountsDownThenStartsTheDance()
    {
        Open();
        AllTools();
        Host.PointerDown(Find("Btns/Next"), Vector2.zero);
        // With no skip, 24 s is enough for the host's line to play out and the prompt to appear.
        Host.Run(24f);
        Host.Click(Find("CanvasUI/TapBegin"));
        Assert.Null(Find("CanvasUI/TapBegin"));
        Assert.NotNull(Find("Go321/Mask"));
        // The countdown ends between 2.7 s and 2.9 s after the tap; training is off before it and
        // on after it.
        Host.Run(2.7f);
        Assert.False(Get<DanceBtn>("DanceBtn").trainingEnable);
        Host.Run(0.2f);
        Assert.True(Get<DanceBtn>("DanceBtn").trainingEnable);
        Assert.Null(Find("Go321/Mask"));
        Host.Run(1.5f);
        Assert.True(Find("DanceBtn/Icon").transform.localScale.x > 0);
    }

    [Fact]
    public void TapInsideTheYellowWindowIsOneHitAndMovesTheBar()
    {
        ToDance();
        List<bool> reports = Reports();
        Hit();
        Host.Run(1f);
        Assert.Equal(new[] { true }, reports);
        // A single hit fills the bar to 0.1, so ten hits fill it.
        Assert.Equal(0.1f, Get<Image>("DanceProgressBar(Clone)/Bar").fillAmount, 3);
        Assert.NotNull(Find("8star(Clone)"));
        Assert.StartsWith("nv1_dongzuo_", Anim("N"));
    }

    // The harmless mistake: a tap before the ring turns yellow is a miss, reported once.
    [Fact]
    public void EarlyTapOrTimeoutIsOneMissAndTheTwinsStopDancing()
    {
        ToDance();
        List<bool> reports = Reports();
        Hit();
        Transform icon = Find("DanceBtn/Icon").transform;
        // A full icon scale of 1 marks the next icon, before its ring turns yellow; tapping now is
        // the early miss.
        Assert.True(Host.RunUntil(() => icon.localScale.x == 1f, 4f));
        Host.Click(icon.gameObject);
        Assert.Equal("nv1_daiji_2", Anim("N"));
        Host.Run(1.5f);
        Assert.Equal(new[] { true, false }, reports);
        // The third report is the next icon timing out with no tap. The bar stays at 0.1, so
        // misses do not lower it.
        Assert.True(Host.RunUntil(() => reports.Count == 3, 4f));
        Host.Run(1f);
        Assert.Equal(new[] { true, false, false }, reports);
        Assert.Equal(0.1f, Get<Image>("DanceProgressBar(Clone)/Bar").fillAmount, 3);
    }

    // A dance move lasts 5 s; the loop left from before the miss must not pick the next one.
    [Fact]
    public void AHitSoonAfterAMissStartsOneDanceLoop()
    {
        ToDance();
        Hit();
        Transform icon = Find("DanceBtn/Icon").transform;
        Assert.True(Host.RunUntil(() => icon.localScale.x == 1f, 4f));
        Host.Click(icon.gameObject);
        Hit();
        // The entry is captured straight after the hit; Assert.Same then checks that no other loop
        // replaced it 1.2 s later.
        TrackEntry move = Get<SkeletonAnimation>("Stage/N").state.GetCurrent(0);
        Host.Run(1.2f);
        Assert.Same(move, Get<SkeletonAnimation>("Stage/N").state.GetCurrent(0));
    }

    static bool Clapping()
    {
        // Every AudioSource on the audio manager is searched; the null-conditional skips sources
        // that have no clip.
        return System.Array.Exists(AudioManager.Instance.GetComponents<AudioSource>(), a => a.isPlaying && a.clip?.name == "audienceclapping");
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void FullBarPlaysTheAwardCeremonyAndItsEndOrSkipCompletesTheLevel(bool skip)
    {
        // These values differ from the ones the level resets to, so the assertions below prove the
        // reset: 0 and -1.
        GameData.Instance.DressUpIndex = 2;
        GameData.Instance.GEyeBrowIndex = 1;
        ToDance();
        // Ten hits at 0.1 each fill the bar.
        for (int i = 0; i < 10; i++) Hit();
        Host.Run(6f);
        Assert.False(Get<DanceBtn>("DanceBtn").trainingEnable);
        Assert.StartsWith("The winner", Get<Text>("Right/Text").text);
        Assert.Equal("lingjiang", Anim("Presenter"));
        if (skip) Host.PointerDown(Find("Btns/Skip"), Vector2.zero);
        else Assert.True(Host.RunUntil(Clapping, 25f));
        // After a skip, completion must follow within 1 s; after the clapping starts, within 4 s.
        Assert.True(Host.RunUntil(() => GameData.Instance.ToCompleteId == 4, skip ? 1f : 4f));
        Assert.False(Clapping()); // the clapping ends with the talk
        Assert.Equal(0, GameData.Instance.DressUpIndex);
        Assert.Equal(-1, GameData.Instance.GEyeBrowIndex);
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "MapPage", 10f));
    }
}
