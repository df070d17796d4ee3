using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace MergeDragons.Tests
{
	/// <summary>The game's named tweens, moved on by LeanTween as the player loop steps.</summary>
	public class TweenTests : PlayerLoopFixture
	{
		public override void Dispose()
		{
			Component_NGUI_LevelLootWorldButton.CurrentLevelRewardCount = -1;
			base.Dispose();
		}

		[Fact]
		public void LootButtonPunchWobblesAndSettlesAtItsScaleEvenWhenPunchedAgainMidway()
		{
			Component_NGUI_LevelLootWorldButton.CurrentLevelRewardCount = 2;
			GameObject go = new GameObject("Loot World Button");
			go.transform.localScale = new Vector3(2f, 2f, 1f);
			go.AddComponent<Component_NGUI_LevelLootWorldButton>().m_labelCount = new GameObject("Count").AddComponent<UILabel>();

			Component_NGUI_LevelLootWorldButton.ShowIfHidden();
			PlayerLoop.Step(4);
			Assert.True(go.transform.localScale.x > 2.05f);

			Component_NGUI_LevelLootWorldButton.ShowIfHidden();		// starts again from its resting scale, not the punched one
			PlayerLoop.Step(32);

			Assert.Equal(2f, go.transform.localScale.x, 4);
			Assert.Equal(2f, go.transform.localScale.y, 4);
			Assert.Equal(1f, go.transform.localScale.z);
		}

		[Fact]
		public void MoveToArrivesAtThePointKeepingDepth()
		{
			GameObject pawn = new GameObject("Marker Pawn");
			pawn.transform.position = new Vector3(1f, 1f, -2f);

			Tween.MoveTo(pawn, "WorldPawnMoveToLevel", true, 0.5f, 4f, -3f);
			PlayerLoop.Step(8);
			Assert.InRange(pawn.transform.position.x, 1.5f, 3.5f);

			PlayerLoop.Step(9);
			Assert.Equal(new Vector3(4f, -3f, -2f), pawn.transform.position);
		}

		[Fact]
		public void CameraShakeMovesTheCameraAndLeavesItWhereItWas()
		{
			CameraManager camera = new GameObject("Main Camera").AddComponent<CameraManager>();
			camera.CenterAt(3f, 4f);
			List<float> seen = new List<float>();

			Tween.ShakeCamera_VerticalImpact();
			for (int i = 0; i < 8; i++)
			{
				PlayerLoop.Step();
				seen.Add(CameraManager.Camera.transform.position.y);
				Assert.Equal(3f, CameraManager.Camera.transform.position.x);		// an up-and-down shake
			}
			Assert.Contains(seen, y => y != 4f);

			PlayerLoop.Step(4);
			Assert.True(CameraManager.Camera.transform.position == new Vector3(3f, 4f, 0f));
		}

		[Fact]
		public void ATweenCompletesOnceButOneReplacedOrStoppedPutsBackAndNeverCompletes()
		{
			GameObject target = new GameObject("Target");
			List<string> heard = new List<string>();
			Tween.Run(target, "Fade", 0.2f, ratio => { }, () => heard.Add("first put back"), () => heard.Add("first done"));
			PlayerLoop.Step(2);
			Tween.Run(target, "Fade", 0.2f, ratio => { }, () => heard.Add("second put back"), () => heard.Add("second done"));
			Tween.Run(target, "Other", 0.2f, ratio => { }, () => heard.Add("other put back"), () => heard.Add("other done"));
			Tween.Stop(target, "Other");
			PlayerLoop.Step(10);

			Assert.Equal(new List<string> { "first put back", "other put back", "second done" }, heard);

			Tween.Run(target, "Fade", 0.2f, ratio => { }, () => heard.Add("third put back"), () => heard.Add("third done"));
			Object.Destroy(target);
			PlayerLoop.Step(10);
			Assert.Equal(3, heard.Count);		// a tween ends with its object
		}

		[Fact]
		public void AStoppedMoveGoesBackToWhereItStarted()
		{
			GameObject target = new GameObject("Target");
			target.transform.position = new Vector3(1f, 2f, 3f);
			Tween.MoveTo(target, "Move", true, 1f, 5f, 6f);
			PlayerLoop.Step(5);
			Assert.NotEqual(1f, target.transform.position.x);

			Tween.Stop(target, "Move");
			PlayerLoop.Step(40);
			Assert.Equal(new Vector3(1f, 2f, 3f), target.transform.position);
		}
	}
}
