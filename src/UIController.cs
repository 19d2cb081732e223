using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of every scene root (home, map and the five levels). A level starts after preloading and
/// once adShowed is true: InitLevel registers the tools plate, StartGame pops it. Subclasses count
/// finished tools in onToolDone and end the level through levelDone, which hands the level id to
/// the map. It also plays the story dialogues queued in storyTalk.
/// </summary>
public class UIController : BaseLoad
{
    /// <summary>
    /// Set false by SceneLoading while a scene change or its ad is on screen. Starts true, so a
    /// scene started directly runs at once.
    /// </summary>
    public static bool adShowed = true;

    [SerializeField]
    protected ToolsPlate toolsPlate;
    [SerializeField]
    protected PublicBtnListController publicBtnListController;
    /// <summary>
    /// Parent of the pop-up views, the effects and the dialogue view.
    /// </summary>
    [SerializeField]
    protected Transform uiCanvas;
    [SerializeField]
    protected Transform moreGames;

    /// <summary>
    /// [0] holds toolsPlate's tools; AddTools appends further plates (the G plate is [1]).
    /// </summary>
    protected List<BaseTool[]> toolsList = new List<BaseTool[]>();
    protected int toolsTotalCount;
    protected int toolsFinishedCount;
    protected Dictionary<string, bool> toolsFinishedDic = new Dictionary<string, bool>();

    /// <summary>
    /// Lines for the next PlayStoryTalk, which empties the list when the talk ends or is skipped.
    /// </summary>
    protected List<StoryAnimationTalk> storyTalk = new List<StoryAnimationTalk>();

    private Transform m_talkView;
    private Coroutine m_talkCoroutine;
    private Action m_talkComplete;
    private Action m_skipAction;
    private bool m_talkPaused;

    protected virtual void Start()
    {
        // A scene started without the preload manager goes straight to the ready check.
        if (PreLoadResourcesManager.Instance != null)
        {
            PreLoadResourcesManager.Instance.StartPreLoad(() =>
            {
                StartCoroutine(DelayAllReady());
            });
        }
        else
        {
            StartCoroutine(DelayAllReady());
        }
    }

    /// <summary>
    /// The end-of-frame wait lets every Start of the scene run first, so PublicBtnListController
    /// has built its checklist before InitLevel fills it.
    /// </summary>
    protected virtual IEnumerator DelayAllReady()
    {
        yield return new WaitForEndOfFrame();
        while (!adShowed) yield return 0;
        InitLevel();
        StartGame();
    }

    protected virtual void OnEnable()
    {
    }

    /// <summary>
    /// Registers the active tools under toolsPlate (hidden ones are left out) and hooks their
    /// OnFinished to onToolDone, fills the checklist and hooks the plate's hint and the home
    /// button.
    /// </summary>
    protected virtual void InitLevel()
    {
        BaseTool[] tools = toolsPlate.GetComponentsInChildren<BaseTool>();
        toolsList.Add(tools);
        toolsTotalCount += tools.Length;
        foreach (BaseTool tool in tools)
        {
            tool.OnFinished += onToolDone;
        }
        publicBtnListController.InitCheckList(toolsList);

        toolsPlate.OnPopTools += OnShowTools;
        publicBtnListController.OnQuit += quitPage;
    }

    public virtual void StartGame()
    {
        toolsPlate.PopTools();
    }

    /// <summary>
    /// Every level overrides this with its own counting; the base counts nothing.
    /// </summary>
    protected virtual void onToolDone(BaseTool tool)
    {
    }

    /// <summary>
    /// Adds another plate's tools like InitLevel does. toolsTotalCount is left to the caller.
    /// </summary>
    protected void AddTools(BaseTool[] tools)
    {
        toolsList.Add(tools);
        foreach (BaseTool tool in tools)
        {
            tool.OnFinished += onToolDone;
        }
        // The checklist is rebuilt so UpdateCheckList knows the new names.
        publicBtnListController.InitCheckList(toolsList);
    }

    protected bool isToolFinished(string toolName)
    {
        bool finished;
        return toolsFinishedDic.TryGetValue(toolName, out finished) && finished;
    }

    /// <summary>
    /// The plate's hint: the first unfinished tool on screen pulses once.
    /// </summary>
    protected void OnShowTools()
    {
        foreach (BaseTool[] tools in toolsList)
        {
            foreach (BaseTool tool in tools)
            {
                if (!tool.toolFinished && tool.gameObject.activeInHierarchy)
                {
                    tool.transform.DOScale(tool.transform.localScale * 1.2f, 0.3f).SetLoops(2, LoopType.Yoyo);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Vector3.zero stands for the middle of the screen.
    /// </summary>
    protected void showToolParticles(Vector3 pos)
    {
        ShowParticles("1toolstar", pos);
    }

    protected void showStepParticles(Vector3 pos)
    {
        ShowParticles("18stepfinish", pos);
    }

    void ShowParticles(string path, Vector3 pos)
    {
        GameObject particle = Instantiate(MyResoucesLoad.Load<GameObject>(path));
        particle.transform.SetParent(uiCanvas, false);
        particle.transform.position = pos == Vector3.zero ? Native2dScreenUtil.GetScreenCenter() : pos;
    }

    /// <summary>
    /// The level's home button: after a yes, back to the map without completing the level.
    /// </summary>
    protected virtual void quitPage()
    {
        ConfirmPopUpController.CreateAlert().Show("Are you sure you want to return to the map?", delegate (bool result)
        {
            if (result)
            {
                backToMap(true);
            }
        });
    }

    /// <summary>
    /// Subclasses save their looks first. The map reads ToCompleteId, marks the level complete and
    /// plays its story; a level completed before is not handed over again.
    /// </summary>
    public virtual void levelDone()
    {
        if (GameData.Instance.CurrentLevelId > GameData.Instance.CurMaxCompleteLevel)
        {
            GameData.Instance.ToCompleteId = GameData.Instance.CurrentLevelId;
        }
        backToMap(true);
    }

    public void delayLevelDone(float delay)
    {
        StartCoroutine(DoLevelDone(delay));
    }

    IEnumerator DoLevelDone(float delay)
    {
        yield return new WaitForSeconds(delay);
        levelDone();
    }

    public void backToMap(bool showLoading)
    {
        MySceneManager.Instance.replaceScene("MapPage", showLoading, false);
    }

    /// <summary>
    /// Loads the level being played again; level ids are 1-based.
    /// </summary>
    public void replay()
    {
        MySceneManager.Instance.replaceScene(MySceneManager.LevelScenes[GameData.Instance.CurrentLevelId - 1], true,
            false);
    }

    #region ---Story talk---

    /// <summary>
    /// Plays the queued lines in order, then empties storyTalk and calls onComplete. With showSkip
    /// the skip button runs onComplete instead and stops the talk. Only one of the talk's end and
    /// the skip action ever runs: the skip cancels the talk, and a talk that ends clears the skip.
    /// </summary>
    public void PlayStoryTalk(bool showSkip, Action onComplete)
    {
        m_talkComplete = onComplete;
        m_talkPaused = false;
        if (showSkip)
        {
            ShowSkip(onComplete);
        }
        m_talkCoroutine = StartCoroutine(DoPlayStoryTalk());
    }

    public void PauseStoryTalk()
    {
        m_talkPaused = true;
    }

    public void ContinueStoryTalk()
    {
        m_talkPaused = false;
    }

    /// <summary>
    /// Shows the skip button; its tap stops the running talk and calls onSkip. A second call while
    /// the button is up replaces the action, so a tap runs one action only.
    /// </summary>
    public void ShowSkip(Action onSkip)
    {
        bool shown = m_skipAction != null;
        m_skipAction = onSkip;
        if (shown) return;
        publicBtnListController.ClearSkipAction();
        publicBtnListController.OnSkip += OnClickSkip;
        publicBtnListController.ShowSkip();
    }

    /// <summary>
    /// PublicBtnListController clears OnSkip and hides the button itself after this.
    /// </summary>
    void OnClickSkip()
    {
        Action onSkip = m_skipAction;
        m_skipAction = null;
        if (m_talkCoroutine != null)
        {
            StopCoroutine(m_talkCoroutine);
            m_talkCoroutine = null;
        }
        m_talkComplete = null;
        storyTalk.Clear();
        HideTalk();
        if (onSkip != null) onSkip();
    }

    IEnumerator DoPlayStoryTalk()
    {
        for (int i = 0; i < storyTalk.Count; i++)
        {
            StoryAnimationTalk talk = storyTalk[i];
            // Both waits stand still while the talk is paused.
            float time = 0;
            while (time < talk.delay)
            {
                yield return 0;
                if (!m_talkPaused) time += Time.deltaTime;
            }
            ShowTalk(talk);
            time = 0;
            while (time < talk.duration)
            {
                yield return 0;
                if (!m_talkPaused) time += Time.deltaTime;
            }
            HideTalk();
        }

        // Everything is reset before onComplete, which may stop all coroutines or start a new
        // talk.
        m_talkCoroutine = null;
        storyTalk.Clear();
        if (m_skipAction != null)
        {
            m_skipAction = null;
            publicBtnListController.ClearSkipAction();
        }
        Action onComplete = m_talkComplete;
        m_talkComplete = null;
        if (onComplete != null) onComplete();
    }

    void ShowTalk(StoryAnimationTalk talk)
    {
        if (talk.text != null)
        {
            Transform bubble = GetTalkView().Find(talk.side.ToString());
            bubble.Find("Text").GetComponent<Text>().text = talk.text;
            bubble.Find("Name").GetComponent<Image>().sprite = talk.nameSprite;
            bubble.gameObject.SetActive(true);
        }
        AudioManager.Instance.PlaySoundEffect(talk.voicePath, 1, 0);
    }

    void HideTalk()
    {
        if (m_talkView == null) return;
        m_talkView.Find(StoryAnimationTalk.Side.Left.ToString()).gameObject.SetActive(false);
        m_talkView.Find(StoryAnimationTalk.Side.Right.ToString()).gameObject.SetActive(false);
    }

    /// <summary>
    /// The dialogue view (bubbles "Left" and "Right", each with "Text" and "Name") is created under
    /// uiCanvas on the first line shown.
    /// </summary>
    Transform GetTalkView()
    {
        if (m_talkView == null)
        {
            m_talkView = Instantiate(MyResoucesLoad.Load<GameObject>("StoryTalkView")).transform;
            m_talkView.SetParent(uiCanvas, false);
        }
        return m_talkView;
    }

    #endregion
}
