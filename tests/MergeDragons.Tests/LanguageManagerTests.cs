using I2.Loc;
using UnityEngine;
using Xunit;

namespace MergeDragons.Tests
{
	public class LanguageManagerTests : PlayerLoopFixture
	{
		[Fact]
		public void StartsInEnglishAndSwitchesToTheLanguageThePlayerPicks()
		{
			LanguageManager.Initialize();
			Assert.Equal("en", LanguageManager.CurrentLangaugeCode);
			Assert.Equal("Cancel", ScriptLocalization.Script.Button_Cancel);
			Assert.True(LanguageManager.CurrentLanguageSupportsTextMeshPro());

			LanguageManager.PlayerSelectedNewLanguage("Russian");

			Assert.Equal("ru", LanguageManager.CurrentLangaugeCode);
			Assert.Equal("Отмена", ScriptLocalization.Script.Button_Cancel);
			Assert.False(LanguageManager.CurrentLanguageSupportsTextMeshPro());
		}

		[Fact]
		public void ThePickedLanguageIsTakenAgainWhenTheGameLoadsNextTime()
		{
			LanguageManager.Initialize();
			LanguageManager.PlayerSelectedNewLanguage("Russian");
			LocalizationManager.CurrentLanguage = "English";
			PlayerLoop.Reset(m_PersistentDataPath);

			LanguageManager.Initialize();

			Assert.Equal("ru", LanguageManager.CurrentLangaugeCode);
		}

		[Fact]
		public void UnknownLanguageIsIgnored()
		{
			LanguageManager.Initialize();

			LanguageManager.PlayerSelectedNewLanguage("Klingon");

			Assert.Equal("en", LanguageManager.CurrentLangaugeCode);
			Assert.False(PlayerPrefs.HasKey("SelectedLanguage"));
		}
	}
}
