using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace MergeDragons.Tests
{
	/// <summary>
	/// Land filled with death: its dead levels read from a tileset's sheet when a map is loaded, dark magic killing land,
	/// healing, immune land, and dead land in the save file. The cells stand on the board the way the board makes them.
	/// </summary>
	public class DeadLandTests : PlayerLoopFixture
	{
		const string k_tileset = "DeadLandTest_Tiles";
		readonly string m_resources = Path.Combine(AppContext.BaseDirectory, "Resources");
		readonly Board m_board;

		public DeadLandTests()
		{
			Write("Levels/" + k_tileset + ".xml",
				"<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<tileset name=\"" + k_tileset + "\" tilewidth=\"1\" tileheight=\"1\">" +
				"<image source=\"tiles.png\" width=\"4\" height=\"1\"/></tileset>");
			Write("_Data_Tiles_" + k_tileset + ".txt", string.Join("\r\n",
				"Num Columns: 6", "Tile ID", "Dead Level", "Dead Saturation", "Dead Brightness", "Dead HP", "Revival Score",
				"ROW:1", "d:0", "d:2", "d:0.4", "d:0.6", "d:4", "d:10",
				"ROW:2", "d:1", "d:1", "d:0.8", "d:0.9", "d:2", "d:5",
				"ROW:3", "d:2", "d:2", "d:0.1", "d:0.1", "d:99", "d:99",
				"ROW:4", "d:3", "d:3", "d:0.2", "d:0.3", "d:-1", "d:0") + "\r\n");
			Write("Levels/DeadLandTest_Map.xml",
				"<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<map width=\"2\" height=\"1\"><tileset firstgid=\"1\" source=\"" + k_tileset + ".tsx\"/>" +
				"<layer name=\"Death\" width=\"2\" height=\"1\"><data><tile gid=\"0\"/><tile gid=\"0\"/></data></layer></map>");

			Game.Instance = InactiveGame();
			Singleton<AudioManager>.Instance.IsSoundOn = false;		// a sound needs the audio player prefab
			m_board = Board.Instance;
			m_board.SetUpGridCoordinateSystem();
			m_board.m_mapData = new MapData(new LoadedXmlData("Levels/DeadLandTest_Map"));
		}

		void Write(string path, string text)
		{
			string file = Path.Combine(m_resources, path);
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, text);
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
			File.Delete(Path.Combine(m_resources, "Levels", k_tileset + ".xml"));
			File.Delete(Path.Combine(m_resources, "Levels", "DeadLandTest_Map.xml"));
			File.Delete(Path.Combine(m_resources, "_Data_Tiles_" + k_tileset + ".txt"));
			TilesetManager.Instance.Tilesets.Remove(k_tileset);
			Component_FilledWithDeath.LowToHighDeadLevels.Clear();
			Game.Instance = null;
			base.Dispose();
		}

		// A cell with a sprite, filed with the board's lists as the board files a new cell.
		Cell MakeCell(int x, Material landMaterial)
		{
			Cell cell = new GameObject("Cell").AddComponent<Cell>();
			GameObject land = new GameObject("Land");
			land.transform.parent = cell.transform;
			land.AddComponent<SpriteRenderer>().sharedMaterial = landMaterial;
			cell.Initialize(m_board, x, 0);
			m_board.EmptyCells.Add(cell);
			m_board.EmptyLivingCells.Add(cell);
			m_board.LivingCells.Add(cell);
			m_board.AllCells.Add(cell);
			return cell;
		}

		static Material LandMaterial()
		{
			return new Material((Material)null) { name = "Land" };
		}

		[Fact]
		public void TheTilesetSheetGivesTheDeadLevels_LowestFirst_TheFirstRowOfALevelStanding()
		{
			List<DeadLevel> levels = Component_FilledWithDeath.LowToHighDeadLevels;

			Assert.Equal(new[] { 1, 2, 3 }, levels.ConvertAll(level => level.Level));
			Assert.Equal((4, 10, 0.4f, 0.6f), (levels[1].HP, levels[1].RevivalScore, levels[1].Saturation, levels[1].Brightness));
		}

		[Fact]
		public void DarkMagicKillsLandWhenItsWorkIsDone_AndHealingRevivesIt()
		{
			Material landMaterial = LandMaterial();
			Cell cell = MakeCell(0, landMaterial);
			Cell neighbor = MakeCell(1, landMaterial);
			SpriteRenderer sprite = cell.GetComponentInChildren<SpriteRenderer>();

			cell.AddDeadeningProgress(0.6f, 2);
			Assert.False(cell.Dead);
			cell.AddDeadeningProgress(0.6f, 2);
			neighbor.AddDeadeningProgress(1f, 2);

			Assert.True(cell.Dead);
			Assert.Equal(2, cell.DeathComponent.DeadLevel.Level);
			Assert.True(cell.DeathComponent.NeedsMoreHealing);
			Assert.Equal(new[] { cell, neighbor }, m_board.DeadCells);
			Assert.DoesNotContain(cell, m_board.LivingCells);
			Assert.DoesNotContain(cell, m_board.EmptyLivingCells);
			Assert.False(cell.EmptyAndAlive);
			Assert.NotSame(landMaterial, sprite.sharedMaterial);
			Assert.Equal(0.4f, sprite.sharedMaterial.GetFloat("_Saturation"));
			Assert.Equal(0.6f, sprite.sharedMaterial.GetFloat("_Brightness"));
			Assert.Same(sprite.sharedMaterial, neighbor.GetComponentInChildren<SpriteRenderer>().sharedMaterial);	// one dead material a level

			Assert.True(cell.TryInstantHeal());
			PlayerLoop.Step(1);

			Assert.False(cell.Dead);
			Assert.Null(cell.GetComponent<Component_FilledWithDeath>());
			Assert.Same(landMaterial, sprite.sharedMaterial);
			Assert.Equal(new[] { neighbor }, m_board.DeadCells);
			Assert.Contains(cell, m_board.LivingCells);
			Assert.Contains(cell, m_board.EmptyLivingCells);
			Assert.False(cell.TryInstantHeal());

			Assert.True(neighbor.TryInstantHeal());
			Assert.Empty(m_board.DeadCells);
		}

		[Fact]
		public void LandOfALevelWithoutHPIsImmuneToHealing()
		{
			Cell cell = MakeCell(0, LandMaterial());
			cell.AddDeadeningProgress(1f, 3);

			Assert.True(cell.DeathComponent.IsImmune());
			Assert.False(cell.TryInstantHeal());
			Assert.True(cell.Dead);
		}

		[Fact]
		public void DeadLandAndKeyholesAreSavedAndLoaded_DeathComingDownToTheMapsLevel()
		{
			Cell saved = MakeCell(0, LandMaterial());
			saved.AddDeadeningProgress(1f, 2);
			saved.IsKeyhole = true;
			saved.KeyedFogGroupId = FogGroupID.Key_B;

			MemoryStream stream = new MemoryStream();
			using (GGBinaryWriter writer = new GGBinaryWriter(new BinaryWriter(stream)))
				saved.GetSaveDataObject().Write(writer);
			SaveData_Cell data;
			using (GGBinaryReader reader = new GGBinaryReader(stream.ToArray()))
				data = new SaveData_Cell(reader);

			Cell loaded = MakeCell(1, LandMaterial());
			loaded.InitFromLoadedData(data);

			Assert.True(loaded.Dead);
			Assert.Equal(2, loaded.DeathComponent.DeadLevel.Level);
			Assert.True(loaded.DeathComponent.NeedsMoreHealing);
			Assert.Contains(loaded, m_board.DeadCells);
			Assert.True(loaded.IsKeyhole);
			Assert.False(loaded.IsUnlocked);
			Assert.Equal(FogGroupID.Key_B, loaded.KeyedFogGroupId);

			loaded.DeathComponent.SetOriginalDeadLevelValue(3);		// never raised by the map
			Assert.Equal(2, loaded.DeathComponent.DeadLevel.Level);
			loaded.DeathComponent.SetOriginalDeadLevelValue(1);
			Assert.Equal(1, loaded.DeathComponent.DeadLevel.Level);
			Assert.Equal(0.8f, loaded.GetComponentInChildren<SpriteRenderer>().sharedMaterial.GetFloat("_Saturation"));
		}
	}
}
