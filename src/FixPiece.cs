/*
 * A puzzle piece that is scaled up by 1.3 while dragged and restored when the base class's
 * tween-over event fires. When the hover check finds its assigned fixTarget among the hovered
 * colliders, it snaps onto it. Snapping plays the optional sound and turns dragging off. A DOTween
 * sequence then moves the piece onto the target, spins it one full turn and restores its scale.
 * OnFixed is raised only when that sequence finishes.
 */
using DG.Tweening;
using UnityEngine;

public class FixPiece : CollisionTriggerTool
{
    public Collider2D                   fixTarget;

    private Vector3                     initLocalPosition;

    public string                       fixSoundPath = string.Empty;

    public event System.Action<FixPiece, Collider2D> OnFixed;

    protected override void Start()
    {
        base.Start();

        OnToolTweenOver += (obj) => { tool_default_Image.transform.localScale = m_cacheToolScale; };
    }

    protected override void OnDragToolBegin(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);

        // The enlargement is relative to the cached scale, so the restore in Start and in Fix
        // returns exactly to it.
        tool_default_Image.transform.localScale = m_cacheToolScale * 1.3f;
    }

    protected override void OnToolHover(Collider2D[] hoverObjs)
    {
        foreach (var collider2D in hoverObjs)
        {
            // A disabled target counts as already used, which stops a second Fix on the same slot.
            if (collider2D == null || !collider2D.enabled)
                continue;

            if (collider2D == fixTarget)
            {
                Fix(collider2D.transform.position, collider2D);
                // The target collider is disabled at once, not only at the end of the sequence, so
                // hover checks during the 1.15 s animation don't start Fix again.
                collider2D.enabled = false;
                break;
            }
        }
    }

    private void Fix(Vector3 position, Collider2D col)
    {
        if(!string.IsNullOrEmpty(fixSoundPath))
            AudioManager.Instance.PlaySoundEffect(fixSoundPath);

        SetDragEnable(false);
        m_drag.enabled = false;

        Sequence sequence = DOTween.Sequence();
        sequence.Append(transform.DOMove(fixTarget.transform.position, 0.2f));
        // Rotating to 360 with FastBeyond360 gives a visible full spin, where 0 to 360 would
        // otherwise be treated as no change. The rotation is then reset to identity.
        sequence.Append(transform.DOLocalRotate(new Vector3(0, 0, 360), 0.75f, RotateMode.FastBeyond360).OnComplete(
            () =>
            {
                transform.localRotation = Quaternion.identity;
            }));
        // OnFixed fires here, after the move (0.2 s), the spin (0.75 s) and the rescale (0.2 s)
        // have all completed in order.
        sequence.Append(tool_default_Image.transform.DOScale(m_cacheToolScale, 0.2f).OnComplete(() =>
        {
            if (OnFixed != null)
                OnFixed(this, col);

            fixTarget.enabled = false;
        }));

        sequence.Play();
    }
}
