using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace MergeDragons.Tests
{
	/// <summary>
	/// The game as the start plays it, on the data and scenes it ships: the first scene's loader and game, Game's own load
	/// of every data step, the world map, a level entered from its node and left again, and the modal queue.
	/// </summary>
	public class GameLaunchTests : StartFixture
	{
		[Fact]
		public void TheFirstSceneLoadsEveryDataStepWithItsBarThenGoesToTheWorldMapsNodes()
		{
			Game.IsShuttingDown = false;
			Scenes.BuildFirstScene();
			GameLoader loader = UnityEngine.Object.FindObjectOfType<GameLoader>();
			Game game = Game.Instance;
			PlayerLoop.Step(2);
			Assert.True(loader.m_splash_16x9.activeSelf || loader.m_splash_4x3.activeSelf);
			Assert.InRange(loader.m_loadProgressBar.value, 0.01f, 0.99f);

			LaunchTo(SceneID.Scene_WorldMap);

			Assert.True(game.m_gameDataLoaded);
			Assert.Equal(100, Currencies.CurrencyCaps[CurrencyID.Emblems]);
			Assert.Equal(20, Currencies.CurrencyAmounts[CurrencyID.Energy]);
			Assert.True(game != null && Game.Instance == game);		// lives on through the scene change
			Assert.True(loader == null);							// the loader stays with the first scene
			Assert.Equal(new[] { "Level_Home", "Level_Grasslands_1", "Level_Grasslands_2", "Level_Grasslands_3", "Level_Grasslands_4", "Level_Grove_1" },
				WorldMapManager.Instance.WorldMapLocations.ConvertAll(location => location.m_levelID));
			Assert.Equal("Grasslands 1", GameObject.Find("WorldMapManager/EzrasLevel/TextToggler_LevelName/m_textMeshPro").GetComponent<TMPro.TextMeshPro>().text);
		}

		[Fact]
		public void PlayOnALevelsNodeChargesItsChalicesAndLaysOutItsBoard()
		{
			LaunchTo(SceneID.Scene_WorldMap);
			Tap("WorldMapManager/Level_Grasslands_2");
			Assert.Equal("Grasslands 2", GameObject.Find(k_worldMapUI + "/LevelInfoPanel/Label_LevelName").GetComponent<UILabel>().text);
			Assert.Equal("2", GameObject.Find(k_worldMapUI + "/LevelInfoPanel/Label_EnergyCost").GetComponent<UILabel>().text);

			Tap(k_worldMapUI + "/LevelInfoPanel/PlayButton");
			LaunchTo(SceneID.Scene_Level);
			ReadTheStartTip();

			Assert.Equal(18, Currencies.CurrencyAmounts[CurrencyID.Energy]);
			Assert.Equal("Level_Grasslands_2", Game.Instance.CurrentLevel.ID);
			Assert.Equal(LevelStateID.Playing, Game.Instance.CurrentLevel.State);
			Assert.Equal(30, Board.Instance.AllCells.Count);
			Assert.Single(Board.Instance.DeadCells);
			Assert.Equal(6, UnityEngine.Object.FindObjectsOfType<DrawnObject>().Length);
		}

		[Fact]
		public void TheBackButtonLeavesALevelForTheMapAndSavesIt()
		{
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/EzrasLevel");

			Input.ReleaseKey(KeyCode.Escape);
			LaunchTo(SceneID.Scene_WorldMap);

			Assert.Equal(GameStateID.WorldMap, Game.GameState);
			Assert.True(File.Exists(Path.Combine(m_PersistentDataPath, "Level_Grasslands_1.txt")));
			Assert.Equal(1, LevelDataManager.LevelData["Level_Grasslands_1"].TimesExitedWithoutEnd);
		}

		[Fact]
		public void TheBackButtonClosesTheLevelsOptionsAndStaysInTheLevel()
		{
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/EzrasLevel");
			Tap("UI Root/Camera/InLevel_UIEventHandler/Obj_NormalLevel_ExitButton");

			Input.ReleaseKey(KeyCode.Escape);
			PlayerLoop.Step(30);

			Assert.Null(GameObject.Find("UI Root/Camera/InLevel_UIEventHandler/Modal_LevelOptions"));
			Assert.Equal(GameStateID.InLevel, Game.GameState);
		}

		[Fact]
		public void TheLevelsOptionsResetStartsTheLevelOverOnceConfirmedAndItsCancelChangesNothing()
		{
			const string ui = "UI Root/Camera/InLevel_UIEventHandler";
			const string confirm = "UI Root/Camera/ModalPanel/ModalDialogGeneric2Button(Clone)";
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/Level_Grasslands_3");
			FingerTap(Objects("Magic_Coin_1_Root")[0]);
			Tap(ui + "/Obj_NormalLevel_ExitButton");
			Tap(ui + "/Modal_LevelOptions/ResetButton");
			Tap(confirm + "/RedButton");		// Cancel
			Assert.Equal(GameStateID.InLevel, Game.GameState);
			Assert.Empty(Objects("Magic_Coin_1_Root"));

			Tap(ui + "/Obj_NormalLevel_ExitButton");
			Tap(ui + "/Modal_LevelOptions/ResetButton");
			Tap(confirm + "/GreenButton");		// Reset: the level is deleted on the way to the map
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/Level_Grasslands_3");

			Assert.Single(Objects("Magic_Coin_1_Root"));
		}

		[Fact]
		public void QuittingInsideALevelStartsAgainInItWithTheBoardAsItWasLeft()
		{
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/EzrasLevel");
			DrawnObject sprout = Objects("Flower_1_Root")[0];
			Cell empty = Board.Instance.AllCells.Find(cell => !cell.Dead && cell.Occupant == null && Neighbours(cell).TrueForAll(next => next.Occupant == null));
			Drag(sprout, empty);
			Vector2 moved = sprout.Position2D;

			QuitAndStartAgain();
			LaunchTo(SceneID.Scene_Level);

			Assert.Equal("Level_Grasslands_1", Game.Instance.CurrentLevel.ID);
			Assert.Contains(Objects("Flower_1_Root"), drawn => drawn.Position2D == moved);
		}

		[Fact]
		public void TheSettingsSoundToggleTurnsSoundOffAndTheNextSaveKeepsItForTheNextStart()
		{
			const string settings = k_worldMapUI + "/SettingsDialogTransitioner";
			LaunchTo(SceneID.Scene_WorldMap);
			Tap(k_worldMapUI + "/SettingsButton");
			Tap(settings + "/SoundToggle");
			Assert.False(AudioManager.Instance.IsSoundOn);
			Assert.Equal("Off", GameObject.Find(settings + "/SoundToggle/Label").GetComponent<UILabel>().text);
			Tap(settings + "/DoneButton");
			EnterLevel("WorldMapManager/EzrasLevel");		// the level's save holds the settings with the other essentials

			QuitAndStartAgain();
			LaunchTo(SceneID.Scene_Level);

			Assert.False(AudioManager.Instance.IsSoundOn);
		}

		[Fact]
		public void TheSettingsTapConfirmAndCampTogglesSwitchTheirSettingsAndTheNextSaveKeepsThemForTheNextStart()
		{
			const string settings = k_worldMapUI + "/SettingsDialogTransitioner";
			LaunchTo(SceneID.Scene_WorldMap);
			Tap(k_worldMapUI + "/SettingsButton");
			foreach (string toggle in new[] { "TapConfirmToggle", "CampAutonomyToggle", "CampMergeOverlapToggle", "CampChainReactionsToggle" })
				Tap(settings + "/" + toggle);
			Assert.Equal("On", GameObject.Find(settings + "/TapConfirmToggle/Label").GetComponent<UILabel>().text);
			Assert.Equal("Off", GameObject.Find(settings + "/CampAutonomyToggle/Label").GetComponent<UILabel>().text);
			Tap(settings + "/DoneButton");
			EnterLevel("WorldMapManager/EzrasLevel");		// the level's save holds them, with the settings and the player's data

			QuitAndStartAgain();
			LaunchTo(SceneID.Scene_Level);

			Assert.True(Game.TapConfirmSettingOn);
			Assert.False(Game.CampAutonomyOn);
			Assert.True(Game.CampMergeRequiresOverlapToInitiate);
			Assert.False(Game.CampAllowChainReactions);
		}

		[Fact]
		public void ALevelsStartTipShowsItsPagesTapByTapAndOnceSeenIsKeptAndNotShownAgain()
		{
			const string tip = "UI Root/Camera/InLevel_UIEventHandler/TomeTipWindowComponent";
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/Level_Grasslands_2");
			Assert.Equal("1/2", GameObject.Find(tip + "/m_obj_pageCount/m_label_pageCount").GetComponent<UILabel>().text);
			Assert.False(Game.Instance.CurrentLevel.ShouldSimulateLevel());
			Tap(tip);
			Assert.Equal("Five alike make two!", GameObject.Find(tip + "/m_obj_textWide/m_label_textWide").GetComponent<UILabel>().text);
			Tap(tip);
			Assert.False(InLevel_UIEventHandler.Instance.TomeTipWindowComponent.IsShowing);
			Assert.True(Game.Instance.CurrentLevel.ShouldSimulateLevel());

			QuitAndStartAgain();
			LaunchTo(SceneID.Scene_Level);
			Input.ReleaseKey(KeyCode.Escape);		// back to the map, and into the level again
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/Level_Grasslands_2");

			Assert.Contains("Tip_Merging", TomeTip.TipsShownBefore);
			Assert.False(InLevel_UIEventHandler.Instance.TomeTipWindowComponent.IsShowing);
		}

		[Fact]
		public void ChildModeTakesOnlyTheCodeItShowsAndThenRefusesPurchases()
		{
			const string modal = k_worldMapUI + "/ChildModeModal";
			LaunchTo(SceneID.Scene_WorldMap);
			Tap(k_worldMapUI + "/SettingsButton");
			Tap(k_worldMapUI + "/SettingsDialogTransitioner/ChildModeToggle");
			UIInput input = GameObject.Find(modal + "/m_input").GetComponent<UIInput>();
			string[] digits = { "Zero", "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine" };
			string code = string.Concat(Array.ConvertAll(GameObject.Find(modal + "/m_codeLabel").GetComponent<UILabel>().text.Split(' '), word => Array.IndexOf(digits, word).ToString()));
			input.value = code == "0000" ? "1111" : "0000";		// typed and submitted, as the start's type does
			input.Submit();
			PlayerLoop.Step(10);
			Assert.Equal("Incorrect code. Please try again.", GameObject.Find(modal + "/m_bodyLabel").GetComponent<UILabel>().text);
			Assert.False(Game.ChildModeOn);

			code = string.Concat(Array.ConvertAll(GameObject.Find(modal + "/m_codeLabel").GetComponent<UILabel>().text.Split(' '), word => Array.IndexOf(digits, word).ToString()));
			input.value = code;
			input.Submit();
			PlayerLoop.Step(10);
			Assert.True(Game.ChildModeOn);
			Tap("UI Root/Camera/ModalPanel/ModalDialogGeneric1Button(Clone)/Button");
			Tap(k_worldMapUI + "/PremiumPurchaseButton");

			Assert.Equal("Child Mode", GameObject.Find("UI Root/Camera/ModalPanel/ModalDialogGeneric1Button(Clone)/m_header").GetComponent<UILabel>().text);
			Assert.True(GameObject.Find(k_worldMapUI + "/PremiumPurchaseButton/m_childLockIcon") != null);
		}

		[Fact]
		public void TheLanguageChosenInTheSettingsTranslatesTheTextsAndIsKeptForTheNextStart()
		{
			LaunchTo(SceneID.Scene_WorldMap);
			Tap(k_worldMapUI + "/SettingsButton");
			GameObject.Find(k_worldMapUI + "/SettingsDialogTransitioner/LanguagePopup").GetComponent<UIPopupList>().value = "Russian";		// as the start's choose does
			PlayerLoop.Step(10);
			Assert.Equal("Вкл.", GameObject.Find(k_worldMapUI + "/SettingsDialogTransitioner/SoundToggle/Label").GetComponent<UILabel>().text);

			QuitAndStartAgain();
			LaunchTo(SceneID.Scene_WorldMap);

			Assert.Equal("Луга 1", GameObject.Find("WorldMapManager/EzrasLevel/TextToggler_LevelName/Text").GetComponent<TextMesh>().text);
		}

		[Fact]
		public void TheCloudSettingsOfferTheFirstTimeGemsButFacebookSignsNoOneInAndTheFailureShows()
		{
			LaunchTo(SceneID.Scene_WorldMap);
			Tap(k_worldMapUI + "/CloudButton");
			Assert.Equal("+25", GameObject.Find(k_worldMapUI + "/CloudSaveSettings/Container_FirstTimeGemBonus/Label_FirstTimeGemBounsAmount").GetComponent<UILabel>().text);
			Assert.True(GameObject.Find(k_worldMapUI + "/CloudSaveSettings/Container_Connected_Facebook") == null);
			Tap(k_worldMapUI + "/CloudSaveSettings/Container_NotConnected/ConnectButton");

			Assert.Equal("Connection Failed", GameObject.Find("UI Root/Camera/ModalPanel/ModalDialogGeneric1Button(Clone)/m_header").GetComponent<UILabel>().text);
			Assert.True(GameObject.Find(k_worldMapUI + "/CloudButton/Container_Disconnected") != null);
			Assert.Equal(0, Currencies.CurrencyAmounts[CurrencyID.Premium]);
		}

		[Fact]
		public void ACloudSaveThatDiffersFromTheLocalOneIsShownAndKeepingTheLocalOneTwiceLeavesTheCloudOff()
		{
			const string found = k_worldMapUI + "/CloudSaveFoundDialog";
			LaunchTo(SceneID.Scene_WorldMap);
			// what Modal_CloudSaveSettings.OnFacebookLogin shows when the cloud's save is not this one
			WorldMap_UIEventHandler.Instance.ShowCloudSaveFoundDialog(BrataRen.MergeDragons.GGCloudHandler.CreateMismatchData(new System.Collections.Generic.Dictionary<string, string>
				{ { "save_metadata", "{\"date\": \"2026-03-04T10:30:00\", \"stars\": 12, \"dragonPower\": 40, \"appVersion\": \"1.0.0\"}" } }));
			PlayerLoop.Step(10);
			Assert.Equal("Saved 04/03/2026 at 10:30", GameObject.Find(found + "/m_cloudSaveArea_normal/m_label_dateTime").GetComponent<UILabel>().text);
			Assert.Equal("Stars: 12", GameObject.Find(found + "/m_cloudSaveArea_normal/m_label_starProgress_cloud").GetComponent<UILabel>().text);
			Assert.Equal("Stars: 0", GameObject.Find(found + "/m_label_starProgress_local").GetComponent<UILabel>().text);
			Assert.Equal("Cloud Save Most Progress", GameObject.Find(found + "/m_label_save_cloudHeader").GetComponent<UILabel>().text);

			Tap(found + "/KeepLocalSaveButton");
			Tap(k_worldMapUI + "/CloudSaveUploadChoiceDialog/KeepLocalButton");

			Assert.False(WorldMap_UIEventHandler.Instance.CloudSaveFoundDialog.gameObject.activeSelf);
			Assert.False(WorldMap_UIEventHandler.Instance.CloudSaveUploadChoiceDialog.gameObject.activeSelf);
			Assert.False(Game.Instance.CloudSaveManager.isActive);
			Assert.True(GameObject.Find(k_worldMapUI + "/CloudButton/Container_Disconnected") != null);
		}

		[Fact]
		public void WithoutTheServerNoLiveEventLoadsAndTheMapShowsNoEventButton()
		{
			LaunchTo(SceneID.Scene_WorldMap);

			Assert.True(BrataRen.MergeDragons.GGEventManager.Instance.IsEventLoaded());
			Assert.Null(BrataRen.MergeDragons.GGEventManager.Instance.GetCurrentEvent());
			Assert.Null(GameObject.Find(k_worldMapUI + "/EventButton"));
		}

		[Fact]
		public void WithTheServerAnsweringTheVersionCheckTheLiveVersionIsKept()
		{
			File.WriteAllText(Path.Combine(m_PersistentDataPath, "GameSparks.json"), "{\"DeviceAuthenticationRequest\": {\"userId\": \"u1\"}, "
				+ "\"commonGetApplicationSettings\": {\"scriptData\": {\"result\": {\"data\": {\"settings\": {\"CurrentVersion\": \"99.0.0\", \"ForceUpdate\": true}}}}}}");
			LaunchTo(SceneID.Scene_WorldMap);

			Assert.Contains("\"liveAppVersion\":[\"string\",\"99.0.0\"]", File.ReadAllText(Path.Combine(m_PersistentDataPath, "ggpersistency.json")));
		}

		[Fact]
		public void AnABTestTheServerAssignsTurnsOnItsVariantsFeaturesWhichTheGameKeeps()
		{
			using (MockHttpApi api = new MockHttpApi())
			{
				api.Answer("/v2/register", 200, "{\"testKey\":\"rewarded\",\"variantKey\":\"b\",\"variantData\":{\"rv_enabled\":\"true\"},\"testInstanceStatus\":\"ASSIGNED\"}");
				api.Answer("/v2/test/rewarded/notify-status", 200, "{\"status\":\"ok\",\"testKey\":\"rewarded\",\"testInstanceStatus\":\"ACCEPTED\"}");
				LaunchTo(SceneID.Scene_WorldMap);

				Assert.True(BrataRen.MergeDragons.MergeDragonsAppConfig.REWARDED_VIDEO_ENABLED);
				Assert.True(BrataRen.MergeDragons.GGServices.GetDB().GetBool("sttg/rewardedenabled", false));
			}
		}

		[Fact]
		public void TheRatePromptNeverComesSoTheRateButtonStaysHiddenAndSupportOpensOutsideTheGame()
		{
			LaunchTo(SceneID.Scene_WorldMap);
			Assert.False(WorldMap_UIEventHandler.Instance.RateButtonObj.activeSelf);
			Tap(k_worldMapUI + "/SettingsButton");
			Tap(k_worldMapUI + "/SettingsDialogTransitioner/ContactUsButton");
			PlayerLoop.Step(30);

			Assert.Null(GuiManager.m_currentModal);
			Assert.False(WorldMap_UIEventHandler.Instance.Modal_RateApp.gameObject.activeSelf);
		}

		[Fact]
		public void TheRateModalAsTheGameShowsItOffersItsGemsUnderTheCrimsonDragonAndEachAnswerGoesToUniRate()
		{
			const string modal = k_worldMapUI + "/Modal_RateApp";
			LaunchTo(SceneID.Scene_WorldMap);
			WorldMap_UIEventHandler.ShowRateAppModal();		// what UniRate's prompt calls
			PlayerLoop.Step(10);
			Assert.Equal("+55", GameObject.Find(modal + "/m_rewardAmountLabel").GetComponent<UILabel>().text);
			Assert.Equal("Dragon_Crimson_1_Root", GameObject.Find(modal + "/m_dragonIcon").GetComponent<Component_NGUI_DrawnObjectIcon>().PrefabNameOfDrawnObject);

			Tap(modal + "/CloseBox");
			Assert.True(UniRate.Instance.waitingByRemindLater);
			WorldMap_UIEventHandler.ShowRateAppModal();
			Tap(modal + "/NoButton");
			Assert.True(UniRate.Instance.declinedAnyVersion);
			WorldMap_UIEventHandler.ShowRateAppModal();
			Tap(modal + "/YesButton");

			Assert.True(UniRate.Instance.ratedThisVersion);
			Assert.Equal("Thank You!", GameObject.Find("UI Root/Camera/ModalPanel/ModalDialogGeneric1Button(Clone)/m_header").GetComponent<UILabel>().text);
			Assert.False(WorldMap_UIEventHandler.Instance.Modal_RateApp.gameObject.activeSelf);
		}

		[Fact]
		public void WithDragonSleepingOnTheMapsMasteryHudOpensItsInfoFromTheSleepingTimeSheet()
		{
			File.WriteAllText(Path.Combine(m_PersistentDataPath, "ggpersistency.json"), "{\"sttg/dragonsleepingversion\":[\"int\",\"1\"]}");
			LaunchTo(SceneID.Scene_WorldMap);
			Assert.True(GameObject.Find(k_worldMapUI + "/Component_NGUI_MasteryHUD") == null);		// until the camp is open
			EnterLevel("WorldMapManager/Location_Home");
			Tap("UI Root/Camera/InLevel_UIEventHandler/Obj_HomeArea_ExitToWorldButton");
			LaunchTo(SceneID.Scene_WorldMap);
			Tap(k_worldMapUI + "/Component_NGUI_MasteryHUD");

			Assert.Equal("0/5", GameObject.Find(k_worldMapUI + "/Component_NGUI_ModalMastery/Component_NGUI_MasteryHUD/MasteryProgress").GetComponent<UILabel>().text);
			Assert.Equal("5", GameObject.Find(k_worldMapUI + "/Component_NGUI_ModalMastery/StaminaLabel").GetComponent<UILabel>().text);		// the sheet's work at 0 stars
		}

		[Fact]
		public void AModalOfTheQueueShowsItsTextsAndClosesByItsButtonOrAnOutsideTap()
		{
			LaunchTo(SceneID.Scene_WorldMap);
			Tap(k_worldMapUI + "/StarCountButton");
			const string modal = "UI Root/Camera/ModalPanel/ModalDialogGeneric1ButtonFocalObj(Clone)";
			Assert.Equal("Stars Earned", GameObject.Find(modal + "/m_header").GetComponent<UILabel>().text);

			Tap(modal + "/Button");
			PlayerLoop.Step(10);
			Assert.Null(GameObject.Find(modal));

			Tap(k_worldMapUI + "/StarCountButton");
			Input.PutFingerAt(new Vector3(10f, 10f, 0f));
			PlayerLoop.Step();
			Input.LiftFinger();
			PlayerLoop.Step(10);
			Assert.Null(GameObject.Find(modal));
		}
	}
}
