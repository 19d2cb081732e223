/*
 * Runs a popup where the player picks eyebrow, eye shadow, eyelash and lip styles for one role.
 * show stores the role, the N/G flag and the MakeUpData record the caller owns. Each pick applies
 * an index to the role and writes it into that shared record, so the room controller sees it at
 * levelDone. The four icon bars sit parked off-screen until the opening animation ends. After
 * that, ShowToolBar moves one bar at a time into the scroll content and parks the previous one
 * back under the view.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.EventSystems;
using Spine.Unity;
using Spine.Unity.Modules;
using SIS.iOS;

public class MakeUpView : PopView {
	[HeaderAttribute("Buttons")]
	[SerializeField] GameObject btnClose;
	[SerializeField] GameObject btnEyeBrowTool;
	[SerializeField] GameObject btnEyeShadowTool;
	[SerializeField] GameObject btnEyeLashTool;
	[SerializeField] GameObject btnLipGlossTool;
	[SerializeField] GameObject btnReset;
	[HeaderAttribute("Icons")]
	[SerializeField] ScrollRect scrollBar;
	[SerializeField] RectTransform iconsContent;
	[SerializeField] RectTransform eyeBrowIcons;
	[SerializeField] RectTransform eyeShadowIncons;
	[SerializeField] RectTransform eyeLashIcons;
	[SerializeField] RectTransform lipGlossIcons;

	MapGirlsController m_role;

	MakeUpRoomController.MakeUpData m_data;

	int m_ClickSound;
	FingerTips m_finger;
	bool m_isN = true;

	/// <summary>
	/// Parks each bar 2000 units up and inactive so none shows during the opening animation.
	/// Inertia stays off until a bar's slide-in tween completes.
	/// </summary>
	private void Awake()
	{
		eyeBrowIcons.anchoredPosition = Vector2.up * 2000;
		eyeShadowIncons.anchoredPosition = Vector2.up * 2000;
		eyeLashIcons.anchoredPosition = Vector2.up * 2000;
		lipGlossIcons.anchoredPosition = Vector2.up * 2000;
		eyeBrowIcons.gameObject.SetActive(false);
		eyeShadowIncons.gameObject.SetActive(false);
		eyeLashIcons.gameObject.SetActive(false);
		lipGlossIcons.gameObject.SetActive(false);
		scrollBar.inertia = false;
	}

	protected override void Start ()
	{
		base.Start();
		OnShowEnd += () => {
			//显示所有工具bar动画结束后，才让工具bar显示，防止第一个工具条动画不完整
			eyeBrowIcons.gameObject.SetActive(true);
			lipGlossIcons.gameObject.SetActive(true);
			eyeShadowIncons.gameObject.SetActive(true);
			eyeLashIcons.gameObject.SetActive(true);

			//初始化设置
			InitToolBar(eyeBrowIcons,SetEyeBrow);
			InitToolBar(lipGlossIcons,SetLip);
			InitToolBar(eyeShadowIncons,SetEyeShadow);
			InitToolBar(eyeLashIcons,SetEyeLash);
			//设置默认打开的选项
			ShowToolBar(eyeBrowIcons);
		};

		EventTriggerListener.Get (btnEyeBrowTool).OnDown += (GameObject go, PointerEventData eventData) => {
            ShowToolBar(eyeBrowIcons);
            AudioManager.Instance.PlaySoundEffect("Lv3/eyebrows");
        };

		EventTriggerListener.Get (btnLipGlossTool).OnDown += (GameObject go, PointerEventData eventData) => {
            ShowToolBar(lipGlossIcons);
            AudioManager.Instance.PlaySoundEffect("Lv3/lipstick");
        };

		EventTriggerListener.Get (btnEyeShadowTool).OnDown += (GameObject go, PointerEventData eventData) => {
            ShowToolBar(eyeShadowIncons);
            AudioManager.Instance.PlaySoundEffect("Lv3/eyeshadows");
        };

		EventTriggerListener.Get (btnEyeLashTool).OnDown += (GameObject go, PointerEventData eventData) => {
            ShowToolBar(eyeLashIcons);
        };

		EventTriggerListener.Get (btnReset).OnDown += (GameObject go, PointerEventData eventData) => {
            Reset();
		};

		EventTriggerListener.Get(btnClose).OnDown += (GameObject go, PointerEventData eventData) => {
            Close();
        };

	}
		

    /// <summary>
    /// Must run before any icon or reset handler fires, since they all use m_role and m_data.
    /// m_data is the caller's own record, not a copy.
    /// </summary>
    public void show(Vector3 startPos, MapGirlsController role,bool isN,MakeUpRoomController.MakeUpData data){
		base.show(startPos);
		m_role = role;
		m_isN = isN;
		m_data = data;
	}


	void Close(){
		eyeBrowIcons.gameObject.SetActive(false);
		eyeShadowIncons.gameObject.SetActive(false);
		eyeLashIcons.gameObject.SetActive(false);
		lipGlossIcons.gameObject.SetActive (false);
		if (m_finger != null) {
			Destroy(m_finger.gameObject);
			m_finger = null;
		}
		hide();
	}

	/// <summary>
	/// Every CollisionClickTool under the bar gets the handler and a shop lock with offset (30,-15)
	/// and scale 0.75. An empty bar adds nothing.
	/// </summary>
	void InitToolBar(RectTransform toolsRect,Action<CollisionClickTool> onPastered)
	{
		CollisionClickTool[] tools = toolsRect.GetComponentsInChildren<CollisionClickTool>();
		if(tools == null)
			return;
		foreach(CollisionClickTool tool in tools){
			tool.OnPastered += onPastered;
			tool.lockTool(MiniShopController.ShopType.Tools,new Vector2(30,-15),0.75f);
		}    
	}

	/// <summary>
	/// Parks the current bar and moves this bar into the content, starting 30% of its width to the
	/// right. For example, a bar 1000 wide starts at x 300 and slides to 0 over 1s after a 0.1s
	/// delay. Content width is set to the bar width and scrolled to 0, and DOKill stops any earlier
	/// slide of the same bar.
	/// </summary>
	void ShowToolBar(RectTransform bar)
	{
        //清除第二层内容
        ClearSecondBarContent();
        
        //显示工具栏
        bar.gameObject.SetActive(true);
        bar.SetParent(iconsContent);
		bar.localScale = Vector3.one;
		bar.anchoredPosition = new Vector2(bar.sizeDelta.x*0.3f,0);
		iconsContent.sizeDelta = new Vector2(bar.sizeDelta.x,iconsContent.sizeDelta.y);
		iconsContent.anchoredPosition = Vector2.zero;
		bar.DOKill(false);
		bar.DOAnchorPosX(0,1.0f).SetDelay(0.1f).SetEase(Ease.OutBack).OnComplete(()=>{
			scrollBar.inertia = true;
		});
	}

	/// <summary>
	/// Moves only the first child back under the view and 2000 up, so the content is expected to
	/// hold at most one bar.
	/// </summary>
	void ClearSecondBarContent()
	{
		if(iconsContent.childCount>0)
		{
			RectTransform bar = iconsContent.GetChild(0) as RectTransform;
			bar.SetParent(transform);
			bar.anchoredPosition = Vector2.up*2000;
		}
	}


	void SetLip(CollisionClickTool tool)
	{
		SetLip(tool.toolIndex);
        PlayClickSound();
    }

	/// <summary>
	/// The index overload plays no sound, so Reset can reapply saved values silently.
	/// </summary>
	void SetLip(int index)
	{
		m_role.SetLip(m_isN?MapGirlsController.Role.Nikki:MapGirlsController.Role.Gabbi,index);
		m_data.lipGlossIndex = index;
	}


	void SetEyeLash(CollisionClickTool tool)
	{
		SetEyeLash(tool.toolIndex);
        PlayClickSound();
    }

	void SetEyeLash(int index)
	{
		m_role.SetEyeLash(m_isN?MapGirlsController.Role.Nikki:MapGirlsController.Role.Gabbi,index);
		m_data.eyeLashIndex = index;
	}

	void SetEyeShadow(CollisionClickTool tool)
	{
		SetEyeShadow(tool.toolIndex);
        PlayClickSound();
    }

	void SetEyeShadow(int index)
	{
		m_role.SetEyeShadow(m_isN?MapGirlsController.Role.Nikki:MapGirlsController.Role.Gabbi,index);
		m_data.eyeShadowIndex = index;
	}

	void SetEyeBrow(CollisionClickTool tool)
	{
        SetEyeBrow(tool.toolIndex);
        PlayClickSound();
    }

	void SetEyeBrow(int index)
	{
		m_role.SetEyeBrow(m_isN?MapGirlsController.Role.Nikki:MapGirlsController.Role.Gabbi,index);
		m_data.eyeBrowIndex = index;
	}

	/// <summary>
	/// Clears every toggle and keeps bars outside the content parked off-screen while active. It
	/// then reapplies the active role's indices from GameData, which levelDone writes.
	/// </summary>
	void Reset()
    {
        eyeBrowIcons.gameObject.SetActive(true);
        eyeShadowIncons.gameObject.SetActive(true);
        eyeLashIcons.gameObject.SetActive(true);
        lipGlossIcons.gameObject.SetActive(true);

        eyeBrowIcons.GetComponent<ToggleGroup>().SetAllTogglesOff();
        eyeShadowIncons.GetComponent<ToggleGroup>().SetAllTogglesOff();
        eyeLashIcons.GetComponent<ToggleGroup>().SetAllTogglesOff();
        lipGlossIcons.GetComponent<ToggleGroup>().SetAllTogglesOff();

        if (eyeBrowIcons.parent != iconsContent)
        {
            eyeBrowIcons.anchoredPosition = Vector2.up * 2000;
        }
        if (lipGlossIcons.parent != iconsContent)
        {
            lipGlossIcons.anchoredPosition = Vector2.up * 2000;
        }
        if (eyeShadowIncons.parent != iconsContent)
        {
            eyeShadowIncons.anchoredPosition = Vector2.up * 2000;
        }
        if (eyeLashIcons.parent != iconsContent)
        {
            eyeLashIcons.anchoredPosition = Vector2.up * 2000;
        }


        if (m_isN)
        {
            SetLip(GameData.Instance.NLipIndex);
            SetEyeLash(GameData.Instance.NEyeLashIndex);
            SetEyeBrow(GameData.Instance.NEyeBrowIndex);
            SetEyeShadow(GameData.Instance.NEyeShadowIndex);
        }
        else
        {
            SetLip(GameData.Instance.GLipIndex);
            SetEyeLash(GameData.Instance.GEyeLashIndex);
            SetEyeBrow(GameData.Instance.GEyeBrowIndex);
            SetEyeShadow(GameData.Instance.GEyeShadowIndex);
        }

        
    }

    /// <summary>
    /// m_ClickSound starts at 0, so the first pick speaks, then the fourth, seventh and so on.
    /// Every pick still advances the counter.
    /// </summary>
    private void PlayClickSound()
    {
        if (m_ClickSound % 3 == 0)
        {
            string[] voices = new string[]{
            "UI/great",
            "UI/cool",
            "UI/lovely",
            "Lv3/sparkles",
            "Lv3/wowilikeit",
            "Lv3/wonderful",
            "UI/stunning",
            "Lv3/wow",
            "Lv3/socute"
        };
            AudioManager.Instance.PlaySoundEffect(voices[UnityEngine.Random.Range(0, voices.Length)]);
        }
        m_ClickSound++;
    }
}
