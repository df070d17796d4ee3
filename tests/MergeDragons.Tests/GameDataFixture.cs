using System;
using System.Collections.Generic;
using System.IO;
using BrataRen.Framework.Context;
using BrataRen.Framework.Core.App;
using BrataRen.MergeDragons;
using UnityEngine;

namespace MergeDragons.Tests
{
	/// <summary>
	/// For tests that load the game's data: writes data sheets (objects, loot tables, combos, loot lists, levels, goals...)
	/// and other data files into the output's Resources/ folder in the Excel export's text form (the shipped ones put back afterwards), gives
	/// the prefabs they name, readies what the launch readies before levels load, and empties the tables the load steps
	/// fill, before and after.
	/// </summary>
	public abstract class GameDataFixture : PlayerLoopFixture
	{
		/// <summary>Every column the object sheet loader reads.</summary>
		protected static readonly string[] k_ObjectColumns =
		{
			"Prefab", "Win Proxy Prefab", "English Name", "Chain", "Key - Name", "Key - Name Plural", "Key - Chain Name", "Key - Description",
			"Key - Action Text", "Key - Text 2", "Level", "Visible Level", "Chain Position", "Collection Book Sort Order", "Rarity", "Categories",
			"Is Egg", "Width in Tiles", "Height in Tiles", "Requires Cell Placement", "Can Drop Far Out of Bounds", "Keep at Birth Point",
			"Spawn at Spawners Root", "Z Push", "Selectable", "Draggable", "Hide Info and Highlight", "Confirm on Tap", "Show Tap Arrow",
			"Infinite Taps", "Num Taps", "UI Kind of Object", "Selected Game Tip", "On Created Dialog", "Creation Score", "Chain Bonus Loot",
			"Sellable", "Confirm Sell", "Sell Value", "Prevent Sell if Last in Category", "Saves", "Can Take Home", "Force into Take Home List",
			"Take Home Cost", "Track Creation in Home Levels", "Strength", "Dynamic Strength", "Currency Stored", "Harvest Loot", "Harvest Seconds",
			"Harvest Charges", "Harvest Timeout Seconds", "Harvest Requires Dead Land", "Max Concurrent Harvesters", "Prevent Home Autonomy Harvest",
			"Shrink with Harvest", "Loot Spawn Nearby", "Starting HP", "Lifetime Seconds", "Insta Death on Die", "Immune to Death", "Decay Object",
			"Death Loot", "Breaks Into", "Breaks Into Count", "On Defeated: Loot 1", "On Defeated: Loot 2", "On Defeated: Loot 2 Count",
			"Transform on Level Win", "Die VFX Prefab", "Dragon Breakable", "Enemy Breakable", "Stealable", "Shoots", "Attack Distance Range",
			"Attack Initiation Range", "Level Egg: Home Proxy", "Level Egg: Home Proxy Tier 2", "Level Egg: Proxy Min Dragon Power", "Dupe Chance",
			"Dupe Cost Gems", "Timed Unlock Seconds", "Float Register 2", "Float Register 3", "Created Function", "Destroyed Function",
			"Adjacent Tile Restored Function", "SFX - Destroyed", "SFX - Appear by Matching",
			"On Tap: Create", "OT: Bonus List", "On Tap: Die", "On Tap: Custom Script", "On Tap: Particles", "On Tap: Audio",
			"On Tap: Recharge Every N Seconds"
		};

		protected static readonly string[] k_LootTableColumns =
		{
			"Loot Table Name", "Default Item", "Item 1", "Chance 1", "Item 2", "Chance 2", "Item 3", "Chance 3", "Item 4", "Chance 4", "Item 5", "Chance 5"
		};

		// Every column the level sheet's reader asks for.
		static readonly string[] k_levelColumns = {
			"Level ID", "Ver", "Level Complete Sound Index", "Is a Home Area", "Challenge?", "Secret?", "Test?", "Don't Save?",
			"Starts Visible", "Show Arrow on Tome Tip", "Chain #", "Level Completion: Prefab Needed", "Level Completion: Prefab Count",
			"Music", "Key - Banner", "Key - Map Name Override", "Level Loot Prefix", "Energy Cost", "Tome Tip", "Level Start Tip",
			"Event Type", "Goal Reward Prefab", "Shop Tags", "Good Mins", "Good Secs", "Great Mins", "Great Secs", "Epic Mins", "Epic Secs",
			"Good Score", "Great Score", "Epic Score", "v1 Mins", "v1 Secs", "v1 Reward", "v1 Dupe Cost", "Challenge Secs Inc",
			"Start X", "Start Y", "Zoom 16x9", "Zoom 4x3", "Enemy Scenario ID", "Wind Loot", "Timed Chest Prefix", "Basic Reward Egg",
			"Rare Reward Egg", "Free Coin 1", "Free Coin Count Range", "Free Reward Chance 1", "Free Reward Chance 2", "Premium Loot",
			"Premium Loot Chance", "Disable Creation Loot?", "Elite Reward: Egg Nest", "Exalted Reward: Egg Nest", "Max Free Loot",
			"Progress Reward 1", "Challenge 1 Reward", "Challenge 1 Dupe Cost", "Challenge 2 Reward", "Challenge 2 Dupe Cost",
			"Challenge 3 Reward", "Challenge 3 Dupe Cost" };

		static readonly string[] k_goalColumns = {
			"Level ID", "Goal ID", "Objective Type", "Count", "Override Star Index", "Fog Group", "Key - Text", "Key - Help",
			"Object Target Prefab Name", "Icon Prefab", "Skip Cost", "Chain", "Object Target Category" };

		readonly Dictionary<string, string> m_writtenFiles = new Dictionary<string, string>();

		protected GameDataFixture()
		{
			ClearLoadedData();
		}

		public override void Dispose()
		{
			foreach (KeyValuePair<string, string> file in m_writtenFiles)
				if (file.Value == null)
					File.Delete(file.Key);
				else
					File.WriteAllText(file.Key, file.Value);
			base.Dispose();
		}

		protected override void ForgetTheLaunch()
		{
			ClearLoadedData();
			LevelDataManager.LevelData.Clear();
			GoalManager.AllGoals.Clear();
			Game.Instance = null;
			GGSaveLoad.localManager = null;
			base.ForgetTheLaunch();
		}

		protected void WriteResource(string path, string text)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			if (!m_writtenFiles.ContainsKey(file))
				m_writtenFiles[file] = File.Exists(file) ? File.ReadAllText(file) : null;
			File.WriteAllText(file, text);
		}

		/// <summary>A data sheet in the text form of the game's Excel export: cells "d:value", "e:N" for N empty cells.</summary>
		protected void WriteSheet(string name, string[] columns, params string[][] rows)
		{
			List<string> lines = new List<string> { "Num Columns: " + columns.Length };
			lines.AddRange(columns);
			for (int i = 0; i < rows.Length; i++)
			{
				lines.Add("ROW:" + (i + 1));
				lines.AddRange(rows[i]);
			}
			WriteResource(name + ".txt", string.Join("\r\n", lines) + "\r\n");
		}

		/// <summary>The level and goal sheets, each row given by column names and values; the columns not named stay empty.</summary>
		protected void WriteLevelAndGoalSheets(string[][] levels, params string[][] goals)
		{
			WriteSheet("_Data_Levels", k_levelColumns, Array.ConvertAll(levels, level => Row(k_levelColumns, level)));
			WriteSheet("_Data_Goals", k_goalColumns, Array.ConvertAll(goals, goal => Row(k_goalColumns, goal)));
		}

		static string[] Row(string[] columns, string[] columnsAndValues)
		{
			return Array.ConvertAll(columns, column => {
				int named = Array.IndexOf(columnsAndValues, column);
				return (named >= 0 && named % 2 == 0) ? "d:" + columnsAndValues[named + 1] : "e:1";
			});
		}

		/// <summary>
		/// What the launch readies before the level data loads: the scene's Game (left inactive, so that its own launch of
		/// the framework does not run), the framework's core services, and the local save files.
		/// </summary>
		protected void LaunchForLevels()
		{
			GameObject game = new GameObject("Game");
			game.SetActive(false);
			Game.Instance = game.AddComponent<Game>();
			ContextInitializer.Initialize();
			GGApp.Init(new GGAppConfig("mergedragonsa", test => { }, (code, message) => { }, (key, payload) => { }, () => { }));
			GGSaveLoad.localManager = new GGLocalSaveManager("saves");
		}

		/// <summary>A sheet row: column, value, column, value...; the columns not named are empty.</summary>
		protected static Dictionary<string, string> Row(params string[] columnsAndValues)
		{
			Dictionary<string, string> row = new Dictionary<string, string>();
			for (int i = 0; i < columnsAndValues.Length; i += 2)
				row.Add(columnsAndValues[i], columnsAndValues[i + 1]);
			return row;
		}

		protected void WriteSheet(string resourceName, string[] columns, params Dictionary<string, string>[] rows)
		{
			List<string> lines = new List<string> { "Num Columns: " + columns.Length };
			lines.AddRange(columns);
			for (int i = 0; i < rows.Length; i++)
			{
				lines.Add("ROW:" + (i + 1));
				foreach (string column in columns)
					lines.Add(rows[i].TryGetValue(column, out string value) ? "d:" + value : "e:1");
			}

			WriteResource(resourceName + ".txt", string.Join("\r\n", lines) + "\r\n");
		}

		/// <summary>The prefabs the sheets name, as PrefabDB holds them once loaded.</summary>
		protected static void AddPrefabs(params string[] prefabNames)
		{
			foreach (string prefabName in prefabNames)
				PrefabDB.NameToPrefabMap[prefabName] = new GameObject(prefabName);
		}

		/// <summary>Game's object definitions load step: a few rows each frame until all are in, then its clean-up.</summary>
		protected static int LoadObjectDefinitions()
		{
			DataLoadStateID loadState = DataLoadStateID.MoreDataToLoad;
			float loadPercent = 0f;
			int frames = 0;
			while (loadState != DataLoadStateID.AllDataLoaded)
			{
				MatchObjectDefinition.LoadMatchObjectDefs(ref loadState, ref loadPercent);
				frames++;
			}
			MatchObjectDefinition.CleanUpAfterLoad();
			return frames;
		}

		static void ClearLoadedData()
		{
			Globals.CurrencyBaseStorageAmounts.Clear();
			MatchObjectDefinition.CleanUpAfterLoad();
			MatchObjectDefinition.Definitions.Clear();
			MatchObjectDefinition.s_maxStartingHPFound = 0;
			DiscoveryChain.DiscoveryChains.Clear();
			LootTable.LootTables.Clear();
			LootListDefinition.Definitions.Clear();
			PrefabDB.NameToPrefabMap.Clear();
			if (MatchRecipe.MatchRecipes == null)
				MatchRecipe.MatchRecipes = new UberDictionary<GameObject, MatchRecipe>("MatchRecipes", "MatchRecipe.cs");
			MatchRecipe.MatchRecipes.Clear();
		}
	}
}
