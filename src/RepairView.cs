/*
 * Runs a two-nail hammering minigame inside a popup: dragging the hammer into a nail's collider
 * docks a click-driven hammer on that nail, and each click swings it and advances that nail's
 * sprite through nailStates. Hitting the moving nail also turns the billboard to the matching
 * angle. When both nails reach their final sprite, a star effect plays, the view hides after three
 * seconds, and OnSuccess is attached to OnCloseEnd.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using DG.Tweening;

public class RepairView : PopView
{
	public event Action OnSuccess;

	[SerializeField]
	RectTransform billboard;
	[SerializeField]
	float[] billboardRotateZ;
	[SerializeField]
	CollisionEnterTool hammerDragTool;
	[SerializeField]
	CollisionClickTool hammerClickTool;

	[SerializeField]
	Sprite[] nailStates;
	/// <summary>
	/// Current sprite index per nail; the move nail's index also selects the billboardRotateZ
	/// angle, so that array needs at least as many entries as nailStates.
	/// </summary>
	int m_baseNailState;
	int m_moveNailState;

	[SerializeField]
	Image baseNail;
	[SerializeField]
	Image moveNail;
	/// <summary>
	/// Set by whichever nail finishes first; the second nail to finish sees it and calls
	/// FinishView, so the view completes only after both nails.
	/// </summary>
	bool finishReady;

	bool guided;
	FingerTips m_finger;

	/// <summary>
	/// Blocks further clicks while a swing tween runs.
	/// </summary>
	bool allowClick;

	protected override void Start ()
	{
		base.Start ();
		guided = false;
		allowClick = false;

		baseNail.sprite = nailStates[m_baseNailState];
		moveNail.sprite = nailStates[m_moveNailState];
		billboard.localRotation = Quaternion.Euler (Vector3.forward * billboardRotateZ [m_moveNailState]);
		finishReady = false;

		hammerClickTool.enabled = false;

		OnShow += ()=>{ };
		// The drag tool is only wired up once the show animation has ended.
		OnShowEnd += InitTool;
	}



	void InitTool ()
	{
		hammerDragTool.OnEnterZone += OnHammerEnterZone;
	}

	void OnHammerEnterZone (CollisionEnterTool tool, Collider2D col)
	{
		// Disables the nail's collider and the drag tool so the same nail can't be entered again,
		// then hands control to the click tool parented to that nail.
		col.enabled = false;
		tool.drag.enabled = false;
		tool.enabled = false;
		hammerClickTool.transform.parent = col.transform;
		hammerClickTool.enabled = true;

		hammerClickTool.GetComponent<RectTransform>().DOAnchorPos3D (new Vector3 (100, 0), 0.2F).OnComplete (() => {
			// Nail_0 is the base nail; any other collider is treated as the moving nail.
			if(col.gameObject.name.Equals("Nail_0"))
			{
				hammerClickTool.transform.DOLocalRotate(new Vector3(0,0,30),0.2F);
				hammerClickTool.OnPastered += OnBaseNailHit;
			}
			else
			{
				hammerClickTool.OnPastered += OnMoveNailHit;
			}
			allowClick = true;

			// The finger hint appears only on the first docking and is removed by the next hit.
			if(!guided)
			{

				m_finger = FingerTips.Create(content);
				m_finger.showScale(hammerClickTool.transform.position,Vector3.one,Vector3.one * 0.7F,0.35F);
				guided = true;
			}
		});
	}

	void OnBaseNailHit (CollisionClickTool tool)
	{
		if (m_finger != null) {
			Destroy (m_finger.gameObject);
			m_finger = null;
		}
		// The hint is cleared even for an ignored click.
		if (!allowClick) {
			return;
		}
		
		allowClick = false;
		
		tool.transform.DOKill(false);
		tool.transform.DOLocalRotate(Vector3.back * 30F, 0.35f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.OutCirc).
			OnComplete (() => {
			m_baseNailState++;

			if (m_baseNailState < nailStates.Length) {
				ShowStepParticles(baseNail.transform.position);
				baseNail.sprite = nailStates [m_baseNailState];
				baseNail.SetNativeSize ();
				
				AudioManager.Instance.PlaySoundEffect ("Lv5/hit", 1, 0F);
				// On the final sprite the click handler is detached and the hammer returns to the
				// drag tool, which is re-enabled and sent back to its position.
				if (m_baseNailState == nailStates.Length - 1) {
					//it the last one
					tool.OnPastered -= OnBaseNailHit;
					tool.enabled = false;
					tool.transform.parent = this.hammerDragTool.transform;
					tool.transform.DOKill(false);
					tool.transform.DOLocalRotate(Vector3.zero,0.2F);
					tool.transform.DOLocalMove (Vector3.zero, 0.2f).OnComplete (() => {
						if (finishReady) {
							FinishView ();
						} else {
							finishReady = true;
						}
						hammerDragTool.enabled = true;
						hammerDragTool.drag.BackPosition ();
					});
				}

				allowClick = true;
			}
		});
	}

	void OnMoveNailHit (CollisionClickTool tool)
	{
		if (m_finger != null) {
			Destroy (m_finger.gameObject);
			m_finger = null;
		}
		if (!allowClick) {
			return;
		}
		
		allowClick = false;
		
		tool.transform.DOKill(false);
		tool.transform.DOLocalRotate(Vector3.back * 30F, 0.35f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.OutCirc).
		OnComplete (() => {
			
			m_moveNailState++;
			if (m_moveNailState < nailStates.Length) {

				ShowStepParticles(moveNail.transform.position);
				moveNail.sprite = nailStates [m_moveNailState];
				moveNail.SetNativeSize ();
				
				billboard.DOLocalRotate (Vector3.forward * billboardRotateZ [m_moveNailState], 0.35F);
				AudioManager.Instance.PlaySoundEffect ("Lv5/hit", 1, 0F);
				if (m_moveNailState == nailStates.Length - 1) {
					tool.OnPastered -= OnMoveNailHit;
					tool.enabled = false;
					tool.transform.parent = this.hammerDragTool.transform;
					tool.transform.DOKill(false);
					tool.transform.DOLocalRotate(Vector3.zero,0.2F);
					tool.transform.DOLocalMove (Vector3.zero, 0.2f).SetDelay(0.1F).OnComplete (() => {
						if (finishReady) {
							FinishView ();
						} else {
							finishReady = true;
						}
						hammerDragTool.enabled = true;
						hammerDragTool.drag.BackPosition ();
					});
				}
				
				allowClick = true;
			}
		});
	}
	
	void ShowStepParticles (Vector3 pos)
	{
		GameObject step = Instantiate(MyResoucesLoad.Load<GameObject>("18stepfinish"));
		step.transform.SetParent(content, false);
		step.transform.position = pos;
	}


	void FinishView ()
	{
		OnCloseEnd += OnSuccess;

		GameObject star = Instantiate(MyResoucesLoad.Load<GameObject>("1toolstar"));
		star.transform.SetParent(content, false);
		star.transform.position = content.position;
		
		StartCoroutine (DoFinish ());
	}

	IEnumerator DoFinish ()
	{
		yield return new WaitForSeconds (3F);
		hide ();
	}

}
