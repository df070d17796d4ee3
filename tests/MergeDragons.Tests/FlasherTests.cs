using UnityEngine;
using Xunit;

namespace MergeDragons.Tests
{
	/// <summary>The flash to white that a tapped or bought object's root gets.</summary>
	public class FlasherTests : PlayerLoopFixture
	{
		[Fact]
		public void EverySpriteFlashesWhiteAndFadesBackToItsOwnColourEvenWhenFlashedAgainMidway()
		{
			GameObject root = new GameObject("Root");
			SpriteRenderer body = root.AddComponent<SpriteRenderer>();
			body.color = new Color(0.2f, 0.4f, 0.6f, 0.5f);
			GameObject wing = new GameObject("Wing");
			wing.transform.parent = root.transform;
			SpriteRenderer wingSprite = wing.AddComponent<SpriteRenderer>();
			wingSprite.color = Color.red;

			Flasher.FlashWhite(root);
			PlayerLoop.Step();
			Assert.True(body.color.r > 0.8f && wingSprite.color.g > 0.8f);
			Assert.Equal(0.5f, body.color.a);

			Flasher.FlashWhite(root);		// the colours to go back to are their own, not the half-white ones
			PlayerLoop.Step(8);

			Assert.Equal(new[] { 0.2f, 0.4f, 0.6f, 0.5f }, new[] { body.color.r, body.color.g, body.color.b, body.color.a }, (a, b) => Mathf.Abs(a - b) < 1e-5f);
			Assert.Equal(new[] { 1f, 0f, 0f, 1f }, new[] { wingSprite.color.r, wingSprite.color.g, wingSprite.color.b, wingSprite.color.a }, (a, b) => Mathf.Abs(a - b) < 1e-5f);
		}
	}
}
