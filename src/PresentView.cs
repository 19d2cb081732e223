/*
 * Plays a pick-a-box reward. Once the view effect has shown, the animator runs its Show trigger
 * and OnAnimComplete makes the three boxes clickable. A click opens the chosen box, unlocks a
 * random entry of datas and starts ShowRewardAnim. That routine raises OnComplete and, when
 * autoMap is set, returns to the map through uiController.
 */
using UnityEngine;
using System.Collections;

using DG.Tweening;
using UnityEngine.UI;
using System;


public class PresentView : SoundView
{

    [System.Serializable]
    public class Data
    {
        public string lv;
        public string id;
        public string img;

    };
    [Space]
    public Image mask;


    [Header("Data")] public Data[] datas;//bag 数据

    public UIController uiController { private get; set; } //控制器界面

    protected virtual void Awake()
    {
        // The mask starts fully transparent, and the show effect later fades it to half alpha.
        mask.color = new Color(0, 0, 0, 0);
    }

    protected override void Init()
    {
        base.Init();

        viewEffect.OnShowStart += delegate()
        {
            mask.DOFade(0.5f, 0.5f);
            playOpenSound();
        };
        viewEffect.OnShowEnd += OnShow;
    }

	public Animator animator;
	public Image bg;
	public Image box1;
	public Image box2;
	public Image box3;
	public Image reward;
	public ParticleSystem paticle;

    public System.Action OnComplete;
	public bool autoMap = true;
    protected void OnShow()
    {
        base.Init();
        animator.enabled = true;
		animator.SetTrigger ("Show");

    }
    public void OnAnimComplete(){
        box1.GetComponent<Button> ().interactable = true;
        box2.GetComponent<Button> ().interactable = true;
        box3.GetComponent<Button> ().interactable = true;
    }

	public void OnClickBox(Image box){
		AudioManager.Instance.PlaySoundEffect("UI/button_common", 1.0f);
		// All three buttons are disabled together, so further clicks are blocked unless
		// OnAnimComplete runs again.
		box1.GetComponent<Button> ().interactable = false;
		box2.GetComponent<Button> ().interactable = false;
		box3.GetComponent<Button> ().interactable = false;
		Debug.Log ("PresentView/"+box.sprite.name + "_open");
		box.sprite = MyResoucesLoad.Load<Sprite> ("PresentView/"+box.sprite.name + "_open");
		box.SetNativeSize ();
		reward.rectTransform.anchoredPosition = box.rectTransform.anchoredPosition;
		// Integer Random.Range excludes its upper bound, so any entry can be picked; datas must
		// hold at least one entry.
		PresentView.Data da = datas [UnityEngine.Random.Range (0, datas.Length)];
		String imgUrl = "Rewards/" + da.img + ".png";
        var rectTrans = reward.rectTransform;

        var oriSize = rectTrans.sizeDelta;
        StartCoroutine (LoadSpriteAndReplace (imgUrl, reward, true, (Texture2D obj) => {
            var newSize = rectTrans.sizeDelta;
            // Keeps the reward's original height and scales its width by the loaded aspect. An
            // original height of 200 and a loaded size of 100 by 50 give 400 by 200.
            rectTrans.sizeDelta = new Vector2(newSize.x*oriSize.y/newSize.y, oriSize.y);
            StartCoroutine(ShowRewardAnim());
        }));
        //解锁奖励
        UnlockManager.instance.SaveUnlock(UnlockManager.UnLockTime.UnLockOnce, da.id);
	}

    IEnumerator ShowRewardAnim()
    {
        AudioManager.Instance.PlaySoundEffect("UI/magic");
        reward.color = Color.white;
        reward.transform.localScale = Vector3.zero;
        reward.transform.DOScale(1, 1);
        reward.rectTransform.DOAnchorPos(new Vector2(0, 70), 1).SetEase(Ease.OutSine);

        // The reward grows and rises for 1 s, then after a 1.2 s delay drops to y -80. The routine
        // waits for the drop before fading the boxes.
        yield return reward.rectTransform.DOAnchorPos(new Vector2(0, -80), 1).SetEase(Ease.InSine).SetDelay(1.2F).WaitForCompletion();

        box1.DOFade(0, 0.3f);
        box2.DOFade(0, 0.3f);
        box3.DOFade(0, 0.3f);
        if (paticle != null)
        {
			paticle.transform.position = reward.transform.position;
            paticle.Play();
        }
        // A loop count of -1 keeps the pulse running until the tween is killed.
        reward.transform.DOScale(1.5F, 0.75f).SetLoops(-1, LoopType.Yoyo);

        yield return new WaitForSeconds(3);

        if (OnComplete != null){
            OnComplete();
        }

        if(autoMap){
            uiController.backToMap(true);
        }
    }

}
