using UnityEngine;
using Xunit;

namespace MergeDragons.Tests
{
	/// <summary>The idle bob of a plain object in the UI (Component_GameObjBaseAnimTween), which menus turn off or remove.</summary>
	public class Component_BaseAnimTweenTests : PlayerLoopFixture
	{
		[Fact]
		public void BobsWhileEnabledAndTakesItsMotionBackWhenTurnedOffOrRemoved()
		{
			GameObject label = new GameObject("Rarity Label");
			label.transform.localPosition = new Vector3(1f, 2f, 0f);
			Component_GameObjBaseAnimTween bob = label.AddComponent<Component_GameObjBaseAnimTween>();
			bob.m_scalePulse = 0.1f;

			PlayerLoop.Step(10);
			Assert.True(label.transform.localPosition.y > 2.01f);
			Assert.True(label.transform.localScale.x > 1.01f);

			label.transform.localPosition += new Vector3(3f, 0f, 0f);		// something else moves it meanwhile
			bob.enabled = false;
			Assert.True(label.transform.localPosition == new Vector3(4f, 2f, 0f));
			Assert.True(label.transform.localScale == Vector3.one);

			bob.enabled = true;
			PlayerLoop.Step(10);
			Assert.NotEqual(2f, label.transform.localPosition.y);
			Object.Destroy(bob);
			PlayerLoop.Step();
			Assert.True(label.transform.localPosition == new Vector3(4f, 2f, 0f));
		}
	}
}
