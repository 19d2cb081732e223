/*
 * Drives a draggable bottle that opens its lid animation when picked up and closes it when the
 * drag tween ends. When a tool enters a zone, the bottle moves onto that zone's collider, plays a
 * push animation with a looping sound, raises OnPush, and raises OnSuccess 2.25 s later. After
 * that it sends the tool back and empties its colliders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BottleTool : CollisionEnterTool
{
    [SerializeField] private Animator               aniBottle;
    [SerializeField] private Image                  shadow;

    public event Action                         OnPush;
    public event Action<BottleTool>             OnSuccess;

    protected override void Start()
    {
        base.Start();

        StartCoroutine(DelayInit());
    }

    private IEnumerator DelayInit()
    {
        // The three handlers are attached only after the end of the first frame, so zone entries
        // and drags before then get no response.
        yield return new WaitForEndOfFrame();

        OnEnterZone += OnBottleEnterZone;
        drag.OnBeginDragAction += OnBottleDragStart;
        drag.OnTweenOverAction += OnBottleDragEnd;
    }

    private void OnBottleDragStart(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData data)
    {
        shadow.color = new Color(1, 1, 1, 0);

        aniBottle.SetTrigger("Open");
        AudioManager.Instance.PlaySoundEffect("Lv2/cleansingmilk_pick");
    }

    private void OnBottleDragEnd(UGUIDrag drag)
    {
        shadow.color = Color.white;

        aniBottle.SetTrigger("Close");
    }

    private void OnBottleEnterZone(CollisionEnterTool tool, Collider2D col)
    {
        // The entering tool's drag is switched off so it can't be moved while the push sequence
        // runs.
        tool.drag.enabled = false;

        StartCoroutine(DoPush(tool, col));
    }

    private IEnumerator DoPush(CollisionEnterTool tool, Collider2D col)
    {
        // The bottle reaches the zone's centre in 0.2 s before the push animation starts.
        yield return transform.DOMove(col.transform.position, 0.2f).WaitForCompletion();
        
        aniBottle.SetTrigger("Push");
        
        yield return new WaitForSeconds(0.5f);

        // The returned id is kept because the sound loops and must be stopped by id after the 2.25
        // s wait.
        string id = AudioManager.Instance.PlayMusic("Lv2/drink_use", 1f, true, false);

        if (OnPush != null)
            OnPush();

        yield return new WaitForSeconds(2.25f);

        AudioManager.Instance.StopMusicByGUID(id);

        if (OnSuccess != null)
            OnSuccess(this);


        tool.drag.BackPosition();
        // The colliders are replaced with an empty array once the tool has been sent back to its
        // position.
        colliders = new Collider2D[0];
    }
}
