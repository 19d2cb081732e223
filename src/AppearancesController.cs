/*
 * Runs a decorating level in which five drag tools each act when they enter their target zone. The
 * hammer, brush and logo play a short tween or snap home, then open a pop-up view (repair, DIY or
 * logo) loaded from resources. The curtain and decoration tools hide the main plate and open a
 * second bar of click tools that swap a scene sprite. Completions are counted in onToolDone, and
 * when all listed tools are done a next button starts StartStory. That coroutine queues dialogue,
 * plays a Spine animation and twice waits on a sign view, which resumes it by clearing the shared
 * pauseStory flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using DG.Tweening;
using UnityEngine.UI;

public class AppearancesController : UIController
{
    /// <summary>
    /// Each drag tool gets its zone-entry handler in InitLevel, and each handler path ends in
    /// finishTool on that tool, either directly, through a view callback or through delayFinish.
    /// </summary>
    public CollisionEnterTool hammerTool;
    public CollisionEnterTool brushTool;
    public CollisionEnterTool curtainTool;
    public CollisionEnterTool logoTool;
    public CollisionEnterTool decurateTool;

    /// <summary>
    /// Loads, shows and hides the second-level click-tool bars used by the curtain and decoration
    /// steps.
    /// </summary>
    [SerializeField]
    public SecondTools secondTools;

    [SerializeField]
    private GameObject btnNextTip;

    [SerializeField]
    private Transform billboard;

    [SerializeField]
    private RenderTexturePainter diyPainter;
    [SerializeField]
    private SpriteRenderer diyBgColor;
    [SerializeField]
    private Transform diyStickContainer;

    [SerializeField]
    private SpriteRenderer curtain;
    /// <summary>
    /// The tool index and ".png" are appended to this path, so the click tool with index 2 loads
    /// curtain_2.png.
    /// </summary>
    private const string CurtainPath = "Level5/Prop/Curtains/curtain_";

    [SerializeField]
    private SpriteRenderer logo;
    /// <summary>
    /// The logo index is inserted twice, so index 3 loads Logo_3/logo_3.png under this path.
    /// </summary>
    private const string LogoBasePath = "Level5/UI/View/LogoView/";

    [SerializeField]
    private SpriteRenderer decuration;
    private const string DecurationPath = "Level5/Prop/Decuration/decuration_";
    /// <summary>
    /// Local positions for the decoration sprite, read with the same index that picks its file, so
    /// only indices 0 to 5 have a position; entry 4 is the preview shown when the decoration tool
    /// first lands.
    /// </summary>
    private Vector3[] DecurationPos = new Vector3[] {
        new Vector3(-1.64f, -1.37f),
        new Vector3(-1.34f, 0.71f) ,
        new Vector3(-1.34f, -0.31f),
        new Vector3(-0.81f ,1.23f) ,
        new Vector3(-0.99f, 0.17f) ,
        new Vector3(-1.3f ,2.33f)
    };

    [SerializeField]
    private Sprite nName;
    [SerializeField]
    private Sprite gName;

    [SerializeField]
    private Sprite fansName1;
    [SerializeField]
    private Sprite fansName2;
    [SerializeField]
    private Sprite fansName3;

    [SerializeField]
    SkeletonAnimation storyAni;
    /// <summary>
    /// Reset to 0 whenever a second bar opens; the extra praise clip plays when the count is 0, 3,
    /// 6 and so on, that is on the 1st, 4th and 7th paste.
    /// </summary>
    private int m_SoundTrigger;

    FingerTips m_finger;

    /// <summary>
    /// Shared wait flag: StartStory spins while it is true, and the sign view's close-end handler
    /// sets it false to let the story go on.
    /// </summary>
    bool pauseStory;
    /// <summary>
    /// Hooks each tool's zone-entry handler before the base setup runs.
    /// </summary>
    protected override void InitLevel()
    {
        hammerTool.OnEnterZone += OnHammerEnterZone;
        hammerTool.OnFinished += (tool) =>
        {

        };
        brushTool.OnEnterZone += OnBrushEnterZone;
        brushTool.OnFinished += (tool) =>
        {

        };
        curtainTool.OnEnterZone += OnCurtainEnterZone;
        curtainTool.OnFinished += (tool) =>
        {

        };
        logoTool.OnEnterZone += OnLogoEnterZone;
        logoTool.OnFinished += (tool) =>
        {

        };
        decurateTool.OnEnterZone += OnDecurationEnterZone;
        decurateTool.OnFinished += (tool) =>
        {

        };
        base.InitLevel();
    }


    /// <summary>
    /// Waits the given seconds, then finishes the tool, giving the hidden bar time to go away
    /// first; the call is skipped if tool is null.
    /// </summary>
    IEnumerator delayFinish(BaseTool tool, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (tool != null)
        {
            tool.finishTool();
        }
    }

    /// <summary>
    /// Before the base level-done logic, dress-up is set to Daily and every lip, eyelash, eye
    /// shadow, eyebrow and makeup index for both prefixes is stored as -1.
    /// </summary>
    public override void levelDone()
    {
        GameData.Instance.DressUpIndex = (int)MapGirlsController.ClothType.Daily;
        GameData.Instance.NLipIndex = (-1);
        GameData.Instance.GLipIndex = (-1);
        GameData.Instance.NEyeLashIndex = (-1);
        GameData.Instance.GEyeLashIndex = (-1);
        GameData.Instance.NEyeShadowIndex = (-1);
        GameData.Instance.GEyeShadowIndex = (-1);
        GameData.Instance.NEyeBrowIndex = (-1);
        GameData.Instance.GEyeBrowIndex = (-1);
        GameData.Instance.NMakeUpIndex = (-1);
        GameData.Instance.GMakeUpIndex = (-1);
        base.levelDone();
    }

    /// <summary>
    /// Called from onToolDone once the finished count reaches the total; the button's callback
    /// hides the check button and starts the story.
    /// </summary>
    private void ShowNextTipBtn()
    {
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        publicBtnListController.ShowNextTipBtn(() =>
        {
            publicBtnListController.btnCheck.gameObject.SetActive(false);
            StartCoroutine(StartStory());
        });
    }

    /// <summary>
    /// Drag is turned off so the player can't pull the hammer during its animation; it moves to one
    /// unit right and one down from the target's pivot.
    /// </summary>
    private void OnHammerEnterZone(CollisionEnterTool tool, Collider2D col)
    {
        tool.drag.enabled = false;
        Indicators.Instance.removeIndicators();
        tool.transform.DOMove(col.transform.position + new Vector3(1, -1), 0.2f).OnComplete(() =>
        {
            bool playHitSound = false;
            // Four yoyo steps swing to -30 degrees on z and back twice; the flag starts false and
            // flips after each step, so the hit sound plays after steps 2 and 4, each time the
            // head swings back.
            tool.transform.DORotate(Vector3.back * 30, 0.35f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.InQuad)
            .OnStepComplete(() =>
            {
                if (playHitSound)
                {
                    AudioManager.Instance.PlaySoundEffect("Lv5/hit");
                }
                playHitSound = !playHitSound;
            }).OnComplete(() =>
            {
                tool.drag.BackPosition();
                ShowRepairView(col.bounds.center);
            });
        });
    }

    /// <summary>
    /// The repair pop-up is parented to the UI canvas without keeping world position; on success
    /// the billboard is set back to zero rotation and the hammer finishes, and the view is
    /// destroyed only after its close animation ends.
    /// </summary>
    private void ShowRepairView(Vector3 startPos)
    {
        string url = "PopView/RepairView";
        GameObject go = Instantiate(MyResoucesLoad.Load<GameObject>(url));
        go.transform.SetParent(uiCanvas, false);
        RepairView view = go.transform.GetComponent<RepairView>();
        view.OnSuccess += () =>
        {
            billboard.localRotation = Quaternion.Euler(Vector3.zero);
            hammerTool.finishTool();
        };
        view.OnClose += () =>
        {
        };
        view.OnCloseEnd += () =>
        {
            Destroy(view.gameObject);
        };
        view.show(startPos);
    }

    /// <summary>
    /// The main plate is blocked while the brush scrubs; startPos is taken before any tween so the
    /// DIY view opens from where the brush was dropped.
    /// </summary>
    private void OnBrushEnterZone(CollisionEnterTool tool, Collider2D col)
    {
        Indicators.Instance.removeIndicators();
        tool.drag.enabled = false;
        toolsPlate.SetBlock(true);

        Vector3 startPos = tool.transform.position;
        Sequence seq = DOTween.Sequence();
        // First 0.2 s to just below the target centre, then four 0.5 s yoyo loops of half a unit
        // to the right, so the scrub lasts 2.2 s in all before the view opens.
        seq.Append(tool.transform.DOMove(col.bounds.center + Vector3.down * 0.1f, 0.2f).SetEase(Ease.Linear));
        seq.Append(tool.transform.DOMove(col.bounds.center + Vector3.down * 0.1f + Vector3.right * 0.5f, 0.5f).SetEase(Ease.Linear).SetLoops(4, LoopType.Yoyo));
        seq.OnComplete(() =>
        {
            tool.drag.BackPosition();
            toolsPlate.HideTools(0.5f);
            ShowDiyView(startPos);
        }).Play();
    }

    /// <summary>
    /// The view gets the scene's painter, background sprite and sticker container so its edits land
    /// on the level itself; the brush is finished once the view has closed, whatever was drawn.
    /// </summary>
    private void ShowDiyView(Vector3 startPos)
    {
        string url = "PopView/DIYView";
        GameObject go = Instantiate(MyResoucesLoad.Load<GameObject>(url));
        go.transform.SetParent(uiCanvas, false);
        DIYView view = go.transform.GetComponent<DIYView>();
        view.OnClose += () =>
        {
            toolsPlate.PopTools(0.5f);
        };
        view.OnCloseEnd += () =>
        {
            brushTool.finishTool();
            Destroy(view.gameObject);
        };
        view.show(startPos, diyPainter, diyBgColor, diyStickContainer);
    }

    /// <summary>
    /// The tool shrinks to nothing, jumps home and gets its scale back so it looks normal when the
    /// plate returns; the plate hides at once and the curtain bar takes its place.
    /// </summary>
    private void OnCurtainEnterZone(CollisionEnterTool tool, Collider2D col)
    {
        Indicators.Instance.removeIndicators();
        tool.drag.enabled = false;
        toolsPlate.SetBlock(true);
        tool.transform.DOScale(Vector3.zero, 0.35f).OnComplete(() =>
        {
            tool.drag.BackImmediate();
            tool.transform.localScale = Vector3.one;
            toolsPlate.HideTools(0);
            ShowCurtainBar();
        });
    }

    /// <summary>
    /// Each click tool's index is its order among the bar's children and picks the curtain file it
    /// loads; m_SoundTrigger is reset so the praise count starts over for this bar.
    /// </summary>
    private void ShowCurtainBar()
    {
        string url = "SecondTool/CurtainTools";
        Transform secondPrefab = secondTools.loadSecondTools(url);
        ToolsImageLoader loader = secondPrefab.GetComponent<ToolsImageLoader>();
        loader.OnSelectItem += OnSelectCurtainPaster;
        CollisionClickTool[] tools = secondPrefab.GetComponentsInChildren<CollisionClickTool>();

        for (int i = 0; i < tools.Length; i++)
        {
            CollisionClickTool tool = tools[i];
            tool.toolIndex = i;
            tool.OnPastered += ChangeCurtain;
            tool.lockTool(MiniShopController.ShopType.Tools);
        }

        m_SoundTrigger = 0;
        secondTools.popTools(1f);
    }

    /// <summary>
    /// The select button on the bar's loader is shown after the first paste so the player can
    /// confirm; the loader is searched under secondTools and skipped if absent.
    /// </summary>
    private void ChangeCurtain(CollisionClickTool tool)
    {
        ToolsImageLoader loader = secondTools.GetComponentInChildren<ToolsImageLoader>();
        if (loader != null)
        {
            loader.showSelectBtn();
        }

        StartCoroutine(LoadSpriteAndReplace(CurtainPath + tool.toolIndex + ".png", curtain, null));

        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        if (m_SoundTrigger % 3 == 0)
        {
            string[] audios = new string[] { "UI/cool", "UI/amazing", "UI/good_job" };
            AudioManager.Instance.PlaySoundEffect(audios[Random.Range(0, audios.Length)]);
        }
        m_SoundTrigger++;
    }

    /// <summary>
    /// Confirmation from the bar brings the main plate back, hides the bar and finishes the curtain
    /// tool one second later.
    /// </summary>
    private void OnSelectCurtainPaster()
    {
        toolsPlate.PopTools(0.5f);
        secondTools.hideTools(0, true);
        StartCoroutine(delayFinish(curtainTool, 1f));
    }
    /// <summary>
    /// The logo tool snaps home at once and the view opens from the target's bounds centre.
    /// </summary>
    private void OnLogoEnterZone(CollisionEnterTool tool, Collider2D col)
    {
        Indicators.Instance.removeIndicators();
        tool.drag.enabled = false;
        tool.drag.BackImmediate();
        ShowLogoView(col.bounds.center);
    }

    private void ShowLogoView(Vector3 startPos)
    {
        string url = "PopView/LogoView";
        GameObject go = Instantiate(MyResoucesLoad.Load<GameObject>(url));
        go.transform.SetParent(uiCanvas, false);
        LogoView view = go.transform.GetComponent<LogoView>();
        // The chosen index picks the logo file, and the tool is finished only once that sprite has
        // been loaded and applied.
        view.OnSuccess += (index) =>
        {
            logoTool.drag.enabled = false;
            StartCoroutine(LoadSpriteAndReplace(LogoBasePath + "Logo_" + index + "/logo_" + index + ".png", logo, t =>
            {
                logoTool.finishTool();
            }));
        };
        view.OnClose += () =>
        {
            toolsPlate.PopTools(0.5f);
        };
        view.OnCloseEnd += () =>
        {
            // The logo tool comes back for another try; OnSuccess, raised after this, keeps it off.
            logoTool.SetDragEnable(true);
            Destroy(view.gameObject);
        };
        view.show(startPos);
    }

    /// <summary>
    /// Same shrink-and-return steps as the curtain tool, but decoration 4 is loaded first as a
    /// preview and moved to its matching position once its sprite is in place.
    /// </summary>
    private void OnDecurationEnterZone(CollisionEnterTool tool, Collider2D col)
    {
        Indicators.Instance.removeIndicators();
        tool.drag.enabled = false;
        toolsPlate.SetBlock(true);
        tool.transform.DOScale(Vector3.zero, 0.35f).OnComplete(() =>
        {
            StartCoroutine(LoadSpriteAndReplace(DecurationPath + 4 + ".png", decuration, (t) =>
            {
                decuration.transform.localPosition = DecurationPos[4];
            }));
            tool.drag.BackImmediate();
            tool.transform.localScale = Vector3.one;
            toolsPlate.HideTools(0);
            ShowDecurateBar();
        });
    }

    private void ShowDecurateBar()
    {
        string url = "SecondTool/DecorationTools";
        Transform secondPrefab = secondTools.loadSecondTools(url);
        ToolsImageLoader loader = secondPrefab.GetComponent<ToolsImageLoader>();
        loader.OnSelectItem += OnSelectDecuration;
        CollisionClickTool[] tools = secondPrefab.GetComponentsInChildren<CollisionClickTool>();

        for (int i = 0; i < tools.Length; i++)
        {
            CollisionClickTool tool = tools[i];
            tool.toolIndex = i;
            tool.OnPastered += ChangeDecuration;
            tool.lockTool(MiniShopController.ShopType.Tools);
        }

        m_SoundTrigger = 0;
        secondTools.popTools(1f);
    }

    /// <summary>
    /// Like ChangeCurtain, but the tool index also picks the decoration's position from
    /// DecurationPos, applied after the sprite loads.
    /// </summary>
    private void ChangeDecuration(CollisionClickTool tool)
    {
        ToolsImageLoader loader = secondTools.GetComponentInChildren<ToolsImageLoader>();
        if (loader != null)
        {
            loader.showSelectBtn();
        }

        StartCoroutine(LoadSpriteAndReplace(DecurationPath + tool.toolIndex + ".png", decuration, (t) =>
        {
            decuration.transform.localPosition = DecurationPos[tool.toolIndex];
        }));

        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        if (m_SoundTrigger % 3 == 0)
        {
            string[] audios = new string[] { "Lv1/fantastic", "Lv3/socute", "Lv3/wonderful" };
            AudioManager.Instance.PlaySoundEffect(audios[Random.Range(0, audios.Length)]);
        }
        m_SoundTrigger++;
    }

    /// <summary>
    /// Confirming a decoration brings back the main plate, hides the bar and finishes the
    /// decoration tool after one second.
    /// </summary>
    private void OnSelectDecuration()
    {
        toolsPlate.PopTools(0.5f);
        secondTools.hideTools(0, true);
        StartCoroutine(delayFinish(decurateTool, 1f));
    }
    /// <summary>
    /// Only tools found in toolsList count, and a tool whose name is already marked finished
    /// returns early, so repeat finishTool calls don't raise the count; the next button appears
    /// when the count equals the total.
    /// </summary>
    protected override void onToolDone(BaseTool tool)
    {
        bool isToolInList = false;
        foreach (var subTools in toolsList)
        {
            for (int i = 0; i < subTools.Length; i++)
            {
                if (subTools[i] == tool)
                {
                    isToolInList = true;
                    break;
                }
            }
        }

        if (!isToolInList) return;

        string toolName = tool.toolName;
        if (isToolFinished(toolName)) return;

        Debug.Log("toolDone-------------------->" + toolName);

        toolsFinishedDic[toolName] = true;
        toolsFinishedCount++;

        Debug.Log(toolsFinishedCount + " / " + toolsTotalCount);

        publicBtnListController.UpdateCheckList(toolName, true);

        if (toolsFinishedCount == toolsTotalCount)
        {
            ShowNextTipBtn();
        }
    }

    /// <summary>
    /// Hides the plate, waits 1.5 s, queues nine lines of dialogue, then runs a timed script
    /// against the Spine animation.
    /// </summary>
    IEnumerator StartStory()
    {
        pauseStory = false;
        toolsPlate.HideTools(0);
        yield return new WaitForSeconds(1.5f);

        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Left, "I can't believe we are actually having a fans meeting!", "Lv5/n17", null, nName, 1f, 3f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Right, "Yes, girl, we are ballerina superstars now!", "Lv5/g16", null, gName, 0, 3.5f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Left, "This place is so cute!", "Lv5/n18", null, nName, 0.5f, 1.5f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Right, "Oh, look, some fans are coming!", "Lv5/g17", null, gName, 0, 2.5f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Left, "I can't believe you girls are actually standing right in front of me, I am a huge fan!!!!!!! I love your performance!!!!!! Could you please sign here?", "Lv5/fan2", null, fansName1, 0.5f, 9f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Left, "Wow, Nikki and Gabbi!!!!! I love you so much. Could you please sign on this for me?", "Lv5/fan1", null, fansName2, 2.5f, 6f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Left, "Nikki, I saw your performance on stage and you are beyond beautiful. I felt an instant love and connection for you. Here, these flowers are for you!", "Lv5/fan3", null, fansName3, 2.5f, 10f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Right, "You have won his heart!", "Lv5/g18", null, gName, 1f, 1.5f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Right, "Look at these two!", "Lv5/g19", null, gName, 0.75f, 2f));
        // Both the end of the dialogue and the skip button freeze the animation and stop this
        // component's coroutines, which ends this timeline so its later pauses and sign views
        // don't appear, then finish the level after 0.5 s.
        PlayStoryTalk(true, () =>
        {
            publicBtnListController.HideSkip();
            storyAni.state.TimeScale = 0;
            StopAllCoroutines();
            delayLevelDone(0.5f);
        });
        ShowSkip(() =>
        {
            publicBtnListController.HideSkip();
            storyAni.state.TimeScale = 0;
            StopAllCoroutines();
            delayLevelDone(0.5f);
        });
        storyAni.state.SetAnimation(0, "animation", false);
        // At 13 s the dialogue pauses; at 24 s the animation freezes and the first sign view
        // opens.
        yield return new WaitForSeconds(13);
        PauseStoryTalk();
        yield return new WaitForSeconds(11);
        storyAni.state.TimeScale = 0;
        ShowSignView();
        pauseStory = true;
        // Yields each frame until the sign view's close handler clears pauseStory; the flag is set
        // after the view is shown and is only cleared on its close end.
        while (pauseStory)
            yield return 0;
        ContinueStoryTalk();
        storyAni.state.TimeScale = 1;

        // Second round: 2 s after resuming the dialogue pauses, and 7 s later the animation
        // freezes for the second sign view.
        yield return new WaitForSeconds(2);
        PauseStoryTalk();
        yield return new WaitForSeconds(7);
        storyAni.state.TimeScale = 0;
        ShowSignView();
        pauseStory = true;
        while (pauseStory)
            yield return 0;
        ContinueStoryTalk();
        storyAni.state.TimeScale = 1;
    }

    /// <summary>
    /// When the sign view has finished closing it is destroyed, the animation restarts and
    /// pauseStory is cleared, releasing whichever wait loop StartStory is in.
    /// </summary>
    private void ShowSignView()
    {
        string url = "PopView/SignView";
        GameObject go = Instantiate(MyResoucesLoad.Load<GameObject>(url));
        go.transform.SetParent(uiCanvas, false);
        SignView view = go.transform.GetComponent<SignView>();
        view.OnClose += () =>
        {
        };
        view.OnCloseEnd += () =>
        {
            Destroy(view.gameObject);
            storyAni.state.TimeScale = 1;
            pauseStory = false;
        };
        view.show(Vector3.zero);
    }
}
