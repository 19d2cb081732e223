/*
 * Runs a dress-up level with two characters, each with its own set of drag and click tools. Only
 * one character is on stage at a time, and isN says which. InitLevel hooks both tool sets to the
 * same handlers, and each handler checks isN to dress the matching character, reveal the next tool
 * in its chain and call finishTool. onToolDone counts finished tools across both tool plates. When
 * all are counted, the characters tween to their anchors and levelDone writes GameData for the
 * next scene.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class LockerRoomController : UIController
{
    /// <summary>
    /// Starts the cloth chain. Pasting it opens a popup, and success swaps it for clothTool_N.
    /// Dropping the cloth brings it back and finishes it.
    /// </summary>
    public CollisionClickTool sartoriusTool_N;
    public CollisionEnterTool clothTool_N;

    public CollisionEnterTool yarnTool_N;
    public CollisionEnterTool accessoriesTool_N;
    public CollisionEnterTool headdressTool_N;

    public CollisionEnterTool shoesTools_N;
    public CollisionClickTool sprayMakeTool_N;
    public RubTool sprayTool_N;

    /// <summary>
    /// The _G fields mirror the _N ones for the second character and are wired to the same handlers
    /// in InitLevel.
    /// </summary>
    public CollisionClickTool sartoriusTool_G;
    public CollisionEnterTool clothTool_G;

    public CollisionEnterTool yarnTool_G;
    public CollisionEnterTool accessoriesTool_G;
    public CollisionEnterTool headdressTool_G;

    public CollisionEnterTool shoesTools_G;
    public CollisionClickTool sprayMakeTool_G;
    public RubTool sprayTool_G;

    /// <summary>
    /// Tool plate for the second character. InitLevel registers its tools and adds them to the
    /// total, next to the base plate.
    /// </summary>
    [SerializeField]
    private ToolsPlate toolsPlate_G;
    [SerializeField]
    private TrainingRoomRoleChangeBtn roleChangeBtn;
    [SerializeField]
    private UIEffect roleController_N;
    [SerializeField]
    private UIEffect roleController_G;
    [SerializeField]
    private LockerRoomRoleController_N role_N;
    [SerializeField]
    private LockerRoomRoleController_G role_G;
    /// <summary>
    /// Spray animators replace the spray tool's image while it is dragged. They start hidden.
    /// </summary>
    [SerializeField]
    private Animator aniSpray_N;
    [SerializeField]
    private Animator aniSpray_G;
    /// <summary>
    /// Targets whose position and localScale the characters tween to in ChangeScene.
    /// </summary>
    [SerializeField]
    private Transform anchorPoint_N;
    [SerializeField]
    private Transform anchorPoint_G;

    /// <summary>
    /// True while the _N character is on stage, and every shared handler branches on it. Only
    /// DoChangeRole updates it, after the outgoing character has finished disappearing.
    /// </summary>
    private bool isN = true;

    /// <summary>
    /// Hides the second link of each chain (cloth, shoes, spray) and both spray animators before
    /// base.Start, so they appear only when the step before them succeeds.
    /// </summary>
    protected override void Start()
    {
        clothTool_N.gameObject.SetActive(false);
        shoesTools_N.gameObject.SetActive(false);
        sprayTool_N.gameObject.SetActive(false);
        aniSpray_N.gameObject.SetActive(false);

        clothTool_G.gameObject.SetActive(false);
        shoesTools_G.gameObject.SetActive(false);
        sprayTool_G.gameObject.SetActive(false);
        aniSpray_G.gameObject.SetActive(false);

        isN = true;

        base.Start();
    }

    /// <summary>
    /// Subscribes every tool event and sets canUse = false on the follow-on tools until the
    /// sartorius tool finishes. It then runs base.InitLevel and appends the second plate's tools.
    /// </summary>
    protected override void InitLevel()
    {
        sartoriusTool_N.OnPastered += OnSartoriusPastered;

        clothTool_N.OnEnterZone += OnClothEnterZone;

        sartoriusTool_N.OnFinished += tool =>
        {
            yarnTool_N.canUse = true;

            accessoriesTool_N.canUse = true;

            headdressTool_N.canUse = true;

            sprayMakeTool_N.canUse = true;

            // Plays the first character's cue only when every tool in toolsList[0] is finished and
            // some tool in toolsList[1] is not. For example, finishing the last _N tool while any
            // _G tool is still open qualifies, but once both groups are done no cue plays.
            if (CheckFinish(toolsList[0]) && !CheckFinish(toolsList[1]))
            {
                StartCoroutine(PlayFinishSound("Lv2/white"));
            }
        };

        // Locked until sartoriusTool_N finishes; the same holds for accessories, headdress and
        // spray making below.
        yarnTool_N.canUse = false;
        yarnTool_N.OnEnterZone += OnYainEnterZone;
        yarnTool_N.OnFinished += tool =>
        {
            if (CheckFinish(toolsList[0]) && !CheckFinish(toolsList[1]))
            {
                StartCoroutine(PlayFinishSound("Lv2/white"));
            }
        };

        accessoriesTool_N.canUse = false;
        accessoriesTool_N.OnEnterZone += OnAccessoriesEnterZone;
        accessoriesTool_N.OnFinished += tool =>
        {
            if (CheckFinish(toolsList[0]) && !CheckFinish(toolsList[1]))
            {
                StartCoroutine(PlayFinishSound("Lv2/white"));
            }
        };

        headdressTool_N.canUse = false;
        headdressTool_N.OnEnterZone += OnHeaddressEnterZone;
        // Shoes belong to the headdress chain. Headdress entering its zone reveals the shoes, and
        // shoes entering theirs finishes the headdress tool.
        shoesTools_N.OnEnterZone += OnShoesEnterZone;
        headdressTool_N.OnFinished += tool =>
        {
            if (CheckFinish(toolsList[0]) && !CheckFinish(toolsList[1]))
            {
                StartCoroutine(PlayFinishSound("Lv2/white"));
            }
        };

        sprayMakeTool_N.canUse = false;
        sprayMakeTool_N.OnPastered += OnSprayMakePastered;

        // onToolStart takes the parameterless OnSprayDragStart overload, which shows the
        // indicator. The drag-event overload is attached later, in OnSprayMakePastered.
        sprayTool_N.onToolStart.AddListener(OnSprayDragStart);
        sprayTool_N.OnRubSuccessEvent += OnSprayRubSuccess;

        sprayMakeTool_N.OnFinished += tool =>
        {
            showToolParticles(Vector3.zero);

            if (CheckFinish(toolsList[0]) && !CheckFinish(toolsList[1]))
            {
                StartCoroutine(PlayFinishSound("Lv2/white"));
            }
        };

        sartoriusTool_G.OnPastered += OnSartoriusPastered;

        clothTool_G.OnEnterZone += OnClothEnterZone;

        sartoriusTool_G.OnFinished += tool =>
        {
            yarnTool_G.canUse = true;

            accessoriesTool_G.canUse = true;

            headdressTool_G.canUse = true;

            sprayMakeTool_G.canUse = true;

            // Mirror of the _N check with the groups swapped. The second character's cue plays
            // when toolsList[1] is complete and toolsList[0] is not.
            if (!CheckFinish(toolsList[0]) && CheckFinish(toolsList[1]))
            {
                StartCoroutine(PlayFinishSound("Lv2/black"));
            }
        };

        yarnTool_G.canUse = false;
        yarnTool_G.OnEnterZone += OnYainEnterZone;
        yarnTool_G.OnFinished += tool =>
        {
            if (!CheckFinish(toolsList[0]) && CheckFinish(toolsList[1]))
            {
                StartCoroutine(PlayFinishSound("Lv2/black"));
            }
        };

        accessoriesTool_G.canUse = false;
        accessoriesTool_G.OnEnterZone += OnAccessoriesEnterZone;
        accessoriesTool_G.OnFinished += tool =>
        {
            if (!CheckFinish(toolsList[0]) && CheckFinish(toolsList[1]))
            {
                StartCoroutine(PlayFinishSound("Lv2/black"));
            }
        };

        headdressTool_G.canUse = false;
        headdressTool_G.OnEnterZone += OnHeaddressEnterZone;
        shoesTools_G.OnEnterZone += OnShoesEnterZone;
        headdressTool_G.OnFinished += tool =>
        {
            if (!CheckFinish(toolsList[0]) && CheckFinish(toolsList[1]))
            {
                StartCoroutine(PlayFinishSound("Lv2/black"));
            }
        };

        sprayMakeTool_G.canUse = false;
        sprayMakeTool_G.OnPastered += OnSprayMakePastered;

        sprayTool_G.onToolStart.AddListener(OnSprayDragStart);
        sprayTool_G.OnRubSuccessEvent += OnSprayRubSuccess;

        sprayMakeTool_G.OnFinished += tool =>
        {
            showToolParticles(Vector3.zero);

            if (!CheckFinish(toolsList[0]) && CheckFinish(toolsList[1]))
            {
                StartCoroutine(PlayFinishSound("Lv2/black"));
            }
        };

        base.InitLevel();

        // When the second plate is present, its BaseTool children are registered and counted.
        // toolsTotalCount then covers both plates, so onToolDone waits for all of them.
        if (toolsPlate_G != null)
        {
            toolsPlate_G.OnPopTools += OnShowTools;

            BaseTool[] tools = toolsPlate_G.GetComponentsInChildren<BaseTool>();
            AddTools(tools);
            toolsTotalCount += tools.Length;
        }

        roleChangeBtn.ChangeState += ChangeRole;
    }

    /// <summary>
    /// Returns true only if every tool has toolFinished set, stopping at the first unfinished one.
    /// An empty array counts as finished.
    /// </summary>
    private bool CheckFinish(BaseTool[] tools)
    {
        bool finished = true;

        for (int i = 0; i < tools.Length; ++i)
        {
            if (!tools[i].toolFinished)
            {
                finished = false;
                break;
            }
        }

        return finished;
    }

    /// <summary>
    /// Waits one second, then plays the cue and shows the tip on the role-change button.
    /// </summary>
    private IEnumerator PlayFinishSound(string url)
    {
        yield return new WaitForSeconds(1);

        AudioManager.Instance.PlaySoundEffect(url);

        roleChangeBtn.ShowBtnTip();
    }

    /// <summary>
    /// Shows the first character at start, matching isN's initial true.
    /// </summary>
    public override void StartGame()
    {
        base.StartGame();

        roleController_N.show();
    }

    private void ChangeRole(bool isN)
    {
        StartCoroutine(DoChangeRole(isN));
    }

    /// <summary>
    /// The argument picks the incoming character; for example, true hides the second character and
    /// its plate, waits for the disappear tween, then shows the first. isN is copied from
    /// roleChangeBtn only after that wait, so handlers firing during it still act on the outgoing
    /// character. LockBtn(false) runs only after the incoming show tween has been waited out.
    /// </summary>
    private IEnumerator DoChangeRole(bool isN)
    {
        if (isN)
        {
            roleController_G.disAppear();
            toolsPlate_G.HideTools(0);
            yield return new WaitForSeconds(roleController_G.tweenTimeDisappear);

            this.isN = roleChangeBtn.isN;
            roleController_N.show();
            toolsPlate.PopTools();
            yield return new WaitForSeconds(roleController_N.tweenTime);
            roleChangeBtn.LockBtn(false);
        }
        else
        {
            roleController_N.disAppear();
            toolsPlate.HideTools(0);
            yield return new WaitForSeconds(roleController_N.tweenTimeDisappear);

            this.isN = roleChangeBtn.isN;
            roleController_G.show();
            toolsPlate_G.PopTools();
            yield return new WaitForSeconds(roleController_G.tweenTime);
            roleChangeBtn.LockBtn(false);
        }
    }

    /// <summary>
    /// Counts a tool only if it sits in one of toolsList's arrays and its toolName is not yet
    /// recorded, so a repeated finish or a second tool with the same name adds nothing. When
    /// toolsFinishedCount reaches toolsTotalCount, both plates and the role button are hidden and
    /// the scene change starts.
    /// </summary>
    protected override void onToolDone(BaseTool tool)
    {
        bool isTool = false;

        // The break leaves only the inner loop; the outer loop keeps scanning, which does not
        // change the result.
        foreach (var toolArray in toolsList)
        {
            for (int i = 0; i < toolArray.Length; ++i)
            {
                if (toolArray[i] == tool)
                {
                    isTool = true;
                    break;
                }
            }
        }

        if (!isTool)
            return;

        string toolName = tool.toolName;

        if (isToolFinished(toolName))
            return;

        Debug.Log("toolDone-------------------->" + toolName);

        toolsFinishedDic[toolName] = true;

        ++toolsFinishedCount;

        Debug.Log(toolsFinishedCount + " / " + toolsTotalCount);

        publicBtnListController.UpdateCheckList(toolName, true);
        if (toolsFinishedCount == toolsTotalCount)
        {
			toolsPlate.HideTools (0);
			toolsPlate_G.HideTools (0);
			roleChangeBtn.Hide(0);

			StartCoroutine(ChangeScene());
        }
    }

    /// <summary>
    /// Both characters move and scale to their anchors over one second, the move with OutBack
    /// overshoot. The three-second wait outlasts the tweens before levelDone runs.
    /// </summary>
    private IEnumerator ChangeScene()
    {
        role_N.Npc.DOMove(anchorPoint_N.position, 1).SetEase(Ease.OutBack);
        role_G.Npc.DOMove(anchorPoint_G.position, 1).SetEase(Ease.OutBack);

        role_N.Npc.DOScale(anchorPoint_N.localScale, 1);
        role_G.Npc.DOScale(anchorPoint_G.localScale, 1);

        yield return new WaitForSeconds(3);

        levelDone();
    }

    /// <summary>
    /// Selects the Show clothing type and resets every makeup index of both characters to -1 before
    /// the base handling.
    /// </summary>
    public override void levelDone()
    {
        GameData.Instance.DressUpIndex = (int)MapGirlsController.ClothType.Show;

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

    /// <summary>
    /// Loads the popup prefab for the current character by its _N or _G suffix and parents it to
    /// uiCanvas without keeping world position. On success the sartorius tool is hidden and the
    /// cloth tool appears. The cloth's sprite becomes the checklist icon under the sartorius tool's
    /// name. The popup object is destroyed on OnCloseEnd.
    /// </summary>
    private void OnSartoriusPastered(CollisionClickTool tool)
    {
        GameObject resGo = MyResoucesLoad.Load<GameObject>("PopView/SartoriusView_" + (isN ? "N" : "G"));
        GameObject go = Instantiate(resGo);
        go.transform.SetParent(uiCanvas, false);
        SartoriusView view = go.transform.GetComponent<SartoriusView>();
        view.OnSuccess += () =>
        {
            showStepParticles(tool.transform.position);
            tool.gameObject.SetActive(false);

            if (isN)
            {
                clothTool_N.gameObject.SetActive(true);
                publicBtnListController.SetCheckIcon(tool.gameObject.name, clothTool_N.tool_default_Image.sprite);
            }
            else
            {
                clothTool_G.gameObject.SetActive(true);
                publicBtnListController.SetCheckIcon(tool.gameObject.name, clothTool_G.tool_default_Image.sprite);
            }

            AudioManager.Instance.PlaySoundEffect("Lv2/socute");
        };
        view.OnClose += () => { };
        view.OnCloseEnd += () =>
        {
            Destroy(view.gameObject);
        };
        view.show(tool.transform.position);
    }

    /// <summary>
    /// Snaps the cloth back and hides it, then re-shows the sartorius tool and finishes that tool,
    /// so the sartorius tool, not the cloth, completes this step.
    /// </summary>
    private void OnClothEnterZone(CollisionEnterTool tool, Collider2D col)
    {
        tool.drag.enabled = false;
        tool.drag.BackImmediate();
        tool.gameObject.SetActive(false);

        if (isN)
        {
            sartoriusTool_N.gameObject.SetActive(true);
            role_N.ChangeCloth();
            sartoriusTool_N.finishTool();
        }
        else
        {
            sartoriusTool_G.gameObject.SetActive(true);
            role_G.ChangeCloth();
            sartoriusTool_G.finishTool();
        }

        showToolParticles(col.bounds.center);
    }

    /// <summary>
    /// Dragging stays disabled after the snap back, so yarn is applied only once.
    /// </summary>
    private void OnYainEnterZone(CollisionEnterTool tool, Collider2D col)
    {
        tool.drag.enabled = false;

        if (isN)
        {
            role_N.AddClothYarn();
        }
        else
        {
            role_G.AddClothYarn();
        }

        tool.finishTool();
        showToolParticles(col.bounds.center);
        tool.drag.BackImmediate();
    }

    /// <summary>
    /// The tool stays hidden while the popup is open. On OnCloseEnd it is restored and snapped
    /// back, whether or not the popup succeeded. Success finishes the current character's
    /// accessories field, not the tool argument.
    /// </summary>
    private void OnAccessoriesEnterZone(CollisionEnterTool tool, Collider2D col)
    {
        tool.gameObject.SetActive(false);
        GameObject resGo = MyResoucesLoad.Load<GameObject>("PopView/AccessoriesView_" + (isN ? "N" : "G"));
        GameObject go = Instantiate(resGo);
        go.transform.SetParent(uiCanvas, false);
        FixView view = go.transform.GetComponent<FixView>();
        view.OnSuccess += () =>
        {
            showToolParticles(col.bounds.center);

            if (isN)
            {
                role_N.WearAccessories();
                accessoriesTool_N.finishTool();
            }
            else
            {
                role_G.WearAccessories();
                accessoriesTool_G.finishTool();
            }
        };
        view.OnClose += () => { };
        view.OnCloseEnd += () =>
        {
            Destroy(view.gameObject);
            tool.gameObject.SetActive(true);
            tool.drag.BackImmediate();
        };
        view.show(col.bounds.center);
    }

    /// <summary>
    /// First half of the headdress chain. The headdress is worn but not finished, and the shoes
    /// tool is revealed with its sprite as the checklist icon.
    /// </summary>
    private void OnHeaddressEnterZone(CollisionEnterTool tool, Collider2D col)
    {
        tool.drag.BackImmediate();
        tool.gameObject.SetActive(false);

        if (isN)
        {
            role_N.WearHeaddress();
            shoesTools_N.gameObject.SetActive(true);
            publicBtnListController.SetCheckIcon(tool.gameObject.name, shoesTools_N.tool_default_Image.sprite);
        }
        else
        {
            role_G.WearHeaddress();
            shoesTools_G.gameObject.SetActive(true);
            publicBtnListController.SetCheckIcon(tool.gameObject.name, shoesTools_G.tool_default_Image.sprite);
        }

        AudioManager.Instance.PlaySoundEffect("Lv2/perfectmatch");

        showToolParticles(col.bounds.center);
    }

    /// <summary>
    /// Second half of the headdress chain. After the shoes change, the headdress tool is re-shown,
    /// snapped back and finished, which runs its OnFinished check.
    /// </summary>
    private void OnShoesEnterZone(CollisionEnterTool tool, Collider2D col)
    {
        tool.drag.BackImmediate();
        tool.gameObject.SetActive(false);

        if (isN)
        {
            role_N.ChangeShoes();
            headdressTool_N.gameObject.SetActive(true);
            headdressTool_N.drag.BackImmediate();
            headdressTool_N.finishTool();
        }
        else
        {
            role_G.ChangeShoes();
            headdressTool_G.gameObject.SetActive(true);
            headdressTool_G.drag.BackImmediate();
            headdressTool_G.finishTool();
        }

        showToolParticles(col.bounds.center);
    }

    /// <summary>
    /// On success the paste handler is removed from this tool so the popup cannot reopen. The spray
    /// maker is hidden, and the spray tool appears with its drag begin, end and tween-over hooks
    /// attached.
    /// </summary>
    private void OnSprayMakePastered(CollisionClickTool tool)
    {
        GameObject resGo = MyResoucesLoad.Load<GameObject>("PopView/SprayMakeView_" + (isN ? "N" : "G"));
        GameObject go = Instantiate(resGo);
        go.transform.SetParent(uiCanvas, false);
        SprayMakeView view = go.transform.GetComponent<SprayMakeView>();
        view.OnSuccess += () =>
        {
            showStepParticles(tool.transform.position);
            tool.OnPastered -= OnSprayMakePastered;
            tool.gameObject.SetActive(false);

            if (isN)
            {
                sprayTool_N.gameObject.SetActive(true);
                publicBtnListController.SetCheckIcon(tool.gameObject.name, sprayTool_N.tool_default_Image.sprite);
                sprayTool_N.drag.OnBeginDragAction += OnSprayDragStart;
                sprayTool_N.drag.OnEndDragAction += OnSprayDragEnd;
                sprayTool_N.drag.OnTweenOverAction += OnSprayTweenOver;
            }
            else
            {
                sprayTool_G.gameObject.SetActive(true);
                publicBtnListController.SetCheckIcon(tool.gameObject.name, sprayTool_G.tool_default_Image.sprite);
                sprayTool_G.drag.OnBeginDragAction += OnSprayDragStart;
                sprayTool_G.drag.OnEndDragAction += OnSprayDragEnd;
                sprayTool_G.drag.OnTweenOverAction += OnSprayTweenOver;
            }
        };
        view.OnClose += () => { };
        view.OnCloseEnd += () =>
        {
            Destroy(view.gameObject);
        };
        view.show(tool.transform.position);
    }

    /// <summary>
    /// Shows the spray indicator 3 units above the spray tool's first collider.
    /// </summary>
    private void OnSprayDragStart()
    {
        if (isN)
        {
            sprayTool_N.showIndicator(sprayTool_N.colliders[0], Vector3.up * 3);
        }
        else
        {
            sprayTool_G.showIndicator(sprayTool_G.colliders[0], Vector3.up * 3);

        }
    }

    /// <summary>
    /// Handle of the looping spray sound; null or empty means none is playing. This keeps a second
    /// drag from starting another loop and lets each stop path stop it only once.
    /// </summary>
    string m_guid;

    /// <summary>
    /// Swaps the spray image for the spraying animation while dragging.
    /// </summary>
    private void OnSprayDragStart(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData data)
    {
        if (isN)
        {
            sprayTool_N.tool_default_Image.gameObject.SetActive(false);
            aniSpray_N.gameObject.SetActive(true);
            aniSpray_N.SetBool("Spray", true);

        }
        else
        {
            sprayTool_G.tool_default_Image.gameObject.SetActive(false);
            aniSpray_G.gameObject.SetActive(true);
            aniSpray_G.SetBool("Spray", true);
        }

        if (string.IsNullOrEmpty(m_guid))
        {
            m_guid = AudioManager.Instance.PlayMusic("Lv2/colorspray_use", 1, true);
        }
    }

    /// <summary>
    /// Stops the spray animation but keeps the animator visible until OnSprayTweenOver runs after
    /// the tool's return tween.
    /// </summary>
    private void OnSprayDragEnd(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData data)
    {
        if (isN)
        {
            aniSpray_N.SetBool("Spray", false);
        }
        else
        {
            aniSpray_G.SetBool("Spray", false);
        }

        if (!string.IsNullOrEmpty(m_guid))
        {
            AudioManager.Instance.StopMusicByGUID(m_guid);
            m_guid = null;
        }
    }

    /// <summary>
    /// Restores the spray tool's image and hides the animator once the return tween ends.
    /// </summary>
    private void OnSprayTweenOver(UGUIDrag drag)
    {
        if (isN)
        {
            sprayTool_N.tool_default_Image.gameObject.SetActive(true);
            aniSpray_N.gameObject.SetActive(false);
        }
        else
        {
            sprayTool_G.tool_default_Image.gameObject.SetActive(true);
            aniSpray_G.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The tween-over hook is attached before BackPosition, so it runs when that return tween ends.
    /// It then hides the spray tool and re-shows the spray maker, which is the tool finished here.
    /// ShowFlash starts the character's endless flash.
    /// </summary>
    private void OnSprayRubSuccess(RubTool tool, Collider2D col)
    {
        tool.drag.OnTweenOverAction += drag =>
        {
            tool.gameObject.SetActive(false);

            if (isN)
            {
                sprayMakeTool_N.gameObject.SetActive(true);
            }
            else
            {
                sprayMakeTool_G.gameObject.SetActive(true);
            }
        };

        if (!string.IsNullOrEmpty(m_guid))
        {
            AudioManager.Instance.StopMusicByGUID(m_guid);
            m_guid = null;
        }


        tool.drag.BackPosition();

        if (isN)
        {
            role_N.ShowFlash();
            sprayMakeTool_N.finishTool();

        }
        else
        {
            role_G.ShowFlash();
            sprayMakeTool_G.finishTool();
        }

    }
}
