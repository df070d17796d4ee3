using System.IO;
using BrataRen.MergeDragons;
using Xunit;

namespace MergeDragons.Tests
{
	public class SaveFileTests : PlayerLoopFixture
	{
		static byte[] Serialize(SaveData_LevelStats stats)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				GGBinaryWriter writer = new GGBinaryWriter(new BinaryWriter(stream));
				stats.Write(writer);
				writer.Save(true);
				return stream.ToArray();
			}
		}

		[Fact]
		public void LevelStatsRoundTripThroughTheLocalSaveManager()
		{
			GGLocalSaveManager saves = new GGLocalSaveManager("saves");
			SaveData_LevelStats stats = new SaveData_LevelStats { m_timesWon = 3, m_timesLost = 2, m_highScore = 1200, m_bestTime = 41.5f };

			Assert.True(saves.Save(Serialize(stats), "level_7"));

			Assert.True(File.Exists(Path.Combine(m_PersistentDataPath, "saves", "level_7.txt")));
			Assert.False(File.Exists(Path.Combine(m_PersistentDataPath, "saves", "level_7_TEMP.txt")));
			SaveData_LevelStats loaded = new SaveData_LevelStats(new GGBinaryReader(saves.Load("level_7")));
			Assert.Equal(3, loaded.m_timesWon);
			Assert.Equal(2, loaded.m_timesLost);
			Assert.Equal(1200, loaded.m_highScore);
			Assert.Equal(41.5f, loaded.m_bestTime);
		}

		[Fact]
		public void TempFileLeftByAnInterruptedSaveBecomesTheSave()
		{
			GGLocalSaveManager saves = new GGLocalSaveManager("saves");
			saves.Save(new byte[] { 1 }, "other");
			byte[] data = Serialize(new SaveData_LevelStats { m_timesWon = 9 });
			File.WriteAllBytes(Path.Combine(m_PersistentDataPath, "saves", "level_7_TEMP.txt"), data);

			Assert.True(saves.Has("level_7"));
			Assert.Equal(data, saves.Load("level_7"));
			Assert.True(File.Exists(Path.Combine(m_PersistentDataPath, "saves", "level_7.txt")));
			Assert.False(File.Exists(Path.Combine(m_PersistentDataPath, "saves", "level_7_TEMP.txt")));
		}

		[Fact]
		public void LoadAllTakesTempFilesOnlyWhereTheirSaveIsMissing()
		{
			GGLocalSaveManager saves = new GGLocalSaveManager("saves");
			saves.Save(new byte[] { 1 }, "camp");
			string folder = Path.Combine(m_PersistentDataPath, "saves");
			File.WriteAllBytes(Path.Combine(folder, "camp_TEMP.txt"), new byte[] { 2 });
			File.WriteAllBytes(Path.Combine(folder, "level_3_TEMP.txt"), new byte[] { 3 });
			File.WriteAllBytes(Path.Combine(folder, "camp_BACKUP.txt"), new byte[] { 4 });
			File.WriteAllBytes(Path.Combine(folder, "notes.json"), new byte[] { 5 });

			var all = saves.LoadAll();

			Assert.Equal(2, all.Count);
			Assert.Equal(new byte[] { 1 }, all["camp"]);
			Assert.Equal(new byte[] { 3 }, all["level_3"]);
		}

		[Fact]
		public void DamagedSaveFailsToReadPastItsEnd()
		{
			byte[] data = Serialize(new SaveData_LevelStats { m_timesWon = 9 });
			byte[] damaged = new byte[data.Length / 2];
			System.Array.Copy(data, damaged, damaged.Length);

			Assert.Throws<EndOfStreamException>(() => new SaveData_LevelStats(new GGBinaryReader(damaged)));
		}

		[Fact]
		public void ReaderReadsWhatTheWriterListed()
		{
			using (MemoryStream stream = new MemoryStream())
			{
				GGBinaryWriter writer = new GGBinaryWriter(new BinaryWriter(stream));
				writer.Write(new System.Collections.Generic.List<string> { "a", "bc" });
				writer.Write(new UnityEngine.Vector3(1f, 2f, 3f));
				writer.Save(true);

				GGBinaryReader reader = new GGBinaryReader(stream.ToArray());
				Assert.Equal(new[] { "a", "bc" }, reader.ReadList<string>());
				Assert.Equal(new UnityEngine.Vector3(1f, 2f, 3f), reader.Read<UnityEngine.Vector3>());
				Assert.Throws<System.NotImplementedException>(() => reader.Read<double>());
			}
		}
	}
}
