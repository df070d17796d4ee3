using UnityEngine;

using BrataRen.MergeDragons;

/// <summary>
/// One pass at a time, held in Instance. A null Instance means no active pass.
/// </summary>
public class DailyPass
{
	//Configuration Stats (set when the player buys the pass)
	public int GemsPerDay;
	public int TotalDaysStartedWith;

	//Saved Data
	public int DaysCollected;
	public int DaysLeftToCollect;
	public System.DateTime CreationTime;
	public System.DateTime LastCollectedTime; //can be used to just check for collection today
	public System.DateTime LastUpdatedTime; //used to track missed days after reloading save data

	public static DailyPass Instance = null;

	/// <summary>
	/// Used only by InitFromSaveData, which fills every field.
	/// </summary>
	DailyPass() //don't allow init without a PremiumCurrencyPackDefintion
	{
		//blank,  for setting saved data
	}
	DailyPass(PremiumCurrencyPackDefinition def)
	{
		GemsPerDay = def.NumberOfGems;
		TotalDaysStartedWith = def.SubscriptionDays;

		DaysLeftToCollect = def.SubscriptionDays;
		DaysCollected = 0;

		CreationTime = System.DateTime.Now;
		LastUpdatedTime = System.DateTime.Now;
	}

	/// <summary>
	/// Days neither collected nor left. With 30 total, 10 collected and 15 left, this gives 5.
	/// </summary>
	public int DaysMissed
	{
		get { return TotalDaysStartedWith - DaysCollected - DaysLeftToCollect; }
	}

	public bool CollectedToday
	{
		get
		{
			// LastCollectedTime is unset until the first collection, so it is not checked before
			// then.
			if (DaysCollected == 0)
			{
				//never collected yet
				return false;
			}
			return Globals.IsToday(LastCollectedTime);
		}
	}

	//init a new one with a Premium Currency Pack definition if it's a subscription
	public static void NewDailyPassPurchased(PremiumCurrencyPackDefinition def)
	{
		if (Instance != null)
		{
			GuiManager.ErrorMessage("New Daily Pass purchased while there is an existing one still. This should not be possible.");
			return;
		}
		// A non-subscription def is logged, but the pass is still created.
		if (!def.IsSubscription)
		{
			GuiManager.ErrorMessage("Trying to init a Daily Pass with a PremiumCurrencyDef that isn't a subscription.");
		}

		Instance = new DailyPass(def);

		GGAnalyticsHelper.SendStoreFunnelIAPEvent("iap", "success", def, Game.GameState == GameStateID.WorldMap ? "map" : "in_game");

		// Buying the pass pays the first day right away.
		DailyPass.ShowDailyGemsCollectedDialogAndTryGiveGems();
	}

	//HasGemsToCollectToday() is used with OR_Widget_DailyPass
	public static bool HasGemsToCollectToday()
	{
		if (Instance == null)
		{
			return false;
		}
		if (Instance.CollectedToday)
		{
			return false;
		}

		// Missed days are subtracted before the days-left check. A long absence can end the pass
		// here.
		Instance.UpdateMissedDays();
		if (Instance.DaysLeftToCollect <= 0)
		{
			return false; //Subscription Over! 
		}

		return true;
	}

	public static void ShowDailyGemsCollectedDialogAndTryGiveGems()
	{
		if (Instance == null)
		{
			return;
		}

		Instance.TryGiveTodaysGems();

		if (Game.InWorld)
		{
			Singleton<WorldMap_UIEventHandler>.Instance.Modal_CollectDailyGems.Show();
		}
		else if (Game.InLevelOrHome)
		{
			Singleton<InLevel_UIEventHandler>.Instance.Modal_CollectDailyGems.Show();
		}
	}

	public void TryGiveTodaysGems()
	{
		// Checks the static Instance, not this object. That check blocks a second credit on the
		// same day.
		if (!HasGemsToCollectToday())
		{
			return;
		}

		Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_CollectDailyGems, 1f);

		Currencies.Credit(CurrencyID.Premium, GemsPerDay, EnumEconEarnType.DAILY);

		//Properties
		DaysCollected++;
		DaysLeftToCollect--;
		LastCollectedTime = System.DateTime.Now;
		LastUpdatedTime = System.DateTime.Now;
	}

	//Called when loading the save data and from HasGemsToCollectToday()
	private void UpdateMissedDays()
	{
		// A gap of one day is normal. If the last update was 3 days ago, 2 days were missed.
		// DaysLeftToCollect can go below zero.
		int missedTimes = Globals.DaysAgo(LastUpdatedTime) - 1;
		if (missedTimes <= 0)
		{
			return;
		}

		DaysLeftToCollect -= missedTimes; //we missed these times
								   //dont adjust DaysCollected because that stat keeps track of what was COLLECTED, not the number of times we missed
								   //TotalDaysStartedWith also doesn't matter for the flow either
		LastUpdatedTime = System.DateTime.Now;
	}



	//Reseting for development (when buying new successful non-production pack)
	public static void Debug_ClearDailyPass()
	{
		DailyPass.Instance = null;
	}

	public static void Debug_SetDaysLeft(int numDaysLeft)
	{
		if (Instance == null)
		{
			return;
		}
		Instance.DaysLeftToCollect = numDaysLeft;
	}

	//Use to test 24 hour loop, once we passed midnight, we can set this day as not collected, see OR_Widget_DailyGems flow 
	public static void Debug_SetTodayAsNotCollected()
	{
		if (Instance != null)
		{
			if (!HasGemsToCollectToday())
			{
				Instance.LastCollectedTime = System.DateTime.Now.AddDays(-1.0);
			}
		}
	}

	public static SaveData_DailyPass GetSaveDataObject()
	{
		if (Instance == null)
		{
			return null;
		}
		// A finished pass is not saved, so after a reload Instance stays null.
		if (Instance.DaysLeftToCollect <= 0)
		{
			return null;
		}

		SaveData_DailyPass data = new SaveData_DailyPass()
		{
			GemsPerDay = Instance.GemsPerDay,
			TotalDaysStartedWith = Instance.TotalDaysStartedWith,
			DaysCollected = Instance.DaysCollected,
			DaysLeftToCollect = Instance.DaysLeftToCollect,
			CreationTime = Instance.CreationTime,
			LastCollectedTime = Instance.LastCollectedTime,
			LastUpdatedTime = Instance.LastUpdatedTime
		};

		return data;
	}

	public static void InitFromSaveData(SaveData_DailyPass data)
	{
		if (data == null)
		{
			return;
		}
		Instance = new DailyPass();
		Instance.GemsPerDay = data.GemsPerDay;
		Instance.TotalDaysStartedWith = data.TotalDaysStartedWith;
		Instance.DaysCollected = data.DaysCollected;
		Instance.DaysLeftToCollect = data.DaysLeftToCollect;
		Instance.CreationTime = data.CreationTime;
		Instance.LastCollectedTime = data.LastCollectedTime;
		Instance.LastUpdatedTime = data.LastUpdatedTime;

		// Missed days are applied at load, before any collection check.
		Instance.UpdateMissedDays();
	}


}
