/*
 * Controls a replay button. showReplayBtn activates it, slides it up from the bottom edge of the
 * screen and then pulses it. A tap raises OnClickReplay, plays a sound and hides the button again.
 */
using System;
using DG.Tweening;
using UnityEngine;


public class ReplayController : MonoBehaviour {

    public event Action OnClickReplay;

    Sequence sequence;

    void Start(){
       EventTriggerListener.Get(gameObject).OnDown += delegate(GameObject go, UnityEngine.EventSystems.PointerEventData eventData) 
        {
            replay();
        }; 
    }

    public void replay(){
        // An inactive button ignores calls, so OnClickReplay fires at most once per show.
        if(gameObject.activeSelf){
            if(OnClickReplay != null){
                OnClickReplay();
            }
            AudioManager.Instance.PlaySoundEffect("UI/button36");
            gameObject.SetActive(false);
        }
    }

    public void showReplayBtn(){
        // The pulse of an earlier show is killed, so pulses never stack.
        sequence.Kill();
        gameObject.SetActive(true);
        Vector3 pos = transform.position;
        pos.y = Native2dScreenUtil.GetScreenBottomCenter().y;
        transform.position = pos;
        
        // The pulse starts only after the slide ends, and SetLoops(-1) repeats it until the next
        // show kills it.
        transform.DOLocalMoveY(0,0.5f).OnComplete(()=>{
            sequence = DOTween.Sequence();
            sequence.Append(transform.DOScale(Vector3.one * 1.1f,0.3f));
            sequence.Append(transform.DOScale(Vector3.one,0.3f));
            sequence.SetLoops(-1); 
        });
    }
}
