using Xunit;

namespace MergeDragons.Tests
{
	/// <summary>Dragon names as the naming screen (Modal_SetDragonName) checks them: in quotes.</summary>
	public class ProfanityCheckTests
	{
		[Theory]
		[InlineData("\"Sparky\"", false)]
		[InlineData("\"Classic Bass\"", false)]			// rude words count only as whole words
		[InlineData("„Big Ass“", true)]
		[InlineData("\"F.U.C.K. Off\"", true)]
		[InlineData("\"Сука\"", true)]
		public void NamesAreRudeByWholeWordsOrByRootsAnywhere(string name, bool profane)
		{
			Assert.Equal(profane, ProfanityCheck.IsProfane(name));
		}
	}
}
