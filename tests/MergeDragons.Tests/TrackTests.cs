using BrataRen.Framework.Logger;
using BrataRen.Framework.Logger.Plugin;
using BrataRen.MergeDragons;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace MergeDragons.Tests
{
	/// <summary>
	/// Track's events through the game's analytics service (which writes them to the log), and the player's metrics
	/// switch kept in the inner metrics that Game saves and loads; Game's Awake sets up the services and the save folder.
	/// </summary>
	public class TrackTests : PlayerLoopFixture
	{
		readonly TestPlugin m_log;

		public TrackTests()
		{
			new GameObject("Game").AddComponent<Game>().gameObject.SetActive(false);
			InnerMetrics.Init(GGSaveLoad.LoadMetrics());

			if (!GGLogger.GetPluginContainer().HasPlugin<TestPlugin>())
				GGLogger.GetPluginContainer().AddPlugin(new TestPlugin());
			m_log = GGLogger.GetPluginContainer().GetPlugin<TestPlugin>();
			m_log.Clear();
		}

		/// <summary>Saves the metrics as Game does and loads them again as the next launch's load does.</summary>
		static void SaveAndRelaunch()
		{
			GGSaveLoad.SaveMetrics(InnerMetrics.GetSaveDataObject());
			InnerMetrics.Init(GGSaveLoad.LoadMetrics());
		}

		JObject LastEvent()
		{
			return CurrenciesTests.LastEvent(m_log);
		}

		[Fact]
		public void EventsGoToTheAnalyticsServiceWithTheirData()
		{
			Track.SpendGems("Level_3", 15, "speed_up");
			JObject spend = LastEvent();
			Assert.Equal("spend_gems", (string)spend["eventName"]);
			Assert.Equal("Level_3", (string)spend["data"]["level"]);
			Assert.Equal("15", (string)spend["data"]["amount"]);
			Assert.Equal("speed_up", (string)spend["data"]["reason"]);
			Assert.Equal(GGServices.GetUserService().GetUserID(), (string)spend["userId"]);

			Track.RatingPopUp_RemindMe();
			Assert.Equal("remind_me", (string)LastEvent()["data"]["response"]);
		}

		[Fact]
		public void MetricsTurnedOffStayOffAfterALaunchAndSendNothingUntilTurnedOn()
		{
			Track.SettingChanged("Metrics", false);		// as the settings' red button does, then turns them off
			Track.Disable();
			Assert.Equal("False", (string)LastEvent()["data"]["value"]);
			SaveAndRelaunch();
			m_log.Clear();

			Assert.True(Track.Disabled);
			Track.PurchasedStoreOrBuildItem("Dragon_Egg", 30, CurrencyID.Emblems);
			Track.TutorialSettingChanged(true);
			Assert.Null(LastEvent());

			Track.Enable();
			SaveAndRelaunch();
			Track.PurchasedStoreOrBuildItem("Dragon_Egg", 30, CurrencyID.Emblems);
			Assert.Equal("purchase_item", (string)LastEvent()["eventName"]);
		}

		[Fact]
		public void InnerMetricsKeepPurchasesFirstSessionAndSentEventsAcrossLaunches()
		{
			InnerMetrics.FirstSession = new TimeStamp(-8 * 24 * 60 * 60);
			ulong firstSession = InnerMetrics.FirstSession;
			InnerMetrics.GemsPurchased = 500;
			InnerMetrics.NumPurchasesMade = 2;
			InnerMetrics.MostRecentSpend = new TimeStamp(-3600);
			InnerMetrics.DollarsSpentVerified = 1998;
			InnerMetrics.eventSentDay7 = true;
			ulong mostRecentSpend = InnerMetrics.MostRecentSpend;

			SaveAndRelaunch();

			Assert.Equal(500, InnerMetrics.GemsPurchased);
			Assert.Equal(2, InnerMetrics.NumPurchasesMade);
			Assert.Equal(mostRecentSpend, (ulong)InnerMetrics.MostRecentSpend);
			Assert.Equal(1998, InnerMetrics.DollarsSpentVerified);
			Assert.True(InnerMetrics.eventSentDay7);
			Assert.False(InnerMetrics.eventSentDay30);
			Assert.Equal(firstSession, (ulong)InnerMetrics.FirstSession);
		}
	}
}
