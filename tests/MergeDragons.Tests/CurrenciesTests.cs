using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using BrataRen.Framework.Logger;
using BrataRen.Framework.Logger.Plugin;
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.Components;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace MergeDragons.Tests
{
	/// <summary>
	/// The wallet as the game's load joins it: Game's Awake (services, save folder), the Globals and Currencies load steps
	/// reading a globals sheet, then the saved player data and metrics or a new game; analytics events read from the log
	/// the analytics service writes them to.
	/// </summary>
	public class CurrenciesTests : PlayerLoopFixture
	{
		// caps: coins 100, stone 50, gems 10, chalices 20, lives 5; a chalice every 3 minutes, a life every 30
		internal static readonly string[] s_globals = {
			"Base Coin Storage", "100", "Base Stone Storage", "50", "Base Premium Storage", "10", "Base Energy Storage", "20",
			"Base Life Storage", "5", "Energy Every N Minutes", "3", "Life Every N Minutes", "30", "Premium Cost per Energy", "2",
			"Booster_Initial_Value_Shovel", "3", "Booster_Initial_Value_Bomb", "2", "Booster_Initial_Value_Swapper", "1",
			"Chance of Free Item on Level Recomplete", "0", "Max Concurrent Monsters Harvesting", "0", "Speed Bonus Points Multiplier Range", "1, 2",
			"Multiplier of Level Good Time to get Default Best Time", "0", "Dead Tile Revival Points Multiplier On Level Win", "0",
			"Dead Tile Revival Points Multiplier On Pull Object Off", "0", "Tiles Left At Which To Add Level Dying VFX", "0",
			"DropBonusPoints_InHomeLevels", "0", "DropBonusPoints_InAwayLevels", "0", "DropBonusPoints_MinStars", "0",
			"Rare Egg Chance in Level Rewards", "0", "Pick and Choose Rewards: Elite Nest Chance", "0", "Pick and Choose Rewards: Exalted Nest Chance", "0",
			"Pick and Choose Rewards: Basic Egg Free Chance", "0", "Pick and Choose Rewards: Basic Egg Free Chance - Victory Chests", "0",
			"Pick and Choose Rewards: Chance of Basic Egg if Not Free", "0", "Level_Progress_Reward_2", "0", "Level_Progress_Reward_3", "0",
			"Level_WinsToReward1", "0", "Level_WinsToReward2", "0", "Level_WinsToReward3", "0", "Level_WinsToReward_Inc", "0",
			"BringHome_CountRangePerNormalFreeItem", "1", "BringHome_ChanceOfFreeNestChest", "0", "BringHome_ChanceOfFreeVaultInsteadOfChest", "0",
			"Premium Cost per Life", "0", "Premium Cost to refill Life", "0", "Premium Cost per Shovel", "0", "Premium Cost per Bomb", "0",
			"Premium Cost per Swapper", "0", "Premium Cost per Many Shovel", "0", "Premium Cost per Many Bomb", "0", "Premium Cost per Many Swapper", "0",
			"Shovel Bundle Size", "0", "Bomb Bundle Size", "0", "Swapper Bundle Size", "0" };

		readonly string m_resources = Path.Combine(AppContext.BaseDirectory, "Resources");
		readonly Dictionary<string, string> m_replacedSheets = new Dictionary<string, string>();
		readonly Game m_game;
		readonly TestPlugin m_log;

		public CurrenciesTests()
		{
			List<string> lines = new List<string> { "Num Columns: 2", "Variable", "Value" };
			for (int i = 0; i < s_globals.Length; i += 2)
				lines.AddRange(new[] { "ROW:" + (i / 2 + 1), "d:" + s_globals[i], "d:" + s_globals[i + 1] });
			WriteSheet("_Data_Globals", string.Join("\r\n", lines) + "\r\n");
			WriteSheet("_Data_DailyQuests", "Num Columns: 1\r\nQuest ID\r\n");

			m_game = new GameObject("Game").AddComponent<Game>();
			m_game.gameObject.SetActive(false);		// its own load needs every data sheet: the steps below are the ones of the wallet
			Globals.CurrencyBaseStorageAmounts.Clear();
			Globals.Init();
			Launch();

			if (!GGLogger.GetPluginContainer().HasPlugin<TestPlugin>())
				GGLogger.GetPluginContainer().AddPlugin(new TestPlugin());
			m_log = GGLogger.GetPluginContainer().GetPlugin<TestPlugin>();
			m_log.Clear();
		}

		/// <summary>Writes a data sheet to the output's Resources folder, keeping any sheet it replaces to put back afterwards.</summary>
		void WriteSheet(string name, string text)
		{
			string path = Path.Combine(m_resources, name + ".txt");
			Directory.CreateDirectory(m_resources);
			m_replacedSheets[path] = File.Exists(path) ? File.ReadAllText(path) : null;
			File.WriteAllText(path, text);
		}

		public override void Dispose()
		{
			foreach (KeyValuePair<string, string> sheet in m_replacedSheets)
			{
				if (sheet.Value == null)
					File.Delete(sheet.Key);
				else
					File.WriteAllText(sheet.Key, sheet.Value);
			}
			base.Dispose();
		}

		/// <summary>What Game's load does for the wallet: the Currencies step, then the saved player data (or a new game), the metrics, the daily quests.</summary>
		void Launch()
		{
			Currencies.Init();
			SaveData_PlayerData playerData = GGSaveLoad.LoadPlayerData();
			if (playerData != null)
				playerData.InitGameWithLoadedPlayerData();
			else
				Currencies.SetNewGameData();
			InnerMetrics.Init(GGSaveLoad.LoadMetrics());
			m_game.DailyQuestManager = playerData != null
				? new DailyQuestManager(new ExcelTextDatabase("_Data_DailyQuests", "DailyQuests"), playerData.m_dailyQuestData)
				: new DailyQuestManager(new ExcelTextDatabase("_Data_DailyQuests", "DailyQuests"));
		}

		/// <summary>Saves, the player stays away for the given seconds (the saved appointments are that much further in the past), and comes back.</summary>
		void SaveAndComeBackAfter(int seconds)
		{
			GGSaveLoad.SaveEssentials();
			SaveData_PlayerData saved = GGSaveLoad.LoadPlayerData();
			saved.m_saveDataNextEnergyTimestamp.m_timestamp -= (ulong)seconds;
			saved.m_saveDataNextLifeTimestamp.m_timestamp -= (ulong)seconds;
			GGSaveLoad.SavePlayerData(saved);
			Launch();
		}

		JObject LastEvent()
		{
			return LastEvent(m_log);
		}

		/// <summary>The last event the analytics service sent (it writes them to the log), or null.</summary>
		internal static JObject LastEvent(TestPlugin log)
		{
			LogFormatter entry = log.Pop();
			if (entry == null)
				return null;
			string message = entry.BuildMessage();
			return message.Contains("[AnalyticsService]") ? JObject.Parse(message.Substring(message.IndexOf('{'))) : null;
		}

		[Fact]
		public void NewGameStartsAtTheSheetsCapsWithFullChalicesAndLivesAndTheStartingBoosters()
		{
			Assert.Equal(0, Currencies.Emblems);
			Assert.Equal(0, Currencies.Premium);
			Assert.Equal(20, Currencies.Energy);
			Assert.Equal(5, Currencies.Life);
			Assert.Equal(new[] { 3, 2, 1 }, new[] { Currencies.Booster_Shovel, Currencies.Booster_Bomb, Currencies.Booster_Swapper });
			Assert.True(Currencies.IsFull(CurrencyID.Energy));
			Assert.Equal(100, Currencies.CurrencyCaps[CurrencyID.Emblems]);
			Assert.Equal(0, GGCurrencyManager.GetCurrencyValue(GGCurrencyManager.GGCurrencyId.EventCurrency));
			Assert.True(Track.Enabled);
		}

		[Fact]
		public void WalletCapsEventCurrencyAndMetricsComeBackFromTheSaveOnTheNextLaunch()
		{
			Currencies.UpdateCurrencyCap(CurrencyID.Stone, 25, false);		// a storage built
			Currencies.Credit(CurrencyID.Stone, 60);
			Currencies.Credit(CurrencyID.Premium, 8);
			Currencies.Charge(CurrencyID.Premium, 3);
			Currencies.Charge(CurrencyID.Booster_Bomb, 2);
			GGCurrencyManager.AdjustCurrency(GGCurrencyManager.GGCurrencyId.EventCurrency, 7);
			ulong nextLife = Currencies.s_nextLifeTime;

			GGSaveLoad.SaveEssentials();
			GGCurrencyManager.SetNewGameData();
			Launch();

			Assert.Equal(75, Currencies.CurrencyCaps[CurrencyID.Stone]);
			Assert.Equal(60, Currencies.Stone);
			Assert.Equal(5, Currencies.Premium);
			Assert.Equal(0, Currencies.Booster_Bomb);
			Assert.Equal(20, Currencies.Energy);
			Assert.Equal(3, InnerMetrics.GemsSpent);
			Assert.Equal(7, GGCurrencyManager.GetCurrencyValue(GGCurrencyManager.GGCurrencyId.EventCurrency));
			Assert.Equal(nextLife, (ulong)Currencies.s_nextLifeTime);
		}

		[Fact]
		public void CreditStopsStoredCurrenciesAtTheirCapButLetsGemsAndChalicesGoOver()
		{
			Assert.Equal(0, Currencies.Credit(CurrencyID.Emblems, 70));
			Assert.Equal(20, Currencies.Credit(CurrencyID.Emblems, 50));		// the 20 that don't fit are dropped on the board again
			Assert.Equal(100, Currencies.Emblems);
			Assert.Equal(2, Currencies.Credit(CurrencyID.Life, 2));
			Assert.Equal(5, Currencies.Life);

			Assert.Equal(0, Currencies.Credit(CurrencyID.Premium, 25));
			Assert.Equal(25, Currencies.Premium);
			Assert.Equal(0, Currencies.Credit(CurrencyID.Energy, 5));
			Assert.Equal(25, Currencies.Energy);

			Currencies.UpdateCurrencyCap(CurrencyID.Emblems, -40, false);		// a storage removed: what is held stays
			Assert.Equal(10, Currencies.Credit(CurrencyID.Emblems, 10));
			Assert.Equal(100, Currencies.Emblems);
			Assert.True(Currencies.IsFull(CurrencyID.Emblems));
		}

		[Fact]
		public void ChargeTakesWhatCanBeAffordedCountsGemsSpentAndReportsEarningsAndSpendings()
		{
			Currencies.Credit(CurrencyID.Emblems, 95, EnumEconEarnType.SELL);
			JObject earn = LastEvent();
			Assert.Equal("econ_earn", (string)earn["eventName"]);
			Assert.Equal("95", (string)earn["data"]["amount"]);
			Currencies.Credit(CurrencyID.Emblems, 30, EnumEconEarnType.SELL);
			Assert.Equal("5", (string)LastEvent()["data"]["amount"]);		// only what fitted was earned

			Currencies.Credit(CurrencyID.Premium, 6);
			Assert.False(Currencies.CanAfford(CurrencyID.Premium, 7));
			Assert.True(Currencies.CanAfford(CurrencyID.Premium, 6));
			Currencies.Charge(CurrencyID.Premium, 6, EnumEconSpendType.SPEEDUP);
			JObject spend = LastEvent();
			Assert.Equal("econ_spend", (string)spend["eventName"]);
			Assert.Equal("6", (string)spend["data"]["amount"]);
			Assert.Equal("World_Map", (string)spend["data"]["level"]);
			Assert.Equal(0, Currencies.Premium);
			Assert.Equal(6, InnerMetrics.GemsSpent);
			Assert.False(Currencies.CanAfford(CurrencyID.Premium, 1));
		}

		[Fact]
		public void ChalicesComeBackWhileAwayUpToTheCapAndShowInTheEnergyInfo()
		{
			Currencies.Charge(CurrencyID.Energy, 5);		// from full: the next chalice is due in 3 minutes
			Component_NGUI_ModalEnergyInfo info = new GameObject("EnergyInfo").AddComponent<Component_NGUI_ModalEnergyInfo>();
			info.EnergyCount = new GameObject("Count").AddComponent<UILabel>();
			info.EnergyCountdown = new GameObject("Countdown").AddComponent<UILabel>();
			info.ButtonRefill = new GameObject("Refill").AddComponent<UIButton>();

			SaveAndComeBackAfter(7 * 60 + 30);		// the appointment passed 4.5 minutes ago: one then, one more 3 minutes later
			PlayerLoop.Step(2);
			Assert.Equal("17", info.EnergyCount.text);
			Assert.True(info.ButtonRefill.isEnabled);
			Assert.InRange(Currencies.s_nextEnergyTime.Appointment_SecondsUntil(), 88, 91);

			SaveAndComeBackAfter(24 * 60 * 60);
			PlayerLoop.Step(2);
			Assert.Equal("20", info.EnergyCount.text);
			Assert.False(info.ButtonRefill.isEnabled);
		}

		[Fact]
		public void NoChaliceOrLifeIsOwedForTimeSpentFull()
		{
			SaveAndComeBackAfter(24 * 60 * 60);
			Assert.Equal(20, Currencies.Energy);

			Currencies.Charge(CurrencyID.Energy, 1);
			Currencies.Charge(CurrencyID.Life, 1);
			Assert.Equal(19, Currencies.Energy);
			Assert.InRange(Currencies.s_nextEnergyTime.Appointment_SecondsUntil(), 179, 180);
			Assert.InRange(Currencies.s_nextLifeTime.Appointment_SecondsUntil(), 1799, 1800);
		}

		[Fact]
		public void LivesComeBackInTheLifeAppointmentsFramesWhileAwayAndWhilePlayingUpToTheCap()
		{
			Currencies.Charge(CurrencyID.Life, 4);		// from full: the next life is due in 30 minutes
			SaveAndComeBackAfter(60 * 60 - 2);		// that one came while away; the one after is due 2 seconds after coming back
			Assert.Equal(1, Currencies.Life);		// lives are given by the appointment component, not on reading

			new GameObject("LifeAppointment").AddComponent<Component_LifeAppointment>();
			PlayerLoop.Step(1);
			Assert.Equal(2, Currencies.Life);
			Assert.Equal(3, Currencies.LifeDepleted);
			for (int frame = 0; frame < 150 && Currencies.Life == 2; frame++)		// at most 5 s, the frames keeping to the clock
			{
				PlayerLoop.Step();
				Thread.Sleep(34);
			}
			Assert.Equal(3, Currencies.Life);
			PlayerLoop.Step(60);		// the next is half an hour away
			Assert.Equal(3, Currencies.Life);

			SaveAndComeBackAfter(10 * 60 * 60);
			new GameObject("LifeAppointment").AddComponent<Component_LifeAppointment>();
			PlayerLoop.Step(1);
			Assert.Equal(5, Currencies.Life);
		}

		[Fact]
		public void TappedGemsAndChalicesAreCreditedOverTheCapWithTheObjectReported()
		{
			MatchObjectDefinition gemDefinition = new MatchObjectDefinition { EnglishName = "Gem Pile", UsesDynamicStrength = true };
			GameObject gem = new GameObject("Gem");
			DrawnObject gemObject = gem.AddComponent<DrawnObject>();
			gemObject.Definition = gemDefinition;
			gemObject.Strength = 12;
			gem.AddComponent<Component_PremiumCurrency>().Event_PremiumCurrencyHitUI();

			Assert.Equal(12, Currencies.Premium);
			JObject earn = LastEvent();
			Assert.Equal("econ_earn", (string)earn["eventName"]);
			Assert.Equal("12", (string)earn["data"]["amount"]);
			Assert.Contains("GemPile", earn["data"].ToString());

			GameObject chalice = new GameObject("Chalice");
			DrawnObject chaliceObject = chalice.AddComponent<DrawnObject>();
			chaliceObject.Definition = new MatchObjectDefinition { UsesDynamicStrength = true };
			chaliceObject.Strength = 4;
			chalice.AddComponent<Component_Energy>().Event_EnergyHitUI();
			Assert.Equal(24, Currencies.Energy);
		}
	}
}
