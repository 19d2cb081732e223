/*
 * Broom version of the rub tool. When a rub ends on a target collider, it locks dragging, plays an
 * optional sound and particle, cycles sprite frames, hides the target and calls the base OnRubEnd
 * only after the animation. It then either sends the tool back for the next target or, when no
 * targets remain, returns it and calls finishTool.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// 扫把
/// </summary>
public class BroomTool : RubTool {

	public Sprite[] sweepAniFrames;

	public AudioClip sweepAudio;
	public GameObject sweepParticle;

	/// <summary>
	/// 来回扫的次数
	/// </summary>
	public int loopNum = 1;

	protected override void Start ()
	{
		base.Start ();

		// Re-enables dragging each time the return tween ends; Finish removes this handler once
		// the last target is swept.
		m_drag.OnTweenOverAction += SetDragEnabled;
	}


	protected override void OnRubEnd (Collider2D col)
	{
		// Dragging stays locked until the sweep animation finishes and the tool has tweened back
		// to its position.
		SetDragEnable (false);
		StartCoroutine (Sweep(col));
	}

	IEnumerator Sweep(Collider2D col){
		removeIndicator(col.gameObject.name);

		if(sweepAudio){
			AudioManager.Instance.PlaySoundEffect(sweepAudio);
		}

		GameObject particle = null;
		if(sweepParticle){
			particle = GameObject.Instantiate(sweepParticle);
			particle.transform.SetParent(transform,false);
			particle.transform.position = drag.triggerPos.position;
		}

		yield return SweepAni ();

		if (particle) {
			GameObject.Destroy (particle);
		}

		col.gameObject.SetActive (false);

		Finish (col);
	}
		
	/// <summary>
	/// Frames 1 to Length-1 play at 0.15 s each per loop. For example, with 4 frames and loopNum 1
	/// it shows frames 1, 2 and 3, waits 0.3 s, then restores frame 0.
	/// </summary>
	IEnumerator SweepAni(){
		int i = 0;
		int _loopNum = 0;
		while (_loopNum < loopNum) {
			yield return new WaitForSeconds(0.15f);
			tool_default_Image.sprite = sweepAniFrames [++i];
			if (i >= sweepAniFrames.Length -1) { 
				i = 0;
				_loopNum ++;
			} 
		}
		yield return new WaitForSeconds (0.3f);
		tool_default_Image.sprite = sweepAniFrames [0];
	}

	void Finish(Collider2D col){

		
		updateContainer ();

		// colliders has just been refreshed by updateContainer, so a non-empty array means targets
		// are still left to sweep.
		if (colliders.Length > 0) {
			m_drag.BackPosition ();
			showToolParticles (col.transform.position);
			Indicators.Instance.removeIndicators ();
			clickToolSound = null;
			startDragSound = null;

		} else {
			m_drag.OnTweenOverAction -= SetDragEnabled;
			showToolParticles (col.transform.position);
			Indicators.Instance.removeIndicators ();

			SetDragEnable (false);
			m_drag.OnTweenOverAction += (UGUIDrag obj) => {
				finishTool ();
			};
			m_drag.BackPosition ();
		}
		base.OnRubEnd (col);
	}

	void SetDragEnabled(UGUIDrag drag){
		SetDragEnable (true);
	}
}
