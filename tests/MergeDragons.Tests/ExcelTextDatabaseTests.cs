using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace MergeDragons.Tests
{
	/// <summary>Data sheets in the text form the game's Excel export writes, read from a Resources file made for each test.</summary>
	public class ExcelTextDatabaseTests : PlayerLoopFixture
	{
		readonly string m_sheetPath = Path.Combine(AppContext.BaseDirectory, "Resources", "_Data_TestSheet.txt");

		void WriteSheet(params string[] lines)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(m_sheetPath));
			File.WriteAllText(m_sheetPath, string.Join("\r\n", lines) + "\r\n");
		}

		public override void Dispose()
		{
			File.Delete(m_sheetPath);
			base.Dispose();
		}

		[Fact]
		public void ReadsRowsOfCellsThatCastToNumbersAndRanges()
		{
			WriteSheet(
				"Num Columns: 5",
				"Name", "Count", "Idle Time Range Seconds", "Spawn At Once Range", "Description",
				"ROW:1",
				"d:Dragon Egg", "d:3", "d:1.5, 3", "d:2,4", "m:2", "Hatches when", "merged.",
				"ROW:2",
				"d:Life Orb", "e:2", "d:5", "d:x");

			ExcelTextDatabase sheet = new ExcelTextDatabase("_Data_TestSheet", "TestSheet");

			Assert.Equal(new List<string> { "Name", "Count", "Idle Time Range Seconds", "Spawn At Once Range", "Description" }, sheet.Headers);
			Assert.Equal(2, sheet.Rows.Count);

			ExcelRow egg = sheet.Rows[0];
			Assert.Equal("Dragon Egg", (string)egg["Name"]);
			Assert.Equal(3, (int)egg["Count"]);
			RangeF idle = (RangeF)egg["Idle Time Range Seconds"];
			Assert.Equal(1.5f, idle.Min);
			Assert.Equal(3f, idle.Max);
			RangeI spawnAtOnce = (RangeI)egg["Spawn At Once Range"];
			Assert.Equal(3f, spawnAtOnce.Midpoint);
			Assert.True(spawnAtOnce.Contains(2) && spawnAtOnce.Contains(4) && !spawnAtOnce.Contains(5));
			Assert.Contains("merged.", (string)egg["Description"]);

			ExcelRow orb = sheet.Rows[1];
			Assert.False(orb["Count"].HasValue);
			Assert.Equal(0, (int)orb["Count"]);
			Assert.Null((RangeF)orb["Idle Time Range Seconds"]);
			Assert.Equal(5, ((RangeI)orb["Spawn At Once Range"]).Random());		// one number: a range of just that number
			Assert.True((bool)orb["Description"]);
		}

		[Fact]
		public void TwoColumnsMakeALookupThatNamesItselfOnAMissingKey()
		{
			WriteSheet(
				"Num Columns: 2",
				"Variable", "Value",
				"ROW:1", "d:Speed Bonus Points Multiplier Range", "d:1, 2",
				"ROW:2", "d:Seconds Per Life", "d:1800");

			UberDictionary<string, ExcelCell> globals = new ExcelTextDatabase("_Data_TestSheet", "Globals").GetTwoColumnDictionary("Variable", "Value");

			Assert.Equal(1.5f, ((RangeF)globals["Speed Bonus Points Multiplier Range"]).GetValueAtPercentOfRange(0.5f));
			Assert.Equal(1800f, (float)globals["Seconds Per Life"]);
			KeyNotFoundException missing = Assert.Throws<KeyNotFoundException>(() => globals["Energy Cap"]);
			Assert.Contains("Energy Cap", missing.Message);
			Assert.Contains("ExcelTextDatabase::GetTwoColumnDictionary()", missing.Message);
		}
	}
}
