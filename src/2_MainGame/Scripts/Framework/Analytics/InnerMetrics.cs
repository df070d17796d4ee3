/// <summary>
/// What the player has bought and spent, and when they first played, bought and were offered an ad: read for support
/// (GGHelpshiftUtils) and the one-time attribution events (AdjustEvents, which also keeps here which of them were sent).
/// Loaded and saved as SaveData_InnerMetrics.
/// </summary>
public static class InnerMetrics
{
	public static int GemsSpent;
	public static int GemsPurchased;
	public static int NumPurchasesMade;
	public static int DollarsSpentVerified;
	public static bool HasEverFailedIapVerification;

	public static TimeStamp FirstSession;
	public static TimeStamp MostRecentSpend;			// null until the first purchase
	public static TimeStamp MostRecentAdDialog;

	public static bool eventSentLevel10Complete;
	public static bool eventSentLevel20Complete;
	public static bool eventSentLevel30Complete;
	public static bool eventSentLevel100Complete;
	public static bool eventSentFirstPurchase;
	public static bool eventSentDay30;
	public static bool eventSentDay7;

	// saved along, though nothing reads them now
	static int s_numAdsWatched;
	static int s_dollarsSpent;

	/// <summary>
	/// Takes the saved metrics; without any (a first session), starts them from now.
	/// </summary>
	public static void Init(SaveData_InnerMetrics data)
	{
		if (data == null)
		{
			data = new SaveData_InnerMetrics();
		}

		GemsSpent = data.GemsSpent;
		GemsPurchased = data.GemsPurchased;
		NumPurchasesMade = data.NumPurchasesMade;
		DollarsSpentVerified = data.DollarsSpentVerified;
		HasEverFailedIapVerification = data.HasEverFailedIapVerification;

		FirstSession = data.TimeStamp_FirstSession;
		MostRecentSpend = data.TimeStamp_MostRecentSpend;
		MostRecentAdDialog = data.TimeStamp_MostRecentAdDialog;

		eventSentLevel10Complete = data.eventSentLevel10Complete;
		eventSentLevel20Complete = data.eventSentLevel20Complete;
		eventSentLevel30Complete = data.eventSentLevel30Complete;
		eventSentLevel100Complete = data.eventSentLevel100Complete;
		eventSentFirstPurchase = data.eventSentFirstPurchase;
		eventSentDay30 = data.eventSentDay30;
		eventSentDay7 = data.eventSentDay7;

		// the player's choice of sending metrics (Modal_Settings) is Track's switch
		if (data.MetricsOn)
		{
			Track.Enable();
		}
		else
		{
			Track.Disable();
		}
		s_numAdsWatched = data.NumAdsWatched;
		s_dollarsSpent = data.DollarsSpent;
	}

	public static SaveData_InnerMetrics GetSaveDataObject()
	{
		SaveData_InnerMetrics data = new SaveData_InnerMetrics();

		data.GemsSpent = GemsSpent;
		data.GemsPurchased = GemsPurchased;
		data.NumPurchasesMade = NumPurchasesMade;
		data.DollarsSpentVerified = DollarsSpentVerified;
		data.HasEverFailedIapVerification = HasEverFailedIapVerification;

		data.TimeStamp_FirstSession = FirstSession;
		data.TimeStamp_MostRecentSpend = MostRecentSpend;
		data.TimeStamp_MostRecentAdDialog = MostRecentAdDialog;

		data.eventSentLevel10Complete = eventSentLevel10Complete;
		data.eventSentLevel20Complete = eventSentLevel20Complete;
		data.eventSentLevel30Complete = eventSentLevel30Complete;
		data.eventSentLevel100Complete = eventSentLevel100Complete;
		data.eventSentFirstPurchase = eventSentFirstPurchase;
		data.eventSentDay30 = eventSentDay30;
		data.eventSentDay7 = eventSentDay7;

		data.MetricsOn = Track.Enabled;
		data.NumAdsWatched = s_numAdsWatched;
		data.DollarsSpent = s_dollarsSpent;

		return data;
	}
}
