/*
 * Runs a pop-up panel where the user paints on a render-texture painter, recolors a background
 * sprite and adds stickers to a container. Awake parks the three tool bars off-screen. When the
 * show animation ends, each bar's CollisionClickTool buttons are wired to a handler and the paint
 * bar is shown. show(startPos, painter, bg, stickContainer) must run before the view opens,
 * because every handler and Update use those three references. Whichever bar is the first child of
 * iconsContent decides what Update does: mouse painting, or pinch-scaling the current stick.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class DIYView: PopView
{
    public Text tx;

    [Header("Buttons")]
    //button close(top right corner)
    [SerializeField]
    private GameObject btnClose;
    //button show the paint tools
    [SerializeField]
    private GameObject btnPaintTool;
    //button add a bg
    [SerializeField]
    private GameObject btnBgColorTool;
    //button add a stick 
    [SerializeField]
    private GameObject btnStickTool;
    //button clear painting color,bg color and sticks
    [SerializeField]
    private GameObject btnReset;

    [Header("Icons")]
    [SerializeField]
    private ScrollRect scrollBar;
    [SerializeField]
    private RectTransform iconsContent;
    [SerializeField]
    private RectTransform paintIcons;
    [SerializeField]
    private RectTransform bgColorIncons;
    [SerializeField]
    private RectTransform stcikIcons;
    [SerializeField]
    private GameObject screenMask;

    private Transform gameLayer;
    /// <summary>
    /// Set only by the four-argument show; they stay null until that call.
    /// </summary>
    private RenderTexturePainter painter;
    private SpriteRenderer bg;
    private Transform stickContainer;

    /// <summary>
    /// Becomes true only after OnShowEnd has wired the bars, so Update does not paint during the
    /// opening animation.
    /// </summary>
    private bool m_isInit;
    /// <summary>
    /// Counts sound-playing clicks; PlayClickSound speaks on counts 0, 3, 6 and so on, so the first
    /// click and every third one after it.
    /// </summary>
    private int m_ClickSound;
    /// <summary>
    /// Makes sure the finger tip is created only on the first ShowToolBar call.
    /// </summary>
    private bool m_guided;
    private FingerTips m_finger;
    /// <summary>
    /// Looked up by tool indexes 0 and up in SetPaintColor; indexes -1 and -2 select modes instead
    /// of a color.
    /// </summary>
    private Color32[] paintColors = new Color32[]{ new Color32(59,208,227,255),new Color32(117,32,226,255),new Color32(151,38,154,255),new Color32(195,17,30,255),
                                                  new Color32(202,91,2,255),new Color32(224,50,98,255),new Color32(21,181,10,255),new Color32(251,243,105,255),new Color32(57,67,254,255)};

    /// <summary>
    /// Looked up by SetBgColor; any index outside 0..Length-1 gives white instead.
    /// </summary>
    private Color32[] bgColors = new Color32[]{new Color32(31,243,99,255),new Color32(245,241,64,255),new Color32(243,148,33,255),new Color32(243,48,31,255),new Color32(35,55,242,255),
                                              new Color32(138,35,242,255),new Color32(35,148,242,255),new Color32(34,243,135,255),new Color32(242,38,234,255),new Color32(242,196,35,255)};
    /// <summary>
    /// Each bar is moved 2000 units up and deactivated until it is first shown; inertia stays off
    /// until the first slide-in tween finishes.
    /// </summary>
    private void Awake()
    {
        paintIcons.anchoredPosition = Vector2.up * 2000;
        bgColorIncons.anchoredPosition = Vector2.up * 2000;
        stcikIcons.anchoredPosition = Vector2.up * 2000;

        paintIcons.gameObject.SetActive(false);
        bgColorIncons.gameObject.SetActive(false);
        stcikIcons.gameObject.SetActive(false);
        scrollBar.inertia = false;

        screenMask.SetActive(false);

        m_isInit = false;
    }
    protected override void Start()
    {
        base.Start();

        // init or showfirst tool bar can ACT
        OnShowEnd += () =>
        {
            paintIcons.gameObject.SetActive(true);
            bgColorIncons.gameObject.SetActive(true);
            stcikIcons.gameObject.SetActive(true);

            InitToolBar(paintIcons, SetPaintColor);
            InitToolBar(bgColorIncons, SetBgColor);
            InitToolBar(stcikIcons, AddStick);

            ShowToolBar(paintIcons);
            m_isInit = true;
        };

        //event binding
        EventTriggerListener.Get(btnPaintTool).OnDown += (GameObject go, PointerEventData eventData) =>
        {
            ShowToolBar(paintIcons);
        };
        EventTriggerListener.Get(btnBgColorTool).OnDown += (GameObject go, PointerEventData eventData) =>
        {
            ShowToolBar(bgColorIncons);
        };
        EventTriggerListener.Get(btnStickTool).OnDown += (GameObject go, PointerEventData eventData) =>
        {
            ShowToolBar(stcikIcons);
        };
        EventTriggerListener.Get(btnReset).OnDown += (GameObject go, PointerEventData eventData) =>
        {
            Reset();
        };
        EventTriggerListener.Get(btnClose).OnDown += (GameObject go, PointerEventData eventData) =>
        {
            Close();
        };
    }

    private void Update()
    {
        // draw color on arm,
        if (m_isInit && iconsContent.childCount > 0 && iconsContent.GetChild(0) ==paintIcons)
        {
            if (Input.GetMouseButton(0))
            {
                painter.Drawing(Input.mousePosition);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                painter.EndDraw();
            }
        }

        // a stick on arm following touche,scale big or small
        if (curStick != null && iconsContent.GetChild(0) == stcikIcons)
        {
            if (Input.touchCount > 1)
            {
                if (!screenMask.activeInHierarchy)
                {
                    screenMask.SetActive(true);
                }

                float dis = (Input.GetTouch(1).position-Input.GetTouch(0).position).magnitude;
                if (lastDis>1)
                {
                    curStick.localScale = Vector3.one * dis/lastDis;
                }
                else
                {
                    lastDis = dis;
                }

            }
            else
            {
                // Clearing lastDis on release makes the next pinch take a fresh start distance.
                lastDis = 0;

                if (screenMask.activeInHierarchy)
                {
                    screenMask.SetActive(false);
                }
            }
        }
        else if (screenMask.activeInHierarchy)
        {
            screenMask.SetActive(false);
        }
    }


    /// <summary>
    /// Stores the painter, background and stick container, then runs the base show with the start
    /// position.
    /// </summary>
    public void show(Vector3 startPos,RenderTexturePainter painter,SpriteRenderer bg,Transform stickContainer)
    {
        this.painter = painter;
        this.bg = bg;
        this.stickContainer = stickContainer;

        show(startPos);

    }

    /// <summary>
    /// Deactivates the bars, turns multitouch off, removes the finger tip and disables every stick
    /// collider, including inactive ones, before hiding.
    /// </summary>
    private void Close()
    {
        paintIcons.gameObject.SetActive(false);
        bgColorIncons.gameObject.SetActive(false);
        stcikIcons.gameObject.SetActive(false);
        Input.multiTouchEnabled = false;
        if (m_finger != null)
        {
            Destroy(m_finger.gameObject);
            m_finger = null;
        }
        
        foreach (var col in stickContainer.GetComponentsInChildren<Collider2D>(true))
        {
            col.enabled = false;
        }

        hide();
    }

    // init icons that can ACT
    private void InitToolBar(RectTransform toolsRect, Action<CollisionClickTool> onPastered)
    {
        var toolBtns = toolsRect.GetComponentsInChildren<CollisionClickTool>();
        if (toolBtns == null)
        {
            return;
        }
        foreach (var btn in toolBtns)
        {
            btn.OnPastered += onPastered;
            btn.lockTool(MiniShopController.ShopType.Tools, new Vector2(30, -15),0.75f);
        }

    }
    /// <summary>
    /// Parks the previous bar, makes this bar the only child of iconsContent, sizes the content to
    /// the bar's width, and slides the bar in from 30% of its width. Example: a bar 1000 wide
    /// starts at x=300 and moves to x=0 over 1 s after a 0.1 s delay with OutBack easing. DOKill
    /// first stops any slide still running on that bar.
    /// </summary>
    private void ShowToolBar(RectTransform bar)
    {
        ClearSecondBarContent();

        bar.gameObject.SetActive(true);
        bar.SetParent(iconsContent);
        bar.localScale = Vector3.one;
        bar.anchoredPosition = new Vector2(bar.sizeDelta.x*0.3f,0);
        iconsContent.sizeDelta = new Vector2(bar.sizeDelta.x,iconsContent.sizeDelta.y);
        iconsContent.anchoredPosition = Vector2.zero;

        bar.DOKill();
        bar.DOAnchorPosX(0, 1).SetDelay(0.1f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            scrollBar.inertia = true;
        });

        if (!m_guided)
        {
            m_guided = true;
            m_finger = FingerTips.Create();
            if (m_finger != null)
            {
                m_finger.showTips(painter.transform.position + Vector3.up, painter.transform.position + Vector3.down,0.85f);
            }

        }
            
        // Stick colliders and multitouch are enabled only while the stick bar is shown, and
        // disabled for the other two bars.
        if (bar == stcikIcons)
        {
            foreach (var col in stickContainer.GetComponentsInChildren<Collider2D>(true))
            {
                col.enabled = true;
            }
            Input.multiTouchEnabled = true;
        }
        else
        {
            foreach (var col in stickContainer.GetComponentsInChildren<Collider2D>(true))
            {
                col.enabled = false;
            }
            Input.multiTouchEnabled = false;
        }
    }
    /// <summary>
    /// Moving the old bar back under this view takes it out of iconsContent, so GetChild(0) in
    /// Update and ShowToolBar then finds only the new bar.
    /// </summary>
    private void ClearSecondBarContent()
    {
        if (iconsContent.childCount > 0)
        {
            var preBar = iconsContent.GetChild(0) as RectTransform;
            preBar.SetParent(this.transform);
            preBar.anchoredPosition = Vector2.up * 2000;
        }
    }

    //color btn  event
    private void SetPaintColor(CollisionClickTool tool)
    {
        this.SetPaintColor(tool.toolIndex);
    }
    /// <summary>
    /// -2 turns on the eraser and keeps the current paint type; -1 selects colorful lines; any
    /// other index selects a solid line in paintColors[index]. Every call counts toward the click
    /// sound.
    /// </summary>
    private void SetPaintColor(int index)
    {
        if ( index == -2 )
        {
            painter.isErase = true;
        }
        else 
        {
            painter.isErase = false;
            if (index==-1)
            {
                painter.paintType = RenderTexturePainter.PaintType.DrawColorfulLine;
            }
            else
            {
                painter.paintType = RenderTexturePainter.PaintType.DrawLine;
                painter.penColor = paintColors[index];
            }
           
        }
        PlayClickSound();
    }

    //bg color btn event
    private void SetBgColor(CollisionClickTool tool)
    {
        this.SetBgColor(tool.toolIndex);
    }
    /// <summary>
    /// Reset passes -1 here to get white.
    /// </summary>
    private void SetBgColor(int index)
    {
        if (index < 0 || index>=bgColors.Length)
        {
            bg.color = Color.white;
        }
        else
        {
            bg.color = bgColors[index];
        }
        PlayClickSound();
    }
  
    //stick bnt event
    private const string StickBasePath = "Level5/Prop/Stickes/stick_";
    /// <summary>
    /// The stick most recently added or dragged; Update pinch-scales it and the shrink tween clears
    /// it when that stick is destroyed.
    /// </summary>
    private Transform curStick;
    float lastDis;
    private void AddStick(CollisionClickTool tool)
    {
        this.AddStick(tool.toolIndex);
    }
    private void AddStick(int index)
    {
        // New sticks are requested only while the container has fewer than 10 children, and a
        // texture that comes back null is ignored.
        if (stickContainer.childCount<10)
        {
            StartCoroutine(LoadTexture(StickBasePath + index + ".png", (Texture2D t) =>
            {
                if (t == null)
                {
                    return;
                }

                InitNewStick(t );
                
                
            }));
        }
    }
    private void InitNewStick(Texture2D texture)
    {

        var newStick = new GameObject(texture.name);
        newStick.transform.parent = stickContainer;
        // The z offset uses childCount after parenting, so each newer stick sits slightly nearer.
        // Example: two existing sticks give a count of 3, so z = -0.03.
        newStick.transform.localPosition = new Vector3(0, 0.6f, -0.01f*stickContainer.childCount);
        newStick.transform.localScale = Vector3.one;
        var render = newStick.AddComponent<SpriteRenderer>();
        // The sprite covers the whole texture and its pivot is at the center.
        render.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f);
        render.sortingLayerName = "Scenery";
        render.sortingOrder = 3;

        var col = newStick.AddComponent<BoxCollider2D>();
        col.isTrigger = true;

        var drager = newStick.AddComponent<SpriteDrag>();
        drager.dragCheckUGUI = true;
        drager.dragOffsetZ = -0.1f;
        drager.isDragOriginPoint = true;
        // When a drag ends, the scale returns to 1. If the stick's position is not over the stick
        // container's own collider on the Default layer, the drag component is removed, the stick
        // shrinks to zero over 0.5 s and is then destroyed.
        drager.OnEndDragAction += (SpriteDrag obj) =>
        {
            obj.transform.localScale = Vector3.one;
            var cols =Physics2D.OverlapPointAll(obj.transform.position,(1<<LayerMask.NameToLayer("Default")));
            if (!CheckStickHover(cols))
            {
                var sticker = obj.transform;
                GameObject.Destroy(obj);
                sticker.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
                {
                    if (curStick==sticker)
                    {
                        curStick = null;
                    }
                    GameObject.Destroy(sticker.gameObject);
                });
            }

        };
        // While a stick is dragged outside the container, its scale wobbles by sin(frameCount)*0.1
        // each frame; back over the container it snaps to 1. The dragged stick becomes the current
        // one.
        drager.OnDragAction += (SpriteDrag obj) =>
         {
             var cols = Physics2D.OverlapPointAll(obj.transform.position, (1 << LayerMask.NameToLayer("Default")));
             if (!CheckStickHover(cols))
             {
                 var delt = Mathf.Sin(Time.frameCount) * 0.1f;
                 drager.transform.localScale += new Vector3(delt, delt, 0);
             }
             else
             {
                 obj.transform.localScale = Vector3.one; 
             }

             if (curStick==null || curStick!=obj.transform)
             {
                 curStick = obj.transform;
             }
         }; 

        if (curStick==null || curStick != newStick.transform)
        {
            curStick = newStick.transform;
        }

         }
    /// <summary>
    /// True only when one of the colliders belongs to the stick container's own transform;
    /// colliders on child sticks do not count. Null input gives false.
    /// </summary>
    private bool CheckStickHover(Collider2D[] cols)
    {
        if (cols==null)
        {
            return false;
        }
        for (int i = 0; i < cols.Length;i++)
        {
            if (cols[i].transform == this.stickContainer)
            {
                return true;
            }
        }
        return false;
    }
    private void RemoveSticks()
    {
        int length = stickContainer.childCount;
        if (length>0)
        {
            // Walks from the last child down; Destroy takes effect at the end of the frame, so
            // childCount does not change during the loop.
            for (int i = length-1; i > -1; i--)
            {
                GameObject.Destroy(stickContainer.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// The bars are activated so their toggles can be reset. Bars not in iconsContent are parked
    /// off-screen again because activating them would show them. Then the paint mode goes to
    /// colorful lines, the canvas is cleared, the background turns white and all sticks are
    /// removed. The two setter calls each advance the click-sound counter.
    /// </summary>
    private void Reset()
    {
        paintIcons.gameObject.SetActive(true);
        bgColorIncons.gameObject.SetActive(true);

        paintIcons.GetComponent<ToggleGroup>().SetAllTogglesOff();
        paintIcons.GetChild(0).GetComponent<Toggle>().isOn = true;
        bgColorIncons.GetComponent<ToggleGroup>().SetAllTogglesOff();
        if (paintIcons.parent != iconsContent)
        {
            paintIcons.anchoredPosition = Vector2.up * 2000;
        }
        if (bgColorIncons.parent != iconsContent)
        {
            bgColorIncons.anchoredPosition = Vector2.up * 2000;
        }
        if (stcikIcons.parent != iconsContent)
        {
            stcikIcons.anchoredPosition = Vector2.up * 2000;
        }


        SetPaintColor(-1);
        painter.ClearCanvas();
        SetBgColor(-1);
        RemoveSticks();
    }
    private void PlayClickSound()
    {
        // Picks one of the voice clips at random.
        if ((m_ClickSound % 3) == 0)
        {
            var names = new string[] { "UI/great", "UI/cool", "UI/lovely", "Lv3/sparkles", "Lv3/wowilikeit", "Lv3/wonderful", "UI/stunning", "Lv3/wow", "Lv3/socute" };
            AudioManager.Instance.PlaySoundEffect(names[UnityEngine.Random.Range(0, names.Length)]);
        }
        m_ClickSound++;
    }

}
