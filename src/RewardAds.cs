/*
 * Plays a reward ad as soon as the view starts and relays the outcome through OnReward. The static
 * instance is non-null while the view exists, and the shops check it to block purchases. In the
 * Windows or macOS editor, an unskipped reward is granted at once. Daily-reward and
 * cross-promotion ads pause the game via Time.timeScale.
 */
using System;
using UnityEngine;

public class RewardAds : MonoBehaviour
{
	public static RewardAds instance = null;
	public event Action<string, int, bool> OnReward;
	public event Action<AdType> OnFailed;

	void Awake()
	{
		
	}

	void Start()
	{
		instance = this;
		showAds();
	}

	void showAds()
	{
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
		{
			OnAdsRewardHandler("itemName", 1, false);
			removeAdsView();
		}
		else
		{
			// If nothing could be shown, the view destroys itself immediately.
			bool isAdVideoLoaded = PluginManager.Instance.ShowRewardAdOrShowCrossIfRewardNotReady(null);
			if (!isAdVideoLoaded)
			{
				removeAdsView();
			}
		}
	}

	/// <summary>
	/// Subscriptions follow the enable state, so a destroyed view stops receiving ad callbacks.
	/// </summary>
	void OnEnable()
	{
		PluginManager.Instance.OnAdsRewardHandler += OnAdsRewardHandler;
		PluginManager.Instance.OnAdsShowHandler += OnAdsShow;
		PluginManager.Instance.OnAdsRemoveHandler += OnAdsRemove;

	}

	void OnDisable()
	{
		PluginManager.Instance.OnAdsRewardHandler -= OnAdsRewardHandler;
		PluginManager.Instance.OnAdsShowHandler -= OnAdsShow;
		PluginManager.Instance.OnAdsRemoveHandler -= OnAdsRemove;
	}

	void OnAdsRewardHandler(string itemName, int amount, bool isSkipped)
	{
		if (OnReward != null)
		{
			OnReward(itemName, amount, isSkipped);
		}
		resumeGame();
		removeAdsView();
	}

	void OnAdsFailedHandler(AdType adType)
	{
		if (OnFailed != null)
		{
			OnFailed(adType);
		}

		if (adType == AdType.CrossPromotion)
		{
			resumeGame();
			removeAdsView();
		}
	}

	void OnAdsShow(AdType adType)
	{
		if (adType == AdType.DailyReward || adType == AdType.CrossPromotion)
		{
			pauseGame();
		}
	}

	void OnAdsRemove(AdType adType)
	{
		if (adType == AdType.DailyReward || adType == AdType.CrossPromotion)
		{
			resumeGame();
		}
	}

	void pauseGame()
	{
		Time.timeScale = 0;
	}

	void resumeGame()
	{
		Time.timeScale = 1;
	}

	void removeAdsView()
	{
		// Clearing instance lets the shops accept purchases again.
		instance = null;
		GameObject.Destroy(gameObject);
	}

}
