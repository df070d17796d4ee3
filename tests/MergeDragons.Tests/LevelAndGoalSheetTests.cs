using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BrataRen.Framework.Core.App;
using BrataRen.MergeDragons;
using UnityEngine;
using Xunit;

namespace MergeDragons.Tests
{
	/// <summary>
	/// Levels and their goals as the load script reads them from the level and goal sheets: goals filed with their level,
	/// their progress and save data, and the stages of a challenge level.
	/// </summary>
	public class LevelAndGoalSheetTests : PlayerLoopFixture
	{
		const string k_levelID = "Level_GoalTest";
		const string k_challengeLevelID = "Level_ChallengeTest";

		// Every column the level sheet's reader asks for; the ones a test fills come first.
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

		readonly string m_resources = Path.Combine(AppContext.BaseDirectory, "Resources");

		public LevelAndGoalSheetTests()
		{
			WriteSheet("_Data_Levels", k_levelColumns,
				LevelRow("Level ID", k_levelID, "Level Complete Sound Index", "1"),
				LevelRow("Level ID", k_challengeLevelID, "Level Complete Sound Index", "1", "Challenge?", "x",
					"Good Mins", "5", "Great Mins", "3", "Epic Mins", "1", "Epic Secs", "30", "v1 Mins", "4", "v1 Dupe Cost", "5",
					"Challenge 1 Dupe Cost", "10", "Challenge 2 Dupe Cost", "20", "Challenge 3 Dupe Cost", "30"));
			WriteSheet("_Data_Goals", k_goalColumns,
				new[] { "d:" + k_levelID, "d:heal", "d:HealLandCell", "d:2", "e:9" },
				new[] { "d:" + k_levelID, "d:have", "d:Have", "d:1", "d:1", "e:8" },
				new[] { "d:" + k_levelID, "d:fog", "d:Create", "d:3", "e:1", "d:Key_A", "e:7" },
				new[] { "d:Level_Nowhere", "d:lost", "d:Create", "d:1", "e:9" });
			Game.Instance = InactiveGame();
			ContextInitializer.Initialize();		// the framework's core services, which level data asks for the A/B tests' settings
			GGApp.Init(new GGAppConfig("mergedragonsa", test => { }, (code, message) => { }, (key, payload) => { }, () => { }));
			GGSaveLoad.localManager = new GGLocalSaveManager("saves");	// as the launch sets it: levels read their stats from it

			LevelDataManager.LoadLevelData();
			GoalManager.LoadGoals();
		}

		// A row of the level sheet with the named columns filled, the others empty.
		static string[] LevelRow(params string[] columnsAndValues)
		{
			return Array.ConvertAll(k_levelColumns, column => {
				int named = Array.IndexOf(columnsAndValues, column);
				return (named >= 0 && named % 2 == 0) ? "d:" + columnsAndValues[named + 1] : "e:1";
			});
		}

		void WriteSheet(string name, string[] columns, params string[][] rows)
		{
			List<string> lines = new List<string> { "Num Columns: " + columns.Length };
			lines.AddRange(columns);
			for (int i = 0; i < rows.Length; i++)
			{
				lines.Add("ROW:" + (i + 1));
				lines.AddRange(rows[i]);
			}
			Directory.CreateDirectory(m_resources);
			File.WriteAllText(Path.Combine(m_resources, name + ".txt"), string.Join("\r\n", lines) + "\r\n");
		}

		// The scene's Game with no level loaded; left inactive so that its launch (the framework's services) does not run.
		static Game InactiveGame()
		{
			GameObject game = new GameObject("Game");
			game.SetActive(false);
			return game.AddComponent<Game>();
		}

		public override void Dispose()
		{
			File.Delete(Path.Combine(m_resources, "_Data_Levels.txt"));
			File.Delete(Path.Combine(m_resources, "_Data_Goals.txt"));
			LevelDataManager.LevelData.Clear();
			GoalManager.AllGoals.Clear();
			Game.Instance = null;
			GGSaveLoad.localManager = null;
			base.Dispose();
		}

		Goal GoalNamed(string localID)
		{
			return GoalManager.AllGoals.Single(goal => goal.LocalID == localID);
		}

		[Fact]
		public void LoadingFilesEachGoalWithItsLevel_StarGoalsInTheirOverriddenOrder()
		{
			LevelData level = LevelDataManager.LevelData[k_levelID];

			Assert.Equal(new[] { "heal", "have", "fog" }, GoalManager.AllGoals.Select(goal => goal.LocalID));	// the goal of a level that doesn't exist is left out
			Assert.Equal(new[] { GoalNamed("have"), GoalNamed("heal") }, level.ActiveStarGoals);			// "Override Star Index" 1 puts it first
			Assert.Same(GoalNamed("fog"), level.FogGoals[FogGroupID.Key_A]);
			Assert.Same(GoalNamed("heal"), level.AllGoalsIDMap["heal"]);
			Assert.Equal(GoalTypeID.HealLandCell, GoalNamed("heal").GoalType);
		}

		[Fact]
		public void AGoalCompletesWhenDoneTheTimesItAsks_AndThenStaysComplete()
		{
			Goal goal = GoalNamed("heal");

			goal.SatisfyOnce();
			Assert.False(goal.Complete);
			Assert.Equal("1/2", goal.CountLabelText);

			goal.SetSatisfactionCount(-4);			// counts of objects had may go down, never below nothing
			Assert.Equal("0/2", goal.CountLabelText);

			goal.SatisfyOnce();
			goal.SatisfyOnce();
			Assert.True(goal.Complete);

			goal.SetSatisfactionCount(0);
			Assert.True(goal.Complete);
			Assert.Equal("2/2", goal.CountLabelText);

			goal.Reset();
			Assert.False(goal.Complete);
			Assert.Equal("0/2", goal.CountLabelText);
		}

		[Fact]
		public void ProgressIsSavedAndLoadedThroughTheSaveFileFormat()
		{
			Goal heal = GoalNamed("heal");
			heal.SatisfyOnce();
			heal.EverViewed = true;
			GoalNamed("have").ForceComplete();

			byte[] saved = Save(heal.GetSaveDataObject(), GoalNamed("have").GetSaveDataObject());
			heal.Reset();
			heal.EverViewed = false;
			GoalNamed("have").Reset();

			using (GGBinaryReader reader = new GGBinaryReader(saved))
			{
				foreach (Goal goal in new[] { heal, GoalNamed("have") })
				{
					SaveData_Goal data = new SaveData_Goal(reader);
					Assert.Equal(goal.LocalID, data.m_localID);
					goal.InitFromSaveData(data);
				}
			}

			Assert.Equal("1/2", heal.CountLabelText);
			Assert.True(heal.EverViewed);
			Assert.False(heal.Complete);
			Assert.True(GoalNamed("have").Complete);
		}

		[Fact]
		public void AChallengeLevelHasThreeStagesTimedByItsTargets_NeverLongerThanItsLongestChallengeTime()
		{
			LevelData level = LevelDataManager.LevelData[k_challengeLevelID];

			Assert.True(level.IsChallenge);
			Assert.Equal(new[] { 240f, 180f, 90f }, new[] { level.GetChallengeTimeLimit(0), level.GetChallengeTimeLimit(1), level.GetChallengeTimeLimit(2) });
			Assert.Equal(new[] { 10, 20, 30 }, Array.ConvertAll(level.ChallengeData, stage => stage.RewardDupeCostGems));
			Assert.Equal(ChallengeLevelDifficultyID.Level2, level.ChallengeData[1].Difficulty);
			Assert.Null(level.GetChallengeReward(0));			// no object is named as its reward
			Assert.Equal((240f, 5), (level.ChallengeData_Version1.TimeLimit, level.ChallengeData_Version1.RewardDupeCostGems));
			Assert.Equal(600f, level.GetChallengeTimeLimit(3));
		}

		static byte[] Save(params SaveData_Goal[] goals)
		{
			MemoryStream stream = new MemoryStream();
			using (GGBinaryWriter writer = new GGBinaryWriter(new BinaryWriter(stream)))
			{
				foreach (SaveData_Goal goal in goals)
					goal.Write(writer);
			}
			return stream.ToArray();
		}
	}
}
