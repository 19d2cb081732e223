/*
 * Drives the level map screen. After preloading, it works out which level was just completed,
 * restores the saved outfits, marks stages as locked or unlocked, and may show a rating prompt
 * before waiting for the base class's adShowed flag. After a one-second delay it either plays the
 * story dialog for that level, which ends by enabling the stages and unlocking the next one, or it
 * just enables the stages. Clicking an open stage turns input off and loads that level's scene.
 * The shared m_clickEnable flag and the component's enabled flag gate every click, and messenger
 * events can unlock all levels at once.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
public class MapUIController : UIController {
	public static bool isBackToMap;

	public Transform levelBtns;

    public MapGirlsController mapGirlsController;
    /// <summary>
    /// The level whose story should play on this visit; 0 means none is pending. InitData sets it,
    /// and ShowLevelEffect may overwrite it. ShowNewLevel unlocks the level after it.
    /// </summary>
    private int m_toCompleteId;

    private LevelInfo[] m_levelInfos;

    /// <summary>
    /// This value is written through GO_LEVEL before the map loads, and Init reads it once and then
    /// resets it to 0.
    /// </summary>
    private static int M_GO_LEVEL = 0;

    private int m_gotoLevelId;
    private LevelInfo m_slectLevelInfo;
    /// <summary>
    /// Clicks stay off from Start until showLevelsEffect or ShowNewLevel turns them on, and
    /// selectLevel turns them off again.
    /// </summary>
    private bool m_clickEnable = true;

    private enum CharacterAction
    {
        None,
        GoLevel,
        UnlockLevel,
    }
    /// <summary>
    /// Only GoLevel leads to any action in OnCharacterMoveEnd.
    /// </summary>
    private CharacterAction m_characterAction = CharacterAction.None;

    public Sprite GabbiName;
    public Sprite NikkiName;
    public Sprite Twins;

    public static void GO_LEVEL(int level)
    {
        M_GO_LEVEL = level;
    }

    protected override void OnEnable()
    {
        // Four messenger events are routed to this screen before the base class enables itself.
        Messenger.AddListener("event_unlock_levels", UnLockLevels);
        Messenger.AddListener("event_unlock_full", UnLockFull);
        Messenger.AddListener("event_replace_scene", onChangeScene);
        Messenger.AddListener("event_ui_disappear_effect", OnUIDisAppear);
        base.OnEnable();
    }

    /// <summary>
    /// Marks every level from 1 to MaxLevelNum as available and completed. It then rebuilds the
    /// stage buttons from scratch: handlers and tweens are cleared, clicks are re-hooked, lock
    /// states are redrawn, and effects and input are turned back on.
    /// </summary>
    private void UnLockLevels()
    {
        GameData.Instance.setMaxAvailableId(GameData.Instance.MaxLevelNum);
        for (int i = 0; i < GameData.Instance.MaxLevelNum; i++)
        {
            GameData.Instance.completeLevel(i+1, 1);
        }
        
        foreach (LevelInfo levelInfo in m_levelInfos)
        {
            EventTriggerListener levelTrigger = EventTriggerListener.Get(levelInfo.gameObject);
            levelTrigger.OnDown -= OnClickLevel;

            // This kills any float or pulse loop still running on the stage, so that
            // showLevelsEffect does not stack a second loop on top of it.
            levelTrigger.transform.DOKill();
        }

        initLevels();
        showDefaultLevels();
        showLevelsEffect();
    }

    private void UnLockFull()
    {
        UnLockLevels();
    }

    private void onChangeScene()
    {
        AudioManager.Instance.StopAll();
    }

    protected override void Start ()
    {
        // Input and the more-games button stay off until the stages are ready; InitData runs only
        // once preloading has finished.
        m_clickEnable = false;

        moreGames.gameObject.SetActive(false);

        PreLoadResourcesManager.Instance.StartPreLoad(InitData);
	}
    protected override IEnumerator DelayAllReady()
    {
        // This polls once per frame until the base class reports that the ad step is done, and
        // only then starts Init.
        while (!adShowed)
        {
            yield return 0;
        }

        Init();
    }

    private void InitData()
    {
        m_toCompleteId = GameData.Instance.ToCompleteId;
        // The pending id is cleared so that a later visit to the map does not replay the same
        // completion.
        GameData.Instance.ToCompleteId = 0;

        // This is a fallback when nothing is pending: if the furthest completed level is also the
        // furthest available one and the game is not finished, that level is treated as just
        // completed. For example, with 5 levels, 2 completed and 2 available, m_toCompleteId
        // becomes 2, so the level 2 story plays and stage 3 opens.
        if (m_toCompleteId == 0 &&
            GameData.Instance.CurMaxCompleteLevel == GameData.Instance.MaxAvailableId && 
            GameData.Instance.CurMaxCompleteLevel < GameData.Instance.MaxLevelNum)
        {
            m_toCompleteId = GameData.Instance.CurMaxCompleteLevel;
        }

        // Stage order under levelBtns matters, because ShowNewLevel finds level n at index n-1.
        m_levelInfos = levelBtns.GetComponentsInChildren<LevelInfo>();

        InitDressUp();

        showDefaultLevels();

        if (m_toCompleteId > 0)
        {
            GameData.Instance.completeLevel(m_toCompleteId);

            // The rating prompt appears on every even completion count, for example the 2nd or
            // 4th, and the rest of the setup waits until the prompt closes; odd counts go straight
            // on.
            if (m_toCompleteId > 0 && (GameData.Instance.LevelCompleteTimes %2) == 0)
            {
                RateUS.ShowRateUS(GameObject.Find("TopCanvas").transform,RateUS.RateUSType.ByAuto, delegate
                {
                    StartCoroutine(DelayAllReady());
                });
            }
            else
            {
                StartCoroutine(DelayAllReady());
            }
        }
        else
        {
            StartCoroutine(DelayAllReady());
        }
    }

    private void Init()
    {
        // The requested level is copied and then cleared, so it is used only once.
        m_gotoLevelId = M_GO_LEVEL;
        M_GO_LEVEL = 0;

        // The quit button asks for confirmation through quitPage instead of leaving at once.
        publicBtnListController.OnQuit += quitPage;

        StartCoroutine(checkLevelComplete());
    }

    private void InitDressUp()
    {
        // Passes the saved outfit index plus lip, makeup, eyelash, eye shadow and eyebrow indices
        // for each girl; once dressing is done, track 0 loops the map_stand_by animation.
        mapGirlsController.InitDressUp((MapGirlsController.ClothType)GameData.Instance.DressUpIndex, 
         GameData.Instance.GLipIndex, GameData.Instance.NLipIndex,
            GameData.Instance.GMakeUpIndex, GameData.Instance.NMakeUpIndex,
            GameData.Instance.GEyeLashIndex, GameData.Instance.NEyeLashIndex,
            GameData.Instance.GEyeShadowIndex, GameData.Instance.NEyeShadowIndex,
            GameData.Instance.GEyeBrowIndex, GameData.Instance.NEyeBrowIndex, delegate {
                mapGirlsController.AniController.state.ClearTracks();
                mapGirlsController.AniController.state.SetAnimation(0, "map_stand_by", true);
            });
    }

    protected override void quitPage()
    {
        // Only a yes answer leaves the map; a no leaves the screen as it is.
        ConfirmPopUpController.CreateAlert().Show("Are you sure you want to return to the home page?", delegate (bool result)
        {
            if (result)
            {
                goHome();
            }
        });
    }

    /// <summary>
    /// Does a linear search over the stages and returns null when no stage has that id.
    /// </summary>
    private LevelInfo getLevelInfo(int levelId)
    {
        foreach (LevelInfo levelInfo in m_levelInfos)
        {
            if (levelInfo.levelId == levelId)
            {
                return levelInfo;
            }
        }
        return null;
    }

    private IEnumerator checkLevelComplete()
    {
        UIButton.ShowUIButton();

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0);

        // The one-second wait lets the rope swing sound play before any stage effect or story
        // starts.
        yield return new WaitForSeconds(1f);
        ShowLevelEffect();
    }

    private void initLevels()
    {
        foreach (LevelInfo levelInfo in m_levelInfos)
        {
            EventTriggerListener levelTrigger = EventTriggerListener.Get(levelInfo.gameObject);
            levelTrigger.OnDown += OnClickLevel;
            levelTrigger.showEffect = false;
        }
    }

    private void ShowLevelEffect()
    {

        // There are three cases. A negative CurrentLevelId with some level available skips the
        // story and just enables the stages. A positive CurrentLevelId with nothing pending does
        // the same. Every other case plays a story; for example, CurrentLevelId 3 with
        // m_toCompleteId 3 plays the level 3 story.
        if (GameData.Instance.CurrentLevelId < 0 && GameData.Instance.MaxAvailableId > 0)
        {
            m_toCompleteId = GameData.Instance.MaxAvailableId;
            showLevelsEffect();
        }
        else if (GameData.Instance.CurrentLevelId > 0 && m_toCompleteId == 0)
        {
            showLevelsEffect();
        }
        else
        {
            showLevelStories();
        }
    }

    private void showLevelStories()
    {
        // Ids 0 to 5 each have a story coroutine. Any other id only redraws the lock states and
        // enables the stages, without unlocking a new one.
        switch (m_toCompleteId)
        {
            case 0:
                StartCoroutine(ShowDefaultStory());
                break;
            case 1:
                StartCoroutine(ShowLv1Story());
                break;

            case 2:
                StartCoroutine(ShowLv2Story());
                break;
            case 3:
                StartCoroutine(ShowLv3Story());
                break;
            case 4:
                StartCoroutine(ShowLv4Story());
                break;

            case 5:
                StartCoroutine(ShowLv5Story());
                break;
            default:
                showDefaultLevels();
                showLevelsEffect();
                break;
        }
    }

    /// <summary>
    /// This removes OnClickLevel once before adding it, so after initLevels each stage still has
    /// one handler.
    /// </summary>
    private void showDefaultLevels()
    {
        foreach (LevelInfo levelInfo in m_levelInfos)
        {
            EventTriggerListener levelTrigger = EventTriggerListener.Get(levelInfo.gameObject);
            levelTrigger.OnDown -= OnClickLevel;
            levelTrigger.OnDown += OnClickLevel;
            levelTrigger.showEffect = false;

            // For example, with MaxAvailableId 2, stages 1 and 2 are shown open and stage 3 is
            // shown locked.
            if (levelInfo.levelId <= GameData.Instance.MaxAvailableId)
            {
                // 已解锁
                levelInfo.showLocked(false);
            }
            else
            {
                // 未解锁
                levelInfo.showLocked(true);
            }
        }
    }

    /// <summary>
    /// Waits the given number of seconds and then calls the overload without arguments; the story
    /// callbacks use a 0.5 s delay.
    /// </summary>
    IEnumerator showLevelsEffect(float delay)
    {
        yield return new WaitForSeconds(delay);
        showLevelsEffect();
    }

    private void showLevelsEffect()
    {
        // Turns on the press effect for every available stage. This method never adds click
        // handlers, so those must already be attached.
        foreach (LevelInfo levelInfo in m_levelInfos)
        {
            EventTriggerListener levelTrigger = EventTriggerListener.Get(levelInfo.gameObject);

            if (levelInfo.levelId <= GameData.Instance.MaxAvailableId)
            {
                // 已解锁
                levelTrigger.showEffect = true;
            }
        }

        // Once every level is complete, each stage bobs 20 units up and down forever, starting at
        // a random moment within the first second so the stages move out of step.
        if (GameData.Instance.CurMaxCompleteLevel == GameData.Instance.MaxLevelNum)
        {
            foreach (LevelInfo levelInfo in m_levelInfos)
            {
                levelInfo.transform.DOLocalMoveY(levelInfo.transform.localPosition.y + 20, 1f)
                    .SetEase(Ease.Linear)
                    .SetLoops(-1, LoopType.Yoyo)
                    .SetDelay(Random.Range(0, 1f));
            }
        }

        moreGames.gameObject.SetActive(true);

        // This is one of the two places that turn clicks back on after a story or an unlock.
        m_clickEnable = true;
    }

    IEnumerator ShowNewLevel(float delay)
    {
        yield return new WaitForSeconds(delay);
        ShowNewLevel();
    }

    private void ShowNewLevel()
    {
        // If every level is already available, the method stops here and the showLevelsEffect call
        // started alongside it turns input on.
        if(GameData.Instance.MaxAvailableId == GameData.Instance.MaxLevelNum)
        {
            return;
        }
        // For example, finishing level 2 sets MaxAvailableId to 3 and opens m_levelInfos[2], which
        // must be the button for level 3.
        GameData.Instance.setMaxAvailableId(m_toCompleteId+1);

        LevelInfo levelInfo = m_levelInfos[m_toCompleteId+1-1];
        levelInfo.showLocked(false);
        EventTriggerListener.Get(levelInfo.gameObject).showEffect = true;
        EventTriggerListener.Get(levelInfo.gameObject).OnDown += OnClickLevel;

        GameObject particle = Instantiate(MyResoucesLoad.Load<GameObject>("5clickLevel"));
        particle.transform.SetParent(levelInfo.transform, false);
        particle.transform.position = levelInfo.transform.position;
        // The new stage pulses to 1.1x and back without end until its tweens are killed.
        levelInfo.transform.DOScale(Vector3.one*1.1f,0.5f).SetLoops(-1,LoopType.Yoyo);

        AudioManager.Instance.PlaySoundEffect("UI/MagicWand",1,0);

        moreGames.gameObject.SetActive(true);

        m_clickEnable = true;
    }

    private IEnumerator ShowDefaultStory()
    {
        // Each story waits 1.5 s, queues its dialog lines into the base class's storyTalk list,
        // and then plays them with PlayStoryTalk.
        yield return new WaitForSeconds(1.5f);

        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Left, "Hi, my name is Nikki.", "LvMap/n1", null,
            NikkiName, 0, 1.5f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Right, "And I am Gabbi!", "LvMap/g1", null,
            GabbiName, 0, 1.5f));
        storyTalk.Add(new StoryAnimationTalk("LvMap/n2", 0, 0));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Right, "We are twins!", "LvMap/g2", null, Twins,
            0, 1.5f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Left,
            "We are preparing for the national ballerina competition!", "LvMap/n3", null, NikkiName, 0.2f,3.3f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Right,
            "If we win, we can enter into the best ballerina school in the entire country!", "LvMap/g3", null,
            GabbiName, 0, 4.5f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Left,
            "And we are going to go on a performers’ trip to Paris! We will be superstars!", "LvMap/n4", null,
            NikkiName, 0.5f, 5f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Right, "It is quite amazing, right?", "LvMap/g4",
            null,GabbiName, 0, 1.5f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Left,
            "But we need to win first. What should the theme of our performance be?", "LvMap/n5", null,NikkiName, 0,4f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Right,
            "Since we are twins but of different styles and personalities, how about White Swan and Black Swan?",
            "LvMap/g5", null,GabbiName, 0,5f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Left, "I call the White Swam!", "LvMap/n6",
            null,NikkiName, 0, 2.5f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Right, "You got it! Let's go and get ready!",
            "LvMap/g6", null, GabbiName, 0, 2.5f));

        // When the dialog ends, the skip button is hidden, the stage effects and the next-stage
        // unlock are scheduled 0.5 s later, and the girls are reset to their daily outfit on the
        // standby loop.
        PlayStoryTalk(true,delegate
        {
            publicBtnListController.HideSkip();
            StartCoroutine(showLevelsEffect(0.5f));
            StartCoroutine(ShowNewLevel(0.5f));

            mapGirlsController.AniController.state.ClearTracks();
            mapGirlsController.AniController.skeleton.SetBonesToSetupPose();
            mapGirlsController.ChangeCloth(MapGirlsController.ClothType.Daily);
            mapGirlsController.AniController.state.SetAnimation(0, "map_stand_by", true);
        });
        // The talk animation runs once next to the dialog. Both its Complete handler and the
        // dialog end callback reset the pose, so the girls return to standby whichever one
        // finishes first.
        mapGirlsController.AniController.state
            .SetAnimation(0, "talk_0", false)
            .Complete += delegate (TrackEntry trackEntry)
            {
                mapGirlsController.AniController.state.ClearTracks();
                mapGirlsController.AniController.skeleton.SetBonesToSetupPose();
                mapGirlsController.AniController.state.SetAnimation(0, "map_stand_by", true);
                mapGirlsController.ChangeCloth(MapGirlsController.ClothType.Daily);
            };
    }

    private IEnumerator ShowLv1Story()
    {
        yield return new WaitForSeconds(1.5f);
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Right,
            "That was quite a warm up! I suddenly feel energized!", "LvMap/g7", null, GabbiName, 0, 4f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Left, "Let's go pick up our costumes!", "LvMap/n7",
            null, NikkiName, 0, 2f));
        // This follows the same pattern as the opening story, but the girls keep their saved
        // outfits instead of changing to daily clothes.
        PlayStoryTalk(true, delegate
        {
            publicBtnListController.HideSkip();
            StartCoroutine(showLevelsEffect(0.5f));
            StartCoroutine(ShowNewLevel(0.5f));

            mapGirlsController.AniController.state.ClearTracks();
            mapGirlsController.AniController.skeleton.SetBonesToSetupPose();
            mapGirlsController.AniController.state.SetAnimation(0, "map_stand_by", true);
        });

        mapGirlsController.AniController.state
            .SetAnimation(0, "talk_1", false)
            .Complete += delegate (TrackEntry trackEntry)
            {
                mapGirlsController.AniController.state.ClearTracks();
                mapGirlsController.AniController.skeleton.SetBonesToSetupPose();
                mapGirlsController.AniController.state.SetAnimation(0, "map_stand_by", true);
            };
    }

    private IEnumerator ShowLv2Story()
    {
        yield return new WaitForSeconds(1.5f);
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Left,
            "Wow, I love my new style. I look like a pure beautiful white swan!", "LvMap/n8", null, NikkiName, 0,5.6f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Left,
            "Gabbi, you look even better! The black swan dress suits you well!", "LvMap/n9", null, NikkiName, 0, 4.7f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Right,
            "Come on, sis, we have very little time left to do our makeup.Let’s save our compliments for after the performance!", "LvMap/g8", null, GabbiName, 0, 7f));
        PlayStoryTalk(true, delegate {
            publicBtnListController.HideSkip();
            StartCoroutine(showLevelsEffect(0.5f));
            StartCoroutine(ShowNewLevel(0.5f));
            mapGirlsController.AniController.state.ClearTracks();
            mapGirlsController.AniController.skeleton.SetBonesToSetupPose();
            mapGirlsController.AniController.state.SetAnimation(0, "map_stand_by", true);
        });
        mapGirlsController.AniController.state
            .SetAnimation(0, "talk_2", false)
            .Complete += delegate (TrackEntry trackEntry)
            {
                mapGirlsController.AniController.state.ClearTracks();
                mapGirlsController.AniController.skeleton.SetBonesToSetupPose();
                mapGirlsController.AniController.state.SetAnimation(0, "map_stand_by", true);
            };
    }

    private IEnumerator ShowLv3Story()
    {
        yield return new WaitForSeconds(1.5f);
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Right, "Wow!!! Nikki, you look like a real princess!",
            "LvMap/g9", null, GabbiName, 0, 3.9f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Left, "Stop teasing me…", "LvMap/n10", null,
            NikkiName, 0, 1.2f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Right, "So you are shy?", "LvMap/g10", null,
            GabbiName, 0, 2f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Left,
            "Come on, Gabbi, let's go, it’s time for the competition!", "LvMap/n11", null, NikkiName, 0, 3.2f));

        PlayStoryTalk(true, delegate
        {
            publicBtnListController.HideSkip();
            StartCoroutine(showLevelsEffect(0.5f));
            StartCoroutine(ShowNewLevel(0.5f));
            mapGirlsController.AniController.state.ClearTracks();
            mapGirlsController.AniController.skeleton.SetBonesToSetupPose();
            mapGirlsController.AniController.state.SetAnimation(0, "map_stand_by", true);
        });
        mapGirlsController.AniController.state
            .SetAnimation(0, "talk_3", false)
            .Complete += delegate (TrackEntry trackEntry)
            {
                mapGirlsController.AniController.state.ClearTracks();
                mapGirlsController.AniController.skeleton.SetBonesToSetupPose();
                mapGirlsController.AniController.state.SetAnimation(0, "map_stand_by", true);
            };
    }

    private IEnumerator ShowLv4Story()
    {
        yield return new WaitForSeconds(1.5f);
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Right, "We won! We won!", "LvMap/g11", null,GabbiName, 0, 1.2f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Left,
            "We are going to Paris! We are going to get an admission into the best ballerina school!", "LvMap/n12",
            null,NikkiName, 0,4.7f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Right, "And we are superstars now!", "LvMap/g12", null,GabbiName, 0,2.4f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Left,
            "We will have a fan meeting this afternoon. Let’s go, Gabbi!", "LvMap/n13", null, NikkiName, 0,3.7f));
        PlayStoryTalk(true, delegate
        {
            publicBtnListController.HideSkip();
            StartCoroutine(showLevelsEffect(0.5f));
            StartCoroutine(ShowNewLevel(0.5f));
            mapGirlsController.AniController.state.ClearTracks();
            mapGirlsController.AniController.skeleton.SetBonesToSetupPose();
            mapGirlsController.AniController.state.SetAnimation(0, "map_stand_by", true);
        });

        // Applies the saved outfits again before talk_4 starts.
        InitDressUp();

        mapGirlsController.AniController.state
            .SetAnimation(0, "talk_4", false)
            .Complete += delegate (TrackEntry trackEntry)
            {
                mapGirlsController.AniController.state.ClearTracks();
                mapGirlsController.AniController.skeleton.SetBonesToSetupPose();
                mapGirlsController.AniController.state.SetAnimation(0, "map_stand_by", true);
            };
    }

    private IEnumerator ShowLv5Story()
    {
        yield return new WaitForSeconds(1.5f);
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Right,
            "Nikki, you won more than just a championship, you won that boy's heart!", "LvMap/g13", null, GabbiName,
            0, 4.5f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Left, "Gabbi, stop it!", "LvMap/n14", null,
            NikkiName, 0, 2f));

        // The final story does not unlock another stage; it runs the finale effect instead.
        PlayStoryTalk(true, delegate
        {
            publicBtnListController.HideSkip();
            StartCoroutine(ShowFin());
            mapGirlsController.AniController.state.ClearTracks();
            mapGirlsController.AniController.skeleton.SetBonesToSetupPose();
            mapGirlsController.AniController.state.SetAnimation(0, "map_stand_by", true);
        });

        mapGirlsController.AniController.state
            .SetAnimation(0, "talk_5", false)
            .Complete += delegate (TrackEntry trackEntry)
            {

                // Unlike the earlier stories, this handler only restarts the standby loop and does
                // not clear tracks or reset bones first.
                mapGirlsController.AniController.state.SetAnimation(0, "map_stand_by", true);
            };
    }

    IEnumerator ShowFin()
    {
        // Plays the finish sound and centers the finish particle on uiCanvas. After three seconds
        // the stages are enabled, and they start bobbing if every level counts as complete.
        AudioManager.Instance.PlaySoundEffect("UI/magicfinish",1,0.5f);
        GameObject particle = Instantiate(MyResoucesLoad.Load<GameObject>("2levefinish"));
        particle.transform.SetParent(uiCanvas, false);
        particle.transform.localPosition = Vector3.zero;

        yield return new WaitForSeconds(3);

        showLevelsEffect();
    }

    private void OnClickLevel(GameObject go,PointerEventData eventData)
    {
        // The enabled check also blocks clicks after goHome or gotoLevel has started a scene
        // change.
        if (!m_clickEnable || !enabled)
        {
            return;
        }

        LevelInfo levelInfo = go.GetComponent<LevelInfo>();
        // A missing LevelInfo and level id 0 are both ignored.
        if (levelInfo == null || levelInfo.levelId == 0)
        {
            return;
        }
        // A stage must be within MaxAvailableId and must also not be locked before it responds to
        // a click.
        if (levelInfo.levelId <= GameData.Instance.MaxAvailableId)
        {
            // 已解锁
            if (!levelInfo.Locked)
            {
                // 直接跳过去
                selectLevel(levelInfo);

                GameObject particle = Instantiate(MyResoucesLoad.Load<GameObject>("5clickLevel"));
                particle.transform.SetParent(levelInfo.transform, false);
                particle.transform.position = levelInfo.transform.position;
            }
        }
    }

    private void unlockLevel(LevelInfo levelInfo)
    {
        levelInfo.showLocked(false);
    }

    private void selectLevel(LevelInfo levelInfo)
    {
        // Input is turned off before the scene starts loading, and the loop below then removes
        // every stage's handler and press effect so that no further click gets through.
        m_clickEnable = false;
        m_characterAction = CharacterAction.GoLevel;
        m_slectLevelInfo = levelInfo;

        // OnCharacterMoveEnd loads the scene at once, because the action is GoLevel and a stage is
        // selected.
        OnCharacterMoveEnd();

        // 已选择状态
        foreach (LevelInfo l in m_levelInfos)
        {
            EventTriggerListener levelInfoTrigger = EventTriggerListener.Get(l.gameObject);
            levelInfoTrigger.OnDown -= OnClickLevel;
            levelInfoTrigger.showEffect = false;
        }
    }

    private void selectLevelUnlock(LevelInfo levelInfo)
    {
        // 锁状态
        m_clickEnable = false;

        // OnCharacterMoveEnd does nothing for UnlockLevel, so the only lasting effect here is that
        // clicks are turned off.
        m_characterAction = CharacterAction.UnlockLevel;
        m_slectLevelInfo = levelInfo;

        OnCharacterMoveEnd();
    }

    private void OnCharacterMoveEnd()
    {
        if (m_characterAction == CharacterAction.GoLevel && m_slectLevelInfo != null)
        {
            gotoLevel(m_slectLevelInfo.levelId);
        }
    }

    IEnumerator gotoLevelDelay(LevelInfo levelInfo,float delay)
    {
        // Waits the given time and then loads the level through gotoLevel, which still applies its
        // once-only check.
        yield return new WaitForSeconds(delay);

        gotoLevel(levelInfo.levelId);
    }

    private void goHome()
    {
        if (enabled)
        {
            // Turning the component off acts as a latch, so repeated confirmations trigger only
            // one scene change.
            enabled = false;

            m_clickEnable = false;

            MySceneManager.Instance.replaceScene("HomePage", true, true, 1.5f) ;
        }
    }

    private void gotoLevel(int levelId)
    {
        if (enabled)
        {
            enabled = false;

            // The stored id is what ShowLevelEffect reads on the next visit to the map.
            GameData.Instance.CurrentLevelId = levelId;

            // Level ids start at 1, so level 1 loads LevelScenes[0].
            MySceneManager.Instance.replaceScene(MySceneManager.LevelScenes[levelId-1], true, false);
        }
    }

    private void OnViewAdded (Transform view)
    {
    }

    private void OnViewRemoved (Transform view)
    {

        if (PopUpManager.Instance.getViewCount() == 0)
        {

        }
    }

    private static bool FIRST_IN_MAP = true;

    private void OnUIDisAppear()
    {
        // Plays the same rope swing sound that is used when the map appears.
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0);
    }
}
