/*
 * Runs a drawing popup: when the show animation ends, a palette of colour tools slides into a
 * scroll view, and while that palette is the scroll content's first child, holding the mouse
 * button paints onto a render-texture canvas. Clicking a tool picks erase, a rainbow line or a
 * solid colour, with a spoken cheer on some clicks, and the done button hides the palette and
 * closes the view.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SignView : PopView
{
	[Header("Buttons")]
	[SerializeField]
	GameObject btnDone;

	[Header("Icons")]
	[SerializeField]
	ScrollRect scrollBar;
	[SerializeField]
	RectTransform iconsContent;
	[SerializeField]
	RectTransform paintIcons;
	[SerializeField]
	RenderTexturePainter painterCanvas;

	bool m_isInit;
	int m_ClickSound;

	Color32[] paintColors = new Color32[]{
		new Color32(59,208,227,255),
		new Color32(117,32,226,255),
		new Color32(151,38,154,255),

		new Color32(195,17,30,255),
		new Color32(202,91,2,255),
		new Color32(224,50,98,255),

		new Color32(21,181,10,255),
		new Color32(251,243,105,255),
		new Color32(57,67,254,255),
	};
	
	bool m_guided;
	FingerTips m_finger;

	void Awake()
	{
		// Parks the palette 2000 units up and hidden until the view has finished showing.
		paintIcons.anchoredPosition = Vector2.up * 2000F;
		paintIcons.gameObject.SetActive(false);
		scrollBar.inertia = false;
		m_isInit = false;
	}

	protected override void Start ()
	{
		base.Start ();

		OnShowEnd +=()=>{
			paintIcons.gameObject.SetActive(true);
			InitToolBar(paintIcons,SetPaintColor);
			ShowToolBar(paintIcons);
			m_isInit=true;
		};

		EventTriggerListener.Get (btnDone).OnDown += (go, eventData) => {
			Close ();
		};
	}


	void Update ()
	{
		// Drawing is gated on the palette being the shown bar, so input before initialisation or
		// with another bar is ignored.
		if (m_isInit && iconsContent.childCount > 0 && iconsContent.GetChild (0) == paintIcons) {
			if (Input.GetMouseButton (0)) {
				painterCanvas.Drawing (Input.mousePosition, null, false);
			} else if (Input.GetMouseButtonUp (0)) {
				painterCanvas.EndDraw ();
			}
		}
	}


	void Close ()
	{
		paintIcons.gameObject.SetActive(false);

		if (m_finger != null) {
			Destroy (m_finger.gameObject);
			m_finger = null;
		}

		hide ();
	}
	
	void InitToolBar (RectTransform toolsRect,System.Action<CollisionClickTool> onPastered)
	{
		CollisionClickTool[] tools = toolsRect.GetComponentsInChildren<CollisionClickTool>();
		
		if (tools == null) {
			return;
		}
		
		foreach (CollisionClickTool t in tools) {
			t.OnPastered += onPastered;
			t.lockTool (MiniShopController.ShopType.Tools, new Vector2 (30F, -15F), 0.75F);
		}
	}
	
	void ShowToolBar (RectTransform bar)
	{
		ClearSecondBarContent();

		bar.gameObject.SetActive(true);
		bar.SetParent(iconsContent);
		bar.localScale = Vector3.one;
		// The bar starts 30% of its width to the right and eases back to x = 0; a 600-wide bar
		// starts at 180. Inertia stays off until the slide ends.
		bar.anchoredPosition = new Vector2( bar.sizeDelta.x * 0.3F, 0F);
		iconsContent.sizeDelta = new Vector2( bar.sizeDelta.x, iconsContent.sizeDelta.y);
		iconsContent.anchoredPosition = Vector2.zero;


		bar.DOKill (false);
		bar.DOAnchorPosX (0F, 1F).SetDelay (0.1F).SetEase(Ease.OutBack).
			OnComplete (()=>{
			scrollBar.inertia=true;
		});

		if (!m_guided) {
			m_guided=true;
			m_finger = FingerTips.Create();
			if(m_finger!=null)
			{
				m_finger.showTips (
	             painterCanvas.transform.position + Vector3.left, 
	             painterCanvas.transform.position + Vector3.right, 
	             0.85F,3
	             );
			}
		}
	}

	void ClearSecondBarContent ()
	{
		if (iconsContent.childCount > 0) {
			// Only one bar lives under iconsContent; the old one is moved back under this view and
			// parked off-screen.
			RectTransform rt = iconsContent.GetChild (0) as RectTransform;
			rt.SetParent(transform);
			rt.anchoredPosition = Vector2.up * 2000F;
		}
	}

	void SetPaintColor (CollisionClickTool tool)
	{
		SetPaintColor (tool.toolIndex);
	}

	void SetPaintColor (int index)
	{
		
		// toolIndex -2 erases, -1 draws a multicolour line, and 0 to 8 pick a solid colour from
		// paintColors.
		if (index == -2) {
			painterCanvas.isErase = true;
		} else {
			painterCanvas.isErase = false;
			if (index == -1) {
				painterCanvas.paintType = RenderTexturePainter.PaintType.DrawColorfulLine;
			} else {
				painterCanvas.paintType = RenderTexturePainter.PaintType.DrawLine;
				painterCanvas.penColor = paintColors [index];
			}
		}
		PlayClickSound ();
	}

	void PlayClickSound ()
	{
		// Plays a random cheer on every third click, counting from the first: clicks 1, 4, 7
		// speak, the rest are silent.
		if(m_ClickSound %3==0)
		{
			string[] achievements=new string[]{"UI/great","UI/cool","UI/lovely",
				"Lv3/sparkles","Lv3/wowilikeit","Lv3/wonderful","UI/stunning","Lv3/wow","Lv3/socute"};
			AudioManager.Instance.PlaySoundEffect(achievements[Random.Range(0,achievements.Length)],1F,0F);
		}
		m_ClickSound ++;
	}
}
