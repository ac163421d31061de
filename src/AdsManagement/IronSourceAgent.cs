/*
 * Wraps the IronSource Unity SDK in a singleton that is created on first access and kept across
 * scene loads. Awake adds the IronSourceEvents receiver and loads settings. Initialize registers
 * the chosen ad units, subscribes this class's handlers to the static IronSourceEvents events,
 * starts the SDK and requests the first interstitial. Each show call stores one callback per ad
 * type, replacing the previous one, and the SDK's later events reach that callback translated to
 * AdEvent values. Two timers count seconds since the last interstitial close and the last reward.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AdsManagement
{
	public class IronSourceAgent : MonoBehaviour
	{
		/// <summary>
		/// -1 means not yet shown. Update leaves negative values untouched, so counting begins when
		/// a close or reward handler sets 0.
		/// </summary>
		private float m_timeSinceLastInterstitial = -1f;
		private float m_timeSinceLastRewarded = -1f;
		
		private static IronSourceAgent s_singleton = null;

		public static IronSourceAgent singleton
		{
			get
			{
				if (s_singleton == null)
				{
					GameObject go = new GameObject();
					go.name = "IronSourceAgent";
					// AddComponent runs Awake immediately, so the events receiver and settings
					// exist before the getter returns.
					singleton = go.AddComponent<IronSourceAgent>();
				}
				return s_singleton;
			}
			private set
			{
				s_singleton = value;
				DontDestroyOnLoad(value.gameObject);
			}
		}

		IronSourceSettings settings
		{
			get;
			set;
		}

		string appKey
		{
			get;
			set;
		}

		Action<AdEvent> interstitialEventAction
		{
			get;
			set;
		}
		
		Action<AdEvent> rewardedEventAction
		{
			get;
			set;
		}
		
		Action<AdEvent> bannerEventAction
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
				return m_timeSinceLastRewarded;
			}
		}
		
		/// <summary>
		/// The duplicate is destroyed and leaves at once, so it makes no second event receiver.
		/// </summary>
		void Awake()
		{
			if (s_singleton == null)
			{
				singleton = this;				
			}
			else
			{
				Destroy(gameObject);
				return;
			}

			// The IronSourceEvents component on this new GameObject supplies the static events
			// that the Hook methods subscribe to.
			new GameObject().AddComponent<IronSourceEvents>();
			// Initialize reads this asset, so a ScriptableObject named IronSourceSettings has to
			// sit in a Resources folder.
			settings = Resources.Load("IronSourceSettings") as IronSourceSettings;
		}

		void Update()
		{
			// Track the time since the last interstitial was displayed (so we can throttle it)
			if( m_timeSinceLastInterstitial >= 0 ) {
				// Time.deltaTime adds each frame's seconds, e.g. about 0.0167 at 60 fps.
				m_timeSinceLastInterstitial += Time.deltaTime;
			}

			// Track the time since the last reward video was displayed (so we can throttle it)
			if( m_timeSinceLastRewarded >= 0 ) {
				m_timeSinceLastRewarded += Time.deltaTime;
			}
		}
		
		void OnApplicationPause(bool isPaused) {                
			// Passes every pause and resume of the app to the SDK.
			IronSource.Agent.onApplicationPause(isPaused);
		}

		public bool Initialize()
		{
			return Initialize( true, true, true, true );
		}

		public bool Initialize( bool interstitial, bool rewarded, bool offerwall, bool banner )
		{
			// Only the Android key is read from settings.
			appKey = settings.androidAppKey;

			List<string> adUnits = new List<string>();

			if (interstitial)
			{
				adUnits.Add(IronSourceAdUnits.INTERSTITIAL);
				// Hooks add handlers with +=, so a second Initialize subscribes them again and
				// every SDK event then reaches the callback twice.
				HookInterstitialEvents();
			}

			if (rewarded)
			{
				adUnits.Add(IronSourceAdUnits.REWARDED_VIDEO);
				HookRewardedVideoEvents();
			}

			if (offerwall)
			{
				adUnits.Add(IronSourceAdUnits.OFFERWALL);
				HookOfferWallEvents();
			}

			if (banner)
			{
				adUnits.Add(IronSourceAdUnits.BANNER);
				HookBannerEvents();
			}

			// Reached only when all four flags are false; then nothing is hooked and the SDK is
			// not started.
			if (adUnits.Count == 0)
			{
				Debug.LogError("IronSourceAgent: You must use at least one ad unit", this);
				return false;
			}

			IronSource.Agent.init(appKey, adUnits.ToArray());

			if (settings.debug)
			{
				// Runs the SDK's integration check when the settings debug flag is on, which is
				// its default.
				IronSource.Agent.validateIntegration();
			}			

			// Starts loading the first interstitial so isInterstitialReady can turn true; later
			// loads are requested from the interstitial event handlers.
			LoadInterstitial();
			return true;
		}

		public string getPlacementId( IronSourcePlacement placement )
		{
			return placement.getPlacementName();
		}

		/// <summary>
		/// Looks the placement up by name in the SDK; getPlacementId goes the other way and reads
		/// the name.
		/// </summary>
		public IronSourcePlacement getPlacement( string placementId )
		{
			return IronSource.Agent.getPlacementInfo(placementId);
		}

		#region Interstitial

		public bool isInterstitialReady()
		{
			return IronSource.Agent.isInterstitialReady();
		}

		void LoadInterstitial()
		{
			IronSource.Agent.loadInterstitial();
		}

		public void ShowInterstitial()
		{
			// The parameterless and callback-only overloads use the DefaultInterstitial placement
			// and pass null when no callback is given; the handlers skip a null callback.
			ShowInterstitial("DefaultInterstitial", null);
		}

		public void ShowInterstitial( Action<AdEvent> onEvent )
		{
			ShowInterstitial("DefaultInterstitial", onEvent);
		}

		public void ShowInterstitial( string placementId ) 
		{
			ShowInterstitial(placementId, null);	
		}

		public void ShowInterstitial( string placementId, Action<AdEvent> onEvent )
		{			
			// Stored before the show. A new show replaces it, so events still arriving for an
			// earlier ad go to the newer callback.
			interstitialEventAction = onEvent;
			IronSource.Agent.showInterstitial(placementId);
		}

		public bool isInterstitialPlacementCapped( string placementid )
		{
			return IronSource.Agent.isInterstitialPlacementCapped( placementid );
		}

		#endregion

		#region Rewarded Video

		public bool isRewardedVideoAvailable()
		{
			return IronSource.Agent.isRewardedVideoAvailable();
		}

		public void ShowRewardedVideo()
		{
			ShowRewardedVideo( "DefaultRewardedVideo", null );
		}

		public void ShowRewardedVideo( Action<AdEvent> onEvent )
		{
			ShowRewardedVideo( "DefaultRewardedVideo", onEvent );
		}

		public void ShowRewardedVideo( string placementId )
		{
			ShowRewardedVideo(placementId, null);
		}

		/// <summary>
		/// When no video is available a listening caller gets Failed, and no show is attempted.
		/// </summary>
		public void ShowRewardedVideo( string placementId, Action<AdEvent> onEvent )
		{
			rewardedEventAction = onEvent;

			// With a null onEvent, the availability check is skipped and the SDK is asked to show
			// regardless.
			if (!isRewardedVideoAvailable() && onEvent != null)
			{
				onEvent(AdEvent.Failed);				
				return;
			}

			IronSource.Agent.showRewardedVideo(placementId);
		}

		public string getRewardName( string placementId )
		{
			// Resolves the placement through the SDK and reads its reward data; getRewardAmount
			// works the same way.
			return getRewardName( getPlacement(placementId) );
		}

		public string getRewardName( IronSourcePlacement placement )
		{
			return placement.getRewardName();
		}

		public int getRewardAmount( string placementId )
		{
			return getRewardAmount( getPlacement(placementId) );
		}

		public int getRewardAmount( IronSourcePlacement placement )
		{
			return placement.getRewardAmount();
		}

		public bool isRewardedVideoPlacementCapped( string placementid )
		{
			return IronSource.Agent.isRewardedVideoPlacementCapped(placementid);
		}

		#endregion

		#region Banner

		public void ShowBanner( IronSourceBannerSize size, IronSourceBannerPosition position )
		{
			ShowBanner("DefaultBanner", size, position);
		}

		public void ShowBanner( IronSourceBannerSize size, IronSourceBannerPosition position, Action<AdEvent> onEvent )
		{
			ShowBanner("DefaultBanner", size, position, onEvent);
		}

		public void ShowBanner( string placementId, IronSourceBannerSize size, IronSourceBannerPosition position ) 
		{
			ShowBanner(placementId, size, position, null);	
		}

		public void ShowBanner( string placementId, IronSourceBannerSize size, IronSourceBannerPosition position, Action<AdEvent> onEvent ) 
		{
			bannerEventAction = onEvent;
			// loadBanner loads and places the banner. Opened reaches the callback from
			// OnBannerAdLoadedEvent, and Failed from OnBannerAdLoadFailedEvent.
			IronSource.Agent.loadBanner(size, position, placementId);
		}
		
		public void HideBanner()
		{
			// No AdEvent follows, so callers such as AdsManager reset their own visibility flag.
			IronSource.Agent.destroyBanner();
		}

		public bool isBannerPlacementCapped( string placementid )
		{
			return IronSource.Agent.isBannerPlacementCapped( placementid );
		}

		#endregion

		#region OfferWall

		
		public bool isOfferwallAvailable()
		{
			return IronSource.Agent.isOfferwallAvailable();
		}

		public void ShowOfferWall()
		{
			IronSource.Agent.showOfferwall("DefaultOfferWall");
		}

		public void ShowOfferWall( string placementId )
		{
			IronSource.Agent.showOfferwall(placementId);
		}

		public void GetOfferwallCredits()
		{
			IronSource.Agent.getOfferwallCredits();
		}

		#endregion

		#region Event Hooks

		private void HookInterstitialEvents()
		{
			IronSourceEvents.onInterstitialAdReadyEvent += OnInterstitialAdReadyEvent;
			IronSourceEvents.onInterstitialAdLoadFailedEvent += OnInterstitialAdLoadFailedEvent;			
			IronSourceEvents.onInterstitialAdOpenedEvent += OnInterstitialAdOpenedEvent;
			IronSourceEvents.onInterstitialAdClosedEvent += OnInterstitialAdClosedEvent;
			IronSourceEvents.onInterstitialAdShowSucceededEvent += OnInterstitialAdShowSucceededEvent;
			IronSourceEvents.onInterstitialAdShowFailedEvent += OnInterstitialAdShowFailedEvent;
			IronSourceEvents.onInterstitialAdClickedEvent += OnInterstitialAdClickedEvent;
		}

		private void OnInterstitialAdReadyEvent()
		{
		}

		private void OnInterstitialAdLoadFailedEvent(IronSourceError error)
		{
			// Requests a new load right away after a failure, with no delay or retry limit.
			LoadInterstitial();
		}

		private void OnInterstitialAdOpenedEvent()
		{
			if (interstitialEventAction != null)
			{
				interstitialEventAction(AdEvent.Opened);
			}
		}

		private void OnInterstitialAdClosedEvent()
		{
			if( interstitialEventAction != null )
			{
				interstitialEventAction(AdEvent.Closed);
			}
			// Reloads so that a next interstitial can be ready, and sets the timer to 0 so Update
			// starts counting from this close.
			LoadInterstitial();
			m_timeSinceLastInterstitial = 0f;
		}

		private void OnInterstitialAdShowSucceededEvent()
		{
			// A successful show also requests a load, so one shown ad leads to a load here and
			// another on close.
			LoadInterstitial();
		}

		private void OnInterstitialAdShowFailedEvent(IronSourceError error)
		{
			if (interstitialEventAction != null)
			{
				interstitialEventAction(AdEvent.Failed);
			}
			// A failed show sends Failed but leaves the interstitial timer unchanged.
			LoadInterstitial();
		}

		//Invoked when the end user clicked on the interstitial ad

		private void OnInterstitialAdClickedEvent()
		{
		}

		void HookRewardedVideoEvents()
		{
			IronSourceEvents.onRewardedVideoAdOpenedEvent += OnRewardedVideoAdOpenedEvent;
			IronSourceEvents.onRewardedVideoAdClosedEvent += OnRewardedVideoAdClosedEvent;
			IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += OnRewardedVideoAvailabilityChangedEvent;
			IronSourceEvents.onRewardedVideoAdStartedEvent += OnRewardedVideoAdStartedEvent;
			IronSourceEvents.onRewardedVideoAdEndedEvent += OnRewardedVideoAdEndedEvent;
			IronSourceEvents.onRewardedVideoAdRewardedEvent += OnRewardedVideoAdRewardedEvent;
			IronSourceEvents.onRewardedVideoAdShowFailedEvent += OnRewardedVideoAdShowFailedEvent;
		}

		//Invoked when the RewardedVideo ad view has opened.

		private void OnRewardedVideoAdOpenedEvent()
		{
			if (rewardedEventAction != null)
			{
				rewardedEventAction(AdEvent.Opened);
			}
		}

		private void OnRewardedVideoAdShowFailedEvent(IronSourceError error)
		{
			if (rewardedEventAction != null)
			{
				rewardedEventAction(AdEvent.Failed);
			}
		}

		private void OnRewardedVideoAdClosedEvent()
		{
			if (rewardedEventAction != null)
			{
				// Closed does not touch the rewarded timer. Only the reward event resets it, so a
				// video closed early leaves the timer running from the last reward.
				rewardedEventAction(AdEvent.Closed);
			}
		}

		void OnRewardedVideoAdStartedEvent()
		{
		}

		void OnRewardedVideoAdEndedEvent()
		{
		}

		void OnRewardedVideoAdRewardedEvent(IronSourcePlacement placement)
		{
			// Reset the time since the last rewarded video was displayed
			m_timeSinceLastRewarded = 0f;

			if (rewardedEventAction != null)
			{
				rewardedEventAction(AdEvent.Rewarded);
			}
		}

		// Invoked when there is a change in the ad availability status.
		void OnRewardedVideoAvailabilityChangedEvent(bool available)
		{
		}

		void HookBannerEvents()
		{
			IronSourceEvents.onBannerAdLoadedEvent += OnBannerAdLoadedEvent;
			IronSourceEvents.onBannerAdLoadFailedEvent += OnBannerAdLoadFailedEvent;
			IronSourceEvents.onBannerAdClickedEvent += OnBannerAdClickedEvent;
			IronSourceEvents.onBannerAdScreenPresentedEvent += OnBannerAdScreenPresentedEvent;
			IronSourceEvents.onBannerAdScreenDismissedEvent += OnBannerAdScreenDismissedEvent;
			IronSourceEvents.onBannerAdLeftApplicationEvent += OnBannerAdLeftApplicationEvent;
		}

		//Invoked when an ad was loading succeed

		private void OnBannerAdLoadedEvent()
		{
			if (bannerEventAction != null)
			{
				// A successful banner load is reported as Opened, which AdsManager treats as the
				// banner being visible.
				bannerEventAction(AdEvent.Opened);
			}
		}

		private void OnBannerAdLoadFailedEvent(IronSourceError error)
		{
			if (bannerEventAction != null)
			{
				// Failed is what makes AdsManager clear its banner flag and raise
				// onShowBannerFailed.
				bannerEventAction(AdEvent.Failed);
			}
		}

		private void OnBannerAdClickedEvent()
		{
		}

		// Indicates that the user completed the action to should happen when clicking an ad, for example, present a modal content view.
		private void OnBannerAdScreenPresentedEvent()
		{
		}

		// Indicates that the user closed the opened Fullscreen in response to clicking the on ad.
		private void OnBannerAdScreenDismissedEvent()
		{
		}

		// Indicates that the user will leave the app.
		private void OnBannerAdLeftApplicationEvent()
		{
		}

		void HookOfferWallEvents()
		{
			IronSourceEvents.onOfferwallOpenedEvent += OnOfferwallOpenedEvent;
			IronSourceEvents.onOfferwallShowFailedEvent += OnOfferwallShowFailedEvent;
			IronSourceEvents.onOfferwallAdCreditedEvent += OnOfferwallAdCreditedEvent;
			IronSourceEvents.onGetOfferwallCreditsFailedEvent += OnGetOfferwallCreditsFailedEvent;
			IronSourceEvents.onOfferwallAvailableEvent += OnOfferwallAvailableEvent;
		}

		private void OnOfferwallAvailableEvent(bool canShowOfferwall)
		{
		}

		void OnOfferwallOpenedEvent()
		{
		}

		void OnOfferwallShowFailedEvent(IronSourceError error)
		{
		}

		void OnOfferwallAdCreditedEvent(Dictionary<string, object> dict)
		{
		}

		void OnGetOfferwallCreditsFailedEvent(IronSourceError error)
		{
		}

		void OnOfferwallClosedEvent()
		{
		}
		#endregion
	}
}
