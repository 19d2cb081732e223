using UnityEngine;

/// <summary>
/// Base of the page managers. It declares no Start, since MapManager declares its own.
/// </summary>
public class BasePageManager : MonoBehaviour
{
    /// <summary>
    /// Starts the page's preloading; PreLoadComplete follows when it completes, at once on a page
    /// without a preloader.
    /// </summary>
    protected void StartPreLoad()
    {
        if (PreLoadResourcesManager.Instance != null)
        {
            PreLoadResourcesManager.Instance.StartPreLoad(PreLoadComplete);
        }
        else
        {
            PreLoadComplete();
        }
    }

    /// <summary>
    /// Subclasses act here once the page is loaded; the base has nothing to do.
    /// </summary>
    protected virtual void PreLoadComplete()
    {
    }
}
