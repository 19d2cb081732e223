using System;
using UnityEngine;

/// <summary>
/// A page's preloader. The page places one in its scene; the first one awake becomes Instance, so
/// Instance is null on a page without one. Nothing is listed to preload, so a page's loading
/// completes as soon as it is started.
/// </summary>
public class PreLoadResourcesManager : MonoBehaviour
{
    public static PreLoadResourcesManager Instance { get; private set; }

    /// <summary>
    /// False until the page has started its preloading.
    /// </summary>
    public bool isAllready = false;

    /// <summary>
    /// Runs once when preloading completes, then is cleared; SceneLoading waits on it.
    /// </summary>
    public event Action CallBack;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void StartPreLoad(Action onDone)
    {
        isAllready = true;

        if (onDone != null)
        {
            onDone();
        }

        if (CallBack != null)
        {
            Action callBack = CallBack;
            CallBack = null;
            callBack();
        }
    }
}
