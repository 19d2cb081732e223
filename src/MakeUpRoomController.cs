/*
 * Runs a makeup level for two roles, N and G, each with its own lip gloss, painting and clip tool,
 * role, tool plate and MakeUpData record. The isN flag picks which set every handler works on, and
 * it changes only when DoChangeRole swaps the roles after the button press. Dropping the lip gloss
 * tool plays a rubbing tween, then opens a MakeUpView bound to the active role and its data.
 * Painting opens a bar of paster items that set the face makeup, and the clip opens a ClipView.
 * Finished tools are tallied in onToolDone until the completion button appears, and levelDone
 * copies both data records into GameData.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System;

public class MakeUpRoomController : UIController {

	//N
	public CollisionEnterTool lipglossTool_N;
	public CollisionEnterTool paintingTool_N;
	public CollisionClickTool clipTool_N;

	//G
	public CollisionEnterTool lipglossTool_G;
	public CollisionEnterTool paintingTool_G;
	public CollisionClickTool clipTool_G;

	[SerializeField] ToolsPlate toolsPlate_G;

	[SerializeField] public SecondTools secondTools;
	[SerializeField] TrainingRoomRoleChangeBtn roleChangeBtn;

	[SerializeField] UIEffect roleController_N;
	[SerializeField] UIEffect roleController_G;

	[SerializeField] MapGirlsController role_N;
	[SerializeField] MapGirlsController role_G;

	/// <summary>
	/// Counts painting paster picks. ShowLipShadowBar resets it to 0, so the first pick and every
	/// third after it (counts 0, 3, 6) add a voice line.
	/// </summary>
	int m_SoundTrigger;

	FingerTips m_finger;

	/// <summary>
	/// Indices the player chose for one role, where -1 means nothing chosen. MakeUpView writes the
	/// four face fields into the record it is handed, ChangePainting writes makeUpIndex, and
	/// levelDone copies all of them.
	/// </summary>
	public class MakeUpData{
		public int eyeLashIndex = -1;
		public int eyeBrowIndex = -1;
		public int eyeShadowIndex = -1;
		public int lipGlossIndex = -1;
		public int makeUpIndex = -1;

	}

	MakeUpData data_N;
	MakeUpData data_G;

	/// <summary>
	/// True while role N is active. DoChangeRole updates it from the button only after the outgoing
	/// role's hide tween, so handlers that run during that wait still act on the outgoing role.
	/// </summary>
	bool isN = true;



	/// <summary>
	/// Stops all animation tracks, returns both skeletons to their setup pose and clears their data
	/// assets before looping each idle animation on track 0. Both data records are created before
	/// base.Start runs.
	/// </summary>
	protected override void Start()
	{
		role_N.AniController.state.ClearTracks();
		role_G.AniController.state.ClearTracks();

		role_N.AniController.skeleton.SetToSetupPose ();
		role_G.AniController.skeleton.SetToSetupPose ();

		role_N.AniController.SkeletonDataAsset.Clear();
		role_G.AniController.SkeletonDataAsset.Clear();
		
		role_N.AniController.state.SetAnimation(0, "level_3_stand_by_N", true);
		role_G.AniController.state.SetAnimation(0, "level_3_stand_by_G", true);

		data_N = new MakeUpData ();
		data_G = new MakeUpData ();

		isN = true;
		base.Start();

	}

	/// <summary>
	/// Each N tool's finish handler checks the hint with one condition and each G handler with the
	/// reverse. After base.InitLevel, the G plate's tools are added and their count is added to
	/// toolsTotalCount, so onToolDone's total includes them.
	/// </summary>
	protected override void InitLevel(){
		
		role_N.InitDressUp(MapGirlsController.ClothType.Show);
		role_G.InitDressUp(MapGirlsController.ClothType.Show);

		lipglossTool_N.OnEnterZone+=OnLipGlossEnterZone;
		lipglossTool_N.OnFinished += (BaseTool tool) => {
			showToolParticles(Vector3.zero);
			//判断般下一关
			if (CheckFinish(toolsList[0])&&!CheckFinish(toolsList[1])) {
				StartCoroutine(ShowBtnTip());
			}
		};


		paintingTool_N.OnEnterZone+= OnPaintingEnterZone;
		paintingTool_N.OnFinished += (BaseTool tool) => {
			showToolParticles(Vector3.zero);
			//判断般下一关
			if (CheckFinish(toolsList[0])&&!CheckFinish(toolsList[1])) {
				StartCoroutine(ShowBtnTip());
			}
		};


		clipTool_N.OnPastered += OnClipPastered;
		clipTool_N.OnFinished += (BaseTool tool) => {
			//判断般下一关
			if (CheckFinish(toolsList[0])&&!CheckFinish(toolsList[1])) {
				StartCoroutine(ShowBtnTip());
			}
		};

		lipglossTool_G.OnEnterZone+=OnLipGlossEnterZone;
		lipglossTool_G.OnFinished += (BaseTool tool) => {
			showToolParticles(Vector3.zero);
			//判断般下一关
			if (!CheckFinish(toolsList[0])&&CheckFinish(toolsList[1])) {
				StartCoroutine(ShowBtnTip());
			}
		};


		paintingTool_G.OnEnterZone+= OnPaintingEnterZone;
		paintingTool_G.OnFinished += (BaseTool tool) => {
			showToolParticles(Vector3.zero);
			//判断般下一关
			if (!CheckFinish(toolsList[0])&&CheckFinish(toolsList[1])) {
				StartCoroutine(ShowBtnTip());
			}
		};


		clipTool_G.OnPastered += OnClipPastered;
		clipTool_G.OnFinished += (BaseTool tool) => {
			//判断般下一关
			if (!CheckFinish(toolsList[0])&&CheckFinish(toolsList[1])) {
				StartCoroutine(ShowBtnTip());
			}
		};

		base.InitLevel();

		if(toolsPlate_G!=null)
		{
			toolsPlate_G.OnPopTools+=OnShowTools;
			BaseTool[] tools = toolsPlate_G.GetComponentsInChildren<BaseTool>();
			AddTools(tools);
			toolsTotalCount+=tools.Length;
		}

		roleChangeBtn.ChangeState += ChangeRole;

	}

	/// <summary>
	/// Null check because the tool object may be destroyed during the wait.
	/// </summary>
	IEnumerator delayFinish(BaseTool tool,float delay)
	{
		yield return new WaitForSeconds(delay);
		if(tool!=null)
		{
			tool.finishTool();
		}
	}

	/// <summary>
	/// Returns true when every tool has toolFinished set and stops at the first unfinished one. An
	/// empty array returns true.
	/// </summary>
	bool CheckFinish(BaseTool[] tools)
	{
		bool finished = true;
		for (int i = 0; i < tools.Length; i++) {
			if(!tools[i].toolFinished){
				finished = false;
				break;
			}
		}
		return finished;
	}

	IEnumerator ShowBtnTip()
	{
		yield return new WaitForSeconds(1f);
		roleChangeBtn.ShowBtnTip();
	}

	public override void StartGame(){
		base.StartGame ();
		roleController_N.show();
	}

	void ChangeRole(bool isN)
	{
		StartCoroutine(DoChangeRole(isN));
	}

	/// <summary>
	/// Hides the outgoing role and its plate, waits for its disappear tween, takes the new isN from
	/// the button, then shows the incoming role and pops its plate. The button is unlocked only
	/// after the incoming role's show tween time has passed.
	/// </summary>
	IEnumerator DoChangeRole(bool isN)
	{
		if(isN)
		{
			roleController_G.disAppear();
			toolsPlate_G.HideTools(0f);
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
			toolsPlate.HideTools(0f);
			yield return new WaitForSeconds(roleController_N.tweenTimeDisappear);
			this.isN = roleChangeBtn.isN;
			roleController_G.show();
			toolsPlate_G.PopTools();
			yield return new WaitForSeconds(roleController_G.tweenTime);
			roleChangeBtn.LockBtn(false);
		}
	}

	/// <summary>
	/// Ignores tools that are in no toolsList group, and counts each tool name once. Two tools
	/// sharing a toolName therefore add one to toolsFinishedCount, and the completion button
	/// appears only when the count reaches toolsTotalCount exactly.
	/// </summary>
	protected override void onToolDone(BaseTool tool)
	{
		bool isTool = false;
		foreach (var item in toolsList) {
			foreach (var t in item) {
				if(t==tool){
					isTool = true;
					break;
				}
			}
		}

		if (isTool==false) {
			return;
		}

		string toolName = tool.toolName;

		if(isToolFinished(toolName))
			return;
		Debug.Log ("toolDone-------------------->"+ toolName);
		toolsFinishedDic[toolName] = true;
		toolsFinishedCount ++ ;

		Debug.Log(toolsFinishedCount + " / " + toolsTotalCount);
		publicBtnListController.UpdateCheckList(toolName,true);

		if(toolsFinishedCount == toolsTotalCount)
		{
			ShowCompleteBtn();
		}
	}

	private void ShowCompleteBtn()
	{	
		publicBtnListController.ShowNextTipBtn(()=>{
			delayLevelDone(0.5f);
		});
	}

	/// <summary>
	/// Copies both roles' chosen indices, and the Show cloth type, into GameData before
	/// base.levelDone.
	/// </summary>
	public override void levelDone()
	{
		GameData gameData = GameData.Instance;
		gameData.DressUpIndex = (int)MapGirlsController.ClothType.Show;
		gameData.NEyeBrowIndex = data_N.eyeBrowIndex;
		gameData.NEyeLashIndex = data_N.eyeLashIndex;
		gameData.NEyeShadowIndex = data_N.eyeShadowIndex;
		gameData.NLipIndex = data_N.lipGlossIndex;
		gameData.NMakeUpIndex = data_N.makeUpIndex;

		gameData.GEyeBrowIndex = data_G.eyeBrowIndex;
		gameData.GEyeLashIndex = data_G.eyeLashIndex;
		gameData.GEyeShadowIndex = data_G.eyeShadowIndex;
		gameData.GLipIndex = data_G.lipGlossIndex;
		gameData.GMakeUpIndex = data_G.makeUpIndex;

		base.levelDone();
	}

	#region 口红

	/// <summary>
	/// Drag is disabled, and the role button and active plate are blocked, so nothing moves the
	/// tool or switches roles during the tween. The tool travels for 0.2s to a point 0.3 below and
	/// 0.25 left of the collider's centre, then makes 4 yoyo passes of 0.5s to the right point and
	/// back, about 2.2s in all.
	/// </summary>
	void OnLipGlossEnterZone(CollisionEnterTool tool, Collider2D col)
	{
		Indicators.Instance.removeIndicators();

		tool.drag.enabled = false;
		roleChangeBtn.SetBlock(true);
		if(isN)
			toolsPlate.SetBlock (true);
		else
			toolsPlate_G.SetBlock(true);

		// Captured before the tween so the popup opens from where the tool was dropped.
		Vector3 startPos = tool.transform.position;

		Sequence seq = DOTween.Sequence ();
		seq.Append (tool.transform.DOMove (col.bounds.center + 0.3f * Vector3.down + 0.25f * Vector3.left, 0.2f).SetEase (Ease.Linear));
		seq.Append (tool.transform.DOMove (col.bounds.center + 0.3f * Vector3.down + 0.25f * Vector3.right, 0.5f).SetEase (Ease.Linear).SetLoops (4, LoopType.Yoyo));
        seq.OnComplete (()=>{			
			tool.drag.BackPosition();
			if(isN)
				toolsPlate.HideTools(0.5f);
			else
				toolsPlate_G.HideTools(0.5f);
			roleChangeBtn.Hide(0f);
			ShowMakeUpView(startPos);
		}).Play();
	}

	/// <summary>
	/// Loads the N or G popup prefab and parents it under uiCanvas, keeping its local layout.
	/// OnClose brings the plate and button back. OnCloseEnd destroys the view and finishes the
	/// active role's lip gloss tool, which feeds onToolDone.
	/// </summary>
	void ShowMakeUpView(Vector3 startPos)
	{
		
		string resPath = "PopView/MakeUpView_" + (isN?"N":"G");
		GameObject go = Instantiate(MyResoucesLoad.Load<GameObject>(resPath));
		go.transform.SetParent(uiCanvas,false);
		MakeUpView view = go.transform.GetComponent<MakeUpView>();
        view.OnClose += () => {
			if(isN)
				toolsPlate.PopTools(0.5f);
			else
				toolsPlate_G.PopTools(0.5f);
			roleChangeBtn.Show(0f);
		};
		view.OnCloseEnd += () => {
			Destroy(view.gameObject);
			roleChangeBtn.Show(0f);
			if(isN)
				lipglossTool_N.finishTool();
			else
				lipglossTool_G.finishTool();
					
		};
		view.show(startPos,isN?role_N:role_G,isN,isN? data_N:data_G);
	}

	#endregion


	#region 画笔

	/// <summary>
	/// Same rubbing as lip gloss, but 0.5 above the centre and 0.3 to each side. The bar is hooked
	/// to the drag's tween-over event, so it appears only after the tool has returned to its place.
	/// </summary>
	void OnPaintingEnterZone(CollisionEnterTool tool,Collider2D col)
	{
		Indicators.Instance.removeIndicators();
		tool.drag.enabled = false;
		roleChangeBtn.SetBlock(true);
		if(isN)
			toolsPlate.SetBlock (true);
		else
			toolsPlate_G.SetBlock(true);

		Sequence seq = DOTween.Sequence ();
		seq.Append (tool.transform.DOMove (col.bounds.center + 0.5f * Vector3.up + 0.3f * Vector3.left, 0.2f).SetEase (Ease.Linear));
		seq.Append (tool.transform.DOMove (col.bounds.center + 0.5f * Vector3.up + 0.3f * Vector3.right, 0.5f).SetEase (Ease.Linear).SetLoops (4, LoopType.Yoyo));
        seq.OnComplete (()=>{
			tool.drag.OnTweenOverAction+=ShowPaintingBar;
			tool.drag.BackPosition();
		}).Play();
	}

	void ShowPaintingBar(UGUIDrag drag)
	{
		// Unsubscribes first so a later return tween of the same drag does not open the bar again.
		drag.OnTweenOverAction-=ShowPaintingBar;
		roleChangeBtn.Hide(0f);
		if(isN)
			toolsPlate.HideTools(0);
		else
			toolsPlate_G.HideTools(0);
		ShowLipShadowBar();
	}

    /// <summary>
    /// Loads the active role's painting bar. Each paster's toolIndex is its position among the
    /// bar's CollisionClickTool children, so the first child sets makeup 0. Each paster calls
    /// ChangePainting when pasted.
    /// </summary>
    void ShowLipShadowBar()
    {
        string resPath = "SecondTool/PaintingTools_" + (isN?"N":"G");
        Transform bar = secondTools.loadSecondTools(resPath);
        ToolsImageLoader loader = bar.GetComponent<ToolsImageLoader>();
        loader.OnSelectItem += OnSelectPaintingPaster;

        //设置事件
        CollisionClickTool[] items = bar.GetComponentsInChildren<CollisionClickTool>();
        for (int i = 0; i < items.Length; i++)
        {
            CollisionClickTool item = items[i];
            item.toolIndex = i;
            item.OnPastered += ChangePainting;
            item.lockTool(MiniShopController.ShopType.Tools);
        }

        m_SoundTrigger = 0;
        secondTools.popTools();
    }

	/// <summary>
	/// Applies the paster's index to the active role and stores it as makeUpIndex. Repeated picks
	/// overwrite it, so only the last one reaches levelDone.
	/// </summary>
	void ChangePainting(CollisionClickTool tool)
	{
		ToolsImageLoader loader = secondTools.GetComponentInChildren<ToolsImageLoader>();
		if(loader!=null)
		{
			loader.showSelectBtn();
		}
		if(isN){
			role_N.SetMakeUp(MapGirlsController.Role.Nikki,tool.toolIndex);
			data_N.makeUpIndex = tool.toolIndex;
		}else{
			role_G.SetMakeUp(MapGirlsController.Role.Gabbi,tool.toolIndex);
			data_G.makeUpIndex = tool.toolIndex;
		}

        //播放点击音效
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        //每三次点击播放一次语音
        if (m_SoundTrigger % 3 == 0)
        {
            string[] clips = new string[]{
                "UI/amazing",
                "UI/perfect",
                "UI/stunning"
            };
            AudioManager.Instance.PlaySoundEffect(clips[UnityEngine.Random.Range(0,clips.Length)]);
        }
        m_SoundTrigger++;
	}

	/// <summary>
	/// Ends painting: restores the plate and button, hides the bar, and finishes the active
	/// painting tool 1s later through delayFinish.
	/// </summary>
	void OnSelectPaintingPaster()
	{
		if(isN)
			toolsPlate.PopTools(0.5f);
		else
			toolsPlate_G.PopTools(0.5f);
		secondTools.hideTools(0f,true);
		roleChangeBtn.Show(0f);
		StartCoroutine(delayFinish(isN?paintingTool_N:paintingTool_G,1f));
	}

	#endregion


	#region 小夹子

	/// <summary>
	/// Opens the N or G clip popup at the clip's position. Only OnSuccess finishes the tool, so
	/// closing the view without success leaves the clip unfinished.
	/// </summary>
	void OnClipPastered(CollisionClickTool tool)
	{
		string resPath = "PopView/ClipView_" + (isN?"N":"G");
		GameObject go = Instantiate(MyResoucesLoad.Load<GameObject>(resPath));
		go.transform.SetParent(uiCanvas,false);
		ClipView view = go.transform.GetComponent<ClipView>();
		view.OnClose+=()=>{
			if(isN)
				toolsPlate.PopTools(0.5f);
			else
				toolsPlate_G.PopTools(0.5f);
			roleChangeBtn.Show(0f);

		};
		view.OnCloseEnd+=()=>{
			Destroy(view.gameObject);
			roleChangeBtn.Show(0f);
			
		};

		view.OnSuccess+=()=>{
			tool.finishTool();
		};
		view.show(tool.transform.position,isN);
	}

	#endregion

}
