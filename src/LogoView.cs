/*
 * Runs a two-step pop-up: the user picks one of several logo buttons, then drags that logo's
 * pieces onto their slots. Picking a button unsubscribes every choose button, plays the selection
 * animation and starts PreLoadTip2. PreLoadTip2 loads the chosen group's sprites, then waits until
 * m_curTip leaves 0, which happens when the chosen button's move tween ends, before showing the
 * group. Each fixed piece advances the progress. Once PIECE_COUNT pieces are fixed, the shadow
 * image blinks, the view closes, and OnSuccess gets the chosen index after the close animation
 * ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class LogoView : PopView
{
    /// <summary>
    /// Raised with the chosen group index from OnCloseEnd, only after every piece is fixed; closing
    /// with the close button does not raise it.
    /// </summary>
    public event Action<int> OnSuccess;

    [SerializeField]
    private GameObject btnClose;

    [Header("--------Tip1--------")]
    [SerializeField]
    private Transform chooseContainer;
    [SerializeField]
    private List<CollisionClickTool> chooseBtns;

	[Header("--------Tip2--------")]
    [Header("pieces")]
	[SerializeField]
	private GameObject toolBox;
	[SerializeField]
	private Text txProgress;
    /// <summary>
    /// One per logo, indexed by the choose button's toolIndex; the lists are matched element by
    /// element by index.
    /// </summary>
    [Serializable]
    private class PiecesGroup
    {
        public GameObject tableRoot;
        public GameObject toolRoot;
        public Image pieceShadowRoot;
        public List<RectTransform> piecePoints;
        public List<FixPiece> pieces;
        public List<RectTransform> pieceShadows;
    }
    [SerializeField]
    List<PiecesGroup> lstPieceGourps;

    /// <summary>
    /// The goal is fixed at 4, whatever the list sizes are; both the progress text and the
    /// completion check use it.
    /// </summary>
    private const int PIECE_COUNT = 4;
    private int m_finishPiece;
    /// <summary>
    /// Stays 0 while the user chooses; becomes 1 when the chosen button's move tween completes,
    /// which releases PreLoadTip2.
    /// </summary>
    private int m_curTip;
    private int shooseIndex = -1 ;

    private const string LogoBasePath = "Level5/UI/View/LogoView/";

    protected override void Start()
    {
        base.Start();

        chooseContainer.gameObject.SetActive(true);

        InitTip1();

        txProgress.text = m_finishPiece + "/" + PIECE_COUNT;

    }

    #region Tip1

    //tip1: choose a logo
	private void InitTip1()
	{
        EventTriggerListener.Get(this.btnClose).OnDown += (GameObject go, PointerEventData eventData) =>
        {
            ClosePopup();
        };

        m_curTip = 0;
		//tip1 clicks 
        chooseContainer.gameObject.SetActive(true);

        for (int i=0;i<chooseBtns.Count;i++)
		{
            chooseBtns[i].OnPastered += this.OnPastered;
			chooseBtns[i].lockTool (MiniShopController.ShopType.Tools, new UnityEngine.Vector2 (105, -105), 0.5f);
		}
	}
    //tip1 finish: show Logo FixProgress
    private void OnPastered(CollisionClickTool tool)
    {
        // All buttons are unsubscribed, so a second click cannot start another load.
        for (int i = 0; i < chooseBtns.Count; i++)
        {
            chooseBtns[i].OnPastered -= this.OnPastered ;
        }
        this.Tip1Finish(tool.toolIndex);

        StartCoroutine(this.PreLoadTip2(tool.toolIndex));
    }
	private void Tip1Finish(int chooseIndex)
	{
        shooseIndex = chooseIndex;
        //hide other three
        foreach (var item in chooseBtns)
        {
            // The chosen button fades its default image and moves to (0,110) over 1 s; the others
            // fade all their images over 0.5 s.
            if (chooseIndex == item.toolIndex)
            {
                item.tool_default_Image.DOFade(0, 1f);
                item.transform.DOLocalMove(new Vector3(0, 110, 0), 1f).OnComplete(() =>
                {
                  
                    chooseContainer.gameObject.SetActive(false);

                    m_curTip++;
                });

            }
            else
            {
                var imgs = item.GetComponentsInChildren<Image>();
                foreach (var img in imgs)
                {
                    img.DOFade(0, 0.5f);
                }
            }
        }


        var names = new string[] {"UI/amazing","UI/lovely","UI/great","UI/Nice" };
        AudioManager.Instance.PlaySoundEffect(names[UnityEngine.Random.Range(0, names.Length)]);
    }
	#endregion
	                        
    #region  Tip2

	// tip2 start: show fix pieces， pieces shadow holders,load textures and set positon
    private IEnumerator PreLoadTip2(int index)
    {
        var group = lstPieceGourps[index];
        //set textures
        for (int i = 0; i < group.pieces.Count&&i<group.pieceShadows.Count; i++)
        {
            group.pieces[i].tool_default_Image.color = new Color(1, 1, 1, 0);
            yield return StartCoroutine(LoadSpriteAndReplace(LogoBasePath + "Logo_" + index + "/piece_" + index + "_" + i + ".png", group.pieces[i].tool_default_Image,false));
            yield return StartCoroutine(LoadSpriteAndReplace(LogoBasePath + "Logo_" + index + "/logo_" + index + ".png", group.pieceShadowRoot, false));
        }

        //wait for tip1 end
        while (m_curTip==0)
        {
            yield return null;
        }

        this.toolBox.SetActive(true);

        group.tableRoot.SetActive(true);
        group.toolRoot.SetActive(true);

        yield return new WaitForEndOfFrame();
        InitTip2(group);
    }
	//tip2: drag pieces to logo
	private void InitTip2(PiecesGroup piecesGroup)
	{
		m_finishPiece = 0;
        for (int i = 0; i < piecesGroup.pieces.Count&&i<piecesGroup.piecePoints.Count && i < piecesGroup.pieceShadows.Count; i++)
        {
            piecesGroup.pieces[i].transform.position = piecesGroup.pieceShadows[i].transform.position;
            piecesGroup.pieces[i].gameObject.SetActive(false);
			piecesGroup.pieces[i].drag.enabled = false ;
			piecesGroup.pieces[i].enabled = false ;
            piecesGroup.pieces[i].OnFixed += this.OnPieceFixed;
            piecesGroup.pieces[i].tool_default_Image.color = Color.white;
        }

        StartCoroutine(this.PlayMoveToStratSlotAnim(piecesGroup));
    }
    private IEnumerator PlayMoveToStratSlotAnim(PiecesGroup piecesGroup)
    {
		// After 2 s the pieces appear and move from the shadows to their start points over 0.75 s;
		// dragging is enabled only after that move ends.
		yield return new WaitForSeconds (2);
        for (int i = 0; i < piecesGroup.pieces.Count&&i<piecesGroup.piecePoints.Count; i++)
        {
            piecesGroup.pieces[i].gameObject.SetActive(true);
            piecesGroup.pieces[i].transform.DOLocalMove(piecesGroup.piecePoints[i].localPosition, 0.75f);
        }

		AudioManager.Instance.PlaySoundEffect ("UI/cracking");

		yield return new WaitForSeconds(0.75f);
		AudioManager.Instance.PlaySoundEffect ("Lv5/fixit");

        for (int i = 0; i < piecesGroup.pieces.Count; i++)
        {
            piecesGroup.pieces[i].enabled = true;
			piecesGroup.pieces[i].drag.enabled = true ;
        }
    }
	// tip2 end: let's play
	//a piece fixed
	private void OnPieceFixed(FixPiece tool,Collider2D col)
	{
		//change the index value,set the piece over
        this.AddProgress(tool.collidersContainer.transform.position);
		tool.SetDragEnable(false) ;
        tool.enabled = false;

        StartCoroutine(PlayPlaceItemSuccessAnim(tool));

        AudioManager.Instance.PlaySoundEffect("UI/Click");
    }
	//fix progress
	public void AddProgress(Vector3 pos)
	{

        m_finishPiece++;
        txProgress.text = m_finishPiece+"/"+PIECE_COUNT ;

        GameObject particle = GameObject.Instantiate(MyResoucesLoad.Load<GameObject>("18stepfinish"));
        // The particle is parented without keeping its world position, then placed at the piece's
        // collider container.
        particle.transform.SetParent(GameObject.Find("Level/CanvasUI").transform, false);
        particle.transform.position = pos;

    }
    public IEnumerator PlayPlaceItemSuccessAnim(FixPiece tool)
    {
        // check fix all finished
        if (m_finishPiece >= PIECE_COUNT)
        {
            lstPieceGourps[shooseIndex].pieceShadowRoot.color = Color.white;

            foreach (var item in lstPieceGourps[shooseIndex].pieces)
            {
                item.gameObject.SetActive(false);
            }

            OnCloseEnd+= () =>
            {
                if (OnSuccess != null)
                    OnSuccess(shooseIndex);
            };
            AudioManager.Instance.PlaySoundEffect("Lv5/talent");

            yield return lstPieceGourps[shooseIndex].pieceShadowRoot.DOFade(0.5f,0.5f).SetEase( Ease.Linear).SetLoops(7, LoopType.Yoyo).WaitForCompletion();

            ClosePopup();
        }
    }


    #endregion
    /// <summary>
    /// Stops every coroutine on this view, including any pending load or animation, before hiding.
    /// </summary>
    public void ClosePopup()
    {
        this.StopAllCoroutines();

        hide();
    }
}
