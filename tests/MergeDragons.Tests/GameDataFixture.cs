using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace MergeDragons.Tests
{
	/// <summary>
	/// Writes the game's data sheets (objects, loot tables, combos, loot lists...) into the output's Resources/ folder in
	/// the Excel export's text form, gives the prefabs they name, and empties the tables the load steps fill, before and after.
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

		readonly List<string> m_sheetPaths = new List<string>();

		protected GameDataFixture()
		{
			ClearLoadedData();
		}

		public override void Dispose()
		{
			foreach (string path in m_sheetPaths)
				File.Delete(path);
			ClearLoadedData();
			base.Dispose();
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

			string path = Path.Combine(AppContext.BaseDirectory, "Resources", resourceName + ".txt");
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, string.Join("\r\n", lines) + "\r\n");
			m_sheetPaths.Add(path);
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
