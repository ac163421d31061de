/*
 * Simulates interstitial, rewarded video and banner ads with prefabs loaded from Resources.
 * Initialize loads the prefabs. Show methods keep the caller's callback, instantiate the prefab
 * and send Opened, with interstitials and rewarded videos appearing after a half-second coroutine
 * delay. The prefab's EditorAgentInterstitial or EditorAgentRewardedVideo component raises the
 * close or skip event that destroys the ad and sends Closed; a full rewarded view also sends
 * Rewarded. The singleton is created on first access and survives scene loads.
 */
using System;
using System.Collections;
using UnityEngine;

namespace AdsManagement
{
	public class EditorAdAgent : MonoBehaviour
	{
		/// <summary>
		/// -1 means no ad has closed yet. Update only advances values at or above zero, so the
		/// timer starts at the first close.
		/// </summary>
		private float m_timeSinceLastInterstitial = -1f;
		private float m_timeSinceLastRewardedVideo = -1f;

		private static EditorAdAgent s_singleton = null;

		public static EditorAdAgent singleton
		{
			get
			{
				if (s_singleton == null)
				{
					GameObject go = new GameObject();
					go.name = "EditorAdAgent";
					// AddComponent runs Awake right away, which already stores this instance, so
					// this assignment repeats it.
					singleton = go.AddComponent<EditorAdAgent>();
				}
				return s_singleton;
			}
			private set
			{
				s_singleton = value;
				DontDestroyOnLoad(value.gameObject);
			}
		}

		GameObject interstitialPrefab
		{
			get;
			set;
		}

		Action<AdEvent> interstitialEventAction
		{
			get;
			set;
		}

		GameObject currentInterstitial
		{
			get;
			set;
		}

		GameObject rewardedVideoPrefab
		{
			get;
			set;
		}

		Action<AdEvent> rewardedVideoEventAction
		{
			get;
			set;
		}

		GameObject currentRewardedVideo
		{
			get;
			set;
		}

		GameObject bannerTopPrefab
		{
			get;
			set;
		}

		GameObject bannerBottomPrefab
		{
			get;
			set;
		}

		GameObject currentBanner
		{
			get;
			set;
		}

		Action<AdEvent>	bannerEventAction
		{
			get;
			set;
		}

		// Interstitial Interface

		public float timeSinceLastInterstitial
		{
			get
			{
				return m_timeSinceLastInterstitial;
			}
		}

		// Rewarded Interface

		public float timeSinceLastRewardedVideo
		{
			get
			{
				return m_timeSinceLastRewardedVideo;
			}
		}

		void Awake()
		{			
			if (s_singleton == null)
			{
				singleton = this;
			}
			else
			{
				// A second instance destroys its whole GameObject, leaving the first as the only
				// agent.
				Destroy(gameObject);
			}
		}

		public bool Initialize()
		{
			// Show methods instantiate these prefabs, so Initialize has to run first; a missing
			// resource yields null here.
			interstitialPrefab = Resources.Load("EditorIniterstitial") as GameObject;
			rewardedVideoPrefab = Resources.Load("EditorRewardedVideo") as GameObject;
			bannerTopPrefab = Resources.Load("EditorPhoneBannerTop") as GameObject;
			bannerBottomPrefab = Resources.Load("EditorPhoneBannerBottom") as GameObject;

			return true;
		}

		// Update is called once per frame
		void Update()
		{
			// Track the time since the last interstitial was displayed (so we can throttle it)
			if (m_timeSinceLastInterstitial >= 0)
			{
				m_timeSinceLastInterstitial += Time.deltaTime;
			}

			// Track the time since the last reward video was displayed (so we can throttle it)
			if (m_timeSinceLastRewardedVideo >= 0)
			{
				m_timeSinceLastRewardedVideo += Time.deltaTime;
			}
		}

		#region Interstitial

		public void ShowInterstitial( Action<AdEvent> onEvent )
		{
			interstitialEventAction = onEvent;

			// Opened is sent only after the 0.5 s wait, once the prefab exists.
			StartCoroutine(ShowInterstitialWithDelay(0.5f));
		}

		IEnumerator ShowInterstitialWithDelay( float delay )
		{
			yield return new WaitForSeconds(delay);

			currentInterstitial = GameObject.Instantiate(interstitialPrefab);
			currentInterstitial.hideFlags = HideFlags.HideInHierarchy;
			currentInterstitial.GetComponent<EditorAgentInterstitial>().onClose += OnInterstitialClosed;
			// The callback is invoked without a null check, so callers pass a non-null action.
			interstitialEventAction(AdEvent.Opened);
		}

		void OnInterstitialClosed()
		{
			GameObject.Destroy(currentInterstitial);
			currentInterstitial = null;
			interstitialEventAction(AdEvent.Closed);
			m_timeSinceLastInterstitial = 0f;
		}

		#endregion

		#region Rewarded Video

		public void ShowRewardedVideo( Action<AdEvent> onEvent )
		{
			rewardedVideoEventAction = onEvent;

			StartCoroutine(ShowRewardedVideoWithDelay(0.5f));
		}

		IEnumerator ShowRewardedVideoWithDelay(float delay)
		{
			yield return new WaitForSeconds(delay);

			currentRewardedVideo = GameObject.Instantiate(rewardedVideoPrefab);
			currentRewardedVideo.hideFlags = HideFlags.HideInHierarchy;

			EditorAgentRewardedVideo ad = currentRewardedVideo.GetComponent<EditorAgentRewardedVideo>();
			// Skip sends only Closed and leaves the rewarded timer alone. Close sends Closed, then
			// Rewarded, and restarts the timer.
			ad.onSkip += OnRewardedVideoSkipped;
			ad.onClose += OnRewardedVideoClosed;
			rewardedVideoEventAction(AdEvent.Opened);
		}

		void OnRewardedVideoSkipped()
		{
			GameObject.Destroy(currentRewardedVideo);
			currentRewardedVideo = null;
			rewardedVideoEventAction(AdEvent.Closed);
		}

		void OnRewardedVideoClosed()
		{
			GameObject.Destroy(currentRewardedVideo);
			currentRewardedVideo = null;
			rewardedVideoEventAction(AdEvent.Closed);
			rewardedVideoEventAction(AdEvent.Rewarded);
			m_timeSinceLastRewardedVideo = 0f;
		}

		#endregion

		#region Banner

		public void ShowBannerBottom( Action<AdEvent> onEvent )
		{
			// While a banner is shown, further show calls return at once, keeping the old callback
			// and sending no event.
			if (currentBanner != null)
			{
				return;
			}
			bannerEventAction = onEvent;
			currentBanner = GameObject.Instantiate(bannerBottomPrefab);
			currentBanner.hideFlags = HideFlags.HideInHierarchy;
			bannerEventAction( AdEvent.Opened );
		}

		public void ShowBannerTop( Action<AdEvent> onEvent )
		{
			if (currentBanner != null)
			{
				return;
			}
			bannerEventAction = onEvent;
			currentBanner = GameObject.Instantiate(bannerTopPrefab);
			currentBanner.hideFlags = HideFlags.HideInHierarchy;
			bannerEventAction(AdEvent.Opened);
		}

		public void HideBanner()
		{
			// Without a banner, nothing is destroyed and no Closed is sent.
			if (currentBanner == null)
			{
				return;
			}

			GameObject.Destroy(currentBanner);
			currentBanner = null;
			bannerEventAction(AdEvent.Closed);
		}

		#endregion
	}
}
