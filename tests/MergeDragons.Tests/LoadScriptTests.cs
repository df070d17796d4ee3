using UnityEngine;
using Xunit;

namespace MergeDragons.Tests
{
	/// <summary>The load steps Game runs report their progress to the loader's progress bar.</summary>
	public class LoadScriptTests : PlayerLoopFixture
	{
		[Fact]
		public void EachStepCountsOnceTowardTheBarWhichFillsWhenAllAreDoneAndStartsAgainAfterCleanUp()
		{
			LoadScript.CleanUpAfterLoad();
			GameLoader loader = new GameObject("GameLoader").AddComponent<GameLoader>();
			loader.m_loadProgressBar = new GameObject("Progress Bar").AddComponent<UISlider>();
			loader.m_label_loadProgress = new GameObject("Percent").AddComponent<UILabel>();
			int steps = System.Enum.GetValues(typeof(LoadScriptID)).Length;

			LoadScript.IncLoadProgress(LoadScriptID.Globals, 1f);
			LoadScript.IncLoadProgress(LoadScriptID.MatchObjectDefinitions, 0.5f);		// loads in parts
			Assert.Equal(1.5f / steps, loader.m_loadProgressBar.value, 5);

			LoadScript.IncLoadProgress(LoadScriptID.MatchObjectDefinitions, 1f);
			LoadScript.IncLoadProgress(LoadScriptID.ShopMenu_ItemDefinitions, 1f);
			LoadScript.IncLoadProgress(LoadScriptID.ShopMenu_ItemDefinitions, 1f);		// shop and timed shop data report as one step
			Assert.Equal(3f / steps, loader.m_loadProgressBar.value, 5);

			foreach (LoadScriptID step in System.Enum.GetValues(typeof(LoadScriptID)))
				LoadScript.IncLoadProgress(step, 1f);
			Assert.Equal(1f, loader.m_loadProgressBar.value, 5);
			Assert.Equal("100", loader.m_label_loadProgress.text);

			LoadScript.CleanUpAfterLoad();
			LoadScript.IncLoadProgress(LoadScriptID.Globals, 1f);
			Assert.Equal(1f / steps, loader.m_loadProgressBar.value, 5);
			LoadScript.CleanUpAfterLoad();
		}
	}
}
