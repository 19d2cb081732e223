using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the show effects. With autoShow on, the effect shows itself delay seconds after Start.
/// </summary>
public abstract class Effect : MonoBehaviour
{
    public bool autoShow = false;

    public float delay = 0f;

    protected virtual void Start()
    {
        if (autoShow)
        {
            delayShow(delay);
        }
    }

    public abstract void show();

    public void delayShow(float time)
    {
        StartCoroutine(doDelayShow(time));
    }

    IEnumerator doDelayShow(float time)
    {
        yield return new WaitForSeconds(time);
        show();
    }
}
