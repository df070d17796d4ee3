/*
 * Wraps the ads service for a single rewarded-video placement keyed by ID_REWARDED_VIDEO. Init
 * registers two listeners and Destroy removes them. While registered, load events are re-raised as
 * OnRewardedVideoLoaded, and reward events run the callback stored by the latest successful
 * ShowRewardedVideo. The adUnits list maps that key to separate mobile and tablet unit IDs for
 * whatever initializes the ads service.
 */
using System;
using System.Collections.Generic;

using BrataRen.Framework.Services.Advertising;

namespace BrataRen.MergeDragons {
	// PUBLIC CONSTANTS -----------------------------------------------------------------------------------------
	public static class GGAds {
		public const string ID_REWARDED_VIDEO				= "rewarded_vid";

		// PUBLIC PROPERTIES ----------------------------------------------------------------------------------------
		public static bool SHOW_TEST_ADS { get { return false; } }

		// PUBLIC EVENTS --------------------------------------------------------------------------------------------
		public static event EventHandler		OnRewardedVideoLoaded;

		// PUBLIC DATA USED IN INITIALIZING THE ADS SERVICE ---------------------------------------------------------
		public static readonly List<AdUnitInfo> adUnits = new List<AdUnitInfo> {
			new AdUnitInfo (AdDeviceType.MOBILE, ID_REWARDED_VIDEO, "YOUR_MOBILE_REWARDED_AD_UNIT_ID", AdType.REWARDED_VIDEO),
			new AdUnitInfo (AdDeviceType.TABLET, ID_REWARDED_VIDEO, "YOUR_TABLET_REWARDED_AD_UNIT_ID", AdType.REWARDED_VIDEO)
		};

		// PRIVATE DATA ---------------------------------------------------------------------------------------------
		static string							rewardCallbackTag;
		static object							rewardCallbackData;
		/// <summary>
		/// Only one pending reward is kept. A second successful ShowRewardedVideo before the reward
		/// arrives replaces the first callback, tag and data.
		/// </summary>
		static Action<string, object>			rewardCallback;

		// PUBLIC FUNCTIONS -----------------------------------------------------------------------------------------

		public static void Init () {
			GGServices.GetAds().AddListener(AdEvent.REWARDED_LOADED, _OnRewardedVideoLoaded, false);

			GGServices.GetAds().AddListener(AdEvent.REWARDED_REWARD_RECEIVED, _OnRewardReceived, false);
		}

		public static void Destroy () {
			GGServices.GetAds().RemoveListener(AdEvent.REWARDED_LOADED, _OnRewardedVideoLoaded);

			GGServices.GetAds().RemoveListener(AdEvent.REWARDED_REWARD_RECEIVED, _OnRewardReceived);
		}

		/// <summary>
		/// Requests a load only when the video is neither loaded nor loading, so repeated calls
		/// don't start duplicate loads.
		/// </summary>
		public static void PrepareRewardedVideo () {
			if (!GGServices.GetAds().IsRewardedVideoLoaded(ID_REWARDED_VIDEO) && !GGServices.GetAds().IsRewardedVideoLoading(ID_REWARDED_VIDEO)) {
				GGServices.GetAds().PrepareRewardedVideo(ID_REWARDED_VIDEO);
			}
		}

		public static bool CanShowRewardedVideo () { return GGServices.GetAds().CanShowRewardedVideo(ID_REWARDED_VIDEO); }
		public static void ShowRewardedVideo (string callbackTag, object callbackData, Action<string, object> callback) {
			// When the video can't be shown, nothing is stored and the callback is never called,
			// so the caller gets no failure notice.
			if (CanShowRewardedVideo()) {
				rewardCallback		= callback;
				rewardCallbackTag	= callbackTag;
				rewardCallbackData	= callbackData;

				// Passing true asks the service to reload after the video is dismissed, so the
				// next video is being prepared.
				GGServices.GetAds().ShowRewardedVideo(ID_REWARDED_VIDEO, true);
			}
		}

		// PRIVATE FUNCTIONS ----------------------------------------------------------------------------------------
		static void _OnRewardedVideoLoaded (AdEvent evt, AdEventData data) {
			if (OnRewardedVideoLoaded != null) {
				// Raised with a null sender and null args, so subscribers learn only that a video
				// finished loading.
				OnRewardedVideoLoaded(null, null);
			}
		}

		static void _OnRewardReceived (AdEvent evt, AdEventData data) {
			if (rewardCallback != null) { rewardCallback(rewardCallbackTag, rewardCallbackData); }

			// Clearing the fields after the call makes each stored callback fire at most once. A
			// later reward event with no new show does nothing.
			rewardCallback		= null;
			rewardCallbackTag	= null;
			rewardCallbackData	= null;
		}
	}
}
