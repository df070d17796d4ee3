using UnityEngine;
using Xunit;

namespace MergeDragons.Tests
{
	public class Component_FollowUITargetTests : PlayerLoopFixture
	{
		[Fact]
		public void ParticlesStayOverTheirWidgetOnTheEffectsCameraAndGoWithIt()
		{
			new GameObject("Main Camera").AddComponent<CameraManager>().UIVFXCamera = new GameObject("UIVFXCamera").AddComponent<Camera>();	// as the scene links it
			GameObject uiRoot = new GameObject("UI Root");
			uiRoot.AddComponent<UIRoot>();
			GameObject uiCamera = new GameObject("Camera");
			uiCamera.transform.parent = uiRoot.transform;
			uiCamera.AddComponent<Camera>().orthographicSize = 1f;
			GameObject widget = new GameObject("Gem Counter");
			widget.transform.parent = uiRoot.transform;
			widget.transform.position = new Vector3(0.5f, 0f, 0f);

			// as Globals.CreateUIParticles makes them
			GameObject fx = new GameObject("ParticleRoot_PremiumHitUI");
			fx.AddComponent<Component_FollowUITarget>().Init(fx, widget);

			PlayerLoop.Step();
			Assert.Equal(2.5f, fx.transform.position.x, 4);		// the effects camera shows five times as much as the UI camera
			widget.transform.position = new Vector3(0f, -0.5f, 0f);
			PlayerLoop.Step();
			Assert.Equal(new Vector3(0f, -2.5f, 0f), fx.transform.position);

			Object.Destroy(widget);
			PlayerLoop.Step(2);
			Assert.False(fx);
		}
	}
}
