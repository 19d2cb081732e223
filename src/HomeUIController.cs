/*
 * Runs the home screen. Once resources are preloaded and the inherited adShowed flag is set, it
 * fades out the shade and plays the opening Spine animation, which then loops an idle one. It also
 * runs a timed chain of sound effects that ends by showing the Play button. Every button sends its
 * pointer-down to one handler, which dispatches by GameObject name. Play spawns an effect and
 * changes scene to MapPage; the other buttons open the shop, the rating prompt, the privacy page
 * or a reset confirmation.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HomeUIController : UIController {
    [SerializeField]
    private Image shade;
    [Header("Animation")]
    [SerializeField]
    private Spine.Unity.SkeletonAnimation ani;
    [Header("Btn")]
    [SerializeField]
    private GameObject btnPlay;
    [SerializeField]
    private GameObject btnShop;
    [SerializeField]
    private GameObject btnRateUs;
    [SerializeField]
    private GameObject btnPrivacy;
    [SerializeField]
    private GameObject btnReset;

    bool m_clickEnable = false;

    protected override void Start() {
        GameData.Instance.CurrentLevelId = -1;

        // DelayAllReady starts only from the preload callback, so Init never runs before
        // preloading finishes.
        PreLoadResourcesManager.Instance.StartPreLoad(() => {
            StartCoroutine(DelayAllReady());
        });
    }

    protected override IEnumerator DelayAllReady() {
        yield return new WaitForEndOfFrame();
        while (!adShowed) yield return 0;
        Init();
    }

    void Init() {
        PluginManager.Instance.showBannerSceneIdx = 1;

        shade.DOFade(0f, 0.2f).OnComplete(() => {
            shade.gameObject.SetActive(false);
        });
        initBtns();
        // Play stays hidden until DoPlaySoundEffect ends, so it cannot be pressed during the intro
        // even though its listener is already registered.
        btnPlay.SetActive(false);
        ani.state.ClearTracks();
        // The opening animation plays once; when it completes, the track is cleared and the idle
        // animation loops on track 0.
        ani.state.SetAnimation(0, "kaichang", false).Complete += delegate (Spine.TrackEntry trackEntry) {
            ani.state.ClearTracks();
            ani.state.SetAnimation(0, "daiji", true);
        };
        StartCoroutine(DoPlaySoundEffect());
    }

    /// <summary>
    /// The waits add up to 8.6 seconds (1 + 2 + 2 + 1.4 + 0.2 + 1 + 1) before the Play button
    /// appears.
    /// </summary>
    IEnumerator DoPlaySoundEffect() {
        yield return new WaitForSeconds(1f);
        AudioManager.Instance.PlaySoundEffect("UI/Click", 1, 0);
        yield return new WaitForSeconds(2f);
        AudioManager.Instance.PlaySoundEffect("UI/Click", 1, 0);
        yield return new WaitForSeconds(2f);
        AudioManager.Instance.PlaySoundEffect("UI/shiny", 1, 0);
        yield return new WaitForSeconds(1.4f);
        AudioManager.Instance.PlaySoundEffect("Lv1/Bell", 1, 0);
        yield return new WaitForSeconds(0.2f);
        AudioManager.Instance.PlaySoundEffect("Lv1/Bell", 1, 0);
        yield return new WaitForSeconds(1f);
        AudioManager.Instance.PlaySoundEffect("LvHome/hugs0248logo", 1, 0);
        yield return new WaitForSeconds(1f);
        showPlayBtn();
    }

    private void initBtns() {
        EventTriggerListener.Get(btnShop).OnDown += OnClickButton;
        EventTriggerListener.Get(btnRateUs).OnDown += OnClickButton;
        EventTriggerListener.Get(btnPrivacy).OnDown += OnClickButton;
        EventTriggerListener.Get(btnReset).OnDown += OnClickButton;
        EventTriggerListener.Get(btnPlay).OnDown += OnClickButton;
    }

    private void showPlayBtn() {
        m_clickEnable = true;
        btnPlay.SetActive(true);
        btnPlay.transform.localScale = Vector3.zero;
        // The button grows from zero to full size in 0.5 s, then pulses between 1 and 1.15 with an
        // endless Yoyo loop.
        btnPlay.transform.DOScale(1f, 0.5f).OnComplete(() => {
            btnPlay.transform.DOScale(Vector3.one * 1.15f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        });
    }

    /// <summary>
    /// Dispatch depends on the exact GameObject names, so a renamed button matches no case and does
    /// nothing. Presses are ignored while this component is disabled.
    /// </summary>
    private void OnClickButton(GameObject go, PointerEventData eventData) {
        if (!enabled) return;
        switch (go.name) {
            case "btn_shop":
                clickShop();
                break;
            case "btn_rateus":
                clickRateUs();
                break;
            case "btn_privacy":
                clickPrivacy();
                break;
            case "btn_reset":
                clickReset();
                break;
            case "btn_play":
                clickPlay(go, eventData);
                break;
        }
    }

    private void clickPlay(GameObject go, PointerEventData eventData) {
        m_clickEnable = false;
        // Disabling this button's listener stops a second press from spawning another effect and
        // another scene change.
        EventTriggerListener.Get(go).enabled = false;
        AudioManager.Instance.PlaySoundEffect("LvHome/theStarsFlash", 1, 0.1f);
        GameObject effect = GameObject.Instantiate(MyResoucesLoad.Load<GameObject>("5clickLevel"));
        // Needs an object at Level/CanvasUI; if Find returns null, this line throws. The effect is
        // parented without keeping its world position, then moved onto the button.
        effect.transform.SetParent(GameObject.Find("Level/CanvasUI").transform, false);
        effect.transform.position = go.transform.position;
        MySceneManager.Instance.replaceScene("MapPage", true, false, 1.6f);
    }

    private void clickShop() {
        // The shop and the rating prompt are both attached under TopCanvas, which is looked up by
        // name on each click.
        ShopController.ShowShop(GameObject.Find("TopCanvas").transform);
    }

    private void clickRateUs() {
        RateUS.ShowRateUS(GameObject.Find("TopCanvas").transform, RateUS.RateUSType.ByAuto, null);
    }

    private void clickPrivacy() {
        Application.OpenURL("http://www.studio.example/privacy-policy/");
    }

    private void clickReset() {
        ConfirmPopUpController.CreateAlert().Show("Are you sure you want to reset the game?", (reset) => {
            if (reset) {
                // Level ids start at 1, so the loop calls completeLevel with 0 for each id from 1
                // to MaxLevelNum inclusive before the max available id is reset.
                for (int i = 1; i <= GameData.Instance.MaxLevelNum; i++) {
                    GameData.Instance.completeLevel(i, 0);
                }
                GameData.Instance.setMaxAvailableId(0);
            }
        });
    }

}
