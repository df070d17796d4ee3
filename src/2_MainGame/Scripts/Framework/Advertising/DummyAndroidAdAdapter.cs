/*
 * Implements the advertising service as a stub that does nothing. Every lifecycle, banner,
 * interstitial and rewarded-video method has an empty body, and every query returns false, so
 * callers never see an ad as shown, loaded, loading or showable. The analytics provider passed to
 * RegisterProvider is discarded.
 */
using System;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Advertising;
using BrataRen.Framework.Services.Analytics;
using UnityEngine;

public class DummyAndroidAdAdapter : IHasOPDependency<IAnalyticsService>, IAdvertising {
	public void Awake () {}
	public void Start () {}
	public void Destroy () {}

	public void RegisterProvider (IAnalyticsService provider) {}

	public bool IsBannerShown () { return false; }

	public void ShowBanner () {}
	public void HideBanner () {}
	public void SetBannerPosition (BannerPosition bannerPosition) {}

	public void ShowInterstitial (string adUnitId, bool reloadAfterDismiss = false) {}
	public void PrepareInterstitial (string adUnitId) {}

	public bool IsInterstitialLoaded (string adUnitId) { return false; }
	public bool IsInterstitialLoading (string adUnitId) { return false; }
	public bool CanShowInterstitial (string adUnitId) { return false; }

	public void EnableRewardedVideo () {}
	public void PrepareRewardedVideo (string adUnitId) {}
	public void ShowRewardedVideo (string adUnitId, bool reloadAfterDismiss = false) {}

	public bool IsRewardedVideoLoaded (string unitType) { return false; }
	public bool IsRewardedVideoLoading (string unitType) { return false;}
	public bool CanShowRewardedVideo (string unitType) { return false; }

	public void ResetListeners () {}
	/// <summary>
	/// Listeners are not stored, and the singleFire flag is ignored, so a callback added here is
	/// never invoked and RemoveListener has nothing to remove.
	/// </summary>
	public void AddListener (AdEvent eventType, Action<AdEvent, AdEventData> callBack, bool singleFire = false) {}
	public void RemoveListener (AdEvent eventType, Action<AdEvent, AdEventData> callBack) {}
}
