/*
 * Scrolls a horizontally laid-out map RectTransform in world space between two bounds computed
 * from its starting position. Every move goes through moveTo, which clamps the target x and then
 * either tweens or sets the position.
 */
using UnityEngine;
using DG.Tweening;

public class ScrollMap : MonoBehaviour
{
    public RectTransform mapContent;

    float m_contentMinX;

    float m_contentMaxX;

    float m_pageWidth;

    void Start()
    {
        updateBoundary();
    }

    /// <summary>
    /// Bounds are 768 local units either side of the content's current x, converted to world x
    /// through the parent; with an identity parent at x 0 they are -768 and 768, and a page is 768
    /// wide. The bounds follow wherever content sits when this runs.
    /// </summary>
    public void updateBoundary()
    {
        float minX = mapContent.localPosition.x - 768f;
        float maxX = mapContent.localPosition.x + 768f;

        m_contentMinX = mapContent.parent.TransformPoint(new Vector3(minX, 0, 0)).x;
        m_contentMaxX = mapContent.parent.TransformPoint(new Vector3(maxX, 0, 0)).x;

        m_pageWidth = (m_contentMaxX - m_contentMinX) / 2f;
    }

    public void centerTarget(float targetPosX, bool isTween, float time = 1f)
    {
        moveTo(mapContent.position.x - targetPosX, isTween, time);
    }

    public void moveLeft(bool isTween, float time = 1f)
    {
        moveTo(m_contentMaxX, isTween, time);
    }

    /// <summary>
    /// Page 0 is the max bound and page 2 the min; higher indexes clamp to the min.
    /// </summary>
    public void moveToPage(int pageIndex, bool isTween, float time = 1f)
    {
        moveTo(m_contentMaxX - m_pageWidth * pageIndex, isTween, time);
    }

    public void moveRight(bool isTween, float time = 1f)
    {
        moveTo(m_contentMinX, isTween, time);
    }

    void moveTo(float contentX, bool isTween, float time)
    {
        if (contentX > m_contentMaxX)
        {
            contentX = m_contentMaxX;
        }
        else if (contentX < m_contentMinX)
        {
            contentX = m_contentMinX;
        }

        if (isTween)
        {
            mapContent.DOKill();
            mapContent.DOMoveX(contentX, time);
        }
        else
        {
            mapContent.position = new Vector3(contentX, mapContent.position.y, mapContent.position.z);
        }
    }
}
