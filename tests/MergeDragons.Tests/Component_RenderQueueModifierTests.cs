using UnityEngine;
using Xunit;

namespace MergeDragons.Tests
{
	public class Component_RenderQueueModifierTests : PlayerLoopFixture
	{
		[Fact]
		public void RenderersDrawJustInFrontOfOrBehindTheWidgetWithoutTouchingTheSharedMaterial()
		{
			Material shared = new Material(null);
			GameObject particles = new GameObject("Particles");
			Renderer glow = particles.AddComponent<Renderer>();
			glow.sharedMaterial = shared;
			GameObject sparks = new GameObject("Sparks");
			sparks.transform.parent = particles.transform;
			sparks.SetActive(false);
			Renderer spark = sparks.AddComponent<Renderer>();
			spark.sharedMaterial = shared;
			UIWidget widget = new GameObject("Button").AddComponent<UIWidget>();
			widget.depth = 4;		// drawn in its draw call, the default panel's queue 3000 and four steps on

			particles.AddComponent<Component_RenderQueueModifier>().Init(widget, RenderQueueModifierID.FRONT);
			Assert.Equal(3005, glow.material.renderQueue);
			Assert.Equal(3005, spark.material.renderQueue);		// switched-off children too, for when they come on
			Assert.Equal(2000, shared.renderQueue);

			particles.GetComponent<Component_RenderQueueModifier>().Init(widget, RenderQueueModifierID.BACK);
			Assert.Equal(3003, glow.material.renderQueue);
		}
	}
}
