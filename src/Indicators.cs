using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hint arrows over tool target colliders, one per collider name. Created on first use in the
/// current scene.
/// </summary>
public class Indicators : MonoBehaviour
{
    private static Indicators m_instance;

    private Dictionary<string, GameObject> m_indicators = new Dictionary<string, GameObject>();

    public static Indicators Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new GameObject("Indicators").AddComponent<Indicators>();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Puts an arrow at the collider's bounds centre plus offset. A collider name that already has
    /// an arrow gets it moved rather than a second one.
    /// </summary>
    public void showIndicator(Collider2D col, Vector3 offset)
    {
        GameObject arrow;
        if (!m_indicators.TryGetValue(col.name, out arrow) || arrow == null)
        {
            arrow = Instantiate(MyResoucesLoad.Load<GameObject>("Indicator"));
            arrow.transform.SetParent(transform, false);
            m_indicators[col.name] = arrow;
        }
        arrow.transform.position = col.bounds.center + offset;
    }

    public void removeIndicator(string name)
    {
        GameObject arrow;
        if (m_indicators.TryGetValue(name, out arrow))
        {
            m_indicators.Remove(name);
            if (arrow != null)
            {
                Destroy(arrow);
            }
        }
    }

    public void removeIndicators()
    {
        foreach (GameObject arrow in m_indicators.Values)
        {
            if (arrow != null)
            {
                Destroy(arrow);
            }
        }
        m_indicators.Clear();
    }
}
