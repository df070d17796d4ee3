using System;
using System.IO;
using System.Reflection;
using BrataRen.Framework.Services;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MergeDragons.Tests
{
	/// <summary>Gives each test a fresh player loop and its own persistent-data folder, removed afterwards.</summary>
	public abstract class PlayerLoopFixture : IDisposable
	{
		protected readonly string m_PersistentDataPath;

		protected PlayerLoopFixture()
		{
			m_PersistentDataPath = Path.Combine(Path.GetTempPath(), "MergeDragons.Tests." + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(m_PersistentDataPath);
			PlayerLoop.Reset(m_PersistentDataPath);
			// each test draws the same random numbers, whatever ran before it (the game seeds its own from the clock)
			typeof(Globals).GetField("s_randomNumberGenerator", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new System.Random(0));
			typeof(UnityEngine.Random).GetField("s_Random", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new System.Random(0));
		}

		public virtual void Dispose()
		{
			EndTheLaunch("");
			if (Directory.Exists(m_PersistentDataPath))
				Directory.Delete(m_PersistentDataPath, true);
		}

		/// <summary>The start's quit, then a new start on the same save folder, as a second run of the player is.</summary>
		protected void QuitAndStartAgain()
		{
			PlayerLoop.Quit();
			EndTheLaunch(m_PersistentDataPath);
		}

		void EndTheLaunch(string nextPersistentDataPath)
		{
			ForgetTheLaunch();
			PlayerLoop.Reset(nextPersistentDataPath);
			// a Game's Awake put the game's services on the locator (GGServices.Init); the next launch starts without them
			typeof(ServiceLocator).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			// and without the settings its context put there (A/B features read from the save folder)
			typeof(BrataRen.Framework.Context.Context).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}

		/// <summary>Empties what a launch left in static tables, which a new process starts without.</summary>
		protected virtual void ForgetTheLaunch()
		{
		}
	}
}
