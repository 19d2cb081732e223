/*
 * Drives the LanchPage scene from a cold start: one test checks that a first run writes defaults
 * and moves on to HomePage, the other that a value saved and a pack bought in one session load
 * again after Restart.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LaunchTests : GameTest
{
    static void Launch()
    {
        // Registration comes before LoadScene and is repeated on every launch, including the
        // second launch after Restart.
        Host.RegisterScene("LanchPage", () => new GameObject("LanchPage").AddComponent<LanchPageViewController>());
        SceneManager.LoadScene("LanchPage");
    }

    [Fact]
    public void FirstRunWritesDefaultsThenReachesHomeAfterTheNetworkCheckAndFiveSeconds()
    {
        Launch();
        // After 4 s the scene must still be LanchPage; the move to HomePage is then allowed up to
        // 20 s more.
        Host.Run(4f);
        Assert.Equal("LanchPage", SceneManager.GetActiveScene().name);
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "HomePage", 20f));
        Assert.Equal(0, GameData.Instance.MaxAvailableId);
        Assert.Equal(-1, GameData.Instance.NLipIndex);

        Restart();
        GameData.Instance.loadDatas();
        Assert.False(GameData.Instance.isFirstRun());
    }

    [Fact]
    public void SavedDataAndOwnedPacksLoadOnTheNextStart()
    {
        Launch();
        Host.Run(1f);
        GameData.Instance.setMaxAvailableId(3);
        Buy(AppConfigs.Iapid_Ads);

        Restart();
        Launch();
        Host.Run(1f);
        Assert.Equal(3, GameData.Instance.MaxAvailableId);
        Assert.True(PluginManager.Instance.IsAdRemovedByIAP);
    }
}
