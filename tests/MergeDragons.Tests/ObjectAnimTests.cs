using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace MergeDragons.Tests
{
	/// <summary>Object animations on plain roots and anim targets, as the drawn-object icons and dragon animations run them.</summary>
	public class ObjectAnimTests : PlayerLoopFixture
	{
		[Fact]
		public void AnIconGrowsFromNothingPastItsSizeAndBackEvenWhenShownAgainMidway()
		{
			GameObject root = new GameObject("Root");
			root.transform.localScale = new Vector3(0.5f, 0.5f, 1f);

			ObjectAnim.PlayNewUIIconObjectAppear(root);
			Assert.True(root.transform.localScale == Vector3.zero);
			PlayerLoop.Step(3);
			float growing = root.transform.localScale.x;
			Assert.InRange(growing, 0.05f, 0.5f);

			ObjectAnim.PlayNewUIIconObjectAppear(root);		// the palette switches the icon off and on: it grows to its own size again
			List<float> sizes = new List<float>();
			for (int i = 0; i < 12; i++)
			{
				PlayerLoop.Step();
				sizes.Add(root.transform.localScale.x);
			}
			Assert.Contains(sizes, size => size > 0.5f);		// overshoots, then settles
			Assert.True(root.transform.localScale == new Vector3(0.5f, 0.5f, 1f));
		}

		[Fact]
		public void ALoopTellsEachRoundUntilStoppedThenPutsItsTargetBack()
		{
			GameObject animTarget = new GameObject("PosAnimTarget");
			int rounds = 0;
			ObjectAnim.Loop(animTarget, "MonsterAnim_Build", 0.2f, ratio =>
			{
				animTarget.transform.localPosition = Vector3.up * Mathf.Sin(ratio * Mathf.PI);
			}, () => animTarget.transform.localPosition = Vector3.zero, () => rounds++);

			PlayerLoop.Step(20);
			Assert.Equal(3, rounds);
			Assert.True(animTarget.transform.localPosition.y > 0.1f);

			Tween.Stop(animTarget, "MonsterAnim_Build");
			PlayerLoop.Step(20);
			Assert.Equal(3, rounds);
			Assert.Equal(Vector3.zero, animTarget.transform.localPosition);
		}
	}
}
