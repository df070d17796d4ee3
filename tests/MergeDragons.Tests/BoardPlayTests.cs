using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace MergeDragons.Tests
{
	/// <summary>Play on a level's board with the finger, as the start gives it: merging, and tapping objects for their loot.</summary>
	public class BoardPlayTests : StartFixture
	{
		const string k_sprout = "Flower_1_Root";
		const string k_flower = "Flower_2_Root";

		/// <summary>The cell the object stands on.</summary>
		static Cell CellOf(DrawnObject drawn)
		{
			return Board.Instance.GetCell(drawn.Position2D.x, drawn.Position2D.y);
		}

		static bool HoldsA(Cell cell, string prefabName)
		{
			return Array.Exists(UnityEngine.Object.FindObjectsOfType<DrawnObject>(), drawn => drawn.Definition.PrefabName == prefabName && CellOf(drawn) == cell);
		}

		static bool HoldsAnything(Cell cell)
		{
			return Array.Exists(UnityEngine.Object.FindObjectsOfType<DrawnObject>(), drawn => CellOf(drawn) == cell);
		}

		/// <summary>A sprout with no sprout beside it, and the empty living cell beside the most of the other sprouts (and beside nothing else).</summary>
		static void LoneSproutAndCellBesideTheRest(out DrawnObject lone, out Cell target)
		{
			lone = null;
			target = null;
			int mostBeside = 0;
			foreach (DrawnObject sprout in Objects(k_sprout))
			{
				Cell sproutCell = CellOf(sprout);
				if (Neighbours(sproutCell).Exists(cell => HoldsA(cell, k_sprout)))
					continue;
				foreach (Cell cell in Board.Instance.AllCells)
				{
					if (cell.Dead || HoldsAnything(cell) || !Neighbours(cell).TrueForAll(neighbour => neighbour == sproutCell || !HoldsAnything(neighbour) || HoldsA(neighbour, k_sprout)))
						continue;
					int beside = Neighbours(cell).FindAll(neighbour => neighbour != sproutCell && HoldsA(neighbour, k_sprout)).Count;
					if (beside > mostBeside)
					{
						mostBeside = beside;
						lone = sprout;
						target = cell;
					}
				}
			}
		}

		[Fact]
		public void ThreeSproutsDraggedTogetherMergeIntoAFlowerForPoints()
		{
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/EzrasLevel");
			LoneSproutAndCellBesideTheRest(out DrawnObject lone, out Cell target);

			Drag(lone, target);

			Assert.Empty(Objects(k_sprout));
			Assert.Single(Objects(k_flower));
			Assert.True(Game.Instance.CurrentLevel.Points > 0);
		}

		[Fact]
		public void FiveSproutsMergeIntoTwoFlowers()
		{
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/Level_Grasslands_2");
			ReadTheStartTip();
			LoneSproutAndCellBesideTheRest(out DrawnObject lone, out Cell target);

			Drag(lone, target);

			Assert.Empty(Objects(k_sprout));
			Assert.Equal(2, Objects(k_flower).Length);
		}

		[Fact]
		public void ASproutDroppedOnAStoneMatchesNothingAndTakesItsCellPushingTheStoneAside()
		{
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/Level_Grasslands_2");
			ReadTheStartTip();
			DrawnObject stone = Objects("Stone_1_Root")[0];
			Cell stoneCell = CellOf(stone);
			LoneSproutAndCellBesideTheRest(out DrawnObject lone, out Cell unused);

			Drag(lone, stoneCell);

			Assert.Equal(5, Objects(k_sprout).Length);
			Assert.Empty(Objects(k_flower));
			Assert.Same(stoneCell, CellOf(lone));
			Assert.NotSame(stoneCell, CellOf(stone));
			Assert.Same(stone, CellOf(stone).Occupant);
		}

		[Fact]
		public void TappedCurrencyFliesToTheWalletWithItsOwnTextAndChestsPourOutTheirLoot()
		{
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/Level_Grasslands_3");
			int coins = Currencies.GetCurrencyAmount(CurrencyID.Emblems);
			int stone = Currencies.GetCurrencyAmount(CurrencyID.Stone);
			int gems = Currencies.GetCurrencyAmount(CurrencyID.Premium);

			FingerTap(Objects("Magic_Coin_1_Root")[0], 5);
			Assert.Equal("+$1", GameObject.Find("FloatingTextPro_CoinsAmount(Clone)").GetComponent<Localization_TextObjectToggler>().GetText());
			PlayerLoop.Step(85);
			Assert.Equal(coins + 1, Currencies.GetCurrencyAmount(CurrencyID.Emblems));
			FingerTap(Objects("Stone_1_Root")[0]);
			Assert.Equal(stone + 2, Currencies.GetCurrencyAmount(CurrencyID.Stone));
			FingerTap(Objects("Premium_1_Root")[0]);
			Assert.Equal(gems + 1, Currencies.GetCurrencyAmount(CurrencyID.Premium));

			int before = UnityEngine.Object.FindObjectsOfType<DrawnObject>().Length;
			FingerTap(Objects("Chest_1_Root")[0]);
			Assert.Empty(Objects("Chest_1_Root"));
			Assert.Equal(before - 1 + 3, UnityEngine.Object.FindObjectsOfType<DrawnObject>().Length);	// the chest for its three drops
		}

		[Fact]
		public void ASproutSoldFromTheInfoBarInTheCampIsGoneForItsCoins()
		{
			const string ui = "UI Root/Camera/InLevel_UIEventHandler";
			LaunchTo(SceneID.Scene_WorldMap);
			WinTheLevel("WorldMapManager/EzrasLevel");		// the info bar shows once a level is won
			EnterLevel("WorldMapManager/Location_Home");
			int coins = Currencies.GetCurrencyAmount(CurrencyID.Emblems);
			DrawnObject sprout = Objects(k_sprout)[0];

			FingerTap(sprout, 10);		// selected
			Assert.Equal("1", GameObject.Find(ui + "/ObjectInforBar_Container/ObjectInfoPanel/Button_Sell/Button_Sell_Amount").GetComponent<UILabel>().text);
			Tap(ui + "/ObjectInforBar_Container/ObjectInfoPanel/Button_Sell");
			Tap("UI Root/Camera/ModalPanel/ModalDialogGeneric2Button(Clone)/GreenButton");		// confirmed
			PlayerLoop.Step(60);

			Assert.False(sprout);
			Assert.Equal(coins + 1, Currencies.GetCurrencyAmount(CurrencyID.Emblems));
			Assert.Equal((coins + 1).ToString(), GameObject.Find(ui + "/Obj_Bar_Coins/Bar_Coins/m_amountLabel").GetComponent<UILabel>().text);
		}

		[Fact]
		public void ALootChestDropsLootOrbsThatPourOutWhatTheyHold()
		{
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/Level_Grasslands_3");

			FingerTap(Objects("Chest_2_Root")[0]);
			List<DrawnObject> orbs = new List<DrawnObject>(Array.FindAll(UnityEngine.Object.FindObjectsOfType<DrawnObject>(), drawn => drawn.GetComponent<LootOrb>() != null));
			Assert.NotEmpty(orbs);
			int held = orbs[0].CustomLootBundle.Count;
			Assert.True(held > 0);
			int before = UnityEngine.Object.FindObjectsOfType<DrawnObject>().Length;

			FingerTap(orbs[0]);

			Assert.False(orbs[0]);
			Assert.Equal(before - 1 + held, UnityEngine.Object.FindObjectsOfType<DrawnObject>().Length);
		}

		[Fact]
		public void TheCampsDragonHarvestsTheBushAndTakesTheNameTypedInTheDragonBook()
		{
			const string ui = "UI Root/Camera/InLevel_UIEventHandler";
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/Location_Home");
			int sprouts = Objects(k_sprout).Length;
			PlayerLoop.Step(600);
			Assert.True(Objects(k_sprout).Length > sprouts);		// harvested from the berry bush

			// the book shows the dragons that the camp loads from its save
			Tap(ui + "/Obj_HomeArea_ExitToWorldButton");
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/Location_Home");
			Tap(ui + "/Obj_DragonBookButton");
			Tap(ui + "/Modal_DragonBook/m_grid/NGUI_DragonBook_ScrollItem(Clone)/NameButton");
			UIInput input = GameObject.Find(ui + "/ModalSetDragonName/m_input").GetComponent<UIInput>();
			input.value = "Sir Puff";		// typed and submitted, as the start's type does
			input.Submit();
			PlayerLoop.Step(10);

			Assert.Equal("\"Sir Puff\"", Monster.Monsters[0].FirstName);
			Assert.Equal("\"Sir Puff\"", GameObject.Find(ui + "/Modal_DragonBook/m_grid/NGUI_DragonBook_ScrollItem(Clone)/NameButton/m_dragonName").GetComponent<UILabel>().text);

			Tap(ui + "/Modal_DragonBook/CloseButton");
			Tap(ui + "/Obj_HomeArea_ExitToWorldButton");
			LaunchTo(SceneID.Scene_WorldMap);
			Assert.Contains(BrataRen.MergeDragons.GGSaveLoad.LoadMonsters().OwnedMonsters.Values, saved => saved.m_monsterData.m_name == "\"Sir Puff\"");
		}

		[Fact]
		public void TheCampsDragonSleepsInTheHomeWhenItsWorkRunsOutAndWakesAfterItsTime()
		{
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/Location_Home");
			Monster dragon = Monster.Monsters[0];
			for (int frame = 0; frame < 9000 && dragon.HomeCurrentlyInside == null; frame++)
				PlayerLoop.Step();

			Assert.Equal(0, dragon.m_workCapacityLeft);		// its harvests used it up
			Assert.Same(Objects("Home_1_Root")[0].Home, dragon.HomeCurrentlyInside);
			Assert.False(dragon.Root.activeSelf);

			PlayerLoop.Step();		// the home sets its time
			System.Threading.Thread.Sleep(4000);		// the home's sleep time, 3 seconds (Float Register 2: 0.05 minutes)
			PlayerLoop.Step(200);
			Assert.Null(dragon.HomeCurrentlyInside);
			Assert.True(dragon.Root.activeSelf);
			Assert.True(dragon.m_workCapacityLeft > 0);
		}

		[Fact]
		public void WithDragonSleepingOnTheSleepTimersModalWakesTheDragonsForGemsAndNotWithTooFew()
		{
			const string ui = "UI Root/Camera/InLevel_UIEventHandler";
			const string modal = ui + "/DragonSleepTimer/Component_NGUI_ModalDragonSleeping";
			const string confirm = "UI Root/Camera/ModalPanel/ModalDialogConfirmPurchase(Clone)/m_confirmButton";
			System.IO.File.WriteAllText(System.IO.Path.Combine(m_PersistentDataPath, "ggpersistency.json"), "{\"sttg/dragonsleepingversion\":[\"int\",\"1\"]}");
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/Location_Home");
			for (int frame = 0; frame < 9000 && !GGDragonSleepingController.AreDragonsSleeping(); frame++)
				PlayerLoop.Step();

			Tap(ui + "/DragonSleepTimer");
			int cost = int.Parse(GameObject.Find(modal + "/WakeNowButton/WakeNowCostLabel").GetComponent<UILabel>().text);
			Tap(modal + "/WakeNowButton");
			Tap(confirm);
			Assert.Equal("Not Enough Gems", GameObject.Find("UI Root/Camera/ModalPanel/ModalDialogGeneric1Button(Clone)/m_header").GetComponent<UILabel>().text);
			Assert.True(GGDragonSleepingController.AreDragonsSleeping());

			Tap("UI Root/Camera/ModalPanel/ModalDialogGeneric1Button(Clone)/Button");
			Currencies.Credit(CurrencyID.Premium, cost);
			Tap(ui + "/DragonSleepTimer");
			Tap(modal + "/WakeNowButton");
			Tap(confirm);

			Assert.False(GGDragonSleepingController.AreDragonsSleeping());
			Assert.Equal(0, Currencies.GetCurrencyAmount(CurrencyID.Premium));		// charged
			Assert.True(Monster.Monsters[0].Root.activeSelf);
		}

		[Fact]
		public void MakingTheWinObjectWinsTheLevelWithItsStarsSavedAndShownOnItsNode()
		{
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/EzrasLevel");
			LoneSproutAndCellBesideTheRest(out DrawnObject lone, out Cell target);

			Drag(lone, target);
			Assert.Equal(LevelStateID.Complete, Game.Instance.CurrentLevel.State);
			PlayerLoop.Step(1200);		// healing sweep, banner, stars slammed, points tallied
			Assert.True(GameObject.Find("UI Root/Camera/InLevel_UIEventHandler/Win_Star1_Full") != null);
			Input.PutFingerAt(new Vector3(540f, 500f, 0f));		// tap to continue
			PlayerLoop.Step();
			Input.LiftFinger();
			LaunchTo(SceneID.Scene_WorldMap);

			LevelData won = LevelDataManager.LevelData["Level_Grasslands_1"];
			Assert.Equal(1, won.TimesWon);
			Assert.Equal(2, won.DisplayStars);		// both of its goals met
			Assert.Equal(2, Array.FindAll(GameObject.Find("WorldMapManager/EzrasLevel/StarSet").GetComponentsInChildren<Component_MapStarPair>(), pair => pair.Star_Filled.activeSelf).Length);
			Assert.True(System.IO.File.Exists(System.IO.Path.Combine(m_PersistentDataPath, "Level_Grasslands_1_stats.txt")));
		}

		[Fact]
		public void ALevelWonSlowerThanItsDefaultBestTimeShowsThatDefaultAsItsBestTime()
		{
			LaunchTo(SceneID.Scene_WorldMap);
			WinTheLevel("WorldMapManager/EzrasLevel", 13600);		// past 7:30, one and a half times Grasslands 1's Good time of 5:00
			Tap("WorldMapManager/EzrasLevel");

			Assert.Equal("7:30.0", GameObject.Find(k_worldMapUI + "/LevelInfoPanel/TimeDragonPowerButton/Label_BestTime").GetComponent<UILabel>().text);
		}

		[Fact]
		public void WhatIsChosenToBringHomeAfterAWinDropsInTheCampAsALootOrb()
		{
			const string menu = "UI Root/Camera/InLevel_UIEventHandler/BringHomeMenu_Container";
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/Level_Grasslands_3");
			LoneSproutAndCellBesideTheRest(out DrawnObject lone, out Cell target);
			Drag(lone, target);
			PlayerLoop.Step(1200);
			Input.PutFingerAt(new Vector3(540f, 500f, 0f));		// tap to continue, to the menu
			PlayerLoop.Step();
			Input.LiftFinger();
			PlayerLoop.Step(200);

			GameObject.Find(menu + "/BringHomeMenu_Grid").transform.GetChild(1).SendMessage("OnClick");		// the free chest, after the level's victory chest
			PlayerLoop.Step(10);
			Assert.StartsWith("1/", GameObject.Find(menu + "/BringHomeMenu_SelectedObjectCount").GetComponent<UILabel>().text);
			Tap(menu + "/DoneButton");
			LaunchTo(SceneID.Scene_WorldMap);
			Assert.Single(BrataRen.MergeDragons.GGSaveLoad.LoadBringHomeData().m_drawnObjectsData);
			EnterLevel("WorldMapManager/Location_Home");

			Assert.Null(BrataRen.MergeDragons.GGSaveLoad.LoadBringHomeData());
			DrawnObject orb = UnityEngine.Object.FindObjectOfType<LootOrb>().GetComponent<DrawnObject>();
			Assert.Equal(1, orb.CustomLootBundle.Count);		// the chest
			Assert.Equal("Orb Rewards", orb.transform.parent.Find("FloatingTextPro_ObjectLabel1(Clone)").GetComponent<Localization_TextObjectToggler>().GetText());
		}

		[Fact]
		public void ZomblinsFromTheCaveKillLandUntilTheDragonKillsThemForTheGoal()
		{
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/Level_Grove_1");
			int dead = Board.Instance.DeadCells.Count;
			Goal killZomblins = new List<Goal>(GoalManager.StarGoals).Find(goal => goal.GoalType == GoalTypeID.KillZomblins);
			Assert.False(killZomblins.Complete);

			int mostZomblins = 0;
			bool landKilled = false;		// the healer heals meanwhile
			for (int frame = 0; frame < 4500 && !(killZomblins.Complete && Enemy.GetNumLivingEnemies() == 0 && landKilled); frame++)
			{
				PlayerLoop.Step();
				mostZomblins = Math.Max(mostZomblins, Enemy.GetNumLivingEnemies());
				landKilled |= Board.Instance.DeadCells.Count > dead;
				dead = Board.Instance.DeadCells.Count;
			}

			Assert.True(mostZomblins > 0);
			Assert.True(landKilled);		// dark magic killed land
			Assert.True(killZomblins.Complete);
			Assert.Equal(0, Enemy.GetNumLivingEnemies());
		}

		[Fact]
		public void AZomblinTappedGetsTheDragonSentAtItUnderTheRedTarget()
		{
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/Level_Grove_1");
			Monster dragon = Monster.Monsters[0];
			Predicate<Enemy> free = enemy => enemy.BeingIsAttackable() && dragon.ActionTarget != enemy;
			for (int frame = 0; frame < 2000 && !Enemy.Enemies.Exists(free); frame++)
				PlayerLoop.Step();
			Enemy zomblin = Enemy.Enemies.Find(free);

			FingerTap(zomblin, 1);

			Assert.Same(zomblin, dragon.ActionTarget);
			Assert.True(GameObject.Find("RedTarget(Clone)") != null);
		}

		[Fact]
		public void SproutsMergedOnDeadLandHealIt()
		{
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/Level_Grove_1");
			DrawnObject[] sprouts = Objects(k_sprout);
			Cell dead = Board.Instance.DeadCells.Find(cell => Neighbours(cell).FindAll(neighbour => HoldsA(neighbour, k_sprout)).Count == 2);
			DrawnObject lone = Array.Find(sprouts, sprout => !Neighbours(dead).Contains(CellOf(sprout)));

			Drag(lone, dead);

			Assert.Empty(Objects(k_sprout));
			Assert.False(dead.Dead);
		}

		[Fact]
		public void ALevelThatLoadsWithNoLivingLandIsLost()
		{
			string row = "<tile gid=\"1\"/><tile gid=\"1\"/><tile gid=\"1\"/>";
			string deadRow = "<tile gid=\"3\"/><tile gid=\"3\"/><tile gid=\"3\"/>";
			WriteResource("Levels/Level_Grasslands_2.xml", "<?xml version=\"1.0\"?>\n<map><tileset firstgid=\"1\" source=\"Land.tsx\"/>"
				+ "<layer name=\"Ground\" width=\"3\" height=\"2\"><data>" + row + row + "</data></layer>"
				+ "<layer name=\"Death\" width=\"3\" height=\"2\"><data>" + deadRow + deadRow + "</data></layer></map>");
			LaunchTo(SceneID.Scene_WorldMap);

			EnterLevel("WorldMapManager/Level_Grasslands_2");

			Assert.Empty(Board.Instance.LivingCells);
			Assert.Equal(LevelStateID.Defeat, Game.Instance.CurrentLevel.State);
		}

		[Fact]
		public void ALevelWhoseLastLivingCellDiesIsLostAndGoesBackToTheMap()
		{
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/Level_Grove_1");

			foreach (Cell cell in new List<Cell>(Board.Instance.LivingCells))
				cell.AddDeadeningProgress(1f, 1);		// dark magic, as the zomblins work it

			Assert.Equal(LevelStateID.Defeat, Game.Instance.CurrentLevel.State);
			PlayerLoop.Step(200);		// the onslaught, then the banner
			Assert.True(GameObject.Find("UI Root/Camera/InLevel_UIEventHandler/Headline_Defeat") != null);
			LaunchTo(SceneID.Scene_WorldMap);
			Assert.Equal(1, LevelDataManager.LevelData["Level_Grove_1"].TimesLost);
			Assert.False(Level.LevelSaveFileExists("Level_Grove_1"));
		}

		[Fact]
		public void ALifeFlowerOnLivingLandHealsTheDeadLandAroundIt()
		{
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/Level_Grove_1");
			List<Cell> deadAround = Neighbours(CellOf(Objects("Healer_1_Root")[0])).FindAll(cell => cell.Dead);
			Assert.Equal(2, deadAround.Count);

			PlayerLoop.Step(400);		// its pulse comes ten seconds after it lives

			Assert.True(deadAround.TrueForAll(cell => !cell.Dead));
		}

		[Fact]
		public void TheCampsFogOpensOnATapOnceItsDragonPowerGoalIsMet()
		{
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/Location_Home");
			Assert.Equal(3, Objects("Fog_Purple").Length);
			int cells = Board.Instance.AllCells.Count;

			FingerTap(Objects("FloatingTextPro_Fog_Goal")[0]);		// the green dragon's power of 5 meets its goal

			Assert.Empty(Objects("Fog_Purple"));
			Assert.Equal(cells + 3, Board.Instance.AllCells.Count);		// the land under it
		}

		[Fact]
		public void KalasShipComesOnTheSecondCampVisitAndHerRewardIsCollectedForTheItemsSheWants()
		{
			const string quest = "UI Root/Camera/InLevel_UIEventHandler/DailyQuestModal";
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/Location_Home");
			Assert.Empty(Objects("Kala_Ship"));
			Tap("UI Root/Camera/InLevel_UIEventHandler/Obj_HomeArea_ExitToWorldButton");
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/Location_Home");
			DrawnObject ship = Objects("Kala_Ship")[0];
			int wanted = Game.Instance.DailyQuestManager.GetRequestItemCount();
			for (int flower = 0; flower < wanted; flower++)
				DrawnObject.CreateInFreeCell(PrefabDB.GetPrefab(k_flower), null, false);		// flowers made in the camp
			PlayerLoop.Step(60);

			FingerTap(ship);
			Assert.Equal("Dragon Flower", GameObject.Find(quest + "/requestedItemNameLabel").GetComponent<UILabel>().text);
			Assert.Equal("0/" + wanted, GameObject.Find(quest + "/requestedItemProgressLabel").GetComponent<UILabel>().text);
			Tap(quest + "/giveNowButton");
			PlayerLoop.Step(90);		// the flowers fly to the ship
			Assert.Empty(Objects(k_flower));

			FingerTap(ship);		// the ship is still selected: this tap lets it go, the next opens the quest again
			FingerTap(ship);
			Assert.True(Game.Instance.DailyQuestManager.IsCompleted());
			Tap(quest + "/collectRewardButton");
			PlayerLoop.Step(60);
			FingerTap(Objects("QuestGiver_Rucksack")[0]);
			Assert.Equal(2, Objects("Premium_1_Root").Length);		// the reward: two gems
		}

		[Fact]
		public void TheCampsPlinthGivesTheDaysChestOnceADay()
		{
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/Location_Home");
			DrawnObject plinth = Objects("DailyChestPlinth_Root")[0];
			int collected = BrataRen.MergeDragons.GGDailyChestsManager.GetTotalChestsCollected();

			FingerTap(plinth);
			Assert.Single(Objects("Chest_1_Root"));		// the first day's chest
			FingerTap(plinth);		// lets the plinth go
			FingerTap(plinth);

			Assert.Single(Objects("Chest_1_Root"));
			Assert.Equal(collected + 1, BrataRen.MergeDragons.GGDailyChestsManager.GetTotalChestsCollected());
			Assert.False(BrataRen.MergeDragons.GGDailyChestsManager.IsDailyChestUnlocked());
		}

		[Fact]
		public void AWonLevelsVictoryChestUnlocksOverItsTimeInTheChestRoomAndIsCollectedIntoTheCamp()
		{
			const string room = "UI Root/Camera/InLevel_UIEventHandler/VictoryChestRoom";
			LaunchTo(SceneID.Scene_WorldMap);
			foreach (string level in new[] { "Level_Grasslands_3", "Level_Grasslands_2" })		// rewards come once Grasslands 3 is won
			{
				EnterLevel("WorldMapManager/" + level);
				ReadTheStartTip();
				LoneSproutAndCellBesideTheRest(out DrawnObject lone, out Cell target);
				Drag(lone, target);
				PlayerLoop.Step(1200);
				Input.PutFingerAt(new Vector3(540f, 500f, 0f));		// tap to continue, to the menu, where Grasslands 2's victory chest goes to its room
				PlayerLoop.Step();
				Input.LiftFinger();
				PlayerLoop.Step(200);
				Tap("UI Root/Camera/InLevel_UIEventHandler/BringHomeMenu_Container/DoneButton");
				LaunchTo(SceneID.Scene_WorldMap);
			}
			string chest = BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory.VictoryChestManager.chestsInventory[0].m_chestPrefabName;
			Assert.StartsWith("VictoryChest_T1", chest);		// the big one by chance
			EnterLevel("WorldMapManager/Location_Home");

			Tap("UI Root/Camera/VictoryChestsEntryButton");
			Tap(room + "/Chest1/buttonStartUnlocking");
			Assert.True(GameObject.Find(room + "/Chest1/buttonCollect") == null);
			System.Threading.Thread.Sleep(MatchObjectDefinition.Definitions[chest].TimedUnlockSeconds * 1000 + 500);		// its 5 seconds, a big one's 10
			PlayerLoop.Step(10);
			Tap(room + "/Chest1/buttonCollect");
			PlayerLoop.Step(60);

			Assert.Single(Objects(chest));
			Assert.False(BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory.VictoryChestManager.chestsInventory[0].IsNotEmpty());
		}

		[Fact]
		public void TenCampStarsWithAlarmBonusesOnBringAnAlarmClockWhoseOfferGoesToTheStore()
		{
			const string modal = "UI Root/Camera/InLevel_UIEventHandler/TimedBonusModal";
			System.IO.File.WriteAllText(System.IO.Path.Combine(m_PersistentDataPath, "ggpersistency.json"), "{\"sttg/alarmbonusenabled\":[\"bool\",\"true\"]}");
			LaunchTo(SceneID.Scene_WorldMap);
			EarnCampStars(9);
			Assert.Empty(Objects("Alarm_Bonus_0"));

			EarnCampStars(10);
			Assert.Single(Objects("Alarm_Bonus_0"));
			FingerTap(Objects("Alarm_Bonus_0")[0]);
			Assert.Equal("Wake your dragons sooner: they sleep 15% less, for good.", GameObject.Find(modal + "/m_label_body").GetComponent<UILabel>().text);
			Assert.Equal("-75%", GameObject.Find(modal + "/m_discountAmount").GetComponent<UILabel>().text);
			Tap(modal + "/PurchaseButton");

			Assert.Equal("Purchase Declined", GameObject.Find("UI Root/Camera/ModalPanel/ModalDialogGeneric1Button(Clone)/m_header").GetComponent<UILabel>().text);
			Assert.Equal(0, BrataRen.MergeDragons.GGAlarmClockManager.GetSleepReduction());
		}

		[Fact]
		public void KalasShipAndTheAlarmClockAreKeptWithTheCampAcrossAVisit()
		{
			System.IO.File.WriteAllText(System.IO.Path.Combine(m_PersistentDataPath, "ggpersistency.json"), "{\"sttg/alarmbonusenabled\":[\"bool\",\"true\"]}");
			LaunchTo(SceneID.Scene_WorldMap);
			EarnCampStars(10);
			Tap("UI Root/Camera/InLevel_UIEventHandler/Obj_HomeArea_ExitToWorldButton");
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/Location_Home");

			Assert.Single(Objects("Kala_Ship"));
			Assert.Single(Objects("Alarm_Bonus_0"));
		}

		const string k_moonstoneEvent = "{\\\"level_name\\\": \\\"Level_Event_1\\\", \\\"event_type\\\": \\\"resource_collection\\\"}";
		const string k_competition = "{\\\"level_name\\\": \\\"Level_Event_ScorePuzzle_1\\\", \\\"event_type\\\": \\\"challenge_level\\\", \\\"leaderboard_key\\\": \\\"lb_spring\\\", \\\"live_event_id\\\": \\\"comp_1\\\""
			+ ", \\\"level_thresholds\\\": [30, 60, 120, 240], \\\"leaderboard_rewards\\\": [{\\\"object_id\\\": \\\"Chest_2_Root\\\", \\\"quantity\\\": 1, \\\"tier\\\": 1, \\\"ranking_required\\\": 1}, {\\\"object_id\\\": \\\"Chest_1_Root\\\", \\\"quantity\\\": 1, \\\"tier\\\": 2, \\\"ranking_required\\\": 10}]"
			+ ", \\\"generator_items\\\": [{\\\"object_id\\\": \\\"Flower_1_Root\\\", \\\"weight\\\": 1}, {\\\"object_id\\\": \\\"Stone_1_Root\\\", \\\"weight\\\": 1}]}";

		/// <summary>The server's answers: the active live event (by its custom data, collecting moonstones in its level for five reward tiers unless said, the last as given), ending in the seconds given, and a leaderboard.</summary>
		void AnswerTheLiveEvent(long endsInSeconds, string customData = k_moonstoneEvent, string lastTier = "40 Flower_3_Root")
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			string tiers = string.Join(", ", Array.ConvertAll(new[] { "5 Chest_1_Root", "10 Premium_1_Root", "15 Chest_2_Root", "20 Flower_2_Root", lastTier },
				tier => "{\"Tier\": " + tier.Split(' ')[0] + ", \"RewardObjectID\": \"" + tier.Split(' ')[1] + "\"}"));
			string gacha = string.Join(", ", Array.ConvertAll(new[] { "small", "medium", "large" },
				size => "\"" + size + "\": {\"PrefabName\": \"Chest_1_Root\", \"Cost\": 5, \"MinResource\": 5, \"MaxResource\": 10, \"MinRewards\": 1, \"MaxRewards\": 1, \"Items\": [{\"RewardId\": \"Flower_2_Root\", \"Weight\": 1, \"Quantity\": 1}, {\"RewardId\": \"Magic_Coin_1_Root\", \"Weight\": 1, \"Quantity\": 1}]}"));
			string liveEvent = "{\"ID\": \"spring_1\", \"Name\": \"Spring Festival\", \"StartDateTimestamp\": " + (now - 3600) + ", \"EndDateTimestamp\": " + (now + endsInSeconds)
				+ ", \"RewardData\": {\"Tiers\": [" + tiers + "]}, \"GachaData\": {\"GachaTierMap\": {" + gacha + "}}, \"ResourceIcon\": \"EventCurrency_1\", \"CurrencyToPrefabNameDict\": {\"5\": \"EventCurrency_1\"}"
				+ ", \"CustomData\": \"" + customData + "\"}";
			System.IO.File.WriteAllText(System.IO.Path.Combine(m_PersistentDataPath, "GameSparks.json"),
				"{\"DeviceAuthenticationRequest\": {\"userId\": \"u1\"}, \"liveEventGetActive\": {\"scriptData\": {\"result\": {\"data\": {\"liveEventData\": " + liveEvent + "}}}}"
				+ ", \"getLeaderboard\": {\"scriptData\": {\"result\": {\"data\": [{\"rank\": 1, \"displayName\": \"Ezra\", \"score\": 120}, {\"rank\": 2, \"displayName\": \"You\", \"score\": 40, \"isCurrentUser\": true}]}}}"
				+ ", \"setScoreFromClient\": {\"scriptData\": {}}}");
		}

		/// <summary>Grove 1 won (its second Dragon Flower), which opens the events, then Play on the modal the event's start shows.</summary>
		static void WinGrove1AndEnterTheLiveEvent()
		{
			WinGrove1();
			Assert.StartsWith("Ends in 1 days", GameObject.Find(k_worldMapUI + "/EventButton/Label").GetComponent<UILabel>().text);
			Tap(k_worldMapUI + "/LiveEventModal/PlayButton");
			LaunchTo(SceneID.Scene_Level);
			Assert.Equal("Level_Event_1", Game.Instance.CurrentLevel.ID);
		}

		/// <summary>A tap on each moonstone of the level, and on the "You earned ..." of a tier it reaches; how many there were.</summary>
		static int TapTheMoonstones()
		{
			DrawnObject[] moonstones = Objects("EventCurrency_1");
			foreach (DrawnObject moonstone in moonstones)
			{
				FingerTap(moonstone, 120);
				if (GameObject.Find("UI Root/Camera/ModalPanel/ModalDialogGeneric1ButtonFocalObj(Clone)") != null)
					Tap("UI Root/Camera/ModalPanel/ModalDialogGeneric1ButtonFocalObj(Clone)/Button");		// "You earned ..."
			}
			return moonstones.Length;
		}

		static void WinGrove1()
		{
			WinTheLevel("WorldMapManager/Level_Grove_1");
		}

		/// <summary>The level of the node played (for the frames given first) and won by its lone sprout dragged beside the rest, then the tap to continue to the map.</summary>
		static void WinTheLevel(string nodePath, int framesFirst = 0)
		{
			EnterLevel(nodePath);
			PlayerLoop.Step(framesFirst);
			LoneSproutAndCellBesideTheRest(out DrawnObject lone, out Cell target);
			Drag(lone, target);
			PlayerLoop.Step(1200);
			Input.PutFingerAt(new Vector3(540f, 500f, 0f));		// tap to continue
			PlayerLoop.Step();
			Input.LiftFinger();
			LaunchTo(SceneID.Scene_WorldMap);
			PlayerLoop.Step(60);
		}

		/// <summary>Grove 1 won, then the competition entered from its welcome: its score-puzzle level, its magic button tapped once.</summary>
		static void EnterTheCompetition()
		{
			WinGrove1();
			Tap(k_worldMapUI + "/CompetitionEventButton");
			Assert.Equal("Loot Chest", GameObject.Find(k_worldMapUI + "/CompetitionWelcome/Reward1/rewardDescription").GetComponent<UILabel>().text);
			Tap(k_worldMapUI + "/CompetitionWelcome/EnterButton");
			LaunchTo(SceneID.Scene_Level);
			Assert.Equal("Level_Event_ScorePuzzle_1", Game.Instance.CurrentLevel.ID);
			FingerTap(Objects("ScorePuzzle_Generator")[0], 150);
		}

		static List<DrawnObject> InThePlayArea()
		{
			return new List<DrawnObject>(Array.FindAll(UnityEngine.Object.FindObjectsOfType<DrawnObject>(), drawn => !drawn.IsIcon && drawn.m_metaCell != null && !drawn.m_metaCell.Anchor.IsSticky && drawn.Definition.PrefabName != "ScorePuzzle_Generator"));
		}

		[Fact]
		public void ALiveEventOpensOnceGrove1IsWonItsMoonstonesEarnItsTiersAndItsEndOffersTheNextReward()
		{
			const string ui = "UI Root/Camera/InLevel_UIEventHandler";
			AnswerTheLiveEvent(2 * 24 * 3600);
			LaunchTo(SceneID.Scene_WorldMap);
			Assert.Null(GameObject.Find(k_worldMapUI + "/EventButton"));		// events open once Grove 1 is won
			WinGrove1AndEnterTheLiveEvent();
			int moonstones = TapTheMoonstones();
			Assert.Equal(5 * moonstones, BrataRen.MergeDragons.GGEventManager.Instance.GetCurrentEventCurrency());
			Assert.Equal("10/20", GameObject.Find(ui + "/EventProgressBar/progressLabel").GetComponent<UILabel>().text);

			QuitAndStartAgain();
			AnswerTheLiveEvent(-60);		// over
			LaunchTo(SceneID.Scene_WorldMap);
			PlayerLoop.Step(60);
			Assert.Equal("The Spring Festival is over!", GameObject.Find(k_worldMapUI + "/LiveEventModal_EventOver/titleLabel").GetComponent<UILabel>().text);
			Assert.Equal("Get Dragon Bloom before the event ends!", GameObject.Find(k_worldMapUI + "/LiveEventModal_EventOver/EventOverItemDescription").GetComponent<UILabel>().text);
			Assert.Equal(30, BrataRen.MergeDragons.GGEventManager.GetEventSaveDataById("Level_Event_1").m_eventProgress);		// read back from the save
		}

		[Fact]
		public void MoonstonesThatMakeTheLastTiersPointsExactlyEarnItsReward()
		{
			AnswerTheLiveEvent(2 * 24 * 3600, k_moonstoneEvent, "30 Flower_3_Root");		// the level's six moonstones make 30
			LaunchTo(SceneID.Scene_WorldMap);
			WinGrove1AndEnterTheLiveEvent();
			TapTheMoonstones();
			Assert.Contains(BrataRen.MergeDragons.GGSaveLoad.LoadBringHomeData().m_drawnObjectsData, item => item.m_prefabName == "Flower_3_Root");
		}

		[Fact]
		public void AnEventEndedWithFourTiersEarnedOffersInTheCampToDoubleItsRewardsForGemsAndTheSpinIsCollectedHome()
		{
			const string offer = "UI Root/Camera/InLevel_UIEventHandler/LiveEventModal_DoubleItems";
			AnswerTheLiveEvent(2 * 24 * 3600);
			LaunchTo(SceneID.Scene_WorldMap);
			WinGrove1AndEnterTheLiveEvent();
			TapTheMoonstones();
			QuitAndStartAgain();
			AnswerTheLiveEvent(-60);		// over, its fifth tier not reached
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/Location_Home");
			Assert.Equal("170", GameObject.Find(offer + "/PurchaseButton/ButtonDescription").GetComponent<UILabel>().text);

			Currencies.Credit(CurrencyID.Premium, 170);
			Tap(offer + "/PurchaseButton");
			Assert.Equal(0, Currencies.CurrencyAmounts[CurrencyID.Premium]);
			PlayerLoop.Step(60);		// the slots spin
			Tap(offer + "/CollectButton");
			for (int prize = 0; prize < 3; prize++)
				Tap("UI Root/Camera/ModalPanel/ModalDialogGeneric1ButtonFocalObj(Clone)/Button");		// "You earned ..." a doubled reward
			Assert.Null(GameObject.Find(offer));
			List<SaveData_DrawnObject> home = BrataRen.MergeDragons.GGSaveLoad.LoadBringHomeData().m_drawnObjectsData;
			Assert.Equal(3, home.Count);		// three of the four tiers' rewards doubled
			Assert.All(home, item => Assert.Contains(item.m_prefabName, new[] { "Chest_1_Root", "Premium_1_Root", "Chest_2_Root", "Flower_2_Root" }));
		}

		[Fact]
		public void TheEventsGachaGivesAChestOfMoonstonesAndARewardFreeOnceThenForGems()
		{
			const string ui = "UI Root/Camera/InLevel_UIEventHandler";
			AnswerTheLiveEvent(2 * 24 * 3600);
			LaunchTo(SceneID.Scene_WorldMap);
			WinGrove1AndEnterTheLiveEvent();
			Tap(ui + "/GachaButton");
			Assert.Equal("0", GameObject.Find(ui + "/GachaShop/Small/costLabel_Small").GetComponent<UILabel>().text);		// the free one
			Func<DrawnObject[]> chestsOnTheBoard = () => Array.FindAll(Objects("Chest_1_Root"), chest => !chest.IsIcon);
			int chests = chestsOnTheBoard().Length;

			Tap(ui + "/GachaShop/Small");
			DrawnObject[] prizes = chestsOnTheBoard();
			Assert.Equal(chests + 1, prizes.Length);
			LootBundle loot = prizes[prizes.Length - 1].CustomLootBundle;
			Assert.Equal("EventCurrency_1", loot.GetPrefabAtIndex(0).name);		// 5 to 10 moonstone points, a moonstone 5
			Assert.Contains(loot.GetPrefabAtIndex(loot.Count - 1).name, new[] { "Flower_2_Root", "Magic_Coin_1_Root" });

			Currencies.Credit(CurrencyID.Premium, 25);
			Tap(ui + "/GachaButton");
			Assert.Equal("5", GameObject.Find(ui + "/GachaShop/Small/costLabel_Small").GetComponent<UILabel>().text);
			Tap(ui + "/GachaShop/Small");
			Tap("UI Root/Camera/ModalPanel/ModalDialogConfirmPurchase(Clone)/m_confirmButton");
			Assert.Equal(20, Currencies.CurrencyAmounts[CurrencyID.Premium]);
			Assert.Equal(chests + 2, chestsOnTheBoard().Length);
		}

		[Fact]
		public void ACompetitionsMagicButtonGivesItsItemsAndOnTheMapItsLeaderboardShowsTheServersRanksAndAPlayCostsALife()
		{
			const string board = k_worldMapUI + "/CompetitionLeaderboardModal/View";
			AnswerTheLiveEvent(2 * 24 * 3600, k_competition);
			LaunchTo(SceneID.Scene_WorldMap);
			EnterTheCompetition();
			List<DrawnObject> given = InThePlayArea();
			Assert.Equal(3, given.Count);
			Assert.All(given, item => Assert.Contains(item.Definition.PrefabName, new[] { "Flower_1_Root", "Stone_1_Root" }));
			PlayerLoop.Step();
			Assert.Equal("30", GameObject.Find("UI Root/Camera/InLevel_UIEventHandler/ScoreThreshold/labelScoreAmount").GetComponent<UILabel>().text);		// the first score threshold

			Tap("UI Root/Camera/InLevel_UIEventHandler/Obj_NormalLevel_ExitButton");
			Tap("UI Root/Camera/InLevel_UIEventHandler/Modal_LevelOptions/WorldButton");
			LaunchTo(SceneID.Scene_WorldMap);
			Tap(k_worldMapUI + "/CompetitionEventButton");		// entered: the enter modal and the leaderboard
			PlayerLoop.Step(30);
			Assert.Equal("Ezra", GameObject.Find(board + "/Row1/labelName").GetComponent<UILabel>().text);
			Assert.Equal("40", GameObject.Find(board + "/Row2/labelScore").GetComponent<UILabel>().text);
			Assert.True(GameObject.Find(board + "/Row2/bgPlayer") != null);		// the player's own row
			Assert.Equal("---", GameObject.Find(board + "/Row3/labelName").GetComponent<UILabel>().text);

			Tap(k_worldMapUI + "/CompetitionEnterModal/PositiveLivesUI/EnterButton");		// a play costs a life
			LaunchTo(SceneID.Scene_Level);
			Assert.Equal("Level_Event_ScorePuzzle_1", Game.Instance.CurrentLevel.ID);
			Assert.Equal(Currencies.CurrencyCaps[CurrencyID.Life] - 1, Currencies.CurrencyAmounts[CurrencyID.Life]);
		}

		[Fact]
		public void WhenAnEnteredCompetitionEndsTheMapGivesTheRewardForThePlayersRank()
		{
			AnswerTheLiveEvent(12, k_competition);		// ends in 12 seconds
			LaunchTo(SceneID.Scene_WorldMap);
			EnterTheCompetition();
			Tap("UI Root/Camera/InLevel_UIEventHandler/Obj_NormalLevel_ExitButton");
			Tap("UI Root/Camera/InLevel_UIEventHandler/Modal_LevelOptions/WorldButton");
			LaunchTo(SceneID.Scene_WorldMap);
			Assert.Null(GameObject.Find(k_worldMapUI + "/CompetitionOverModal"));

			System.Threading.Thread.Sleep(Math.Max(0, (int)BrataRen.MergeDragons.GGEventManager.Instance.GetCompetitionDefinition().GetTimeUntilEventEnds().TotalMilliseconds) + 500);
			PlayerLoop.Step(90);

			Assert.Equal("Treasure Chest", GameObject.Find(k_worldMapUI + "/CompetitionOverModal/RewardItem/rewardDescription").GetComponent<UILabel>().text);		// second place: the second tier's reward
			Assert.Equal("Final Results", GameObject.Find(k_worldMapUI + "/CompetitionLeaderboardModal/View/timer").GetComponent<UILabel>().text);
			Assert.True(BrataRen.MergeDragons.GGEventManager.GetEventSaveDataById_Challenge("lb_spring").m_hasPlayerReceivedFinalReward);
		}

		[Fact]
		public void WithItsLivesUsedUpTheCompetitionsEnterModalSellsALifeAndARefillForGems()
		{
			const string modal = k_worldMapUI + "/CompetitionEnterModal";
			AnswerTheLiveEvent(2 * 24 * 3600, k_competition);
			LaunchTo(SceneID.Scene_WorldMap);
			EnterTheCompetition();
			Tap("UI Root/Camera/InLevel_UIEventHandler/Obj_NormalLevel_ExitButton");
			Tap("UI Root/Camera/InLevel_UIEventHandler/Modal_LevelOptions/WorldButton");
			LaunchTo(SceneID.Scene_WorldMap);
			Currencies.Charge(CurrencyID.Life, Currencies.Life);		// the lives used up

			Tap(k_worldMapUI + "/CompetitionEventButton");
			Assert.Null(GameObject.Find(modal + "/PositiveLivesUI"));
			Assert.DoesNotContain(GameObject.Find(modal).GetComponentsInChildren<UIButton>(), button => button.name == "EnterButton");		// no play without a life
			Assert.Equal("5", GameObject.Find(modal + "/PuchaseLivesOptions/BuyOneLifeButton/CostOfOneMoreLifeLabel").GetComponent<UILabel>().text);
			Tap(modal + "/PuchaseLivesOptions/BuyOneLifeButton");
			Assert.Equal("Not Enough Gems", GameObject.Find("UI Root/Camera/ModalPanel/ModalDialogGeneric1Button(Clone)/m_header").GetComponent<UILabel>().text);
			Assert.Equal(0, Currencies.Life);
			Tap("UI Root/Camera/ModalPanel/ModalDialogGeneric1Button(Clone)/Button");

			Currencies.Credit(CurrencyID.Premium, 25);
			Tap(k_worldMapUI + "/CompetitionEventButton");
			Tap(modal + "/PuchaseLivesOptions/BuyOneLifeButton");
			Assert.Equal(1, Currencies.Life);
			Assert.Equal(20, Currencies.CurrencyAmounts[CurrencyID.Premium]);
			Assert.Equal("1", GameObject.Find(modal + "/PositiveLivesUI/NumHeartsLeftLabel").GetComponent<UILabel>().text);
			Assert.Equal("1", GameObject.Find(modal + "/PositiveLivesUI/EnterButton/CostPerPlayLabel").GetComponent<UILabel>().text);		// a play is back, for a life
			Tap(modal + "/PositiveLivesUI/purchaseLivesButton");
			Tap(modal + "/PuchaseLivesOptions/RefillLivesButton");
			Assert.Equal(Currencies.CurrencyCaps[CurrencyID.Life], Currencies.Life);
			Assert.Equal(0, Currencies.CurrencyAmounts[CurrencyID.Premium]);
			Assert.True(GameObject.Find(modal + "/PositiveLivesUI/LivesFull") != null);
		}

		[Fact]
		public void InTheScorePuzzleTheShovelAndSwapperWorkOnTheStickyRowAndTheBoosterShopSellsMoreForGems()
		{
			const string ui = "UI Root/Camera/InLevel_UIEventHandler";
			AnswerTheLiveEvent(2 * 24 * 3600, k_competition);
			LaunchTo(SceneID.Scene_WorldMap);
			EnterTheCompetition();
			List<Cell> sticky = Board.Instance.AllCells.FindAll(cell => cell.IsSticky);
			List<DrawnObject> given = InThePlayArea();
			Drag(given[0], sticky[0]);
			Drag(given[1], sticky[3]);
			Drag(given[2], sticky[5]);
			string[] before = { sticky[3].Occupant.Definition.PrefabName, sticky[5].Occupant.Definition.PrefabName };

			Tap(ui + "/HUD_BoosterShovelButton");
			FingerTap(sticky[0].Occupant);
			Assert.False(sticky[0].Occupied);
			Assert.Equal(2, Currencies.CurrencyAmounts[CurrencyID.Booster_Shovel]);
			Tap(ui + "/HUD_BoosterSwapperButton");
			FingerTap(sticky[3].Occupant);
			FingerTap(sticky[5].Occupant);
			Assert.Equal(new[] { before[1], before[0] }, new[] { sticky[3].Occupant.Definition.PrefabName, sticky[5].Occupant.Definition.PrefabName });
			Assert.Equal(0, Currencies.CurrencyAmounts[CurrencyID.Booster_Swapper]);

			Tap(ui + "/HUD_BoosterSwapperButton");		// none left: the shop
			Assert.Equal("5", GameObject.Find(ui + "/Modal_BoosterShop/labelCostOfOne").GetComponent<UILabel>().text);
			Currencies.Credit(CurrencyID.Premium, 7);
			Tap(ui + "/Modal_BoosterShop/BuyOneButton");
			Assert.Equal(2, Currencies.CurrencyAmounts[CurrencyID.Premium]);
			Assert.Equal(1, Currencies.CurrencyAmounts[CurrencyID.Booster_Swapper]);
		}

		[Fact]
		public void WithNoMoveLeftTheScorePuzzleEndsSendsItsScoreAndItsWheelGivesAReward()
		{
			const string ui = "UI Root/Camera/InLevel_UIEventHandler";
			string wheel = string.Join(", ", Array.ConvertAll(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 }, slot => "{\\\"object_id\\\": \\\"Chest_1_Root\\\", \\\"weight\\\": 1, \\\"level\\\": -1, \\\"slot\\\": " + slot + "}"));
			AnswerTheLiveEvent(2 * 24 * 3600, k_competition.Replace("Flower_1_Root", "Magic_Coin_1_Root").TrimEnd('}')
				+ ", \\\"standard_spinner_items\\\": [" + wheel + "], \\\"premium_spinner_items\\\": [" + wheel + "]}");		// stones and coins, which never merge
			LaunchTo(SceneID.Scene_WorldMap);
			EnterTheCompetition();
			DrawnObject generator = Objects("ScorePuzzle_Generator")[0];
			List<Cell> sticky = Board.Instance.AllCells.FindAll(cell => cell.IsSticky);
			Currencies.Credit(CurrencyID.Booster_Bomb, 30);
			for (int round = 0; round < 30 && GameObject.Find(ui + "/HUD_NoMovesBannerAndButton_Transitioner") == null; round++)
			{
				if (InThePlayArea().Count == 0)
					FingerTap(generator, 150);
				foreach (DrawnObject item in InThePlayArea())		// stones and coins by turns along the sticky row
				{
					Cell free = sticky.Find(cell => !cell.Occupied && sticky.IndexOf(cell) % 2 == (item.Definition.PrefabName == "Stone_1_Root" ? 0 : 1));
					if (free != null)
						Drag(item, free);
				}
				if (GameObject.Find(ui + "/HUD_NoMovesBannerAndButton_Transitioner") == null && InThePlayArea().Count > 0)
				{
					Tap(ui + "/HUD_BoosterBombButton");		// the bomb clears what fits nowhere
					FingerTap(generator);
				}
			}

			Tap(ui + "/HUD_NoMovesBannerAndButton_Transitioner/FinishButton");
			Assert.Equal("0", GameObject.Find(ui + "/Win_Label_YourScore").GetComponent<UILabel>().text);
			Assert.Equal(40, BrataRen.MergeDragons.GGEventManager.Instance.GetCurrentCompetitionSaveData().m_cumulativeScore);		// the leaderboard's 40 and this game's 0
			Tap(ui + "/ScorePuzzleOverBanner/NextButton");
			Assert.Equal("Free!", GameObject.Find(ui + "/CompetitionRewards/SpinButton/ButtonDescription").GetComponent<UILabel>().text);
			for (int spin = 0; spin < 2 && GameObject.Find(ui + "/CompetitionRewards/CollectButton") == null; spin++)
			{
				Tap(ui + "/CompetitionRewards/SpinButton");		// the empty slot moves on to the premium wheel, free once too
				PlayerLoop.Step(150);
			}
			Tap(ui + "/CompetitionRewards/CollectButton");
			Tap("UI Root/Camera/ModalPanel/ModalDialogGeneric1ButtonFocalObj(Clone)/Button");
			Assert.DoesNotContain("DragonName", GameObject.Find(ui + "/CompetitionSetNameModal/PlayerName").GetComponent<UILabel>().text);		// a dragon's name drawn from the terms
			Tap(ui + "/CompetitionSetNameModal/SubmitButton");		// the first play asks for the leaderboard's name
			LaunchTo(SceneID.Scene_WorldMap);

			Assert.Contains(BrataRen.MergeDragons.GGSaveLoad.LoadBringHomeData().m_drawnObjectsData, item => item.m_prefabName == "Chest_1_Root");
			Assert.True(GameObject.Find(k_worldMapUI + "/CompetitionEnterModal") != null);		// the map shows the leaderboard again
		}

		[Fact]
		public void ANewlyMadeItemIsDiscoveredShownByTheDiscoveryButtonAndKeptAsSeen()
		{
			const string ui = "UI Root/Camera/InLevel_UIEventHandler";
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/Location_Home");
			Assert.Empty(Menu_ItemsDiscovered.NewDiscoveryList);		// what the camp's map places is not discovered
			PlayerLoop.Step(600);		// the dragon harvests the bush
			Assert.NotEmpty(Menu_ItemsDiscovered.NewDiscoveryList);
			MatchObjectDefinition discovered = Menu_ItemsDiscovered.NewDiscoveryList[0];
			Assert.Equal(k_sprout, discovered.PrefabName);
			Assert.Equal(DiscoveryItemStateID.JustDiscoveredAndUnlockable, discovered.m_discoveryState);

			Tap(ui + "/DiscoveryHudButtonObj");
			Assert.Equal(discovered.ChainName, GameObject.Find(ui + "/DiscoveryMenu/m_labelChain").GetComponent<UILabel>().text);
			Tap(ui + "/DiscoveryMenu/m_grid/NGUI_ItemDiscovered_Scroll_Item(Clone)");		// the chain's first, the one just made
			Tap(ui + "/DiscoveryMenu/CloseButton");
			Assert.Equal(DiscoveryItemStateID.Discovered, discovered.m_discoveryState);
			Assert.DoesNotContain(discovered, Menu_ItemsDiscovered.NewDiscoveryList);

			QuitAndStartAgain();
			LaunchTo(SceneID.Scene_Level);
			Assert.Equal(DiscoveryItemStateID.Discovered, MatchObjectDefinition.Definitions[discovered.PrefabName].m_discoveryState);
		}

		[Fact]
		public void AChallengeWonInItsTimeGivesItsRewardAndItsNodeThenPlaysTheRegularLevel()
		{
			const string ui = "UI Root/Camera/InLevel_UIEventHandler";
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/Level_Grasslands_4");
			Tap(ui + "/Component_NGUI_ModalChallengeIntro/StartButton");
			PlayerLoop.Step(100);		// its countdown
			LoneSproutAndCellBesideTheRest(out DrawnObject lone, out Cell target);
			Drag(lone, target);
			PlayerLoop.Step(300);
			Input.PutFingerAt(new Vector3(540f, 500f, 0f));		// tap to continue
			PlayerLoop.Step();
			Input.LiftFinger();
			PlayerLoop.Step(100);
			Assert.Equal("Treasure Chest", GameObject.Find(ui + "/ChallengeVictory/RewardDescription").GetComponent<UILabel>().text);

			Tap(ui + "/ChallengeVictory/OKButton");
			LaunchTo(SceneID.Scene_WorldMap);
			Assert.Single(BrataRen.MergeDragons.GGSaveLoad.LoadBringHomeData().m_drawnObjectsData);		// the reward, for the camp
			Tap("WorldMapManager/Level_Grasslands_4");
			Assert.Equal("Play", GameObject.Find(k_worldMapUI + "/LevelInfoPanel/Label_PlayButtonText").GetComponent<UILabel>().text);
		}

		[Fact]
		public void AChallengesExitOffersMoreTimeAndTheShopAndExitAnywayLeavesThroughTheLevelsOptionsForTheMap()
		{
			const string ui = "UI Root/Camera/InLevel_UIEventHandler";
			const string exit = ui + "/ModalChallengeExit";
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/Level_Grasslands_4");
			Tap(ui + "/Component_NGUI_ModalChallengeIntro/StartButton");
			Tap(ui + "/Obj_NormalLevel_ExitButton");
			Tap(exit + "/BuyTimeButton");
			Assert.Equal("Get 30 more seconds", GameObject.Find(ui + "/ModalBuyTime/TimeAddedLabel").GetComponent<UILabel>().text);
			Tap(ui + "/ModalBuyTime/CancelButton");
			Tap(ui + "/Obj_NormalLevel_ExitButton");
			Tap(exit + "/ShopButton");
			Assert.NotNull(GameObject.Find(ui + "/UberShop"));
			Input.ReleaseKey(KeyCode.Escape);		// the shop closes
			PlayerLoop.Step(10);
			Tap(ui + "/Obj_NormalLevel_ExitButton");
			Input.ReleaseKey(KeyCode.Escape);		// back closes the exit modal
			PlayerLoop.Step(10);
			Assert.Null(GameObject.Find(exit));

			Tap(ui + "/Obj_NormalLevel_ExitButton");
			Tap(exit + "/ExitAnywayButton");
			Assert.Null(GameObject.Find(exit));
			Tap(ui + "/Modal_LevelOptions/WorldButton");
			LaunchTo(SceneID.Scene_WorldMap);

			Assert.Equal(GameStateID.WorldMap, Game.GameState);
		}

		[Fact]
		public void ABloomMadeInTheCampComesWithADupeCaseWhoseCopyIsBoughtForGems()
		{
			const string offer = "UI Root/Camera/InLevel_UIEventHandler/Modal_ProgressionDupeOffer";
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/Location_Home");
			Predicate<Cell> free = cell => cell != null && !cell.Dead && !HoldsAnything(cell);
			Cell left = Board.Instance.AllCells.Find(cell => free(cell) && free(cell.m_right) && free(cell.m_right.m_right));
			DrawnObject.CreateInFreeCell(PrefabDB.GetPrefab(k_flower), null, false, false, true, left.Center);		// two flowers made a cell apart
			DrawnObject.CreateInFreeCell(PrefabDB.GetPrefab(k_flower), null, false, false, true, left.m_right.m_right.Center);
			DrawnObject third = DrawnObject.CreateInFreeCell(PrefabDB.GetPrefab(k_flower), null, false, false);
			PlayerLoop.Step(60);

			Drag(third, left.m_right);
			Assert.True(HoldsA(left.m_right, "Flower_3_Root"));
			DrawnObject dupeCase = Objects("ProgressionDupe_Case_1x1")[0];		// its dupe chance is certain
			Currencies.Credit(CurrencyID.Premium, 4);
			FingerTap(dupeCase);
			Assert.Equal("Dragon Bloom (Lv. 3)", GameObject.Find(offer + "/itemName").GetComponent<UILabel>().text);
			Assert.Equal("4", GameObject.Find(offer + "/PurchaseButton/purchaseButtonLabel").GetComponent<UILabel>().text);
			Tap(offer + "/PurchaseButton");
			Assert.Equal(0, Currencies.CurrencyAmounts[CurrencyID.Premium]);

			Tap("Board/InWorldUI/NGUI_InWorld_Confirmation(Clone)");		// the popup over the opened case
			PlayerLoop.Step(60);		// the glass breaks
			Assert.Equal(2, Board.Instance.AllCells.FindAll(cell => HoldsA(cell, "Flower_3_Root")).Count);
		}
	}
}
