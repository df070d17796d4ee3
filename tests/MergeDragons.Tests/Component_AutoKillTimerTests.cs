using UnityEngine;
using Xunit;

namespace MergeDragons.Tests
{
	public class Component_AutoKillTimerTests : PlayerLoopFixture
	{
		[Fact]
		public void ParticlesLeftBehindByAShatteredDupeGoOnceTheirTimeIsUp()
		{
			GameObject dupe = new GameObject("Dupe");
			GameObject shards = new GameObject("Shards");
			shards.transform.parent = dupe.transform;
			ParticleSystem particle = shards.AddComponent<ParticleSystem>();

			particle.transform.parent = null;
			particle.gameObject.AddComponent<Component_AutoKillTimer>().Init(3.0f);
			Object.Destroy(dupe);

			PlayerLoop.Step(89);
			Assert.True(shards);
			PlayerLoop.Step(2);
			Assert.False(shards);
		}
	}
}
