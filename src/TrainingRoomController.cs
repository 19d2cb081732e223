/*
 * Runs a dress-up level for two characters, N and G, and then hands off to a line-drawing step and
 * a timed training animation. InitLevel wires every tool's events to shared handlers, and those
 * handlers read roleChangeBtn.isN to choose which role controller to dress. onToolDone counts each
 * tool name once, and reaching toolsTotalCount shows the next-tip button, whose callback starts
 * ChangeScene. ChangeScene listens to drawLineUI's step events, and the third step starts
 * DoTraining, which calls levelDone after a fixed wait.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;


public class TrainingRoomController : UIController
{
    [Header("Tools")]
    public CollisionEnterTool clothTool_N = null;
    public CollisionEnterTool shoesTool_N = null;
    public HairRubTool combTool_N = null;
    public CollisionEnterTool clothTool_G = null;
    public CollisionEnterTool shoesTool_G = null;
    public HairRubTool combTool_G = null;
    [SerializeField]
    Transform lockerRoom = null;
    [SerializeField]
    GameObject btnNextTip;
    [SerializeField]
    ToolsPlate toolsPlate_G;
    [SerializeField]
    TrainingRoomRoleChangeBtn roleChangeBtn = null;
    [SerializeField]
    UIEffect npcController_G = null, npcController_N = null;
    [SerializeField]
    TrainingRoomRoleController_G role_G = null;
    [SerializeField]
    TrainingRoomRoleController_N role_N = null;
    [SerializeField]
    UIEffect trainingBg = null;
    [SerializeField]
    AudioClip trainingBGM = null;
    [SerializeField]
    Transform anchorPoint_N, anchorPoint_G;
    [SerializeField]
    TrainingRoomDrawLine drawLineUI;


    protected override void InitLevel()
    {
        clothTool_N.OnEnterZone += OnClothEnterZone;
        // The praise sound plays only while every tool in toolsList[0] is finished and
        // toolsList[1] still has an unfinished tool.
        clothTool_N.OnFinished += (BaseTool tool) => {
            if (CheckFinish(toolsList [0])&& !CheckFinish(toolsList [1])) {
                StartCoroutine (PlayFinishSound ("Lv1/reallygood"));
            }
        };
        shoesTool_N.OnEnterZone += OnShoesEnterZone;
        shoesTool_N.OnFinished += (BaseTool tool) => {
            if (CheckFinish(toolsList [0])&& !CheckFinish(toolsList [1])) {
                StartCoroutine (PlayFinishSound ("Lv1/reallygood"));
            }
        };
        combTool_N.onToolStart.AddListener(OnCombDragStart);
        combTool_N.onToolEnd.AddListener(OnCombDragEnd);
        combTool_N.OnRubSuccessEvent += OnCombSuccess;
        combTool_N.OnRubEvent += OnCombStep;
        combTool_N.OnFinished += (BaseTool tool) => {
            if (CheckFinish(toolsList [0])&& !CheckFinish(toolsList [1])) {
                StartCoroutine (PlayFinishSound ("Lv1/reallygood"));
            }
        };

        // This mirrors the checks above with the groups swapped: a different sound plays only
        // while toolsList[1] is complete and toolsList[0] is not.
        clothTool_G.OnEnterZone += OnClothEnterZone;
        clothTool_G.OnFinished += (BaseTool tool) => {
            if (!CheckFinish(toolsList [0])&& CheckFinish(toolsList [1])) {
                StartCoroutine (PlayFinishSound ("Lv1/fantastic"));
            }
        };
        shoesTool_G.OnEnterZone += OnShoesEnterZone;
        shoesTool_G.OnFinished += (BaseTool tool) => {
            if (!CheckFinish(toolsList [0])&& CheckFinish(toolsList [1])) {
                StartCoroutine (PlayFinishSound ("Lv1/fantastic"));
            }
        };
        combTool_G.onToolStart.AddListener(OnCombDragStart);
        combTool_G.onToolEnd.AddListener(OnCombDragEnd);
        combTool_G.OnRubSuccessEvent += OnCombSuccess;
        combTool_G.OnRubEvent += OnCombStep;
        combTool_G.OnFinished += (BaseTool tool) => {
            if (!CheckFinish(toolsList [0])&& CheckFinish(toolsList [1])) {
                StartCoroutine (PlayFinishSound ("Lv1/fantastic"));
            }
        };


        base.InitLevel();

        // The G plate's tools are added after base initialisation, and their count is added to
        // toolsTotalCount, so the next-tip button also waits for them.
        if (toolsPlate_G != null) {
            toolsPlate_G.OnPopTools += OnShowTools;
            var tools = toolsPlate_G.GetComponentsInChildren<BaseTool>();
            AddTools(tools);
            toolsTotalCount += tools.Length;
        }
        roleChangeBtn.ChangeState += ChangeRole;
    }

    /// <summary>
    /// Returns true only if every tool has toolFinished set. It stops at the first unfinished tool,
    /// and an empty array counts as finished.
    /// </summary>
    bool CheckFinish(BaseTool[] tools) {
        bool finished = true;
        for (int i = 0; i < tools.Length; i++) {
            if (!tools [i].toolFinished) {
                finished = false;
                break;
            }
        }
        return finished;
    }

    /// <summary>
    /// Waits one second, then plays the sound and shows the role-change button's tip.
    /// </summary>
    IEnumerator PlayFinishSound(string url) {
        yield return new WaitForSeconds(1f);
        AudioManager.Instance.PlaySoundEffect(url, 1, 0);
        roleChangeBtn.ShowBtnTip();
    }

    public override void StartGame() {
        npcController_N.show();
        base.StartGame();
    }

    #region btn change role
    void ChangeRole(bool isN) {
        StartCoroutine(DoChangeRole(isN));
    }
    /// <summary>
    /// The outgoing NPC and its plate hide first, and the coroutine waits that NPC's disappear
    /// time. Then the incoming NPC shows and its plate pops. The button is unlocked only after the
    /// incoming tween time has passed. True selects N with toolsPlate, and false selects G with
    /// toolsPlate_G.
    /// </summary>
    IEnumerator DoChangeRole(bool isN) {
        if (isN) {
            npcController_G.disAppear();
            toolsPlate_G.HideTools(0);
            yield return new WaitForSeconds(npcController_G.tweenTimeDisappear);
            npcController_N.show();
            toolsPlate.PopTools(0);
            yield return new WaitForSeconds(npcController_N.tweenTime);
            roleChangeBtn.LockBtn(false);
        } else {
            npcController_N.disAppear();
            toolsPlate.HideTools(0);
            yield return new WaitForSeconds(npcController_N.tweenTimeDisappear);
            npcController_G.show();
            toolsPlate_G.PopTools(0);
            yield return new WaitForSeconds(npcController_G.tweenTime);
            roleChangeBtn.LockBtn(false);
        }
    }

    #endregion

    #region next tip btn

    void ShowNextTipBtn() {
        AudioManager.Instance.PlaySoundEffect("UI/shiny", 1, 0);
        // Pressing the next-tip button hides both tool plates and the role button before the scene
        // change starts.
        publicBtnListController.ShowNextTipBtn(() => {
            toolsPlate.HideTools(0);
            toolsPlate_G.HideTools(0);
            roleChangeBtn.Hide(0);
            StartCoroutine(ChangeScene());
        });
    }

    #endregion



    #region Clothes

    /// <summary>
    /// Disabling the drag and the hit collider stops this drop from firing again. The role that
    /// gets dressed follows the role button's state, not the tool that arrived.
    /// </summary>
    void OnClothEnterZone(CollisionEnterTool tool, Collider2D col) {
        tool.drag.enabled = false;
        col.enabled = false;

        if (roleChangeBtn.isN) {
            role_N.WearCloth();
        } else {
            role_G.WearCloth();
        }
        showToolParticles(col.bounds.center);
        tool.finishTool();
        // After a 0.5 s fade, the tool snaps back to its start and is reset to opaque white, so it
        // shows again at its slot.
        tool.tool_default_Image.DOFade(0, 0.5f).OnComplete(() => {
            tool.drag.BackImmediate();
            tool.tool_default_Image.color = Color.white;
        });
    }

    #endregion

    #region Shoes

    /// <summary>
    /// Same flow as OnClothEnterZone, but calls WearShoes.
    /// </summary>
    void OnShoesEnterZone(CollisionEnterTool tool, Collider2D col) {
        tool.drag.enabled = false;
        col.enabled = false;

        if (roleChangeBtn.isN) {
            role_N.WearShoes();
        } else {
            role_G.WearShoes();
        }
        showToolParticles(col.bounds.center);
        tool.finishTool();
        tool.tool_default_Image.DOFade(0, 0.5f).OnComplete(() => {
            tool.drag.BackImmediate();
            tool.tool_default_Image.color = Color.white;
        });
    }

    #endregion

    #region Comb

    void OnCombDragStart() {
        // DOKill stops a zoom still running from an earlier start or end, so the two scale tweens
        // don't compete.
        lockerRoom.DOKill();
        lockerRoom.DOScale(Vector3.one * 1.2f, 0.5f);

        if (roleChangeBtn.isN) {
            // Indicators go only on comb colliders that are non-null, enabled and active.
            foreach (var _col in combTool_N.colliders) {
                if (_col != null && _col.enabled && _col.gameObject.activeSelf)
                    combTool_N.showIndicator(_col, Vector3.up);
            }
        } else {
            role_G.TakeOffHat();
            foreach (var _col in combTool_G.colliders) {
                if (_col != null && _col.enabled && _col.gameObject.activeSelf)
                    combTool_G.showIndicator(_col, Vector3.up);
            }
        }
    }

    void OnCombDragEnd() {
        lockerRoom.DOKill();
        lockerRoom.DOScale(Vector3.one, 0.5f);
    }

    /// <summary>
    /// Each rub step changes the selected role's hair. The callback, FinishCombTool, only spawns
    /// step particles at the comb's position.
    /// </summary>
    void OnCombStep(HairRubTool tool, Collider2D col) {
        if (roleChangeBtn.isN) {
            role_N.ChangeHair(() => {
                FinishCombTool(tool, col);
            });
        } else {
            role_G.ChangeHair(() => {
                FinishCombTool(tool, col);
            });
        }
    }

    /// <summary>
    /// The hit collider and the drag are disabled and the tool is marked finished. OnCombDragEnd is
    /// called directly to zoom the room back to scale 1, and then the comb returns to its position.
    /// </summary>
    void OnCombSuccess(RubTool tool, Collider2D col) {
        col.enabled = false;
        tool.drag.enabled = false;
        tool.finishTool();
        OnCombDragEnd();

        showToolParticles(col.bounds.center);

        tool.drag.BackPosition();
    }

    void FinishCombTool(HairRubTool tool, Collider2D col) {
        showStepParticles(tool.transform.position);
    }

    #endregion


    /// <summary>
    /// Tools outside every toolsList group are ignored. A name already marked finished returns
    /// early, so repeats, or two tools sharing a name, count once. Because the test is equality,
    /// the next-tip button shows once, when the count first equals toolsTotalCount.
    /// </summary>
    protected override void onToolDone(BaseTool tool)
    {
        bool isTool = false;
        foreach (var toolArr in toolsList) {
            for (int i = 0; i < toolArr.Length; i++) {
                if (toolArr [i] == tool) {
                    isTool = true;
                    break;
                }
            }
        }

        if (isTool == false) {
            return;
        }
        var toolName = tool.toolName;
        if (isToolFinished(toolName))
            return;
        Debug.Log("toolDone-------------------->" + toolName);
        toolsFinishedDic[toolName] = true;
        toolsFinishedCount++;
        Debug.Log(toolsFinishedCount + " / " + toolsTotalCount);
        publicBtnListController.UpdateCheckList(tool.toolName, true);
        if (toolsFinishedCount == toolsTotalCount) {
            ShowNextTipBtn();
        }
    }



    /// <summary>
    /// Both NPCs take one second to move to their anchors with an OutBack ease and take on the
    /// anchors' local scale. After that second, the check button shrinks and the draw-line UI is
    /// shown.
    /// </summary>
    IEnumerator ChangeScene() {
        trainingBg.show();
        role_N.Npc.transform.DOMove(anchorPoint_N.position, 1).SetEase(Ease.OutBack);
        role_G.Npc.transform.DOMove(anchorPoint_G.position, 1).SetEase(Ease.OutBack);
        role_N.Npc.transform.DOScale(anchorPoint_N.localScale, 1);
        role_G.Npc.transform.DOScale(anchorPoint_G.localScale, 1);

        yield return new WaitForSeconds(1);
        publicBtnListController.btnCheck.transform.DOScale(0, 0.3f);
        drawLineUI.OnStepFinish += OnDrawLineFinish;
        drawLineUI.Show();
    }

    /// <summary>
    /// tipIndex is the index of the finished draw-line group. Cases 0 and 1 play a one-shot
    /// animation on N or G and then switch to a looping one. Case 2 starts the training, and any
    /// other index does nothing.
    /// </summary>
    void OnDrawLineFinish(int tipIndex) {
        switch (tipIndex) {
        case 0:
            role_N.Npc.state.SetAnimation(0, "zhuibeidongzuo_qian", false).Complete += (entrys) => {
                role_N.Npc.state.SetAnimation(0, "zhunbeidongzuo_daiji", true);
            };
            break;
        case 1:
            role_G.Npc.state.SetAnimation(0, "zhunbeidongzuo_qian", false).Complete += (entrys) => {
                role_G.Npc.state.SetAnimation(0, "zhunbeidongzuo_daiji", true);
            };
            break;
        case 2:
            StartCoroutine(DoTraining());
            break;
        }
    }

    /// <summary>
    /// Each role chains four one-shot animations through Complete callbacks, and ClearTracks
    /// empties its state before each new one.
    /// </summary>
    IEnumerator DoTraining() {
        yield return new WaitForSeconds(1f);
        AudioManager.Instance.PlayBgMusic(trainingBGM, false);
        role_N.Npc.state.ClearTracks();
        role_N.Npc.state.SetAnimation(0, "zhunbeidongzuo_hou", false).Complete += (entrys_L3) => {
            role_N.Npc.state.ClearTracks();
            role_N.Npc.state.SetAnimation(0, "dongzuo1", false).Complete += (entrys_L4) => {
                role_N.Npc.state.ClearTracks();
                role_N.Npc.state.SetAnimation(0, "dongzuo2", false).Complete += (entrys_L5) => {
                    role_N.Npc.state.ClearTracks();
                    role_N.Npc.state.SetAnimation(0, "dongzuo3", false);
                };
            };
        };

        // G plays at 1.1 times speed, so its chain runs ahead of N's.
        role_G.Npc.state.TimeScale = 1.1f;
        role_G.Npc.state.ClearTracks();
        role_G.Npc.state.SetAnimation(0, "zhunbeidongzuo_hou", false).Complete += (entrys_L3) => {
            role_G.Npc.state.ClearTracks();
            role_G.Npc.state.SetAnimation(0, "dongzuo1", false).Complete += (entrys_L4) => {
                role_G.Npc.state.ClearTracks();
                role_G.Npc.state.SetAnimation(0, "dongzuo2", false).Complete += (entrys_L5) => {
                    role_G.Npc.state.ClearTracks();
                    role_G.Npc.state.SetAnimation(0, "dongzuo3", false);
                };
            };
        };
        // The level ends after a fixed 26 seconds, whether or not the animation chains have
        // finished.
        yield return new WaitForSeconds(26f);
        levelDone();
    }


    /// <summary>
    /// Before the base completion, the dress-up index is set to the training type, and every lip,
    /// lash, shadow, brow and makeup index for both roles is reset to -1.
    /// </summary>
    public override void levelDone() {
        // 进入1级关卡换装
        GameData.Instance.DressUpIndex = (int)MapGirlsController.ClothType.Train;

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
