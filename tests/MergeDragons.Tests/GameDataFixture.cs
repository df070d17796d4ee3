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
	/// For tests that load the game's data: writes data files into the output's Resources/ folder (deleted afterwards),
	/// forms the level and goal sheets, and readies what the launch readies before levels load.
	/// </summary>
	public abstract class GameDataFixture : PlayerLoopFixture
	{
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

		readonly List<string> m_writtenFiles = new List<string>();

		protected void WriteResource(string path, string text)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, text);
			m_writtenFiles.Add(file);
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

		public override void Dispose()
		{
			foreach (string file in m_writtenFiles)
				File.Delete(file);
			LevelDataManager.LevelData.Clear();
			GoalManager.AllGoals.Clear();
			Game.Instance = null;
			GGSaveLoad.localManager = null;
			base.Dispose();
		}
	}
}
