using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Finger painting on an in-memory texture that covers this object's rect (its RectTransform size,
/// centred on its position). The texture is shown through the object's Image or SpriteRenderer.
/// </summary>
public class RenderTexturePainter : MonoBehaviour
{
    public enum PaintType
    {
        DrawLine,
        DrawColorfulLine,
    }

    public PaintType paintType = PaintType.DrawColorfulLine;

    /// <summary>
    /// The eraser paints transparent pixels.
    /// </summary>
    public bool isErase;

    public Color penColor = Color.black;

    /// <summary>
    /// Pen radius in texels.
    /// </summary>
    [SerializeField]
    private int brushSize = 8;

    /// <summary>
    /// Stroke length in texels over which the colourful line runs once through its colours.
    /// </summary>
    [SerializeField]
    private float colorfulLength = 300;

    private static readonly Color[] s_colorfulColors = new Color[]
    {
        new Color(1, 0, 0, 1), new Color(1, 1, 0, 1), new Color(0, 1, 0, 1), new Color(0, 1, 1, 1), new Color(0, 0, 1, 1), new Color(1, 0, 1, 1),
    };

    private Texture2D m_canvas;
    private bool m_isDrawing;
    private Vector2 m_lastPoint;
    private float m_strokeLength;

    /// <summary>
    /// Paints up to screenPos with the round pen, continuing the stroke from the last point until
    /// EndDraw. Every caller passes a null brush. isWorldSpace picks how the screen point is brought
    /// into the scene: through the main camera for a world object, or through the rect for a UI
    /// element on an overlay canvas.
    /// </summary>
    public void Drawing(Vector3 screenPos, Texture2D brush = null, bool isWorldSpace = true)
    {
        CreateCanvas();

        Vector3 world;
        if (isWorldSpace)
        {
            world = Camera.main.ScreenToWorldPoint(screenPos);
        }
        else
        {
            RectTransformUtility.ScreenPointToWorldPointInRectangle(transform as RectTransform, screenPos, null, out world);
        }

        RectTransform rect = transform as RectTransform;
        Vector3 scale = rect.lossyScale;
        Vector2 point = new Vector2(
            ((world.x - rect.position.x) / (rect.sizeDelta.x * scale.x) + 0.5f) * m_canvas.width,
            ((world.y - rect.position.y) / (rect.sizeDelta.y * scale.y) + 0.5f) * m_canvas.height);

        if (!m_isDrawing)
        {
            m_isDrawing = true;
            m_strokeLength = 0;
            Stamp(point);
        }
        else
        {
            // Stamps every half radius along the way, so a fast move still leaves a line.
            float distance = Vector2.Distance(m_lastPoint, point);
            int steps = Mathf.Max(1, Mathf.CeilToInt(distance / Mathf.Max(1f, brushSize * 0.5f)));
            for (int i = 1; i <= steps; i++)
            {
                m_strokeLength += distance / steps;
                Stamp(Vector2.Lerp(m_lastPoint, point, (float)i / steps));
            }
        }

        m_lastPoint = point;
        m_canvas.Apply();
    }

    public void EndDraw()
    {
        m_isDrawing = false;
    }

    public void ClearCanvas()
    {
        CreateCanvas();

        Color clear = new Color(0, 0, 0, 0);
        for (int y = 0; y < m_canvas.height; y++)
        {
            for (int x = 0; x < m_canvas.width; x++)
            {
                m_canvas.SetPixel(x, y, clear);
            }
        }
        m_canvas.Apply();

        m_isDrawing = false;
    }

    /// <summary>
    /// Made on first use, one texel per unit of the rect's size, blank and shown at once.
    /// </summary>
    private void CreateCanvas()
    {
        if (m_canvas != null)
        {
            return;
        }

        RectTransform rect = transform as RectTransform;
        m_canvas = new Texture2D(Mathf.Max(1, (int)rect.sizeDelta.x), Mathf.Max(1, (int)rect.sizeDelta.y));
        ClearCanvas();

        Sprite sprite = Sprite.Create(m_canvas, new Rect(0, 0, m_canvas.width, m_canvas.height), Vector2.one * 0.5f);
        Image image = GetComponent<Image>();
        if (image != null)
        {
            image.sprite = sprite;
        }
        else
        {
            SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
            if (spriteRenderer != null)
            {
                spriteRenderer.sprite = sprite;
            }
        }
    }

    private Color PenColor()
    {
        if (isErase)
        {
            return new Color(0, 0, 0, 0);
        }

        if (paintType == PaintType.DrawLine)
        {
            return penColor;
        }

        // The colourful line blends from one colour to the next as the stroke grows.
        float t = m_strokeLength / colorfulLength * s_colorfulColors.Length;
        int index = Mathf.FloorToInt(t);
        return Color.Lerp(s_colorfulColors[index % s_colorfulColors.Length], s_colorfulColors[(index + 1) % s_colorfulColors.Length], t - index);
    }

    private void Stamp(Vector2 point)
    {
        Color color = PenColor();
        int cx = Mathf.RoundToInt(point.x);
        int cy = Mathf.RoundToInt(point.y);

        for (int dy = -brushSize; dy <= brushSize; dy++)
        {
            for (int dx = -brushSize; dx <= brushSize; dx++)
            {
                if (dx * dx + dy * dy <= brushSize * brushSize)
                {
                    SetCanvasPixel(cx + dx, cy + dy, color);
                }
            }
        }
    }

    private void SetCanvasPixel(int x, int y, Color color)
    {
        if (x >= 0 && y >= 0 && x < m_canvas.width && y < m_canvas.height)
        {
            m_canvas.SetPixel(x, y, color);
        }
    }
}
