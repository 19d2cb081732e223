/*
 * A popup repair puzzle. Pieces start hidden on their shadow slots. Two seconds after the show
 * animation ends, the shadows fade and the pieces tween out to their start points, and 0.75 s
 * later they become draggable. Each fixed piece adds to a counter shown as "n / PIECE_COUNT",
 * plays a particle at the piece's container and hides the piece. Once the counter reaches
 * PIECE_COUNT, OnSuccess is tied to the close event and the popup closes 2 s later.
 */
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;

public class FixView : PopView
{
    [Header("pieces")]
    public int                          PIECE_COUNT = 5;
    public GameObject                   btnClose;
    public Text                         compress;
    public ParticleSystem               particle;
    public List<RectTransform> piecePoints;
    public List<FixPiece>               pieces;
    public List<Image>                  pieceShadows;

    public event System.Action          OnSuccess;

    private int m_finishPiece;

    protected override void Start()
    {
        base.Start();

        OnShowEnd += () =>
        {
            StartCoroutine(PlayMoveToStratSlotAnim());
        };

        StartCoroutine(Reset());
    }

    public IEnumerator Reset()
    {
        yield return new WaitForEndOfFrame();

        m_finishPiece = 0;

        // Only as many entries as the shortest of the three lists are reset. For example, 5 pieces
        // with 4 shadows resets 4.
        for (var i = 0; i < pieces.Count && i < piecePoints.Count && i < pieceShadows.Count; i++)
        {
            pieces[i].transform.position = pieceShadows[i].transform.position;
            pieces[i].drag.enabled = false;
            pieces[i].enabled = false;
            pieces[i].gameObject.SetActive(false);

            pieces[i].OnFixed += OnPieceFixed;

            pieceShadows[i].color = Color.white;
        }
    }

    private IEnumerator PlayMoveToStratSlotAnim()
    {
        // 按钮事件
        EventTriggerListener.Get(btnClose).OnDown += delegate
        {
            ClosePopup();
        };

        yield return new WaitForSeconds(2);

        for (var i = 0; i < pieceShadows.Count; i++)
        {
            pieceShadows[i].DOFade(0, 0.5f);
        }

        // Pieces beyond the length of piecePoints stay inactive, although the later loop still
        // enables their drag.
        for (var i = 0; i < pieces.Count && i < piecePoints.Count; i++)
        {
            pieces[i].gameObject.SetActive(true);
            pieces[i].transform.DOLocalMove(piecePoints[i].localPosition, 0.75f);
        }

        AudioManager.Instance.PlaySoundEffect("UI/cracking");

        yield return new WaitForSeconds(0.75f);

        AudioManager.Instance.PlaySoundEffect("Lv2/figureout");

        // Dragging is enabled only after the 0.75 s move has finished, so pieces can't be grabbed
        // mid-flight.
        for (var i = 0; i < pieces.Count; i++)
        {
            pieces[i].enabled = true;
            pieces[i].drag.enabled = true;
        }
    }

    private void OnPieceFixed(CollisionTriggerTool tool, Collider2D col)
    {
        // The particle plays at the slot container's position rather than at the piece's own
        // position.
        AddProgress(tool.collidersContainer.transform.position);

        tool.SetDragEnable(false);
        tool.enabled = false;
        tool.tool_default_Image.DOFade(0, 0.5f);

        StartCoroutine(PlayPlaceItemSuccessAnim(tool));

        AudioManager.Instance.PlaySoundEffect("UI/Click");
    }

    public void AddProgress(Vector3 pos)
    {
        m_finishPiece++;
        // For example, after the third piece with PIECE_COUNT 5 the text reads "3 / 5".
        compress.text = m_finishPiece + " / " + PIECE_COUNT;
        particle.transform.position = pos;
        particle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
    }

    public IEnumerator PlayPlaceItemSuccessAnim(CollisionTriggerTool tool)
    {
        tool.collidersContainer.GetComponent<Image>().color = Color.white;
        tool.gameObject.SetActive(false);

        // The check is >=, so any fix after the count is reached also starts the closing path.
        if (m_finishPiece >= PIECE_COUNT)
        {
            // The current OnSuccess invocation list is copied into OnCloseEnd. Listeners added to
            // OnSuccess after this line are not called, and if it is null nothing is added.
            OnCloseEnd += OnSuccess;

            AudioManager.Instance.PlaySoundEffect("Lv2/perfectjob");

            yield return new WaitForSeconds(2);

            ClosePopup();
        }
    }

    public void ClosePopup()
    {
        // KillAll stops every running DOTween tween, not only this view's. StopAllCoroutines then
        // cancels any pending show or success waits before hide runs.
        DOTween.KillAll();
        StopAllCoroutines();
        hide();
    }
}
