using System.IO;
using System.Linq;
using Xunit;

namespace MergeDragons.Tests
{
	/// <summary>Loot tables and predefined loot lists as Game's load step reads them, rolled and bundled as objects drop them.</summary>
	public class LootTableTests : GameDataFixture
	{
		static readonly string[] k_LootListColumns =
		{
			"List ID", "Item 1", "Count 1", "Item 2", "Count 2", "Item 3", "Count 3", "Item 4", "Count 4", "Item 5", "Count 5"
		};

		[Fact]
		public void ATableDropsItsFirstItemThatRollsItsChanceElseItsDefault()
		{
			WriteSheet("_Data_Loot Tables", k_LootTableColumns,
				Row("Loot Table Name", "Loot_Chest", "Default Item", "Coin_1",
					"Item 1", "Gem_1", "Chance 1", "0", "Item 2", "Egg_1", "Chance 2", "1", "Item 3", "Rock_1", "Chance 3", "1"),
				Row("Default Item", "Rock_1"),
				Row("Loot Table Name", "Loot_Coins", "Default Item", "Coin_1", "Item 1", "Gem_1", "Chance 1", "0"));
			AddPrefabs("Coin_1", "Gem_1", "Egg_1", "Rock_1");

			LootTable.LoadLootTables();

			Assert.Equal(2, LootTable.LootTables.Count);
			Assert.Equal("Egg_1", LootTable.LootTables["Loot_Chest"].DropPrefab().name);
			Assert.Equal("Coin_1", LootTable.LootTables["Loot_Coins"].DropPrefab().name);
			Assert.Equal(new[] { "Coin_1", "Gem_1", "Egg_1", "Rock_1" }, LootTable.LootTables["Loot_Chest"].GetAllLoots().Select(prefab => prefab.name));
		}

		[Fact]
		public void ATableNamingTablesFurtherDownTheSheetRollsThem()
		{
			WriteSheet("_Data_Loot Tables", k_LootTableColumns,
				Row("Loot Table Name", "Loot_Chest", "Default Item", "Loot_Eggs", "Item 1", "Loot_Gems", "Chance 1", "1"),
				Row("Loot Table Name", "Loot_Gems", "Default Item", "Gem_1"),
				Row("Loot Table Name", "Loot_Eggs", "Default Item", "Egg_1"));
			AddPrefabs("Gem_1", "Egg_1");

			LootTable.LoadLootTables();

			LootTable chest = LootTable.LootTables["Loot_Chest"];
			Assert.Equal("Gem_1", chest.DropPrefab().name);
			Assert.Equal("Egg_1", chest.GetDefaultLootPrefab().name);
			Assert.Equal(3, LootTable.LootTables.Count);
		}

		[Fact]
		public void ASecondTableWithTheSameNameIsLeftOut()
		{
			WriteSheet("_Data_Loot Tables", k_LootTableColumns,
				Row("Loot Table Name", "Loot_Coins", "Default Item", "Coin_1"),
				Row("Loot Table Name", "Loot_Coins", "Default Item", "Gem_1"));
			AddPrefabs("Coin_1", "Gem_1");

			LootTable.LoadLootTables();

			Assert.Equal("Coin_1", LootTable.LootTables["Loot_Coins"].DropPrefab().name);
		}

		[Fact]
		public void AnObjectsBonusListFillsALootBundleWorthItsItems()
		{
			WriteSheet("_Data_Loot Lists", k_LootListColumns,
				Row("Item 1", "Coin_1"),
				Row("List ID", "List_Starter", "Item 1", "Coin_1", "Count 1", "3", "Item 2", "Gem_1"));
			WriteSheet("_Data_Objects", k_ObjectColumns,
				Row("Prefab", "Chest_1", "OT: Bonus List", "List_Starter", "On Tap: Die", "x"),
				Row("Prefab", "Coin_1", "Level", "1", "Sell Value", "5"),
				Row("Prefab", "Gem_1", "Level", "2", "Sell Value", "10"));
			AddPrefabs("Chest_1", "Coin_1", "Gem_1");

			LootListDefinition.LoadPredefinedBundles();
			LoadObjectDefinitions();
			LootBundle bundle = new LootBundle();
			bundle.AddLoot(MatchObjectDefinition.Definitions["Chest_1"].TapBehavior.BonusLootList);

			Assert.Single(LootListDefinition.Definitions);
			Assert.Equal(new[] { "Coin_1", "Coin_1", "Coin_1", "Gem_1" }, bundle.PrefabLoot.Select(prefab => prefab.name));
			Assert.Equal(25, bundle.GetSellValueOfLoot());
			Assert.Equal(5, bundle.GetItemLevelSumOfLoot());
		}

		[Fact]
		public void ALootBundleSavesAndLoadsItsPrefabAndInstanceLoot()
		{
			WriteSheet("_Data_Loot Tables", k_LootTableColumns, Row("Loot Table Name", "Loot_Coins", "Default Item", "Coin_1"));
			WriteSheet("_Data_Objects", k_ObjectColumns,
				Row("Prefab", "Coin_1", "Sell Value", "5"), Row("Prefab", "Egg_1", "Sell Value", "40"));
			AddPrefabs("Coin_1", "Egg_1");
			LootTable.LoadLootTables();
			LoadObjectDefinitions();
			LootBundle bundle = new LootBundle();
			bundle.AddLoot(LootTable.LootTables["Loot_Coins"], 2);
			bundle.AddLoot(new SaveData_DrawnObject { m_prefabName = "Egg_1" });

			byte[] saved;
			using (MemoryStream stream = new MemoryStream())
			{
				GGBinaryWriter writer = new GGBinaryWriter(new BinaryWriter(stream));
				bundle.GetSaveDataObject().Write(writer);
				writer.Save(true);
				saved = stream.ToArray();
			}
			LootBundle loaded = new LootBundle(new SaveData_LootBundle(new GGBinaryReader(saved)));

			Assert.Equal(3, loaded.Count);
			Assert.Equal(new[] { "Coin_1", "Coin_1" }, loaded.PrefabLoot.Select(prefab => prefab.name));
			Assert.Equal("Egg_1", loaded.GetPrefabAtIndex(2).name);
			Assert.Equal(50, loaded.GetSellValueOfLoot());
		}
	}
}
