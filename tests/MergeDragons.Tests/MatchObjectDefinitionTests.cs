using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace MergeDragons.Tests
{
	/// <summary>The object, dragon and combo sheets as Game's load steps read them: definitions by prefab name, chains, merge outputs.</summary>
	public class MatchObjectDefinitionTests : GameDataFixture
	{
		static readonly string[] k_ComboColumns =
		{
			"Match Input Item", "Chest AB Test: INCLUDE v2&3", "Chest AB Test: INCLUDE v3", "Chest AB Test: EXCLUDE", "Default Output",
			"Also Drop Default Even if Chance Drops", "Chance of a Chance Drop", "Merge Category",
			"Chance Item 1", "Weight 1", "Drop Count 1", "Chance Item 2", "Weight 2", "Drop Count 2", "Chance Item 3"
		};

		static readonly string[] k_MonsterColumns = k_ObjectColumns.Concat(new[]
		{
			"Harvests", "Harvest Multiplier", "Walk Speed", "Carry Speed", "Type", "Dragon Power", "Work Capacity", "Build Multiplier"
		}).ToArray();

		static string[] Names(IEnumerable<GameObject> prefabs)
		{
			return prefabs.Select(prefab => prefab.name).ToArray();
		}

		[Fact]
		public void ObjectSheetLoadsEveryRowByPrefabNameTwentyRowsAFrame()
		{
			List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
			rows.Add(Row("Prefab", "Egg_1", "English Name", "Dragon Egg", "Level", "1", "Categories", "Eggs, Nests", "Height in Tiles", "2",
				"Rarity", "Rare", "Starting HP", "30", "Harvest Loot", "Coin_1", "Num Taps", "2, 4", "Destroyed Function", "Destroyed_CurrencyStorage"));
			rows.Add(Row("English Name", "no prefab: not an object"));
			for (int i = 1; i <= 22; i++)
				rows.Add(Row("Prefab", "Rock_" + i, "Level", i.ToString(), "Starting HP", "10"));
			WriteSheet("_Data_Objects", k_ObjectColumns, rows.ToArray());
			AddPrefabs("Egg_1", "Coin_1");
			for (int i = 1; i <= 22; i++)
				AddPrefabs("Rock_" + i);

			Assert.Equal(2, LoadObjectDefinitions());

			Assert.Equal(23, MatchObjectDefinition.Definitions.Count);
			Assert.Equal(22, MatchObjectDefinition.Definitions["Rock_22"].ItemLevel);
			MatchObjectDefinition egg = MatchObjectDefinition.Definitions["Egg_1"];
			Assert.Same(PrefabDB.GetPrefab("Egg_1"), egg.Prefab);
			Assert.Equal("Dragon Egg", egg.Name);
			Assert.True(egg.HasCategory(CategoryID.Nests) && !egg.HasCategory(CategoryID.EggChests));
			Assert.Equal(2, egg.AreaInTiles);					// width left blank: one tile
			Assert.Equal(RarityID.Rare, egg.Rarity.Rareness);
			Assert.True(egg.NumTaps.Contains(4) && !egg.NumTaps.Contains(5));
			Assert.Equal(30, MatchObjectDefinition.s_maxStartingHPFound);
			Assert.Equal("Coin_1", egg.HarvestLoot.DropPrefab().name);	// a prefab named as loot: a table that drops just it
			Assert.Null(egg.DeathLootTable);
			Assert.False(egg.Matchable);
			Assert.Equal("Destroyed_CurrencyStorage", egg.Event_DestroyedFunction.Name);
		}

		[Fact]
		public void ASecondRowWithTheSamePrefabIsLeftOutAndTheFirstKept()
		{
			WriteSheet("_Data_Objects", k_ObjectColumns,
				Row("Prefab", "Egg_1", "English Name", "First", "Chain", "Eggs", "Chain Position", "1"),
				Row("Prefab", "Egg_1", "English Name", "Second", "Chain", "Eggs", "Chain Position", "1"));
			AddPrefabs("Egg_1");

			LoadObjectDefinitions();

			Assert.Single(MatchObjectDefinition.Definitions);
			Assert.Equal("First", MatchObjectDefinition.Definitions["Egg_1"].Name);
			Assert.Equal(1, DiscoveryChain.DiscoveryChains["Eggs"].ChainSize);
			Assert.Equal("First", DiscoveryChain.DiscoveryChains["Eggs"].Chain[0].Name);
		}

		[Fact]
		public void ChainsHoldTheirObjectsInChainPositionOrder()
		{
			WriteSheet("_Data_Objects", k_ObjectColumns,
				Row("Prefab", "Egg_1", "Chain", "Dragon Eggs", "Chain Position", "1"),
				Row("Prefab", "Egg_3", "Chain", "Dragon Eggs", "Chain Position", "3"),
				Row("Prefab", "Rock_1"),
				Row("Prefab", "Egg_2", "Chain", "Dragon Eggs", "Chain Position", "2"));
			AddPrefabs("Egg_1", "Egg_2", "Egg_3", "Rock_1");

			LoadObjectDefinitions();

			DiscoveryChain eggs = DiscoveryChain.DiscoveryChains["Dragon Eggs"];
			Assert.Equal(3, eggs.ChainSize);
			Assert.Equal(new[] { "Egg_1", "Egg_2", "Egg_3" }, eggs.Chain.Take(eggs.ChainSize).Select(def => def.PrefabName));
			Assert.Single(DiscoveryChain.DiscoveryChains);
			Assert.False(MatchObjectDefinition.Definitions["Rock_1"].HasChain);
		}

		[Fact]
		public void DragonSheetAddsMonsterDefinitionsBesideTheObjects()
		{
			WriteSheet("_Data_Objects", k_ObjectColumns, Row("Prefab", "Egg_1"));
			WriteSheet("_Data_Monster Definitions", k_MonsterColumns,
				Row("Prefab", "Dragon_1", "English Name", "Whelp", "Chain", "Dragons", "Chain Position", "1", "Type", "Normal",
					"Requires Cell Placement", "x", "Walk Speed", "1.5", "Dragon Power", "3"),
				Row("Prefab", "Dragon_2", "English Name", "Drake", "Chain", "Dragons", "Chain Position", "2", "Type", "Harvester",
					"Walk Speed", "2", "Harvests", "x"));
			AddPrefabs("Egg_1", "Dragon_1", "Dragon_2");

			LoadObjectDefinitions();
			MonsterDefinition.LoadMonsterDefs();

			Assert.Equal(3, MatchObjectDefinition.Definitions.Count);
			Assert.False(MatchObjectDefinition.Definitions["Egg_1"].IsAMonsterDef);
			MonsterDefinition whelp = MatchObjectDefinition.Definitions["Dragon_1"].AsMonsterDef;
			Assert.True(whelp.IsAMonsterDef);
			Assert.Equal(3, whelp.DragonPower);
			Assert.Equal(3f, whelp.FastSpeed);
			Assert.False(whelp.RequiresCellPlacement);			// dragons walk free of the cells whatever the sheet says
			Assert.Equal("Drake Harvester", MatchObjectDefinition.Definitions["Dragon_2"].InfoPanelHeadlineText);
			Assert.Equal(2, DiscoveryChain.DiscoveryChains["Dragons"].ChainSize);
		}

		[Fact]
		public void AMergeCreatesItsRecipesDefaultAndChanceOutputs()
		{
			WriteSheet("_Data_Loot Tables", k_LootTableColumns, Row("Loot Table Name", "Loot_Gems", "Default Item", "Gem_1"));
			WriteSheet("_Data_Combos", k_ComboColumns,
				Row("Match Input Item", "Egg_1", "Default Output", "Egg_2"),
				Row("Match Input Item", "Egg_2", "Default Output", "Egg_3", "Also Drop Default Even if Chance Drops", "x",
					"Chance of a Chance Drop", "1", "Chance Item 1", "Loot_Gems", "Drop Count 1", "2"),
				Row("Match Input Item", "Egg_3", "Default Output", "Egg_1", "Chance of a Chance Drop", "1",
					"Chance Item 1", "Gem_1", "Weight 1", "0", "Chance Item 2", "Coin_1"),
				Row("Match Input Item", "Coin_1", "Default Output", "Gem_1", "Chest AB Test: INCLUDE v3", "x"));
			WriteSheet("_Data_Objects", k_ObjectColumns,
				Row("Prefab", "Egg_1"), Row("Prefab", "Egg_2"), Row("Prefab", "Egg_3"), Row("Prefab", "Coin_1"), Row("Prefab", "Gem_1"));
			AddPrefabs("Egg_1", "Egg_2", "Egg_3", "Coin_1", "Gem_1");

			LootTable.LoadLootTables();
			MatchRecipe.LoadRecipes();
			LoadObjectDefinitions();
			MatchRecipe.CleanUp();

			UberDictionary<string, MatchObjectDefinition> defs = MatchObjectDefinition.Definitions;
			Assert.Equal(new[] { "Egg_2" }, Names(defs["Egg_1"].GetMatchOutputList()));
			Assert.Equal(new[] { "Egg_3", "Gem_1", "Gem_1" }, Names(defs["Egg_2"].GetMatchOutputList()));
			Assert.Equal(new[] { "Coin_1" }, Names(defs["Egg_3"].GetMatchOutputList()));	// the chance drop, by weight, replaces the default
			Assert.False(defs["Coin_1"].Matchable);				// its combo is for a chest test group, not the control group
			Assert.Empty(defs["Gem_1"].GetMatchOutputList());
		}
	}
}
