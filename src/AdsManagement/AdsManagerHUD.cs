/*
 * Draws a test menu with Unity's immediate-mode GUI: an Initialize button until AdsManager reports
 * success, then buttons for an interstitial, a rewarded video and a banner toggle. Requesting a
 * full-screen ad sets isVideoLoading, which replaces the menu with a LOADING label until the ad's
 * callback reports Closed or Failed. Opened sets isVideoDisplaying, which hides everything in the
 * editor while the ad is on screen.
 */
using UnityEngine;

namespace AdsManagement
{
	public class AdsManagerHUD : MonoBehaviour
	{
		int padding = 10;
		int spacing = 5;

		int elementWidth;
		int elemHeight;
		int xpos;
		int ypos;

		bool isVideoLoading { get; set; }
		bool isVideoDisplaying { get; set; }

		/// <summary>
		/// Runs at the start of every OnGUI call, so ypos returns to the top before the buttons are
		/// stacked again. Button height is one fifteenth of the longer screen side, e.g. 1920 gives
		/// 128 px with 64 px text.
		/// </summary>
		void LoadGUISkin()
		{
			elementWidth = Screen.width - padding * 2;
			xpos = padding;
			ypos = padding;

			elemHeight = Mathf.Max(Screen.width, Screen.height) / 15;

			GUI.skin.label.fontSize = elemHeight / 2;
			GUI.skin.label.alignment = TextAnchor.MiddleLeft;

			GUI.skin.textField.fontSize = elemHeight / 2;
			GUI.skin.textField.alignment = TextAnchor.MiddleLeft;

			GUI.skin.button.fontSize = elemHeight / 2;
			GUI.skin.button.alignment = TextAnchor.MiddleCenter;
		}

		void OnGUI()
		{
			LoadGUISkin();

			int elemStep = elemHeight + spacing;

			if (isVideoDisplaying && Application.isEditor) // hide buttons when rewarded or interstitial ad presented by emulator
				return;

			if (isVideoLoading)
			{
				GUI.skin.label.alignment = TextAnchor.MiddleCenter;
				// LoadGUISkin resets label alignment each frame but not fontStyle, so labels stay
				// bold after the first loading screen.
				GUI.skin.label.fontStyle = FontStyle.Bold;
				GUI.Label(new Rect(0, 0, Screen.width, Screen.height), "LOADING");
			}
			else if (!AdsManager.isInitialized)
			{
				if (GUI.Button(new Rect(xpos, ypos, elementWidth, elemHeight), "Initialize", "button"))
				{
					AdsManager.Initialize();
				}
			}
			else
			{
				if (GUI.Button(new Rect(xpos, ypos, elementWidth, elemHeight), "Show Interstitial", "button"))
				{
					ShowInterstitial();
				}
				// Each row moves down by button height plus spacing, e.g. 128 + 5 = 133 px.
				ypos += elemStep;

				if (GUI.Button(new Rect(xpos, ypos, elementWidth, elemHeight), "Show Rewarded Video", "button"))
				{
					ShowRewardedVideo();
				}
				ypos += elemStep;

				if (!AdsManager.haveVisibleBanner)
				{
					if (GUI.Button(new Rect(xpos, ypos, elementWidth, elemHeight), "Show Banner", "button"))
					{
						ShowBanner();
					}
				}
				else
				{
					if (GUI.Button(new Rect(xpos, ypos, elementWidth, elemHeight), "Hide banner", "button"))
					{
						HideBanner();
					}
				}
			}
		}

		void ShowInterstitial()
		{
			isVideoLoading = true;
			AdsManager.ShowInterstitial(OnInterstitialEvent);
		}

		void ShowRewardedVideo()
		{
			isVideoLoading = true;
			AdsManager.ShowRewardedVideo(OnRewardedEvent);
			
		}

		void ShowBanner()
		{
			AdsManager.ShowBannerBottom();
		}

		void HideBanner()
		{
			AdsManager.HideBanner();
		}

		void OnInterstitialEvent( AdEvent adEvent )
		{
			switch (adEvent)
			{
				case AdEvent.Opened:
					Debug.Log("Interstitial Opened");
					isVideoDisplaying = true;
					break;
				case AdEvent.Closed:
					Debug.Log("Interstitial Closed");
					isVideoDisplaying = false;
					isVideoLoading = false;
					break;
				case AdEvent.Failed:
					Debug.Log("Interstitial Failed");
					isVideoLoading = false;
					break;
			}
		}

		void OnRewardedEvent( AdEvent adEvent )
		{
			switch (adEvent)
			{
				case AdEvent.Opened:
					Debug.Log("Rewarded video Opened");
					isVideoDisplaying = true;
					break;
				case AdEvent.Closed:
					Debug.Log("Rewarded video Closed");
					isVideoLoading = false;
					isVideoDisplaying = false;
					break;
				case AdEvent.Failed:
					isVideoLoading = false;
					Debug.Log("Rewarded video Failed");
					break;
				// Rewarded changes no menu state; only Closed and Failed end the loading screen.
				case AdEvent.Rewarded:
					Debug.Log("Rewarded video Rewarded");
					break;
			}
		}
	}
}
