/*
 * Starts the home background music after a 0.1-second delay. On Escape it opens a quit
 * confirmation, and the game quits only if the player confirms.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HomePageManager : MonoBehaviour {
    public AudioClip bgMusic;
    private bool m_showQuitDialog = false;
    IEnumerator Start() {
        yield return new WaitForSeconds(0.1f);
        AudioManager.Instance.PlayBgMusic(bgMusic, true);
    }

    // Update is called once per frame
    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            // The flag stops repeated Escape presses from stacking dialogs. The callback clears it
            // for either answer, so Escape works again after a cancel.
            if (!m_showQuitDialog) {
                m_showQuitDialog = true;
                var popup = ConfirmPopUpController.CreateAlert();
                popup.Show("Are you sure you want to quit this game?", (result) => {
                    m_showQuitDialog = false;
                    if (result) PluginManager.Instance.QuitGame();
                });
            }
        }
    }
}
