/*
 * Gives the game one static entry point for ads by forwarding readiness checks, throttle timers,
 * initialization and show calls to the IronSourceAgent singleton. The only state it keeps itself
 * is banner visibility. Every banner show passes OnBannerEvent as the callback: Opened sets
 * haveVisibleBanner, and Failed clears it and raises onShowBannerFailed. HideBanner clears it at
 * once. Interstitial and rewarded callbacks go straight to the agent, which keeps one per ad type.
 */
using System;
using UnityEngine;

namespace AdsManagement
{
	public static class AdsManager
	{
		private static Action<AdEvent> s_onInterAdTriggerCallback;
		private static Action<AdEvent> s_onRewardAdTriggerCallback;
		private static Action<AdEvent> s_onInterAdCallback;
		private static Action<AdEvent> s_onRewardAdCallback;

		public static bool isInitialized
		{
			get;
			private set;
		}

		public static bool haveAdAgent
		{
			get
			{
				return true;
			}
		}

		public static bool haveVisibleBanner
		{
			get;
			set;
		}

		public static event Action onShowBannerFailed;

		public static float timeSinceLastInterstitial
		{
			get
			{
				return IronSourceAgent.singleton.timeSinceLastInterstitial;
			}
		}

		public static float timeSinceLastRewardedVideo
		{
			get
			{
				return IronSourceAgent.singleton.timeSinceLastRewardedVideo;
			}
		}

		public static bool isTabletFormat
		{
			get
			{
				// A long-to-short side ratio below 1.4 counts as a tablet: 2048x1536 gives 1.33
				// (tablet) and 1920x1080 gives 1.78 (phone). Orientation does not matter because
				// Max and Min are used.
				return (float)Math.Max(Screen.width, Screen.height) / Math.Min(Screen.width, Screen.height) < 1.4f;
			}
		}

		public static bool isInterstitialReady()
		{
			return IronSourceAgent.singleton.isInterstitialReady();
		}

		public static bool isRewardedVideoAvailable()
		{
			return IronSourceAgent.singleton.isRewardedVideoAvailable();
		}

		public static void Initialize()
		{
			// Enables the interstitial, rewarded video and banner units and leaves offerwall off.
			// isInitialized keeps the agent's result, which the HUD uses to choose between its
			// Initialize button and the ad buttons.
			isInitialized = IronSourceAgent.singleton.Initialize(true, true, false, true);
		}

		public static void ShowInterstitial(Action<AdEvent> onEvent)
		{
			IronSourceAgent.singleton.ShowInterstitial(onEvent);
		}

		public static void ShowInterstitial(string placementId, Action<AdEvent> onEvent)
		{
			IronSourceAgent.singleton.ShowInterstitial(placementId, onEvent);
		}

		public static void ShowRewardedVideo(Action<AdEvent> onEvent)
		{
			IronSourceAgent.singleton.ShowRewardedVideo(onEvent);
		}

		public static void ShowRewardedVideo(string placementId, Action<AdEvent> onEvent)
		{
			IronSourceAgent.singleton.ShowRewardedVideo(placementId, onEvent);
		}

#region Banner

		/// <summary>
		/// Show Banner Ad on bottom
		/// </summary>
		public static void ShowBannerBottom()
		{
			IronSourceBannerSize bannerSize = isTabletFormat ? IronSourceBannerSize.TABLET : IronSourceBannerSize.BANNER;
			IronSourceAgent.singleton.ShowBanner(bannerSize, IronSourceBannerPosition.BOTTOM, OnBannerEvent);
		}

		/// <summary>
		/// Show Banner Ad on bottom
		/// </summary>
		public static void ShowBannerBottom(string placementId)
		{
			IronSourceBannerSize bannerSize = isTabletFormat ? IronSourceBannerSize.TABLET : IronSourceBannerSize.BANNER;
			IronSourceAgent.singleton.ShowBanner(placementId, bannerSize, IronSourceBannerPosition.BOTTOM, OnBannerEvent);
		}

		public static void ShowBannerTop()
		{
			IronSourceBannerSize bannerSize = isTabletFormat ? IronSourceBannerSize.TABLET : IronSourceBannerSize.BANNER;
			IronSourceAgent.singleton.ShowBanner(bannerSize, IronSourceBannerPosition.TOP, OnBannerEvent);
		}

		public static void ShowBannerTop(string placementId)
		{
			IronSourceBannerSize bannerSize = isTabletFormat ? IronSourceBannerSize.TABLET : IronSourceBannerSize.BANNER;
			IronSourceAgent.singleton.ShowBanner(placementId, bannerSize, IronSourceBannerPosition.TOP, OnBannerEvent);
		}

		public static void HideBanner()
		{
			IronSourceAgent.singleton.HideBanner();

			// Cleared here rather than in OnBannerEvent, since the agent never sends Closed for
			// banners.
			haveVisibleBanner = false;
		}

		static void OnBannerEvent( AdEvent adEvent )
		{
			switch (adEvent)
			{
				case AdEvent.Opened:
					haveVisibleBanner = true;
					break;
				case AdEvent.Failed:
				{
					Debug.Log("AdsManager - Fail to load banner");
					haveVisibleBanner = false;
					// Checked for null because the event has no subscribers until game code adds
					// one.
					if (onShowBannerFailed != null)
					{
						onShowBannerFailed();
					}
				}
				break;
			}
		}
		#endregion
	}
}
