// Stand-in for the MoPub SDK: MoPub; no ad is ever ready: every load fails on the next frame through MoPubManager's events.
using System.Collections.Generic;

public enum MoPubAdPosition
{
	TopLeft,
	TopCenter,
	TopRight,
	Centered,
	BottomLeft,
	BottomCenter,
	BottomRight
}

public static class MoPub
{
	const string k_NoFillError = "No ad available";

	public static void loadBannerPluginsForAdUnits(string[] adUnitIds)
	{
	}

	public static void loadInterstitialPluginsForAdUnits(string[] adUnitIds)
	{
	}

	public static void loadRewardedVideoPluginsForAdUnits(string[] adUnitIds)
	{
	}

	public static void initializeRewardedVideo()
	{
	}

	public static void createBanner(string adUnitId, MoPubAdPosition position)
	{
		MoPubManager.Queue(() => MoPubManager.RaiseAdFailed(new MoPubManager.AdInfoData(adUnitId, k_NoFillError)));
	}

	public static void showBanner(string adUnitId, bool shouldShow)
	{
	}

	public static void destroyBanner(string adUnitId)
	{
	}

	public static void requestInterstitialAd(string adUnitId, string keywords)
	{
		MoPubManager.Queue(() => MoPubManager.RaiseInterstitialFailed(new MoPubManager.AdInfoData(adUnitId, k_NoFillError)));
	}

	public static void showInterstitialAd(string adUnitId)
	{
	}

	public static void requestRewardedVideo(string adUnitId, List<object> mediationSettings, string keywords, double latitude, double longitude, string customerId)
	{
		MoPubManager.Queue(() => MoPubManager.RaiseRewardedVideoFailed(new MoPubManager.RewardedVideoData(adUnitId, string.Empty, null)));
	}

	/// <summary>False: no ad is ever ready.</summary>
	public static bool hasRewardedVideo(string adUnitId)
	{
		return false;
	}

	public static void showRewardedVideo(string adUnitId)
	{
	}
}
