using UnityEngine;
using DG.Tweening;

/// <summary>
/// Tutorial finger: a drag hint (showTips) or a tap hint (showScale). The caller removes it by
/// destroying its GameObject.
/// </summary>
public class FingerTips : MonoBehaviour
{
    /// <summary>
    /// Returns null when the prefab cannot be loaded. Without a parent the finger sits at the scene
    /// root.
    /// </summary>
    public static FingerTips Create(Transform parent = null)
    {
        GameObject prefab = MyResoucesLoad.Load<GameObject>("FingerTips");
        if (prefab == null)
        {
            return null;
        }
        GameObject finger = Instantiate(prefab);
        if (parent != null)
        {
            finger.transform.SetParent(parent, false);
        }
        return finger.GetComponent<FingerTips>();
    }

    /// <summary>
    /// Moves from from to to in time seconds and starts over, loops times (-1 = until destroyed).
    /// </summary>
    public void showTips(Vector3 from, Vector3 to, float time = 1f, int loops = -1)
    {
        transform.DOKill();
        transform.position = from;
        transform.DOMove(to, time).SetLoops(loops, LoopType.Restart);
    }

    /// <summary>
    /// Presses at pos: scales between fromScale and toScale, loops times (-1 = until destroyed).
    /// </summary>
    public void showScale(Vector3 pos, Vector3 fromScale, Vector3 toScale, float time, int loops = -1)
    {
        transform.DOKill();
        transform.position = pos;
        transform.localScale = fromScale;
        transform.DOScale(toScale, time).SetLoops(loops, LoopType.Yoyo);
    }
}
