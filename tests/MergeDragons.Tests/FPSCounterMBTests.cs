using BrataRen.MergeDragons;
using UnityEngine;
using Xunit;

namespace MergeDragons.Tests
{
	public class FPSCounterMBTests : PlayerLoopFixture
	{
		[Fact]
		public void CountsTheFramesOfEachIntervalAndSurvivesSceneLoads()
		{
			FPSCounterMB counter = new GameObject("FPS").AddComponent<FPSCounterMB>();
			GameObject sceneObject = new GameObject("Scene object");

			PlayerLoop.Step(16);
			Assert.Equal("30.0", counter.FramePerSecond);

			Application.LoadLevel("WorldMap");
			PlayerLoop.Step();
			Assert.True(counter);
			Assert.False(sceneObject);
		}
	}
}
