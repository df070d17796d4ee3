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
		}

		public virtual void Dispose()
		{
			PlayerLoop.Reset("");
			// a Game's Awake put the game's services on the locator (GGServices.Init); the tests after this one start without them
			typeof(ServiceLocator).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			if (Directory.Exists(m_PersistentDataPath))
				Directory.Delete(m_PersistentDataPath, true);
		}
	}
}
