using System;
using System.IO;
using System.Linq;
using Xunit;

namespace MergeDragons.Tests
{
	/// <summary>
	/// Levels and their goals as the load script reads them from the level and goal sheets: goals filed with their level,
	/// their progress and save data, and the stages of a challenge level.
	/// </summary>
	public class LevelAndGoalSheetTests : GameDataFixture
	{
		const string k_levelID = "Level_GoalTest";
		const string k_challengeLevelID = "Level_ChallengeTest";

		public LevelAndGoalSheetTests()
		{
			WriteLevelAndGoalSheets(
				new[] {
					new[] { "Level ID", k_levelID, "Level Complete Sound Index", "1" },
					new[] { "Level ID", k_challengeLevelID, "Level Complete Sound Index", "1", "Challenge?", "x",
						"Good Mins", "5", "Great Mins", "3", "Epic Mins", "1", "Epic Secs", "30", "v1 Mins", "4", "v1 Dupe Cost", "5",
						"Challenge 1 Dupe Cost", "10", "Challenge 2 Dupe Cost", "20", "Challenge 3 Dupe Cost", "30" } },
				new[] { "Level ID", k_levelID, "Goal ID", "heal", "Objective Type", "HealLandCell", "Count", "2" },
				new[] { "Level ID", k_levelID, "Goal ID", "have", "Objective Type", "Have", "Count", "1", "Override Star Index", "1" },
				new[] { "Level ID", k_levelID, "Goal ID", "fog", "Objective Type", "Create", "Count", "3", "Fog Group", "Key_A" },
				new[] { "Level ID", "Level_Nowhere", "Goal ID", "lost", "Objective Type", "Create", "Count", "1" });
			LaunchForLevels();

			LevelDataManager.LoadLevelData();
			GoalManager.LoadGoals();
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
