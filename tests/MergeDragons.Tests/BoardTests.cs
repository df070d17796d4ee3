using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace MergeDragons.Tests
{
	/// <summary>
	/// The board a level lays out from its map when it loads: land and dead land from the tileset, killing and healing
	/// land (and the goals that count it), healing by matches, dead land in the save file, and the meta cells objects stand on.
	/// The cell prefab is a GameObject the test makes and hands to the game's prefab lookup.
	/// </summary>
	public class BoardTests : GameDataFixture
	{
		const string k_tileset = "BoardTest_Tiles";
		const string k_cellPrefabName = "Cell_BoardTest";
		readonly Material m_landMaterial = new Material((Material)null) { name = "Land" };
		readonly Level m_level;
		readonly Board m_board;

		// The map, top row first:   land  dead(1)  land           dead(1): level 1, HP 2, revival score 7
		//                           land  (none)   dead(2)        dead(2): level 2, no HP (immune)
		public BoardTests()
		{
			WriteLevelAndGoalSheets(
				new[] { new[] { "Level ID", "Level_BoardTest", "Level Complete Sound Index", "1" } },
				new[] { "Level ID", "Level_BoardTest", "Goal ID", "heal", "Objective Type", "HealLandCell", "Count", "2" },
				new[] { "Level ID", "Level_BoardTest", "Goal ID", "living", "Objective Type", "HaveHealedLand", "Count", "4" },
				new[] { "Level ID", "Level_BoardTest", "Goal ID", "match", "Objective Type", "HealDeadLandWithMatch", "Count", "1" });
			WriteResource("Levels/" + k_tileset + ".xml", "<?xml version=\"1.0\"?>\n<tileset name=\"" + k_tileset + "\" tilewidth=\"1\" tileheight=\"1\">" +
				"<image source=\"tiles.png\" width=\"4\" height=\"1\"/></tileset>");
			WriteSheet("_Data_Tiles_" + k_tileset,
				new[] { "Tile ID", "Prefab", "Dead Level", "Dead Saturation", "Dead Brightness", "Dead HP", "Revival Score" },
				new[] { "d:0", "d:" + k_cellPrefabName, "e:5" },
				new[] { "d:1", "e:1", "d:1", "d:0.5", "d:0.7", "d:2", "d:7" },
				new[] { "d:2", "e:1", "d:2", "d:0.3", "d:0.4", "d:-1", "d:0" },
				new[] { "d:3", "e:1", "d:1", "d:0.1", "d:0.1", "d:99", "d:99" });	// a level read before stands
			WriteResource("Levels/Level_BoardTest.xml", "<?xml version=\"1.0\"?>\n<map><tileset firstgid=\"1\" source=\"" + k_tileset + ".tsx\"/>" +
				Layer("Ground", 1, 1, 1, 1, 0, 1) + Layer("Death", 0, 2, 0, 0, 0, 3) + "</map>");

			GameObject cellPrefab = new GameObject(k_cellPrefabName);
			cellPrefab.AddComponent<Cell>();
			GameObject land = new GameObject("Land");
			land.transform.parent = cellPrefab.transform;
			land.AddComponent<SpriteRenderer>().sharedMaterial = m_landMaterial;
			PrefabDB.NameToPrefabMap[k_cellPrefabName] = cellPrefab;
			Singleton<AudioManager>.Instance.IsSoundOn = false;		// a sound needs the audio player prefab
			Cell.k_pointMultiplierForHealingDeadTileByPullingObjectFromIt = 1f;	// as a globals sheet may give it (Globals.Init)

			LaunchForLevels();
			LevelDataManager.LoadLevelData();
			m_level = new Level(new LoadedXmlData("Levels/Level_BoardTest"), "Levels/Level_BoardTest", "Level_BoardTest");
			m_board = Board.Instance;
			GoalManager.LoadGoals();	// once the level is laid out: a level that loads with star goals shows them on the in-level HUD, a prefab
		}

		static string Layer(string name, params int[] gids)
		{
			return "<layer name=\"" + name + "\" width=\"3\" height=\"2\"><data>" + string.Concat(gids.Select(gid => "<tile gid=\"" + gid + "\"/>")) + "</data></layer>";
		}

		public override void Dispose()
		{
			PrefabDB.NameToPrefabMap.Remove(k_cellPrefabName);
			TilesetManager.Instance.Tilesets.Remove(k_tileset);
			Component_FilledWithDeath.LowToHighDeadLevels.Clear();
			base.Dispose();
		}

		Cell CellAt(int x, int y)
		{
			return m_board.GetCell(x, y, false, false);
		}

		string Progress(string goalID)
		{
			return m_level.Data.AllGoalsIDMap[goalID].CountLabelText;
		}

		// An object standing on the board. Its GameObject stays inactive: waking a drawn object needs its root prefab.
		static DrawnObject MakeObject(MatchObjectDefinition definition)
		{
			GameObject gameObject = new GameObject(definition.PrefabName);
			gameObject.SetActive(false);
			DrawnObject drawnObject = gameObject.AddComponent<DrawnObject>();
			drawnObject.Definition = definition;
			return drawnObject;
		}

		[Fact]
		public void ALevelLaysOutItsLandAndDeadLandFromTheMap()
		{
			Assert.Equal(5, m_board.AllCells.Count);
			Assert.Null(CellAt(1, 0));
			Assert.Same(CellAt(0, 1), CellAt(0, 0).m_up);
			Assert.Null(CellAt(0, 0).m_right);
			Assert.Equal(new[] { CellAt(1, 1), CellAt(2, 0) }, m_board.DeadCells.OrderBy(cell => cell.XIndex));
			Assert.Equal(3, m_board.EmptyLivingCells.Count);

			Assert.Equal(new[] { 1, 2 }, Component_FilledWithDeath.LowToHighDeadLevels.Select(level => level.Level));
			Assert.Equal(1, CellAt(1, 1).DeathComponent.DeadLevel.Level);
			Assert.Equal(0.5f, CellAt(1, 1).GetComponentInChildren<SpriteRenderer>().sharedMaterial.GetFloat("_Saturation"));
			Assert.True(CellAt(2, 0).DeathComponent.IsImmune());
		}

		[Fact]
		public void DarkMagicKillsLand_HealingRevivesItAndCountsForTheGoals()
		{
			Cell cell = CellAt(0, 1);
			SpriteRenderer sprite = cell.GetComponentInChildren<SpriteRenderer>();

			cell.AddDeadeningProgress(0.6f, 1);
			Assert.False(cell.Dead);
			cell.AddDeadeningProgress(0.6f, 1);
			Assert.Equal(1, cell.DeathComponent.DeadLevel.Level);
			Assert.Contains(cell, m_board.DeadCells);
			Assert.DoesNotContain(cell, m_board.EmptyLivingCells);
			Assert.Same(CellAt(1, 1).GetComponentInChildren<SpriteRenderer>().sharedMaterial, sprite.sharedMaterial);	// one dead material a level

			Assert.True(cell.TryInstantHeal());
			PlayerLoop.Step(1);
			Assert.False(cell.Dead);
			Assert.Null(cell.GetComponent<Component_FilledWithDeath>());
			Assert.Same(m_landMaterial, sprite.sharedMaterial);
			Assert.Contains(cell, m_board.EmptyLivingCells);
			Assert.Equal(7, m_level.Points);
			Assert.Equal(("1/2", "3/4"), (Progress("heal"), Progress("living")));

			Assert.False(CellAt(2, 0).TryInstantHeal());				// immune
			Assert.True(CellAt(2, 1).TryInfiniteHealNeighbors());		// heals whatever lies around
			Assert.Empty(m_board.DeadCells);
			Assert.Equal(14, m_level.Points);
			Assert.True(m_level.Data.AllGoalsIDMap["heal"].Complete);
			Assert.True(m_level.Data.AllGoalsIDMap["living"].Complete);
		}

		[Fact]
		public void AMatchHealsTheDeadLandUnderIt_ButNotImmuneLand()
		{
			DrawnObject onImmuneLand = MakeObject(new MatchObjectDefinition { PrefabName = "Grass_2" });
			onImmuneLand.m_metaCell = new MetaCell(2, 0, 1, 1);
			ChainMatchInfo.MasterCreatedAMatch(onImmuneLand, "Grass_2");
			Assert.True(CellAt(2, 0).Dead);
			Assert.Equal("0/1", Progress("match"));

			DrawnObject onDeadLand = MakeObject(new MatchObjectDefinition { PrefabName = "Grass_3" });
			onDeadLand.m_metaCell = new MetaCell(1, 1, 2, 1);
			ChainMatchInfo.MasterCreatedAMatch(onDeadLand, "Grass_3");
			Assert.False(CellAt(1, 1).Dead);
			Assert.Equal(7, m_level.Points);
			Assert.True(m_level.Data.AllGoalsIDMap["match"].Complete);
		}

		[Fact]
		public void DeadLandAndKeyholesAreSavedAndLoaded_DeathComingDownToTheMapsLevel()
		{
			Cell cell = CellAt(0, 1);
			cell.AddDeadeningProgress(1f, 2);
			cell.IsKeyhole = true;
			cell.KeyedFogGroupId = FogGroupID.Key_B;
			MemoryStream stream = new MemoryStream();
			using (GGBinaryWriter writer = new GGBinaryWriter(new BinaryWriter(stream)))
				cell.GetSaveDataObject().Write(writer);
			CellAt(0, 0).TryInfiniteHealNeighbors();
			cell.IsKeyhole = false;

			using (GGBinaryReader reader = new GGBinaryReader(stream.ToArray()))
				cell.InitFromLoadedData(new SaveData_Cell(reader));

			Assert.Equal(2, cell.DeathComponent.DeadLevel.Level);
			Assert.Contains(cell, m_board.DeadCells);
			Assert.True(cell.IsKeyhole && !cell.IsUnlocked);
			Assert.Equal(FogGroupID.Key_B, cell.KeyedFogGroupId);

			cell.DeathComponent.SetOriginalDeadLevelValue(1);
			Assert.Equal(1, cell.DeathComponent.DeadLevel.Level);
			Assert.False(cell.DeathComponent.IsImmune());
			Assert.True(cell.DeathComponent.NeedsMoreHealing);				// saved immune, it now has the level's HP to heal
			cell.DeathComponent.SetOriginalDeadLevelValue(2);				// never raised by the map
			Assert.Equal(1, cell.DeathComponent.DeadLevel.Level);
		}

		[Fact]
		public void AnObjectTakesTheCellsUnderIt_AnotherOnlyDropsOnTopOfIt()
		{
			MatchObjectDefinition grass = new MatchObjectDefinition { PrefabName = "Grass_1" };
			DrawnObject standing = MakeObject(grass), dropped = MakeObject(grass), third = MakeObject(grass);
			MetaCell column = new MetaCell(0, 0, 1, 2);

			Assert.True(column.CanBeOccupiedBy(standing));
			column.SetOccupant(standing);
			standing.m_metaCell = new MetaCell(0, 0, 1, 2);
			Assert.DoesNotContain(CellAt(0, 1), m_board.EmptyCells);
			Assert.False(column.CanBeOccupiedBy(dropped));
			Assert.True(column.IsFullyOccupiedBy(standing, false));

			Assert.True(column.CanBeOverlapOccupiedBy(dropped));
			Assert.False(new MetaCell(0, 1, 1, 1).CanBeOverlapOccupiedBy(dropped));	// only onto the whole of what stands there
			column.SetOverlapOccupant(dropped);
			Assert.False(column.CanBeOverlapOccupiedBy(third));
			Assert.Equal(new[] { standing, dropped }, column.GetOccupants());

			column.Vacate(standing);										// what was dropped on top takes its place
			Assert.True(column.IsFullyOccupiedBy(dropped, false));
			column.Vacate(dropped);
			Assert.Null(column.GetOccupants());
			Assert.Contains(CellAt(0, 1), m_board.EmptyLivingCells);

			Assert.False(new MetaCell(0, 0, 2, 1).CanBeOccupiedBy(standing));	// over a square without land
		}

		[Fact]
		public void SearchesKeepToFreeLivingLand_AndALockedKeyholeTakesOnlyItsKey()
		{
			MatchObjectDefinition key = new MatchObjectDefinition { PrefabName = "Key_Cloud" };
			CellAt(0, 1).IsSticky = true;
			Assert.False(new MetaCell(1, 1, 1, 1).MeetsRequirements(false, false, true));
			Assert.True(new MetaCell(1, 1, 1, 1).MeetsRequirements(false, true, true));
			Assert.False(new MetaCell(0, 1, 1, 1).MeetsRequirements(false, false, false));
			Assert.True(new MetaCell(0, 1, 1, 1).MeetsRequirements(false, false, true));
			Assert.Equal(1, new MetaCell(2, 0, 1, 2).GetAverageDeathLevel());	// level 2 and living land

			Cell keyhole = CellAt(2, 1);
			keyhole.IsKeyhole = true;
			keyhole.KeyObjectDefinition = key;
			MetaCell overKeyhole = new MetaCell(2, 1, 1, 1);
			Assert.True(overKeyhole.CanBeOccupiedBy(MakeObject(key)));
			Assert.False(overKeyhole.CanBeOccupiedBy(MakeObject(new MatchObjectDefinition { PrefabName = "Grass_1" })));
			Assert.False(overKeyhole.MeetsRequirements(true, true, true));
			keyhole.IsUnlocked = true;
			Assert.True(overKeyhole.MeetsRequirements(false, false, false));
		}

		[Fact]
		public void AMatchGathersLikeObjectsJoinedCellToCell_AndReservesThem()
		{
			MatchObjectDefinition grass = new MatchObjectDefinition { PrefabName = "Grass_1" };
			DrawnObject master = MakeObject(grass), below = MakeObject(grass), beyondTheGap = MakeObject(grass);
			new MetaCell(0, 0, 1, 1).SetOccupant(below);
			new MetaCell(2, 1, 1, 1).SetOccupant(beyondTheGap);			// cut off by the empty cell between

			List<DrawnObject> partners = null;
			new MetaCell(0, 1, 1, 1).FindAvailableMatchesFor_Recursive_NoReservation(grass, ref partners, master, new HashSet<Cell>());
			Assert.Equal(new[] { below }, partners);

			partners = null;
			new MetaCell(0, 1, 1, 1).FindAvailableMatchesFor_Recursive(grass, ref partners, master);
			Assert.Equal(new[] { below }, partners);
			partners = null;
			new MetaCell(0, 1, 1, 1).FindAvailableMatchesFor_Recursive(grass, ref partners, MakeObject(grass));
			Assert.Null(partners);											// already claimed for the first match
		}
	}
}
