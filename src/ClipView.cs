/*
 * Runs a two-stage nail-care popup: first the rubbing paper, clipper and file must each report
 * finished, then a decorating stage opens with color, stick and diamond layers. The counter
 * Tip1ToolNum is shared by all three tools' OnFinished handlers, and when it reaches zero
 * ChangeTip swaps the tip content, replaces the close button with the done button and wires the
 * decoration buttons. The three icon bars take turns in one scroll content slot. Picking an icon
 * loads a sprite whose path depends on isN and the icon's index. show must be called so that isN
 * is set and Init is attached to OnShow.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core.Easing;


public class ClipView : PopView {
    public RubTool paperTool;
    public CollisionEnterTool nailClipperTool;
    public CollisionEnterTool nailFileTool;

    [SerializeField]
    private Image hand;
    [SerializeField]
    private UIEffect content_0;
    [SerializeField]
    private UIEffect content_1;
    [SerializeField]
    private GameObject btnClose;
    [SerializeField]
    private GameObject btnDone;

    [SerializeField]
    private Sprite[] clipSprites;
    [SerializeField]
    private Image[] nails;
    [SerializeField]
    private Sprite[] nailsSprite;

    [SerializeField]
    private Image nailColor;
    [SerializeField]
    private Image nailStick;
    [SerializeField]
    private Image nailDiamond;

    [SerializeField]
    private ScrollRect scrollBar;
    [SerializeField]
    private RectTransform iconsContent;
    [SerializeField]
    private GameObject btnNailColor;
    [SerializeField]
    private GameObject btnNailStick;
    [SerializeField]
    private GameObject btnNailDiamond;
    [SerializeField]
    private GameObject btnReset;
    [SerializeField]
    private RectTransform nailColorIcons;
    [SerializeField]
    private RectTransform nailStickIcons;
    [SerializeField]
    private RectTransform nailDiamondIcons;

    /// <summary>
    /// The N and G sets are chosen by isN, and the icon index plus ".png" is appended; e.g. index 2
    /// with isN true gives ".../N/NailColor/nail_color_2.png".
    /// </summary>
    private const string N_NailColorPath = "Level3/UI/View/ClipView/N/NailColor/nail_color_";
    private const string N_NailStickPath = "Level3/UI/View/ClipView/N/NailStick/nail_stick_";
    private const string N_NailDiamondPath = "Level3/UI/View/ClipView/N/NailDiamond/nail_diamond_";
    private const string G_NailColorPath = "Level3/UI/View/ClipView/G/NailColor/nail_color_";
    private const string G_NailStickPath = "Level3/UI/View/ClipView/G/NailStick/nail_stick_";
    private const string G_NailDiamondPath = "Level3/UI/View/ClipView/G/NailDiamond/nail_diamond_";


    /// <summary>
    /// Counts real decoration picks so that PlayClickSound speaks only on every third one.
    /// </summary>
    private int m_ClickSound;
    public event Action OnSuccess;
    private bool isN = true;

    /// <summary>
    /// Each tool's OnFinished lowers this by one, and ChangeTip starts only on the step that makes
    /// it exactly zero.
    /// </summary>
    private int Tip1ToolNum = 3;

    /// <summary>
    /// Parks each icon bar 2000 units up and deactivates it, makes the three decoration layers
    /// fully transparent and hides the done button at zero scale.
    /// </summary>
    void Awake()
    {
        nailColorIcons.anchoredPosition = Vector2.up * 2000;
        nailStickIcons.anchoredPosition = Vector2.up * 2000;
        nailDiamondIcons.anchoredPosition = Vector2.up * 2000;
        nailColorIcons.gameObject.SetActive(false);
        nailStickIcons.gameObject.SetActive(false);
        nailDiamondIcons.gameObject.SetActive(false);

        scrollBar.inertia = false;
        nailColor.color = new Color(1, 1, 1, 0);
        nailStick.color = new Color(1, 1, 1, 0);
        nailDiamond.color = new Color(1, 1, 1, 0);
        btnDone.transform.localScale = Vector3.zero;
        btnClose.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Each step waits half a second. The decoration buttons get listeners only after the third
    /// wait, so pressing them earlier does nothing.
    /// </summary>
    IEnumerator ChangeTip()
    {
        yield return new WaitForSeconds(0.5f);
        content_0.disAppear();
        btnClose.transform.DOScale(Vector3.zero, 0.5f);

        yield return new WaitForSeconds(0.5f);
        content_1.show();
        btnDone.transform.DOScale(Vector3.one, 0.5f);
        ResetDecorate();

        yield return new WaitForSeconds(0.5f);
        // The invocation list OnSuccess holds right now is added to OnCloseEnd before hiding. If
        // OnSuccess has no subscribers, nothing is added.
        EventTriggerListener.Get(btnDone).OnDown += (go, eventData) => { OnCloseEnd += OnSuccess; hide(); };
        EventTriggerListener.Get(btnNailColor).OnDown += (go, eventData) => { ShowToolBar(nailColorIcons); AudioManager.Instance.PlaySoundEffect("Lv3/choosecolor"); };
        EventTriggerListener.Get(btnNailStick).OnDown += (go, eventData) => { ShowToolBar(nailStickIcons); AudioManager.Instance.PlaySoundEffect("Lv3/sparkles"); };
        EventTriggerListener.Get(btnNailDiamond).OnDown += (go, eventData) => { ShowToolBar(nailDiamondIcons); AudioManager.Instance.PlaySoundEffect("Lv3/diamonds"); };
        EventTriggerListener.Get(btnReset).OnDown += (go, eventData) => { ResetDecorate(); };
        // The bars are activated before InitToolBar because GetComponentsInChildren without
        // includeInactive skips inactive children.
        nailColorIcons.gameObject.SetActive(true);
        nailStickIcons.gameObject.SetActive(true);
        nailDiamondIcons.gameObject.SetActive(true);

        InitToolBar(nailColorIcons, ChangeColor);
        InitToolBar(nailStickIcons, ChangeStick);
        InitToolBar(nailDiamondIcons, ChangeDiamond);
        ShowToolBar(nailColorIcons);
    }

    /// <summary>
    /// isN is stored before base.show so that later decoration picks read the right path set.
    /// </summary>
    public void show(Vector3 startPos, bool isN)
    {
        this.isN = isN;
        OnShow += Init;
        base.show(startPos);
    }

    /// <summary>
    /// Detaches itself first, so the handlers below are subscribed once even if OnShow fires again.
    /// </summary>
    void Init()
    {
        OnShow -= Init;
        hand.DOFade(1, 0.3f);
        paperTool.OnRubEvent += OnPaperRub;
        paperTool.OnRubSuccessEvent += OnPaperRubSuccess;
        paperTool.OnFinished += (tool) => {
            if ((--Tip1ToolNum) == 0)
            {
                StartCoroutine(ChangeTip());
            }
        };

        nailClipperTool.OnEnterZone += OnClipperEnterZone;
        nailClipperTool.OnFinished += (tool) => {
            // The file stays locked until the clipper has finished, which forces clipper-then-file
            // order.
            nailFileTool.canUse = true;
            if ((--Tip1ToolNum) == 0)
            {
                StartCoroutine(ChangeTip());
            }
        };
        nailFileTool.canUse = false;
        nailFileTool.OnEnterZone += OnFileEnterZone;
        nailFileTool.OnFinished += (tool) => {
            if ((--Tip1ToolNum) == 0)
            {
                StartCoroutine(ChangeTip());
            }
        };

        EventTriggerListener.Get(btnClose).OnDown += (go, eventData) => { hide(); };
    }

    void showStepParticles(Vector3 pos)
    {
        GameObject particle = Instantiate(MyResoucesLoad.Load<GameObject>("18stepfinish"));
        particle.transform.SetParent(content, false);
        particle.transform.position = pos;
    }

    /// <summary>
    /// Alpha falls linearly as the count rises; e.g. rubCount 4 and count 1 gives 0.75, and a count
    /// equal to rubCount gives 0.
    /// </summary>
    void OnPaperRub(RubTool tool, Collider2D col)
    {
        int count = tool.getCount(col.name);
        col.GetComponent<Image>().color = new Color(1, 1, 1, (float)(tool.rubCount - count) / tool.rubCount);
    }

    /// <summary>
    /// Each successful area disables its collider. The method returns early while any collider is
    /// still enabled, so only the last area finishes the tool and sends it back.
    /// </summary>
    void OnPaperRubSuccess(RubTool tool, Collider2D col)
    {
        showStepParticles(col.transform.position);
        col.enabled = false;
        for (int i = 0; i < tool.colliders.Length; i++)
        {
            if (tool.colliders[i].enabled)
            {
                return;
            }
        }
        tool.finishTool();
        tool.drag.BackPosition();
        tool.tool_default_Image.raycastTarget = true;
    }

    void OnClipperEnterZone(CollisionEnterTool tool, Collider2D col)
    {
        // Turning off drag keeps the player from moving the tool while the coroutine animates it.
        tool.drag.enabled = false;
        StartCoroutine(DoClip(tool, col));
    }

    /// <summary>
    /// Moves to each collider's center in 0.5s, then plays three open/close frames of 0.15s each
    /// (0.9s per nail) before swapping that nail's sprite.
    /// </summary>
    IEnumerator DoClip(CollisionEnterTool tool, Collider2D col)
    {
        for (int i = 0; i < tool.colliders.Length; i++)
        {
            yield return tool.transform.DOMove(tool.colliders[i].bounds.center, 0.5f).WaitForCompletion();
            for (int j = 0; j < 3; j++)
            {
                tool.tool_default_Image.sprite = clipSprites[1];
                AudioManager.Instance.PlaySoundEffect("UI/Click");
                yield return new WaitForSeconds(0.15f);
                tool.tool_default_Image.sprite = clipSprites[0];
                yield return new WaitForSeconds(0.15f);
            }
            nails[i].sprite = nailsSprite[i];
            
        }
        tool.tool_default_Image.enabled = true;
        // Colliders are disabled after the loop so the tool cannot enter the zone again and
        // restart the sequence.
        for (int i = 0; i < tool.colliders.Length; i++)
        {
            tool.colliders[i].enabled = false;
        }
        tool.drag.BackPosition();
        tool.finishTool();
        tool.tool_default_Image.raycastTarget = true;
    }

    void OnFileEnterZone(CollisionEnterTool tool, Collider2D col)
    {
        tool.drag.enabled = false;
        StartCoroutine(DoFile(tool, col));
    }

    IEnumerator DoFile(CollisionEnterTool tool, Collider2D col)
    {
        for (int i = 0; i < tool.colliders.Length; i++)
        {
            // Filing shakes the tool toward an offset of (0.3, 0.3) in 4 yo-yo loops of 0.35s
            // (1.4s). An even loop count ends back at the center.
            yield return tool.transform.DOMove(tool.colliders[i].bounds.center, 0.5f).WaitForCompletion();
            string guid = AudioManager.Instance.PlayMusic("Lv1/comb_use");
            yield return tool.transform.DOMove(tool.colliders[i].bounds.center + new Vector3(0.3f, 0.3f), 0.35f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.Linear).WaitForCompletion();
            // The sound was started with PlayMusic, so it is stopped by its returned guid once the
            // shaking ends.
            AudioManager.Instance.StopMusicByGUID(guid);
            nails[i].DOFade(0, 0.2f);
            yield return new WaitForSeconds(1f);
        }
        for (int i = 0; i < tool.colliders.Length; i++)
        {
            tool.colliders[i].enabled = false;
        }
        tool.drag.BackPosition();
        tool.finishTool();
        tool.tool_default_Image.raycastTarget = true;
    }

    /// <summary>
    /// Routes every CollisionClickTool's OnPastered under the bar to the given handler and calls
    /// lockTool on it with the Tools shop type.
    /// </summary>
    private void InitToolBar(RectTransform toolsRect, Action<CollisionClickTool> onPastered)
    {
        var tools = toolsRect.GetComponentsInChildren<CollisionClickTool>();
        if (tools == null) return;
        foreach (var tool in tools)
        {
            tool.OnPastered += onPastered;
            tool.lockTool(MiniShopController.ShopType.Tools, new Vector2(30, -15), 0.75f);
        }
    }

    /// <summary>
    /// Only one bar sits in iconsContent at a time, and the previous one is sent back first. The
    /// content is sized to the bar's width. The bar starts 30% of its width to the right and slides
    /// to 0 over 1s after 0.1s with OutBack.
    /// </summary>
    private void ShowToolBar(RectTransform bar)
    {
        ClearSecondBarContent();
        bar.gameObject.SetActive(true);
        bar.SetParent(iconsContent);
        bar.localScale = Vector3.one;
        bar.anchoredPosition = new Vector2(bar.sizeDelta.x * 0.3f, 0);
        iconsContent.sizeDelta = new Vector2(bar.sizeDelta.x, iconsContent.sizeDelta.y);
        iconsContent.anchoredPosition = Vector2.zero;

        // DOKill stops an earlier slide of this bar, and inertia stays off until the new slide's
        // OnComplete.
        bar.DOKill();
        scrollBar.inertia = false;
        bar.DOAnchorPosX(0, 1).SetDelay(0.1f).SetEase(Ease.OutBack).OnComplete(() => { scrollBar.inertia = true; });
    }

    /// <summary>
    /// Reads only child 0, relying on ShowToolBar keeping at most one bar in iconsContent. That bar
    /// goes back under this view, parked 2000 units up.
    /// </summary>
    private void ClearSecondBarContent()
    {
        if (iconsContent.childCount > 0)
        {
            RectTransform bar = iconsContent.GetChild(0) as RectTransform;
            bar.SetParent(transform);
            bar.anchoredPosition = Vector2.up * 2000;
        }
    }

    private void ChangeColor(CollisionClickTool tool)
    {
        ChangeColor(tool.toolIndex);
    }

    /// <summary>
    /// A negative index hides the layer, which ResetDecorate uses. Otherwise the layer turns white
    /// only in the load callback, so it appears once the sprite is replaced, and the pick is
    /// counted for the voice line.
    /// </summary>
    private void ChangeColor(int index)
    {
        if (index < 0)
        {
            nailColor.color = new Color(1, 1, 1, 0);
            return;
        }

        string path = (isN ? N_NailColorPath : G_NailColorPath) + index + ".png";
        StartCoroutine(LoadSpriteAndReplace(path, nailColor, true, (t) => { nailColor.color = Color.white; }));
        PlayClickSound();
    }

    private void ChangeStick(CollisionClickTool tool)
    {
        ChangeStick(tool.toolIndex);
    }

    private void ChangeStick(int index)
    {
        if (index < 0)
        {
            nailStick.color = new Color(1, 1, 1, 0);
            return;
        }
        string path = (isN ? N_NailStickPath : G_NailStickPath) + index + ".png";
        StartCoroutine(LoadSpriteAndReplace(path, nailStick, true, (t) => { nailStick.color = Color.white; }));
        PlayClickSound();
    }

    private void ChangeDiamond(CollisionClickTool tool)
    {
        ChangeDiamond(tool.toolIndex);
    }

    private void ChangeDiamond(int index)
    {
        if (index < 0)
        {
            nailDiamond.color = new Color(1, 1, 1, 0);
            return;
        }
        string path = (isN ? N_NailDiamondPath : G_NailDiamondPath) + index + ".png";
        StartCoroutine(LoadSpriteAndReplace(path, nailDiamond, true, (t) => { nailDiamond.color = Color.white; }));
        PlayClickSound();
    }

    /// <summary>
    /// Reactivates all bars, clears their toggles and parks every bar not currently in
    /// iconsContent, leaving the shown bar in place. The -1 calls clear the layers without counting
    /// a pick or playing a voice.
    /// </summary>
    private void ResetDecorate()
    {
        nailColorIcons.gameObject.SetActive(true);
        nailStickIcons.gameObject.SetActive(true);
        nailDiamondIcons.gameObject.SetActive(true);
        nailColorIcons.GetComponent<ToggleGroup>().SetAllTogglesOff();
        nailStickIcons.GetComponent<ToggleGroup>().SetAllTogglesOff();
        nailDiamondIcons.GetComponent<ToggleGroup>().SetAllTogglesOff();
        if (nailColorIcons.parent != iconsContent)
        {
            nailColorIcons.anchoredPosition = Vector2.up * 2000;
        }
        if (nailStickIcons.parent != iconsContent)
        {
            nailStickIcons.anchoredPosition = Vector2.up * 2000;
        }
        if (nailDiamondIcons.parent != iconsContent)
        {
            nailDiamondIcons.anchoredPosition = Vector2.up * 2000;
        }
        ChangeColor(-1);
        ChangeStick(-1);
        ChangeDiamond(-1);
    }

    /// <summary>
    /// A voice plays when the count is 0, 3, 6 and so on, which is the 1st, 4th and 7th picks.
    /// </summary>
    private void PlayClickSound()
    {
        if (m_ClickSound % 3 == 0)
        {
            string[] voices = new string[] { "UI/great", "UI/cool", "UI/lovely", "Lv3/sparkles", "Lv3/wowilikeit", "Lv3/wonderful", "UI/stunning", "Lv3/wow", "Lv3/socute" };
            // The integer Random.Range excludes its maximum, so any of the nine entries can be
            // chosen.
            AudioManager.Instance.PlaySoundEffect(voices[UnityEngine.Random.Range(0, voices.Length)]);
        }
        m_ClickSound++;
    }
}
