/*
 * Shows a single-instance lock overlay over a level. Show spawns it under Level/CanvasUI unless
 * one already exists, storing the level id and the quit and removed callbacks. Start fades in the
 * mask, pops in the lock button, starts a looping pulse, then opens a levels mini shop whose free
 * reward unlocks the level. Remove plays the unlock effect and fades out before raising Removed
 * and destroying the overlay. The shops also call Remove on a levels or full purchase.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SceneLockedController : MonoBehaviour
{
	public static SceneLockedController Instance;

	private Tween m_yoyoTween;
	public Image mask;
	public Transform btnLock;
	[HideInInspector]
	public string unlockId;
	private Vector3 m_LockSc;

	private event System.Action OnQuit;
	private event System.Action Removed;
	private MiniShopController miniShop;
	void Awake()
	{
		Instance = this;
	}

	public static void Show(string sceneId, System.Action OnQuit, System.Action Removed)
	{
		if (Instance != null)
		{
			return;
		}
		Transform temp = MyResoucesLoad.Load<Transform>("SceneLocked");
		Transform t = Instantiate(temp);
		SceneLockedController c = t.GetComponent<SceneLockedController>();
		c.unlockId = sceneId;
		c.Removed = Removed;
		c.OnQuit = OnQuit;
		Transform anker = GameObject.Find("Level/CanvasUI").transform;
		t.SetParent(anker, false);
		t.SetAsLastSibling();
		t.localScale = Vector3.one;
	}

	IEnumerator Start()
	{
		(transform as RectTransform).offsetMin = new Vector2(0, 0);
		(transform as RectTransform).offsetMax = new Vector2(0, 0);
		m_LockSc = btnLock.localScale;
		mask.color = new Color(0, 0, 0, 0);
		btnLock.localScale = Vector3.zero;
		// The button stays disabled until the intro animation and the mini shop have appeared.
		btnLock.GetComponent<Button>().enabled = false;


		yield return mask.DOFade(0.7f, 0.25f).WaitForCompletion();
		yield return btnLock.DOScale(m_LockSc, 0.5f).SetEase(Ease.OutBack).WaitForCompletion();

		// SetLoops(-1) loops forever. This tween also acts as the ready flag that OnClickLock
		// checks and that Remove kills.
		m_yoyoTween =btnLock.DOScale(m_LockSc * 1.1f, 1f).SetLoops(-1, LoopType.Yoyo);

		yield return new WaitForSeconds(0.5f);
		ShowVideoAlert();
		btnLock.GetComponent<Button>().enabled = true;


	}

	void ShowVideoAlert()
	{
		// A destroyed mini shop compares equal to null under Unity's overloaded ==, so a fresh one
		// is created after the old one closes.
		if(miniShop==null)
		{
			miniShop = MiniShopController.ShowMiniShop(GameObject.Find("TopCanvas").transform, MiniShopController.ShopType.Levels);
			miniShop.OnGetFree+= OnUnlock;
		}
	}

	void OnUnlock()
	{
		// Saves the unlock for unlockId before the overlay leaves.
		UnlockManager.instance.SaveUnlock(UnlockManager.UnLockTime.UnLockInTime, unlockId);
		Remove();
	}

	public void OnClickMap()
	{
		if (OnQuit != null)
		{
			OnQuit();
		}
	}

	public void OnClickLock()
	{
		if (this.enabled && m_yoyoTween != null)
		{
			AudioManager.Instance.PlaySoundEffect("UI/button");
			ShowVideoAlert();
		}
	}

	public void Remove()
	{
		// A restore can report Levels and Full together: the second call finds the overlay leaving.
		if (!this.enabled) return;
		AudioManager.Instance.PlaySoundEffect("UI/KeyUnlock");
		GameObject e = Instantiate(MyResoucesLoad.Load("17unlock")) as GameObject;
		e.transform.position = btnLock.position;
		this.enabled = false;
		m_yoyoTween.Kill();
		m_yoyoTween = null;
		btnLock.GetComponent<Button>().interactable = false;
		btnLock.DOScale(0, 0.4f).SetEase(Ease.InBack);
		mask.DOFade(0, 0.25f).SetDelay(0.3f).OnComplete(() =>
		{
			if (Removed != null)
			{
				Removed();
			}
			Destroy(gameObject);
			Instance = null;
		});
	}
}
