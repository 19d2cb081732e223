/*
 * Runs a loading overlay that persists across scene changes. ShowLoading swaps a loaded texture
 * into the animation material, slides the content in and raises OnLoadStart; with isAutoLoad set,
 * it continues into LoadScene. LoadScene goes through the LoadingPage scene to nextScene, then
 * raises OnLoadEnd either at once or after PreLoadResourcesManager is ready. RemoveLoading either
 * covers the screen with a black BlockLayer and tries a daily-reward ad, or slides the content
 * out. doRemoveLoading then restores the material and destroys the overlay.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;

public class SceneLoading : BaseLoad
{
	public static SceneLoading current;

	public float tweenTime = 0.5f;
	public float delay = 0f;
	public string nextScene;
	public bool isAutoLoad = false;
	public bool isShowAd = true;
	public bool IsShowLoading = true;
	[SerializeField]
	private CanvasScaler scaler;
	[SerializeField]
	private Transform loadingContent;
	[SerializeField]
	private Material aniMat;

	Texture cachTex = null;

	AsyncOperation m_ao;
	const string aniTexturePath = "UI/LoadingView/loading.png";

	public AsyncOperation asyncOperation
	{
		get
		{
			return m_ao;
		}
	}

	public event Action OnLoadStart;
	public event Action OnLoading;
	public event Action OnLoadEnd;
	public event Action OnRemoved;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		current = this;
	}

	void Start()
	{
		// Parks the content just off the right edge. With a reference width of 1080 it starts at x
		// = 740, and RemoveLoading slides it to -740.
		loadingContent.localPosition = new Vector3(scaler.referenceResolution.x / 2 + 200, 0);
		loadingContent.gameObject.SetActive(false);
		if (!PluginManager.Instance.IsAdRemovedByIAP)
		{
			// The handler lifts the black BlockLayer when an ad is about to be removed.
			PluginManager.Instance.OnAdsWillRemoveHandler += OnInterstitialRewardAction;
		}
	}

	public IEnumerator ShowLoading()
	{
		yield return StartCoroutine(LoadTexture(aniTexturePath, delegate (Texture2D t)
		   {
			   // Keeps the material's previous texture so doRemoveLoading can restore it.
			   cachTex = aniMat.mainTexture;
			   aniMat.mainTexture = t;
		   }));
		yield return new WaitForSeconds(delay);
		if (IsShowLoading)
		{
			loadingContent.gameObject.SetActive(true);
			yield return loadingContent.DOLocalMoveX(0f, tweenTime).SetEase(Ease.OutCubic).WaitForCompletion();
		}
		if (OnLoadStart != null)
		{
			OnLoadStart();
		}

		if (isAutoLoad)
		{
			StartCoroutine(LoadScene());
		}

	}

	public IEnumerator LoadScene()
	{
		AudioManager.Instance.StopAll(false);
		UIController.adShowed = false;
		if (OnLoading != null)
		{
			OnLoading();
		}


		// Without isAutoLoad, no scene is loaded here and only the events fire.
		if (isAutoLoad)
		{
			yield return new WaitForSeconds(3);
			m_ao = SceneManager.LoadSceneAsync("LoadingPage");
			while (!m_ao.isDone)
			{
				yield return 0;
			}
			m_ao = null;
			// Unused assets are freed while only the small LoadingPage scene is loaded, before the
			// next scene arrives.
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
			yield return new WaitForEndOfFrame();
			m_ao = SceneManager.LoadSceneAsync(nextScene);
			while (!m_ao.isDone)
			{
				yield return 0;
			}
			m_ao = null;
		}

		//completed
		if (PreLoadResourcesManager.Instance != null && !PreLoadResourcesManager.Instance.isAllready)
		{
			// Defers OnLoadEnd and removal until preloading finishes.
			PreLoadResourcesManager.Instance.CallBack += delegate
			{
				if (OnLoadEnd != null)
				{
					OnLoadEnd();
				}

				if (isAutoLoad)
				{
					StartCoroutine(RemoveLoading());
				}
			};
		}
		else
		{
			if (OnLoadEnd != null)
			{
				OnLoadEnd();
			}

			if (isAutoLoad)
			{
				StartCoroutine(RemoveLoading());
			}
		}
	}

	public IEnumerator RemoveLoading()
	{
		yield return new WaitForEndOfFrame();
		if (isShowAd && !PluginManager.Instance.IsAdRemovedByIAP)
		{
			BlockLayer.Show(Color.black, true, delegate
			{
				doRemoveLoading();
				// ShowAd returning false means no ad will cover the screen, so the black layer is
				// removed at once.
				if (!PluginManager.Instance.adsPlugin.ShowAd((int)AdType.DailyReward))
				{
					BlockLayer.Remove(0, true);
				}
				UIController.adShowed = true;
			});
		}
		else
		{
			yield return loadingContent.DOLocalMoveX(-(scaler.referenceResolution.x / 2 + 200), tweenTime).SetDelay(0.2f).SetEase(Ease.InCubic).WaitForCompletion();
			UIController.adShowed = true;
			doRemoveLoading();
		}
	}

	void OnInterstitialRewardAction(AdType adType)
	{
		Debug.Log("LoadingScene AdRomove");
		BlockLayer.Remove(0, false);
	}


	public void doRemoveLoading()
	{
		if (!PluginManager.Instance.IsAdRemovedByIAP)
		{
			// Matches the subscription made in Start, whether or not this overlay offered an ad.
			PluginManager.Instance.OnAdsWillRemoveHandler -= OnInterstitialRewardAction;
		}
		Texture t = aniMat.mainTexture;
		aniMat.mainTexture = cachTex;
		cachTex = null;
		// The loaded texture is destroyed once the material holds its original texture again.
		DestroyImmediate(t);
		current = null;
		Destroy(gameObject);
		if (OnRemoved != null)
		{
			OnRemoved();
		}
	}

	void Update()
	{

		if (m_ao != null)
		{
			print("Loading scene ..." + m_ao.progress);
		}
		else
		{
			// Outside a load, the overlay destroys itself once a next scene is set and
			// PluginManager.isIap is true.
			if (!string.IsNullOrEmpty(nextScene) && PluginManager.Instance.isIap)
			{
				Destroy(gameObject);
			}
		}

	}
}
