using System;
using System.IO;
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
			if (Directory.Exists(m_PersistentDataPath))
				Directory.Delete(m_PersistentDataPath, true);
		}
	}
}
