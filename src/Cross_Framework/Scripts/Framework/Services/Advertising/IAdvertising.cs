using System;

namespace BrataRen.Framework.Services.Advertising
{
	/// <summary>
	/// The ads service: rewarded videos and the events of the ad adapter.
	/// </summary>
	public interface IAdvertising : IService
	{
		void PrepareRewardedVideo (string infoId);

		void ShowRewardedVideo (string infoId, bool reloadAfterDismiss = false);

		bool IsRewardedVideoLoaded (string infoId);

		bool IsRewardedVideoLoading (string infoId);

		bool CanShowRewardedVideo (string infoId);

		void AddListener (AdEvent eventType, Action<AdEvent, AdEventData> callBack, bool singleFire = false);

		void RemoveListener (AdEvent eventType, Action<AdEvent, AdEventData> callBack);
	}
}
