/*
 * Popup for mixing a spray: the player drags bottles into a vat, then rubs a magic wand to fill a
 * progress bar, after which a particle flies along a path into a spray bottle and the view closes.
 * Only one bottle can be dragged at a time; each push fades in the next vat stage image, and each
 * success advances m_pushed. At five successes the bottles are locked and the wand and progress
 * bar appear. Wand rub events drive the bar, and rub success runs DoFinish, which ends by hooking
 * OnSuccess to OnCloseEnd and hiding.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using System;

public class SprayMakeView : PopView {

	public event Action OnSuccess;

	[SerializeField]
	GameObject btnClose;

	[SerializeField]
	BottleTool[] bottles;

	int m_pushed;

	[SerializeField]
	UnityEngine.UI.Image[] vatState;

	[SerializeField]
	UIEffect magicWand; 

	[SerializeField]
	RubTool magicWandTool;

	[SerializeField]
	ParticleSystem rubParticle;

	[SerializeField]
	UIEffect sprayBottle;

	[SerializeField]
	UnityEngine.UI.Image sprayBottleSolutions;

	[SerializeField]
	UIEffect progressBar;

	[SerializeField]
	UnityEngine.UI.Image bar;

	[SerializeField]
	ParticleSystem solutionPariticle;

	[SerializeField]
	Transform[] solutionPariticlePath;

	FingerTips m_finger;

	bool m_isShowGuide;

	protected override void Start () {
		bar.fillAmount = 0;
		base.Start ();
		sprayBottleSolutions.color = new Color (1, 1, 1, 0);
		for (int i = 0; i < vatState.Length; i++) {
			vatState[i].color = new Color (1, 1, 1, 0);;
		}
		OnShowEnd += Init;
	}

	void Init(){
		if(null==m_finger){
			m_finger = FingerTips.Create (content);
		}
		m_finger.showTips(bottles[0].transform.position,bottles[0].collidersContainer.position,1,-1);

		for (int i = 0; i < bottles.Length; i++) {
            // Starting a drag on one bottle disables every other bottle's drag, and ending it
            // re-enables them, so only one bottle moves at a time.
            bottles[i].drag.OnBeginDragAction += (UGUIDrag drag, PointerEventData data) => {
                if (null != m_finger) {
                    GameObject.Destroy(m_finger.gameObject);
                    m_finger = null;
                }
                for (int j = 0; j < bottles.Length; j++) {
                    if (drag != bottles[j].drag)
                        bottles[j].drag.enabled = false;
                }
            };

            bottles[i].drag.OnEndDragAction += (UGUIDrag drag, PointerEventData data) => {
                for (int j = 0; j < bottles.Length; j++) {
                    if (drag != bottles[j].drag)
                        bottles[j].drag.enabled = true;
                }
            };

            bottles[i].OnPush += OnBottlePush;
			bottles[i].OnSuccess += OnBottleSuccess;
		}



		EventTriggerListener.Get(btnClose).OnDown += (GameObject go, PointerEventData eventData) => {
			if(null!=m_finger){
				GameObject.Destroy(m_finger.gameObject);
				m_finger = null;
			}
			hide();
		};
	}

	void OnBottlePush(){
		// Stops indexing past the vat images when more pushes arrive than there are stages.
		if (m_pushed >= vatState.Length) {
			return;
		}
		// m_pushed only grows in OnBottleSuccess, so push k shows vatState[k]. For example, a push
		// with m_pushed 2 fades in stage 2 and then clears stage 1.
		vatState [m_pushed].DOFade (1, 1.5f).OnComplete ( () => {
			if (m_pushed > 0) {
				vatState [m_pushed -1].color = new Color (1, 1, 1, 0);
			}
		});
	}

	void OnBottleSuccess(BottleTool tool){
		for(int i=0;i<bottles.Length;i++){
			// A success re-enables every bottle, undoing the lock set by the begin-drag handler.
			bottles [i].drag.enabled = true;
		}
		m_pushed++;
		if (m_pushed == 5) {
			ShowMagicWand ();

			for(int i=0;i<bottles.Length;i++){
				bottles [i].drag.enabled = false;
			}
		}
	}

	void ShowMagicWand(){
		m_isShowGuide = false;

		magicWand.transform.parent = content;
		progressBar.transform.parent = content;

		magicWand.show ();

        magicWandTool.drag.OnBeginDragAction += OnMagicWandBeginDrag;

 
        magicWandTool.OnRubEvent += OnMagicWandRub;
		magicWandTool.OnRubSuccessEvent += OnMagicWandRubSuccess;

		progressBar.show ();
	}

    void OnMagicWandBeginDrag(UGUIDrag drag, PointerEventData data) {
        // The looping finger hint sweeps left to right across the wand's target only on the first
        // drag; the first rub destroys it.
        if (!m_isShowGuide) {
            if (null == m_finger) {
                m_finger = FingerTips.Create(content);
            }
            m_finger.transform.position = magicWandTool.collidersContainer.position + Vector3.left;
            m_finger.transform.DOMove(magicWandTool.collidersContainer.position + Vector3.right, 1).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            m_isShowGuide = true;
        }
    }

    void OnMagicWandRub(RubTool tool, Collider2D col){
		if(null!=m_finger){
			GameObject.Destroy(m_finger.gameObject);
			m_finger = null;
		}
		if (!rubParticle.isPlaying) {
			rubParticle.Play ();
		}

		// The bar shows rub progress on this collider; for example, 3 counted rubs with rubCount
		// 12 give 0.25.
		bar.fillAmount = (float)tool.getCount (col.name) / tool.rubCount;
	}

	void OnMagicWandRubSuccess(RubTool tool, Collider2D col){
		// Disables the wand and the target collider so that no further rub can trigger success
		// again during the finish sequence.
		tool.drag.enabled = false;
		col.enabled = false;
		tool.drag.BackPosition ();

		StartCoroutine (DoFinish (tool, col));
	}

	IEnumerator DoFinish(RubTool tool,Collider2D col){
		GameObject particle = GameObject.Instantiate (MyResoucesLoad.Load<GameObject> ("18stepfinish"));
		particle.transform.SetParent (content,false);
		particle.transform.position = col.transform.position;

		sprayBottle.transform.parent = content;
		progressBar.transform.parent = transform;
		progressBar.disAppear ();

		yield return new WaitForSeconds (0.5f);

		sprayBottle.show ();

		yield return new WaitForSeconds (0.5f);

		// The path is built from the marker transforms' world positions; at least one marker is
		// required because the particle starts at path[0].
		List<Vector3> path = new List<Vector3> ();
		foreach (Transform t in solutionPariticlePath) {
			path.Add (t.position);
		}
		solutionPariticle.gameObject.SetActive (true);
		solutionPariticle.transform.position = path [0];
		AudioManager.Instance.PlaySoundEffect ("LvHome/theStarsFlash");
		yield return solutionPariticle.transform.DOPath (path.ToArray (),2,PathType.Linear).WaitForCompletion();
		solutionPariticle.Stop ();

		GameObject star = GameObject.Instantiate (MyResoucesLoad.Load<GameObject> ("1toolstar"));
		star.transform.SetParent (content, false);
		star.transform.position = sprayBottle.transform.position;

		yield return sprayBottleSolutions.DOFade (1, 0.5f).WaitForCompletion ();

		yield return new WaitForSeconds (2.5f);

        OnCloseEnd += OnSuccess;
        hide();
	}
}
