/*
 * Stores a rub count that other components read and set freely.
 */
using UnityEngine;

/// <summary>
/// 统计擦拭次数
/// </summary>
public class RubCounter : MonoBehaviour {

    private int m_rubCount;

    public int rubCount
    {
        get { return m_rubCount; }
        set { m_rubCount = value; }
    }
}
