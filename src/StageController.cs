/*
 * Runs a stage level in two phases. First, the background pans, then five drag tools are enabled.
 * The remote-control tool must finish first because its OnFinished handler unlocks the other four.
 * Each enter-zone handler plays its effect and ends in finishTool, and onToolDone counts each tool
 * once, showing a next button when all are done. The performance is a chain of coroutines: host
 * dialogue, entrance animations, a tap-to-start countdown, a tap-scored dance and an award
 * ceremony whose talk end or skip calls delayLevelDone. Shared state includes isDance, which both
 * dance loops poll, and m_SoundTrigger, reset whenever a sub-tool panel opens.
 */
using System.Collections;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class StageController : UIController
{
    /// <summary>
    /// Scene tools whose OnEnterZone and OnFinished events are wired in InitTools; there the other
    /// four are set unusable, so remoteControlTool is the only one that starts usable.
    /// </summary>
    public CollisionEnterTool remoteControlTool;
    public CollisionEnterTool bgTool;
    public CollisionEnterTool lamp_1_Tool;
    public CollisionEnterTool lamp_2_Tool;
    public CollisionEnterTool magicWandTool;

    [SerializeField]
    public SecondTools secondTools;

    //界面
    [SerializeField]
    private SpriteRenderer bg;
    /// <summary>
    /// Loaded onto bg once the remote-control view reports its lights on; the other backgrounds
    /// follow the "Level4/Scenery/BG_&lt;index&gt;.png" pattern built in ChangeBg.
    /// </summary>
    private const string baseLampBgPath = "Level4/Scenery/BG_-1.png";
    [SerializeField]
    private ParticleSystem lightOpenParticle;
    [SerializeField]
    private ParticleSystem bgChangeParticle;
    /// <summary>
    /// Indexed by toolIndex in ChangeBg and by the fixed index 5 after the bg tool's sweep, so it
    /// needs at least six entries and one for every background sub-tool.
    /// </summary>
    [SerializeField]
    private Color[] bgChangeParticleColor;
    [SerializeField]
    private SpriteRenderer lamp_1;
    [SerializeField]
    private SpriteRenderer lamp_2;
    [SerializeField]
    private ParticleSystemRenderer sceneParticle;
    /// <summary>
    /// Indexed by toolIndex in ChangeSceneParticle, as is sceneParticleColor, so both need an entry
    /// for every sub-tool in the scene particle panel.
    /// </summary>
    [SerializeField]
    private Texture[] sceneParticleTextures;
    [SerializeField]
    private Color[] sceneParticleColor;

    [SerializeField]
    private AudioClip danceBGM;
    [SerializeField]
    private AudioClip autoBGM;

    //对话
    [SerializeField]
    private Sprite name_N;
    [SerializeField]
    private Sprite name_G;
    [SerializeField]
    private Sprite name_Host;

    [SerializeField]
    private ShowRoleController role_N;
    [SerializeField]
    private ShowRoleController role_G;

    [SerializeField]
    private SkeletonAnimation ani_N;
    [SerializeField]
    private SkeletonAnimation ani_G;
    [SerializeField]
    private SkeletonAnimation ani_Presenter;

    [SerializeField]
    private UIEffect aniController_N;
    [SerializeField]
    private UIEffect aniController_G;

    [SerializeField]
    private TapBegin tapBegin;
    [SerializeField]
    private Go321 go321;
    [SerializeField]
    private DanceBtn danceBtn;
    private ProgressBar progressBar;
    /// <summary>
    /// Passed to ProgressBar.InitBar in DanceReady; each successful dance tap calls UpdateBar once.
    /// </summary>
    private const int DanceTipCount = 10;
    [SerializeField]
    private Image shadow;
    private FingerTips m_finger;

    /// <summary>
    /// Counts picks in the open sub-tool panel; picks 0, 3, 6 and so on add a random praise sound.
    /// Both panel loaders reset it to 0.
    /// </summary>
    private int m_SoundTrigger;

    /// <summary>
    /// GUID of the looping clapping started near the end of StartAwardCeremony, kept so the
    /// talk-end and skip callbacks can stop it as well.
    /// </summary>
    private string guid;
    /// <summary>
    /// Handle of ShowStart, stored by the next-button callback and stopped and cleared at the start
    /// of TwinsComeIn.
    /// </summary>
    private Coroutine m_Coroutine;
    /// <summary>
    /// Handles of the two dance loops, stopped before new loops are started so that at most one
    /// pair runs.
    /// </summary>
    private Coroutine m_NDance, m_GDance;

    /// <summary>
    /// Trail particle systems found on first use under each tool's default image and cached; a null
    /// result just skips the trail.
    /// </summary>
    private ParticleSystem bgToolTrail;
    private ParticleSystem magicTrail;

    /// <summary>
    /// True while the dance loops should keep choosing new moves; cleared by ShowStart, by a missed
    /// tap and by DanceFinish.
    /// </summary>
    private bool isDance;

    //工具路线
    private Vector3[] BgToolWayPoints = new Vector3[]{
        new Vector3(-1.218393f,3.143218f,100),
        new Vector3(1.872953f,2.141553f,100),
        new Vector3(-1.252933f,0.9671874f,100),
        new Vector3(2.062924f,-0.1380984f,100),
        new Vector3(-1.062961f,-1.536975f,100),
        new Vector3(1.596632f,-2.193238f,100)};

    /// <summary>
    /// As with BgToolWayPoints, the tool first tweens to element 0, then follows the whole array as
    /// a Catmull-Rom path over 2.5 seconds.
    /// </summary>
    private Vector3[] MagicWandWayPoints = new Vector3[]{
        new Vector3(0.2321087f,0.06640927f,0),
        new Vector3(-0.7042077f,-0.8943862f,0),
        new Vector3(0.02213485f,-1.824218f,0),
        new Vector3(1.397602f,-1.655794f,0),
        new Vector3(2.022342f,-0.06275517f,0),
        new Vector3(1.499394f,1.512799f,0),
        new Vector3(-0.06566896f,1.603911f,0),
        new Vector3(-1.012986f,0.6321148f,0),
    };

    protected override void Start()
    {
        // Hides the scene particles and shadow and makes both lamps fully transparent so the lamp
        // tools can fade them in. All three skeletons are frozen with TimeScale 0 until the
        // performance starts them, and this happens before base.Start.
        sceneParticle.gameObject.SetActive(false);
        shadow.gameObject.SetActive(false);
        lamp_1.color = new Color(1f, 1f, 1f, 0f);
        lamp_2.color = new Color(1f, 1f, 1f, 0f);

        ani_N.state.TimeScale = 0;
        ani_G.state.TimeScale = 0;
        ani_Presenter.state.TimeScale = 0;

        base.Start();
    }

    protected override void InitLevel()
    {
        // Pans bg 4 units left, 4 right and back to zero over 3 seconds. InitTools, and through it
        // base.InitLevel, runs only once the pan completes.
        AudioManager.Instance.PlaySoundEffect("Lv4/stage");
        bg.transform
        .DOPath(
            new Vector3[]{
                Vector3.left * 4,
                Vector3.right * 4,
                Vector3.zero
            },
            3f,
            PathType.Linear,
            PathMode.Full3D,
            10
        )
        .SetEase(Ease.Linear)
        .OnComplete(InitTools);
    }

    private void InitTools()
    {
        remoteControlTool.OnEnterZone += OnRemateControlEnterZone;
        // When the remote control finishes, particles burst where it stands and the four locked
        // tools become usable.
        remoteControlTool.OnFinished += (tool) =>
        {
            showToolParticles(tool.transform.position);
            bgTool.canUse = true;
            lamp_1_Tool.canUse = true;
            lamp_2_Tool.canUse = true;
            magicWandTool.canUse = true;
        };

        bgTool.canUse = false;
        bgTool.OnEnterZone += OnBgToolEnterZone;
        bgTool.OnFinished += (tool) =>
        {
            showToolParticles(bg.transform.position);
        };

        lamp_1_Tool.canUse = false;
        lamp_1_Tool.OnEnterZone += OnLamp1EnterZone;
        lamp_1_Tool.OnFinished += (tool) =>
        {
            showToolParticles(lamp_1.transform.position);
        };

        lamp_2_Tool.canUse = false;
        lamp_2_Tool.OnEnterZone += OnLamp2EnterZone;
        lamp_2_Tool.OnFinished += (tool) =>
        {
            showToolParticles(lamp_2.transform.position);
        };

        magicWandTool.canUse = false;
        magicWandTool.OnEnterZone += OnMagicWandEnterZone;
        magicWandTool.OnFinished += (tool) =>
        {
            showToolParticles(bg.transform.position);
        };

        // Called only after every tool handler is wired, so no tool event can arrive before its
        // handler exists.
        base.InitLevel();
    }

    /// <summary>
    /// Delays finishTool so a closing sub-panel can animate first; the Unity null check skips a
    /// tool destroyed during the wait.
    /// </summary>
    IEnumerator delayFinish(BaseTool tool, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (tool != null)
        {
            tool.finishTool();
        }
    }

    private void ShowNextTipBtn()
    {
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        // The button's callback blocks the tool plate and starts ShowStart, keeping its handle in
        // m_Coroutine.
        publicBtnListController.ShowNextTipBtn(() =>
        {
            if (toolsPlate != null)
            {
                toolsPlate.SetBlock(true);
            }
            m_Coroutine = StartCoroutine(ShowStart());
        });
    }

    protected override void onToolDone(BaseTool tool)
    {
        // Ignores tools not listed in toolsList and any repeat finish of an already finished name,
        // so each tool counts once. The break leaves only the inner loop, which is harmless since
        // foundTool stays true.
        bool foundTool = false;
        foreach (BaseTool[] toolArray in toolsList)
        {
            for (int index = 0; index < toolArray.Length; index++)
            {
                if (toolArray[index] == tool)
                {
                    foundTool = true;
                    break;
                }
            }
        }
        if (!foundTool)
        {
            return;
        }
        string toolName = tool.toolName;
        if (isToolFinished(toolName))
        {
            return;
        }

        Debug.Log("toolDone-------------------->" + toolName);

        toolsFinishedDic[toolName] = true;
        toolsFinishedCount++;

        Debug.Log(toolsFinishedCount + " / " + toolsTotalCount);

        publicBtnListController.UpdateCheckList(toolName, true);

        // For example, with toolsTotalCount 5, the fifth distinct finish makes the counts equal
        // and shows the next button, exactly once.
        if (toolsFinishedCount == toolsTotalCount)
        {
            ShowNextTipBtn();
        }
    }

    private void OnRemateControlEnterZone(CollisionEnterTool tool, Collider2D col)
    {
        // Disables the collider so the zone cannot fire again and hides the tool while a popup
        // view runs. When the view's close animation ends, the view is destroyed and the tool is
        // shown, returned to its place and finished.
        col.enabled = false;
        tool.gameObject.SetActive(false);

        string path = "PopView/RemoteControlView";
        GameObject go = GameObject.Instantiate(MyResoucesLoad.Load<GameObject>(path));
        go.transform.SetParent(uiCanvas, false);
        RemoteControlView view = go.transform.GetComponent<RemoteControlView>();
        view.OnClose += () =>
        {

        };

        view.OnCloseEnd += () =>
        {
            GameObject.Destroy(view.gameObject);
            tool.gameObject.SetActive(true);
            tool.drag.BackPosition();
            tool.finishTool();
        };

        // The show callback plays the light particle and swaps bg to the base lamp background.
        view.show(tool.transform.position, () =>
         {
            lightOpenParticle.Play();
             StartCoroutine(LoadSpriteAndReplace(baseLampBgPath, bg));
         });
    }

    private void OnBgToolEnterZone(CollisionEnterTool tool, Collider2D col)
    {
        // Disables dragging and blocks the plate so the tool cannot be moved during its scripted
        // sweep. The sweep is a 0.3-second move to the first waypoint followed by the full path.
        Indicators.Instance.removeIndicators();
        tool.drag.enabled = false;
        toolsPlate.SetBlock(true);
        if (bgToolTrail == null)
        {
            bgToolTrail = tool.tool_default_Image.GetComponentInChildren<ParticleSystem>();
        }
        if (bgToolTrail != null)
        {
            bgToolTrail.Play();
        }

        //先来到灯泡上面
        tool.transform
        .DOMove(BgToolWayPoints[0], 0.3f)
        .OnComplete(() =>
        {
            // This local guid is distinct from the field, so each sweep stops only the sound it
            // started.
            string guid = AudioManager.Instance.PlayMusic("LvHome/theStarsFlash");
            //移动音效  the stars flash
            tool.transform
            .DOPath(
                BgToolWayPoints,
                2.5f,
                PathType.CatmullRom,
                PathMode.Full3D,
                10
            ).SetEase(Ease.InQuad)
            .OnComplete(() =>
            {
                AudioManager.Instance.StopMusicByGUID(guid);
                ParticleSystem.MainModule main = bgChangeParticle.main;
                // Uses colour index 5 together with BG_5.png, so the sweep's result matches the
                // sixth background choice.
                main.startColor = bgChangeParticleColor[5];
                bgChangeParticle.Play();
                StartCoroutine(LoadSpriteAndReplace("Level4/Scenery/BG_5.png", bg));
                bgTool.drag.BackPosition();
                // ShowBgBar fires when the drag's tween-over event is raised after BackPosition
                // starts the return; it unsubscribes itself, so it runs once per sweep.
                bgTool.drag.OnTweenOverAction += ShowBgBar;
                if (bgToolTrail != null)
                {
                    bgToolTrail.Stop();
                }
            });
        });
    }

    private void ShowBgBar(UGUIDrag drag)
    {
        // Removes itself first, then swaps the main plate for the background panel. The -= before
        // += keeps OnSelectBgPaster from being subscribed twice if the loader is reused.
        drag.OnTweenOverAction -= ShowBgBar;
        toolsPlate.HideTools();
        string path_UI = "SecondTool/BgTools";
        Transform tf = secondTools.loadSecondTools(path_UI);

        ToolsImageLoader loader = tf.GetComponent<ToolsImageLoader>();
        loader.OnSelectItem -= OnSelectBgPaster;
        loader.OnSelectItem += OnSelectBgPaster;
        CollisionClickTool[] tools = tf.GetComponentsInChildren<CollisionClickTool>();

        for (int index = 0; index < tools.Length; index++)
        {
            CollisionClickTool tool = tools[index];
            // toolIndex follows child order, so child i later loads BG_i.png and uses
            // bgChangeParticleColor[i].
            tool.toolIndex = index;
            tool.OnPastered += ChangeBg;
            tool.lockTool(MiniShopController.ShopType.Tools);
        }

        m_SoundTrigger = 0;
        secondTools.popTools();
    }

    private void ChangeBg(CollisionClickTool tool)
    {
        // Shows the loader's select button after any pick. Then, for toolIndex 2, it plays the
        // particle in bgChangeParticleColor[2] and loads "Level4/Scenery/BG_2.png".
        ToolsImageLoader loader = secondTools.GetComponentInChildren<ToolsImageLoader>();
        if (loader != null)
        {
            loader.showSelectBtn();
        }

        ParticleSystem.MainModule main = bgChangeParticle.main;
        main.startColor = bgChangeParticleColor[tool.toolIndex];
        bgChangeParticle.Play();
        StartCoroutine(LoadSpriteAndReplace("Level4/Scenery/BG_" + tool.toolIndex + ".png", bg));

        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        // With m_SoundTrigger at 0 a praise line plays, at 1 and 2 none does, and at 3 one plays
        // again.
        if (m_SoundTrigger % 3 == 0)
        {
            string[] effect = new string[] { "UI/amazing", "UI/perfect", "UI/stunning" };
            AudioManager.Instance.PlaySoundEffect(effect[Random.Range(0, effect.Length)]);
        }
        m_SoundTrigger++;
    }

    private void OnSelectBgPaster()
    {
        //显示工具 (cardplate & suit background)
        toolsPlate.PopTools(0.5f);
        secondTools.hideTools();

        AudioManager.Instance.PlaySoundEffect("Lv4/thisone");

        StartCoroutine(delayFinish(bgTool, 1f));
    }

    private void OnLamp1EnterZone(CollisionEnterTool tool, Collider2D col)
    {
        // Disables dragging and the zone collider so the lamp cannot trigger twice. The tool image
        // fades out while lamp_1 fades to full alpha.
        tool.drag.enabled = false;
        col.enabled = false;
        tool.tool_default_Image.DOFade(0f, 0.5f);
        lamp_1.DOFade(1f, 0.5f).OnComplete(() =>
        {
            // After the fade, the tool snaps home, its image colour (and alpha) is restored to
            // white, and the tool is finished.
            tool.drag.BackImmediate();
            tool.tool_default_Image.color = Color.white;
            tool.finishTool();
        });
    }

    private void OnLamp2EnterZone(CollisionEnterTool tool, Collider2D col)
    {
        // Same steps as the first lamp, applied to lamp_2.
        tool.drag.enabled = false;
        col.enabled = false;
        tool.tool_default_Image.DOFade(0f, 0.5f);
        lamp_2.DOFade(1f, 0.5f).OnComplete(() =>
        {
            tool.drag.BackImmediate();
            tool.tool_default_Image.color = Color.white;
            tool.finishTool();
        });
    }

    private void OnMagicWandEnterZone(CollisionEnterTool tool, Collider2D col)
    {
        // Follows the bg tool's sweep pattern but moves to its first waypoint in 0.2 seconds.
        tool.drag.enabled = false;
        toolsPlate.SetBlock(true);
        if (magicTrail == null)
        {
            magicTrail = tool.tool_default_Image.GetComponentInChildren<ParticleSystem>();
        }
        if (magicTrail != null)
        {
            magicTrail.Play();
        }

        //先来到魔法棒上
        tool.transform.DOMove(MagicWandWayPoints[0], 0.2f).OnComplete(() =>
        {
            string guid = AudioManager.Instance.PlayMusic("LvHome/theStarsFlash");
            //撒花，移动
            tool.transform
            .DOPath(
                MagicWandWayPoints,
                2.5f,
                PathType.CatmullRom,
                PathMode.Full3D,
                10
            )
            .SetEase(Ease.InQuad)
            .OnComplete(() =>
            {
                AudioManager.Instance.StopMusicByGUID(guid);
                // Turns on the scene particles and subscribes the panel opener to the return
                // tween's start, before BackPosition, so the panel opens as the wand starts back,
                // unlike the bg tool, which waits for the tween to end.
                sceneParticle.gameObject.SetActive(true);
                tool.drag.OnTweenStartAction += ShowSceneParitclesBar;
                tool.drag.BackPosition();
                if (magicTrail != null)
                {
                    magicTrail.Stop();
                }
            });
        });
    }

    private void ShowSceneParitclesBar(UGUIDrag drag)
    {
        // Unsubscribes through magicWandTool.drag rather than the passed drag, then builds the
        // scene particle panel the same way as the background panel.
        magicWandTool.drag.OnTweenStartAction -= ShowSceneParitclesBar;
        toolsPlate.HideTools();
        string path_UI = "SecondTool/SceneParticleTools";
        Transform tf = secondTools.loadSecondTools(path_UI);

        ToolsImageLoader loader = tf.GetComponent<ToolsImageLoader>();
        loader.OnSelectItem -= OnSelectSceneParticlePaster;
        loader.OnSelectItem += OnSelectSceneParticlePaster;

        CollisionClickTool[] tools = tf.GetComponentsInChildren<CollisionClickTool>();

        for (int index = 0; index < tools.Length; index++)
        {
            CollisionClickTool tool = tools[index];
            tool.toolIndex = index;
            tool.OnPastered += ChangeSceneParticle;
            tool.lockTool(MiniShopController.ShopType.Tools);
        }

        m_SoundTrigger = 0;
        secondTools.popTools();
    }

    private void ChangeSceneParticle(CollisionClickTool tool)
    {
        // Changes only the texture and start colour of the already active system, indexed by
        // toolIndex; unlike ChangeBg, it plays no one-shot particle.
        ToolsImageLoader loader = secondTools.GetComponentInChildren<ToolsImageLoader>();
        if (loader != null)
        {
            loader.showSelectBtn();
        }

        sceneParticle.material.mainTexture = sceneParticleTextures[tool.toolIndex];
        ParticleSystem.MainModule main = sceneParticle.GetComponent<ParticleSystem>().main;
        main.startColor = sceneParticleColor[tool.toolIndex];

        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        if (m_SoundTrigger % 3 == 0)
        {
            string[] effect = new string[] { "UI/amazing", "UI/perfect", "UI/stunning" };
            AudioManager.Instance.PlaySoundEffect(effect[Random.Range(0, effect.Length)]);
        }
        m_SoundTrigger++;
    }

    private void OnSelectSceneParticlePaster()
    {
        //显示工具 (cardplate & suit background)
        toolsPlate.PopTools(0.5f);
        secondTools.hideTools();

        StartCoroutine(delayFinish(magicWandTool, 1f));
    }

    //开始演绎
    IEnumerator ShowStart()
    {
        // Resets both outfits, hides the plate over 1 second and waits 1.5 seconds before the host
        // line.
        role_N.InitDressUp();
        role_G.InitDressUp();

        toolsPlate.HideTools(1f);

        // Cleared here so the first successful dance tap starts the dance loops.
        isDance = false;

        yield return new WaitForSeconds(1.5f);

        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Right, "Ladies and gentlemen, let's welcome the next participants! They are twin sisters and they will be performing the wonderful White swan and Black swan!", "Lv4/h1", null, name_Host, 1f, 13f));
        // Both the talk's end and the skip button hide the skip button and start TwinsComeIn.
        PlayStoryTalk(true, () =>
        {
            publicBtnListController.HideSkip();
            StartCoroutine(TwinsComeIn());
        });
        ShowSkip(() =>
        {
            publicBtnListController.HideSkip();
            StartCoroutine(TwinsComeIn());
        });
        // The presenter is unfrozen only now, in time for the host's opening animation.
        ani_Presenter.state.TimeScale = 1;
        // 开场动作
        ani_Presenter.state.SetAnimation(0, "kaichang", false);
    }

    IEnumerator TwinsComeIn()
    {
        // Stops the stored ShowStart coroutine if it is still held.
        if (m_Coroutine != null)
        {
            StopCoroutine(m_Coroutine);
            m_Coroutine = null;
        }

        AudioManager.Instance.PlaySoundEffect("Lv4/audienceclapping");

        //鼓掌特效
        aniController_N.show();
        aniController_G.show();

        //参赛者开场动作
        ani_N.state.TimeScale = 1;
        ani_G.state.TimeScale = 1;
        ani_N.state.SetAnimation(0, "kaichang", false);
        ani_G.state.SetAnimation(0, "kaichang", false);
        ani_Presenter.state.ClearTracks();
        ani_Presenter.skeleton.SetToSetupPose();
        ani_Presenter.state.TimeScale = 0;

        // Waits 7.5 seconds for the entrances before switching both dancers to looping standby.
        yield return new WaitForSeconds(3.75f * 2f);

        //起始点待机
        SetNStandby(null);
        SetGStandby(null);

        DanceReady();
    }

    private void DanceReady()
    {
        // Wires the one-shot chain: tapping starts the countdown, and the countdown's end calls
        // StartDance. It then loads a progress bar sized by DanceTipCount and shows the tap
        // prompt.
        tapBegin.OnTapBegin += go321.show321GO;
        go321.OnAnimationEnd += StartDance;

        string path_UI = "SecondTool/DanceProgressBar";
        Transform tf = secondTools.loadSecondTools(path_UI);
        progressBar = tf.GetComponent<ProgressBar>();
        progressBar.InitBar(DanceTipCount);
        secondTools.popTools();

        tapBegin.showTap();
    }

    private void StartDance()
    {
        AudioManager.Instance.PlayBgMusic(danceBGM);

        // Unwires the countdown chain so another tap or countdown end cannot restart the dance. It
        // then waits for the progress bar's finish and shows the dance button.
        tapBegin.OnTapBegin -= go321.show321GO;
        go321.OnAnimationEnd -= StartDance;

        progressBar.OnFinish += DanceFinish;
        danceBtn.ShowDanceBtn(OnDanceBtnClickAction);
    }

    /// <summary>
    /// Takes a TrackEntry to fit Spine's track-entry delegate shape; the shown calls pass null. It
    /// loops the first dancer's standby on track 0.
    /// </summary>
    void SetNStandby(TrackEntry trackEntry)
    {
        ani_N.state.SetAnimation(0, "nv1_daiji_2", true);
    }

    void SetGStandby(TrackEntry trackEntry)
    {
        ani_G.state.SetAnimation(0, "nv2_daiji_2", true);
    }

    private void OnDanceBtnClickAction(GameObject go, bool isSuccess)
    {
        // A miss stops new moves, returns both dancers to standby and plays one of three random
        // fail lines without touching the bar.
        if (!isSuccess)
        {
            isDance = false;
            SetNStandby(null);
            SetGStandby(null);

            string[] audios = new string[] { "Lv4/oops", "Lv4/tryagain", "Lv4/ohno" };
            AudioManager.Instance.PlaySoundEffect(audios[Random.Range(0, audios.Length)]);

            return;
        }

        // A hit removes any finger hint, advances the bar and plays a random praise line.
        if (m_finger != null)
        {
            Destroy(m_finger.gameObject);
            m_finger = null;
        }
        progressBar.UpdateBar();

        string[] effect = new string[] {"Lv3/wonderful", "UI/Nice", "UI/cool", "Lv1/reallygood", "UI/amazing" };
        AudioManager.Instance.PlaySoundEffect(effect[Random.Range(0, effect.Length)]);

        // Only the first successful tap after a miss restarts the two dance loops; a miss sets
        // isDance to false so both loops end after their current move, and loops still waiting on
        // that move are stopped when a later hit starts new ones. This guard keeps extra taps from
        // stacking duplicate coroutines.
        if (!isDance)
        {
            isDance = true;
            if (m_NDance != null) StopCoroutine(m_NDance);
            if (m_GDance != null) StopCoroutine(m_GDance);
            m_NDance = StartCoroutine(NDance());
            m_GDance = StartCoroutine(GDance());
        }
    }

    IEnumerator NDance()
    {
        // Each pass picks one of three moves, since the integer Random.Range(0, 3) returns 0, 1 or
        // 2. It loops the move and waits one full duration, so isDance is checked only between
        // moves.
        while (isDance)
        {
            string ani_N_Name =  null;
            switch (Random.Range(0, 3))
            {
                case 0: ani_N_Name = "nv1_dongzuo_1"; break;
                case 1: ani_N_Name = "nv1_dongzuo_2"; break;
                case 2: ani_N_Name = "nv1_dongzuo_3"; break;
                default: break;
            }
            
            ani_N.state.SetAnimation(0, ani_N_Name, true);
            yield return new WaitForSeconds(ani_N.state.GetCurrent(0).Animation.Duration);
        }
    }

    IEnumerator GDance()
    {
        // Same loop for the second dancer with its own move names; it runs as a separate
        // coroutine, so the two dancers choose moves independently.
        while (isDance)
        {
            string ani_G_Name = null;
            switch (Random.Range(0, 3))
            {
                case 0: ani_G_Name = "nv2_dongzuo1"; break;
                case 1: ani_G_Name = "nv2_dongzuo2"; break;
                case 2: ani_G_Name = "nv2_dongzuo3"; break;
                default: break;
            }

            ani_G.state.SetAnimation(0, ani_G_Name, true);
            yield return new WaitForSeconds(ani_G.state.GetCurrent(0).Animation.Duration);
        }
    }

    private void DanceFinish()
    {
        // Ends the dance loops after their current move, unsubscribes from the bar, hides the
        // button and panel, then starts the ceremony.
        isDance = false;

        progressBar.OnFinish -= DanceFinish;
        danceBtn.HideDanceBtn();

        showToolParticles(Vector3.zero);
        secondTools.hideTools();

        StartCoroutine(StartAwardCeremony());
    }

    //演出结束 颁发奖状
    IEnumerator StartAwardCeremony()
    {
        // Timed sequence: after 1 second the dancers go to standby; 2 seconds later the effects
        // disappear; after 1 more second the ceremony music starts; and after another second the
        // four lines are queued.
        yield return new WaitForSeconds(1f);

        // 表演者动作归为起始点待命动作
        SetNStandby(null);
        SetGStandby(null);

        yield return new WaitForSeconds(2f);
        // 去除得分动画
        aniController_N.disAppear();
        aniController_G.disAppear();

        yield return new WaitForSeconds(1f);

        AudioManager.Instance.PlayBgMusic(autoBGM);

        yield return new WaitForSeconds(1f);

        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Right, "The winner of the national ballerina competition is —- twin sisters, Nikki and Gabbi!", "Lv4/h2", null, name_Host, 0f, 12.5f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Left, "Thank you! Thank you all!", "Lv4/n15", null, name_N, 1.5f, 1.5f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Right, "Our dream has come true! We won!", "Lv4/g15", null, name_G, 1f, 3f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Right, " Let's give them a rousing round of applause!!!!!", "Lv4/h3", null, name_Host, 1.5f, 3.75f));
        PlayStoryTalk(true, () =>
        {
            publicBtnListController.HideSkip();
            // These set each SkeletonAnimation's own timeScale, not the state.TimeScale used
            // elsewhere.
            ani_N.timeScale = 0;
            ani_G.timeScale = 0;
            ani_Presenter.timeScale = 0;
            // Stops the ceremony coroutine when the talk ends or is skipped, so its later timed
            // steps never run after the level ends, and stops the clapping if it has started.
            StopAllCoroutines();
            AudioManager.Instance.StopMusicByGUID(guid);
            delayLevelDone(0.5f);
        });
        ShowSkip(() =>
        {
            publicBtnListController.HideSkip();
            ani_N.timeScale = 0;
            ani_G.timeScale = 0;
            ani_Presenter.timeScale = 0;
            StopAllCoroutines();
            AudioManager.Instance.StopMusicByGUID(guid);
            delayLevelDone(0.5f);
        });

        // 动作动画
        ani_N.state.SetAnimation(0, "lingjiang", false);
        ani_G.state.SetAnimation(0, "lingjiang", false);
        ani_Presenter.state.SetAnimation(0, "lingjiang", false);

        ani_N.state.TimeScale = 0;
        ani_G.state.TimeScale = 0;
        ani_Presenter.state.TimeScale = 1;

        yield return new WaitForSeconds(10f);

        //颁发奖杯
        aniController_N.show();
        aniController_G.show();

        ani_N.state.TimeScale = 1;
        ani_G.state.TimeScale = 1;

        yield return new WaitForSeconds(12f);

        // The clapping loops for 3 seconds and is then stopped by its GUID, kept so the end of the
        // talk can stop it too.
        guid = AudioManager.Instance.PlayMusic("Lv4/audienceclapping", 1, true);
        yield return new WaitForSeconds(3f);
        AudioManager.Instance.StopMusicByGUID(guid);
    }

    public override void levelDone()
    {
        // Resets the dress-up index to Daily and sets every make-up index of both sides to -1
        // before the base level completion runs.
        GameData.Instance.DressUpIndex = (int)MapGirlsController.ClothType.Daily;
        GameData.Instance.NLipIndex = -1;
        GameData.Instance.GLipIndex = -1;
        GameData.Instance.NEyeLashIndex = -1;
        GameData.Instance.GEyeLashIndex = -1;
        GameData.Instance.NEyeShadowIndex = -1;
        GameData.Instance.GEyeShadowIndex = -1;
        GameData.Instance.NEyeBrowIndex = -1;
        GameData.Instance.GEyeBrowIndex = -1;
        GameData.Instance.NMakeUpIndex = -1;
        GameData.Instance.GMakeUpIndex = -1;

        base.levelDone();
    }
}
