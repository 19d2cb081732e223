/*
 * Popup where the player drags a mat upward to feed cloth through a sewing machine. Once the show
 * animation ends, Init wires the close button and the mat's drag events and fades the mat in with
 * a finger hint. Each drag step moves the mat and cloth up, runs the machine animator and loops a
 * sewing track, while releasing the mat pauses both. When the cloth reaches local y 0, the mat
 * fades out, the cloth moves to the centre with a star effect, and the view closes after 3 s,
 * raising OnSuccess when the close ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using System;

public class SartoriusView : PopView {

	public event Action OnSuccess;

	[SerializeField]
	GameObject btnClose;
	[SerializeField]
	Image mat;
	[SerializeField]
	Transform cloth;

	[SerializeField]
	Animator machine;

	FingerTips m_finger;

	string m_guid;

	const float m_moveScale = 0.25f;

	Vector2 prePosition = Vector2.zero;

	protected override void Start () {
		// The mat starts transparent and the machine animation frozen; Init fades the mat in, and
		// dragging sets the animator speed to 1.
		mat.color = new Color (1, 1, 1, 0);
		machine.speed = 0;
		base.Start ();
		OnShowEnd += Init;
	}

	void Init()
    {
        EventTriggerListener.Get(btnClose).OnDown += (GameObject go, PointerEventData eventData) => {
            if (null != m_finger) {
                GameObject.Destroy(m_finger.gameObject);
                m_finger = null;
            }
            hide();
        };

        EventTriggerListener.Get(mat.gameObject).OnDragging += OnMatDragging;
        EventTriggerListener.Get(mat.gameObject).OnUp += OnMatUp;

        mat.DOFade(1, 0.5f).SetEase(Ease.Linear).OnComplete(() => {
            if (null == m_finger) {
                m_finger = FingerTips.Create(mat.transform);
            }
            m_finger.showTips(mat.transform.position + Vector3.down, mat.transform.position + Vector3.up, 1, -1);
        });

		AudioManager.Instance.PlaySoundEffect("Lv2/newoutfit");
	}

	void OnMatDragging(GameObject go, PointerEventData eventData){
        if (null != m_finger) {
            GameObject.Destroy(m_finger.gameObject);
        }
        // On the first drag event prePosition is still zero, so this call only pauses the machine
        // and music and records the position.
        if (prePosition != Vector2.zero) {
            if (Vector2.Distance(eventData.position, prePosition) > 0) {
                if (machine.speed == 0) {
                    machine.speed = 1;
                }
                // Each moving drag event raises the mat 2 units and the cloth 0.5 (2 × 0.25), so a
                // cloth starting at y -50 needs 100 events to reach 0.
                Vector3 pos = 2 * Vector3.up;
                mat.transform.localPosition += pos;
                cloth.transform.localPosition += pos * m_moveScale;
                if (cloth.transform.localPosition.y >= 0) {
                    // Unhooks and disables the mat listener so that no later drag can move the
                    // pieces or restart the music.
                    EventTriggerListener.Get(mat.gameObject).OnDragging -= OnMatDragging;
                    EventTriggerListener.Get(mat.gameObject).OnUp -= OnMatUp;
                    EventTriggerListener.Get(mat.gameObject).enabled = false;

                    machine.speed = 0;

                    mat.DOFade(0, 0.5f).OnComplete(() => {
						cloth.parent.GetComponent<Canvas>().sortingOrder = 3;

						cloth.parent.DOLocalMove(Vector3.zero,1).OnComplete(()=>{
							GameObject star = GameObject.Instantiate(MyResoucesLoad.Load<GameObject>("1toolstar"));
							star.GetComponent<ParticleSystemRenderer>().sortingLayerName= "UI";
							star.GetComponent<ParticleSystemRenderer>().sortingOrder = 4;
							star.transform.SetParent(cloth.transform, false);
							star.transform.position = cloth.transform.position;


                            // OnSuccess is attached to OnCloseEnd so that its listeners run only
                            // after the hide has finished.
                            OnCloseEnd += OnSuccess;
                            StartCoroutine(DelayClose(3f));
                        });
                    });
					if(!string.IsNullOrEmpty(m_guid)){
						AudioManager.Instance.StopMusicByGUID(m_guid);
						m_guid = null;
					}
                }
                else {
					// m_guid holds the looping sewing track; it is started only when none is
					// playing and cleared whenever it is stopped.
					if(string.IsNullOrEmpty(m_guid)){
						m_guid = AudioManager.Instance.PlayMusic("Lv2/sewing", 1f, true);
					}

                }
            }
        }
        else {
            if (machine.speed == 1)
                machine.speed = 0;

			if(!string.IsNullOrEmpty(m_guid)){
				AudioManager.Instance.StopMusicByGUID(m_guid);
				m_guid = null;
			}
        }

        prePosition = eventData.position;
    }

    void OnMatUp(GameObject go, PointerEventData eventData) {

        if (machine.speed == 1)
            machine.speed = 0;


		if(!string.IsNullOrEmpty(m_guid)){
			AudioManager.Instance.StopMusicByGUID(m_guid);
			m_guid = null;
		}
    }

    IEnumerator DelayClose(float time) {
        yield return new WaitForSeconds(time);
        hide();
    }
}
