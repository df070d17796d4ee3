using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Xunit;

namespace MergeDragons.Tests
{
	/// <summary>
	/// The game as the start plays it, on the data and scenes it ships: the first scene built, frames until a scene has
	/// loaded, taps on the UI and the finger on the screen.
	/// </summary>
	public abstract class StartFixture : GameDataFixture
	{
		protected const string k_worldMapUI = "UI Root/Camera/WorldMap_UIEventHandler";

		protected override void ForgetTheLaunch()
		{
			TilesetManager.Instance.Tilesets.Remove("Land");
			Component_FilledWithDeath.LowToHighDeadLevels.Clear();
			GuiManager.ModalDialogs.Clear();
			// the load steps that add to tables the next launch fills again
			ProjectileDefinition.Definitions.Clear();
			EnemyScenarioDefinition.Scenarios.Clear();
			Shouts.ShoutSets.Clear();
			Component_NGUI_TimedShopMenu.Slot1MenuItemDefinitions.Clear();
			Component_NGUI_TimedShopMenu.Slot2MenuItemDefinitions.Clear();
			Component_NGUI_TimedShopMenu.Slot3MenuItemDefinitions.Clear();
			Component_NGUI_TimedShopMenu.SlotMysteryMenuItemDefinitions.Clear();
			// what the game clears when it leaves a level, and what a new install starts without
			Component_NGUI_BuildMenu.SceneChangeCleanup();
			Component_NGUI_ShopMenu.SceneChangeCleanup();
			Component_NGUI_TimedShopMenu.SceneChangeCleanup();
			DrawnObject.SceneChangeCleanup();
			PermaCostIncManager.PermaIncrements.Clear();
			DailyPass.Instance = null;
			Menu_ItemsDiscovered.NewDiscoveryList.Clear();
			BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory.VictoryChestManager.DeleteChestsInventory();
			Game.ChildModeOn = false;
			Game.TapConfirmSettingOn = false;
			Game.CampAutonomyOn = true;
			Game.CampMergeRequiresOverlapToInitiate = false;
			Game.CampAllowChainReactions = true;
			I2.Loc.LocalizationManager.CurrentLanguage = "English";
			TomeTip.Tips.Clear();
			typeof(TomeTip).GetField("s_currentLoadRow", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 0);		// the tips load from the first row again
			TomeTip.TipsShownBefore.Clear();
			BrataRen.MergeDragons.GGAlarmClockManager.OnLoad(new SaveData_PlayerData());
			BrataRen.MergeDragons.GGEventManager.OnLoad(new SaveData_PlayerData());
			Game.IsShuttingDown = true;		// the launch is over: its objects go as at the app's quit, and a dragon drops nothing it carries
			base.ForgetTheLaunch();
		}

		/// <summary>The start's first scene, then frames until the scene is loaded (the A/B test request to this machine is answered first, however long it takes).</summary>
		protected static void LaunchTo(SceneID scene)
		{
			if (Game.Instance == null)
			{
				Game.IsShuttingDown = false;		// a new process
				Scenes.BuildFirstScene();
			}
			for (Stopwatch wait = Stopwatch.StartNew(); wait.Elapsed.TotalSeconds < 20 && (Application.loadedLevelName != scene.ToString() || Game.IsChangingScenes); Thread.Sleep(1))
				PlayerLoop.Step();
			PlayerLoop.Step(30);
		}

		/// <summary>A tap on the active object at the path, as the start gives it.</summary>
		protected static void Tap(string path)
		{
			GameObject target = GameObject.Find(path);
			Assert.True(target != null, "nothing active at " + path);
			target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			PlayerLoop.Step(10);
		}

		/// <summary>From the world map, Play on the level of the node at the path.</summary>
		protected static void EnterLevel(string nodePath)
		{
			Tap(nodePath);
			Tap(k_worldMapUI + "/LevelInfoPanel/PlayButton");
			LaunchTo(SceneID.Scene_Level);
		}

		/// <summary>Taps through the tip a level starts with, a page a tap, as a player reads it.</summary>
		protected static void ReadTheStartTip()
		{
			for (int page = 0; page < 5 && InLevel_UIEventHandler.Instance.TomeTipWindowComponent.IsShowing; page++)
				Tap("UI Root/Camera/InLevel_UIEventHandler/TomeTipWindowComponent");
		}

		protected static Vector3 ScreenPoint(Vector3 world)
		{
			return Camera.main.WorldToScreenPoint(world);
		}

		/// <summary>The finger down on the object and up a frame later, then the frames its effects take.</summary>
		protected static void FingerTap(DrawnObject target, int frames = 90)
		{
			Input.PutFingerAt(ScreenPoint(target.transform.position));
			PlayerLoop.Step();
			Input.LiftFinger();
			PlayerLoop.Step(frames);
		}

		/// <summary>The finger down on the object, moved in steps to the cell and lifted there, then the frames the drop takes.</summary>
		protected static void Drag(DrawnObject target, Cell to)
		{
			Vector3 from = ScreenPoint(target.transform.position);
			Vector3 end = ScreenPoint(to.Center);
			for (int step = 0; step <= 10; step++)
			{
				Input.PutFingerAt(Vector3.Lerp(from, end, step / 10f));
				PlayerLoop.Step();
			}
			Input.LiftFinger();
			PlayerLoop.Step(90);
		}

		/// <summary>Camp visits until the camp has the stars, each goal it shows skipped for its gems (a new camp shows its goals from the second visit on).</summary>
		protected static void EarnCampStars(int stars)
		{
			const string ui = "UI Root/Camera/InLevel_UIEventHandler";
			Currencies.Credit(CurrencyID.Premium, 5 * stars);
			for (int visit = 0; visit < 8 && !(Game.InAHomeArea && Game.Instance.CurrentLevel.Data.GoalsCompleteInAllChains >= stars); visit++)
			{
				if (Game.InAHomeArea)
				{
					Tap(ui + "/Obj_HomeArea_ExitToWorldButton");
					LaunchTo(SceneID.Scene_WorldMap);
				}
				EnterLevel("WorldMapManager/Location_Home");
				for (int goal = 0; goal < Game.Instance.CurrentLevel.Data.ActiveStarGoals.Count && Game.Instance.CurrentLevel.Data.GoalsCompleteInAllChains < stars; goal++)
				{
					if (Game.Instance.CurrentLevel.Data.ActiveStarGoals[goal].Complete)
						continue;
					string slot = ui + "/Goal" + (goal + 1);
					Tap(slot + "/Empty");
					Tap(ui + "/Universal_Goals_InfoPanel/SkipQuestPanel/SkipButton");
					Tap(slot + (GameObject.Find(slot + "/Full") != null ? "/Full" : "/Empty"));		// the slot shows the goal done once its feedback has played
				}
			}
			PlayerLoop.Step(60);
		}

		protected static DrawnObject[] Objects(string prefabName)
		{
			return System.Array.FindAll(Object.FindObjectsOfType<DrawnObject>(), drawn => drawn.Definition.PrefabName == prefabName);
		}

		protected static System.Collections.Generic.List<Cell> Neighbours(Cell cell)
		{
			return new System.Collections.Generic.List<Cell> { cell.m_left, cell.m_right, cell.m_up, cell.m_down }.FindAll(neighbour => neighbour != null);
		}
	}
}
