/*
 * Static helpers over the current competition's custom data: reward lookup by rank, score-to-level
 * mapping, and weighted random picks of generator items and spinner slots. Both weighted picks add
 * up the candidate weights, draw a number between zero and that total, then walk the running sum
 * until it first exceeds the draw.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrataRen.MergeDragons.BrataRen.Game.EventsKind2
{
	public class GGCompetitionDefinitionUtils
	{

		public static LeaderboardReward[] GetLeaderboardRewards()
		{
			GGCompetitionDefinition competitionDefinition = Singleton<GGEventManager>.Instance.GetCompetitionDefinition();
			return competitionDefinition.GetEventData().leaderboard_rewards;	
		}

		public static LeaderboardReward GetRewardFromRank(LeaderboardReward[] leaderboardRewards, int ranking)
		{
			for(int i = 0; i < leaderboardRewards.Length; i++)
			{
				// Returns the first reward whose ranking_required exceeds the rank, so array order
				// matters: with values 1, 4 and 11, rank 3 gets the second reward and rank 11 gets
				// null.
				if (ranking < leaderboardRewards[i].ranking_required)
				{
					return leaderboardRewards[i];
				}
			}
			Debug.LogWarningFormat("No rewards found for player at rank: {0}", ranking);
			return null;
		}

		public static string GenerateLevelItem()
		{
			GGCompetitionDefinition competitionDefinition = Singleton<GGEventManager>.Instance.GetCompetitionDefinition();
			List<GeneratorItem> items = new List<GeneratorItem>();
			float totalWeight = 0;

			foreach (GeneratorItem item in competitionDefinition.GetEventData().generator_items)
			{
				items.Add(item);
				totalWeight += item.weight;
			}

			// With weights 2, 3 and 5 the total is 10; a draw of 4.2 passes 2, then stops at 5,
			// choosing the second item.
			float randomWeight = UnityEngine.Random.Range(0, totalWeight);
			totalWeight = 0;
			string selectedItem = string.Empty;

			foreach(GeneratorItem item in items)
			{
				totalWeight += item.weight;
				if(totalWeight > randomWeight)
				{
					selectedItem = item.object_id;
					break;
				}
			}

			UnityEngine.Debug.Log("GeneratedItem: " + selectedItem);
			return selectedItem; 
		}

		public static string[] GenerateStandardSpinnerItems(GGEventCustomData2 data, int score)
		{
			SpinnerItem[] items = data.standard_spinner_items;
			string[] generatedItems = new string[GGCompetitionDefinition.NUMBER_OF_SPINNER_ITEMS];
			int level = GetLevelFromScore(data.level_thresholds, score);

			for(int i = 0; i < generatedItems.Length; i++)
			{
				// The level index is one lower than the spinner data's level, and slots run from 1
				// to 10: thresholds 100, 300, 600 and score 250 give index 1, so level 2 entries
				// are used.
				generatedItems[i] = GetItemAtLevelAndSlot(items, level + 1, i + 1);
			}

			return generatedItems;
		}

		public static string[] GeneratePremiumSpinnerItems(GGEventCustomData2 data)
		{
			SpinnerItem[] items = data.premium_spinner_items;
			string[] generatedItems = new string[GGCompetitionDefinition.NUMBER_OF_SPINNER_ITEMS];

			for (int i = 0; i < generatedItems.Length; i++)
			{
				// Passing -1 as the level makes every entry in the slot a candidate.
				generatedItems[i] = GetItemAtLevelAndSlot(items, -1, i + 1);
			}

			return generatedItems;
		}

		private static string GetItemAtLevelAndSlot(SpinnerItem[] items, int level, int slot) 
		{
			List<SpinnerItem> itemsAtThisLevel = new List<SpinnerItem>();
			float totalWeight = 0;

			foreach(SpinnerItem item in items)
			{
				if (item.slot == slot)
				{
                    if (item.level == level || level == -1 || item.level == -1)
                    {
                        itemsAtThisLevel.Add(item);
                        totalWeight += item.weight;
                    }
				}
			}

			float randomWeight = UnityEngine.Random.Range(0, totalWeight);
			totalWeight = 0;
			string selectedItemId = string.Empty;

			foreach(SpinnerItem item in itemsAtThisLevel) 
			{
				totalWeight += item.weight;
				if(totalWeight > randomWeight)
				{
					selectedItemId = item.object_id;
					break;
				}
			}
            Debug.LogFormat("SelectedItem {0}, level {1}, RandomWeight {2}, Total Weight {3}, Slot{4}", 
                selectedItemId, level, randomWeight, totalWeight, slot); 
            // When no entry is chosen, for example because the slot has no matching entries or all
            // weights are zero, a fixed item ID is used instead.
            if (string.IsNullOrEmpty(selectedItemId))
            {
                Debug.LogWarning(string.Format("Item not generated at slot: {0}", slot));
                selectedItemId = "Dreamflower_3";
            }
			return selectedItemId;
		}

		public static int GetLevelFromScore(int[] thresholds, int score)
		{
			// Defaults to the last index when the score reaches every threshold, so score 700 with
			// thresholds 100, 300, 600 gives 2; empty thresholds give -1.
			int level = thresholds.Length - 1;

			for (int i = 0; i < thresholds.Length; i++)
			{
				if(score < thresholds[i])
				{
					level = i;
					break;
				}
			}
			return level;
		}

		public static LootBundle GetGeneratorLootBundle()
		{
			LootBundle lb = new LootBundle();

			// Three independent weighted picks, so the same item may appear more than once.
			int numberOfItemsGenerated = 3;
			for(int i = 0; i < numberOfItemsGenerated; i++)
			{
				lb.AddLoot(PrefabDB.GetPrefab(GenerateLevelItem()));
			}
			return lb;
		}
	}
}
