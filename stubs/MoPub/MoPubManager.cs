// Stand-in for the MoPub SDK: MoPubManager, the object that raises the SDK's events in the player loop.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MoPubManager : MonoBehaviour
{
	public class AdInfoData
	{
		public AdInfoData(string adUnitId, string errorString)
		{
			this.adUnitId = adUnitId;
			this.errorString = errorString;
		}

		public string adUnitId;
		public string networkName;
		public Dictionary<string, object> networkData;
		public float? width;
		public float? height;
		public string errorString;
	}

	public class RewardedVideoData
	{
		public RewardedVideoData(string adUnitId, string networkName, Dictionary<string, object> networkData)
		{
			this.adUnitId = adUnitId;
			this.networkName = networkName;
			this.networkData = networkData;
		}

		public string adUnitId;
		public string networkName;
		public Dictionary<string, object> networkData;
		public string currencyType;
		public float? amount;
	}

	static MoPubManager s_Instance;

	readonly Queue<Action> m_Pending = new Queue<Action>();

	public static event Action<AdInfoData> onAdLoadedEvent;
	public static event Action<AdInfoData> onAdFailedEvent;
	public static event Action<AdInfoData> onAdCollapsedEvent;
	public static event Action<AdInfoData> onAdClickedEvent;
	public static event Action<AdInfoData> onAdExpandedEvent;

	public static event Action<AdInfoData> onInterstitialLoadedEvent;
	public static event Action<AdInfoData> onInterstitialDismissedEvent;
	public static event Action<AdInfoData> onInterstitialFailedEvent;
	public static event Action<AdInfoData> onInterstitialShownEvent;
	public static event Action<AdInfoData> onInterstitialExpiredEvent;
	public static event Action<AdInfoData> onInterstitialClickedEvent;

	public static event Action<RewardedVideoData> onRewardedVideoFailedToPlayEvent;
	public static event Action<RewardedVideoData> onRewardedVideoFailedEvent;
	public static event Action<RewardedVideoData> onRewardedVideoLoadedEvent;
	public static event Action<RewardedVideoData> onRewardedVideoClosedEvent;
	public static event Action<RewardedVideoData> onRewardedVideoShownEvent;
	public static event Action<RewardedVideoData> onRewardedVideoReceivedRewardEvent;
	public static event Action<RewardedVideoData> onRewardedVideoExpiredEvent;

	/// <summary>Runs the action in the next frame's Update, as the SDK answers after the call has returned.</summary>
	internal static void Queue(Action action)
	{
		if (s_Instance == null)
		{
			GameObject go = new GameObject("MoPubManager");
			DontDestroyOnLoad(go);
			s_Instance = go.AddComponent<MoPubManager>();
		}
		s_Instance.m_Pending.Enqueue(action);
	}

	internal static void RaiseAdFailed(AdInfoData data)
	{
		if (onAdFailedEvent != null)
			onAdFailedEvent(data);
	}

	internal static void RaiseInterstitialFailed(AdInfoData data)
	{
		if (onInterstitialFailedEvent != null)
			onInterstitialFailedEvent(data);
	}

	internal static void RaiseRewardedVideoFailed(RewardedVideoData data)
	{
		if (onRewardedVideoFailedEvent != null)
			onRewardedVideoFailedEvent(data);
	}

	void Update()
	{
		int count = m_Pending.Count;
		for (int i = 0; i < count; i++)
			m_Pending.Dequeue()();
	}
}
