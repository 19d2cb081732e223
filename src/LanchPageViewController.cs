/*
 * Boots the game: it loads saved data and unlock state, marks ads as removed if an unlock is
 * owned, and sets up data on the first run. Then it sends a scene event, waits for the network
 * check callback and five more seconds, starts the music and switches to HomePage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LanchPageViewController : MonoBehaviour {
    public AudioClip bgMusic;

	void Awake () {
        GL.Clear(true, true, Color.white);
    }
    
	// Use this for initialization
	void Start () {

        GameData.Instance.loadDatas();

        UnlockManager.instance.loadData();
        if(UnlockManager.instance.isFullUnlocked || UnlockManager.instance.isAdsUnlocked) {
            PluginManager.Instance.IsAdRemovedByIAP = true;
        }

        if(GameData.Instance.isFirstRun()) {
            GameData.Instance.initGameData();
        }

        EventHelper.sendEventByScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        StartCoroutine(LoadScene());
    }

    IEnumerator LoadScene() {
        bool networkIsOk = false;
        PluginManager.Instance.AddNetworkCheckCallBack((msg) => {
            networkIsOk = true;
        });
        // Only the callback's arrival ends this wait; its message is ignored. If the callback
        // never fires, the loop never ends.
        while (!networkIsOk)
            yield return 0;
        yield return new WaitForSeconds(5f);
        if (bgMusic != null) {
            AudioManager.Instance.PlayBgMusic(bgMusic, true);
        }
        ADFix.GlobalManager.Instance.SendEnterGame();
        MySceneManager.Instance.replaceScene("HomePage", false, true, 0f);
    }
}
