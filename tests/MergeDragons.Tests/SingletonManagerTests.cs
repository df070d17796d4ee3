using UnityEngine;
using Xunit;

namespace MergeDragons.Tests
{
	public class SingletonManagerTests : PlayerLoopFixture
	{
		[Fact]
		public void AManagerIsMadeOnFirstUseWhenTheSceneHasNone()
		{
			Assert.False(Singleton<UIPanelManager>.Exists);

			UIPanelManager manager = Singleton<UIPanelManager>.Instance;

			Assert.True(manager);
			Assert.Equal("UIPanelManager", manager.gameObject.name);
			Assert.True(Singleton<UIPanelManager>.Exists);
			Assert.Same(manager, Singleton<UIPanelManager>.Instance);
		}

		[Fact]
		public void TheManagerInTheSceneIsFoundAndGoesWithItsScene()
		{
			UIPanelManager inFirstScene = new GameObject("UI Panels").AddComponent<UIPanelManager>();
			Assert.True(Singleton<UIPanelManager>.Exists);
			Assert.Same(inFirstScene, Singleton<UIPanelManager>.Instance);

			Application.LoadLevel("Level");
			PlayerLoop.Step();
			Assert.False(inFirstScene);
			Assert.False(Singleton<UIPanelManager>.Exists);

			UIPanelManager inNextScene = new GameObject("UI Panels").AddComponent<UIPanelManager>();
			Assert.Same(inNextScene, Singleton<UIPanelManager>.Instance);
		}
	}
}
