using UnityEngine;

/// <summary>
/// Scene changes, always through the SceneLoading overlay. Created on first use.
/// </summary>
public class MySceneManager
{
    private static MySceneManager m_instance;

    /// <summary>
    /// The level scenes in stage order: LevelScenes[levelId - 1].
    /// </summary>
    public static string[] LevelScenes = new string[] { "TrainingRoom", "LockerRoom", "MakeUpRoom", "Stage", "Appearances" };

    private const string LoadingPrefabPath = "SceneLoading";

    public static MySceneManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new MySceneManager();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Announces the change with "event_replace_scene", then puts up a new overlay that loads
    /// scene after delay seconds. showLoading slides the loading picture in; showAd offers an ad
    /// when the overlay leaves.
    /// </summary>
    public void replaceScene(string scene, bool showLoading, bool showAd, float delay = 0)
    {
        Messenger.DispatchEvent("event_replace_scene");

        SceneLoading loading = Object.Instantiate(MyResoucesLoad.Load<SceneLoading>(LoadingPrefabPath));
        loading.nextScene = scene;
        loading.isAutoLoad = true;
        loading.IsShowLoading = showLoading;
        loading.isShowAd = showAd;
        loading.delay = delay;
        loading.StartCoroutine(loading.ShowLoading());
    }
}
