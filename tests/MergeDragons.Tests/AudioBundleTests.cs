using UnityEngine;
using Xunit;

namespace MergeDragons.Tests
{
	/// <summary>Which clip of a bundle AudioManager plays.</summary>
	public class AudioBundleTests : PlayerLoopFixture
	{
		static AudioClip[] Bundle(params string[] names)
		{
			AudioClip[] bundle = new AudioClip[names.Length];
			for (int i = 0; i < names.Length; i++)
				bundle[i] = new AudioClip { name = names[i] };
			return bundle;
		}

		[Fact]
		public void EachBundlePlayedInTurnKeepsItsOwnPlaceUntilALevelStartsThemAllAgain()
		{
			AudioClip[] pages = Bundle("Page 1", "Page 2"), stamps = Bundle("Stamp 1", "Stamp 2", "Stamp 3");

			Assert.Equal("Page 1", AudioBundle.GetClip(pages, BundlePlayTypeID.Sequential).name);
			Assert.Equal("Stamp 1", AudioBundle.GetClip(stamps, BundlePlayTypeID.Sequential).name);
			Assert.Equal("Page 2", AudioBundle.GetClip(pages, BundlePlayTypeID.Sequential).name);
			Assert.Equal("Page 1", AudioBundle.GetClip(pages, BundlePlayTypeID.Sequential).name);
			Assert.Equal("Stamp 2", AudioBundle.GetClip(stamps, BundlePlayTypeID.Sequential).name);

			AudioBundle.ResetSequentialPlayIndicesForAllBundles();
			Assert.Equal("Stamp 1", AudioBundle.GetClip(stamps, BundlePlayTypeID.Sequential).name);
		}

		[Fact]
		public void ItemLevelPicksItsClipAndHigherLevelsTheLastRandomAnyEmptyNone()
		{
			AudioClip[] spawnHeal = Bundle("Heal 1", "Heal 2", "Heal 3");

			Assert.Equal("Heal 1", AudioBundle.GetClip(spawnHeal, BundlePlayTypeID.BasedOnItemLevel, 1).name);
			Assert.Equal("Heal 2", AudioBundle.GetClip(spawnHeal, BundlePlayTypeID.BasedOnItemLevel, 2).name);
			Assert.Equal("Heal 3", AudioBundle.GetClip(spawnHeal, BundlePlayTypeID.BasedOnItemLevel, 9).name);
			Assert.Contains(AudioBundle.GetClip(spawnHeal, BundlePlayTypeID.Random), spawnHeal);
			Assert.Null(AudioBundle.GetClip(new AudioClip[0], BundlePlayTypeID.Random));
			Assert.Null(AudioBundle.GetClip(null, BundlePlayTypeID.Sequential));
		}
	}
}
