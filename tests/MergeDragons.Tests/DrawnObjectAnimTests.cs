using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace MergeDragons.Tests
{
	/// <summary>
	/// A drawn object made as the game makes one (its sheet row loaded, its prefab from Resources, created from its
	/// definition while no level is loaded), and the animations, tweens and idle bob that act on it.
	/// </summary>
	public class DrawnObjectAnimTests : GameDataFixture
	{
		readonly string m_prefabPath = Path.Combine(AppContext.BaseDirectory, "Resources", "Rock_1.prefab");
		bool m_prefabWritten;

		public override void Dispose()
		{
			File.Delete(m_prefabPath);
			Game.Instance = null;
			base.Dispose();
		}

		/// <summary>The rock's prefab: its body under its root, as the game's prefabs are; the body's components after the given ones.</summary>
		DrawnObject CreateRock(string moreComponents = "")
		{
			if (!m_prefabWritten)
			{
				m_prefabWritten = true;
				// as the editor saves it: the body's link up to its root, its optional links empty
				File.WriteAllText(m_prefabPath, "Rock_1\n\tBody: DrawnObject(m_root=/, m_tapVisualizer=none, m_lock=none, m_tapArrow=none, "
					+ "ObjectLabel=none, DeathComponent=none, m_spawnComponent=none, m_projectileLauncher=none, m_homeComponent=none, "
					+ "Constructible=none, WorkableComponent=none, Icon_SuperRootForAnchor=none, ObjContainer=none), SpriteRenderer, BoxCollider2D"
					+ moreComponents + "\n");
				WriteSheet("_Data_Objects", k_ObjectColumns, Row("Prefab", "Rock_1", "English Name", "Rock", "Z Push", "-0.5"));
				LoadObjectDefinitions();
				new GameObject("Game").AddComponent<Game>();
				PlayerLoop.Step();
			}
			DrawnObject rock = MatchObjectDefinition.Definitions["Rock_1"].CreateInstance();
			PlayerLoop.Step();
			return rock;
		}

		static Vector3 AnimTargetPosition(DrawnObject obj)
		{
			return obj.LocalPositionAnimTarget.transform.localPosition;
		}

		[Fact]
		public void ANewObjectSitsUnderItsAnimTargetInItsRootAndGrowsInWithAHop()
		{
			DrawnObject rock = CreateRock();
			Assert.Same(MatchObjectDefinition.Definitions["Rock_1"], rock.Definition);
			Assert.StartsWith("Rock [", rock.Root.name);
			Assert.Same(rock.LocalPositionAnimTarget.transform, rock.transform.parent);
			Assert.Same(rock.Root.transform, rock.LocalPositionAnimTarget.transform.parent);

			ObjectAnim.PlayNewObjectAppear(rock, true);
			Assert.True(rock.transform.localScale == Vector3.zero);
			PlayerLoop.Step(5);
			Assert.InRange(rock.transform.localScale.x, 0.1f, 1.2f);
			Assert.True(AnimTargetPosition(rock).y > rock.m_originalPosition.y + 0.1f);

			PlayerLoop.Step(10);
			Assert.True(rock.AtOriginalLocalTransform);
		}

		[Fact]
		public void GrabLeanAndHueNudgeAllGoBackWhenItsTweensAreStopped()
		{
			DrawnObject master = CreateRock();
			DrawnObject rock = CreateRock();
			master.Root.transform.position = new Vector3(2f, 0f, 0f);
			SpriteRenderer sprite = rock.GetComponent<SpriteRenderer>();
			sprite.color = new Color(0.8f, 0.2f, 0.2f, 1f);

			ObjectAnim.PlayGrabbed(rock);
			ObjectAnim.PlayPotentialMatch(master, rock, null);
			Flasher.NudgeHue(rock, true);
			float biggest = 0f;
			for (int i = 0; i < 3; i++)
			{
				PlayerLoop.Step();
				biggest = Mathf.Max(biggest, rock.transform.localScale.x);
			}
			Assert.True(biggest > rock.m_restingScale.x * 1.05f);
			Assert.True(AnimTargetPosition(rock).x > rock.m_originalPosition.x);		// leans toward the master
			Assert.NotEqual(0.2f, sprite.color.g);

			PlayerLoop.Step(40);		// the lean goes on, round after round
			Assert.True(AnimTargetPosition(rock).x > rock.m_originalPosition.x);

			Tween.StopTweensOn(rock);
			Assert.True(rock.AtOriginalLocalTransform);
			Assert.True(sprite.color == new Color(0.8f, 0.2f, 0.2f, 1f));
			PlayerLoop.Step(20);
			Assert.True(rock.AtOriginalLocalTransform);

			Flasher.NudgeHue(rock, false);		// left turned
			PlayerLoop.Step(20);
			Assert.False(sprite.color == new Color(0.8f, 0.2f, 0.2f, 1f));
		}

		[Fact]
		public void DroppedFromCarryItLandsOnThePointAtItsRestingSizeAndTakesItsDepth()
		{
			DrawnObject rock = CreateRock();
			rock.transform.localScale = rock.m_restingScale * DrawnObject.k_CarryObjectSize;

			ObjectAnim.PlayDropFromCarry(rock, new Vector2(3f, 4f));
			PlayerLoop.Step(4);
			Assert.InRange(rock.X, 0.1f, 2.9f);

			PlayerLoop.Step(6);
			Assert.Equal(new Vector3(3f, 4f, 3.5f), rock.Root.transform.position);
			Assert.True(rock.transform.localScale == rock.m_restingScale);
		}

		[Fact]
		public void TheIdleBobStaysWithinItsBoundsAfterTheObjectsOwnAnimationsPutItBack()
		{
			DrawnObject rock = CreateRock(", Component_BaseAnimTween");
			Component_BaseAnimTween bob = rock.BaseAnimComponent;
			Assert.NotNull(bob);
			PlayerLoop.Step(10);
			UberBounds bounds = bob.GetMovementBounds();
			Assert.Equal(rock.m_originalPosition.y + 0.05f, bounds.Top, 4);
			Assert.True(AnimTargetPosition(rock).y > rock.m_originalPosition.y + 0.01f);

			for (int i = 0; i < 3; i++)
			{
				ObjectAnim.PlayHitBoundary(rock);
				PlayerLoop.Step(12);
			}
			ObjectAnim.PlayNewObjectAppear(rock, true);
			PlayerLoop.Step(5);
			Tween.StopTweensOn(rock);		// its hop is cut short

			for (int i = 0; i < 60; i++)
			{
				PlayerLoop.Step();
				Vector3 position = AnimTargetPosition(rock);
				Assert.InRange(position.y, bounds.Bottom - 1e-5f, bounds.Top + 1e-5f);
				Assert.Equal(rock.m_originalPosition.x, position.x, 5);
			}
			bob.enabled = false;
			Assert.True(rock.AtOriginalLocalTransform);
		}

		[Fact]
		public void AnIconsBobIsScaledWithItsRootAndTheLocalPositionFixerKeepsItsTargetInTheBobsBounds()
		{
			DrawnObject icon = CreateRock(", Component_BaseAnimTween");
			icon.Root.transform.localScale = new Vector3(0.5f, 0.5f, 1f);		// as CreateIcon_ForNGUI sets an icon up to fit its slot
			icon.BaseAnimComponent.m_pullOverallMovementScaleFactorFromRoot = true;
			icon.gameObject.AddComponent<Component_LocalPositionFixer>();
			PlayerLoop.Step(10);
			UberBounds bounds = icon.BaseAnimComponent.GetMovementBounds();
			Assert.Equal(icon.m_originalPosition.y + 0.025f, bounds.Top, 4);

			icon.LocalPositionAnimTarget.transform.localPosition = icon.m_originalPosition + new Vector3(1f, -1f, 0f);	// a snap that sets it outright
			PlayerLoop.Step();
			Vector3 position = AnimTargetPosition(icon);
			Assert.Equal(bounds.Left, position.x, 5);
			Assert.InRange(position.y, bounds.Bottom - 1e-5f, bounds.Top + 1e-5f);
		}

		[Fact]
		public void PushedItLeansAwayFromTheDropZoneUntilStopped()
		{
			DrawnObject rock = CreateRock();
			MetaCell zone = new MetaCell(0, 0, 1, 1);
			rock.Root.transform.position = new Vector3(zone.Center.x, zone.Center.y - 1f, 0f);

			ObjectAnim.PlayPushed(rock, zone);
			PlayerLoop.Step(5);
			Assert.True(AnimTargetPosition(rock).y < rock.m_originalPosition.y - 0.02f);
			Assert.Equal(rock.m_originalPosition.x, AnimTargetPosition(rock).x, 5);

			ObjectAnim.StopPushed(rock);
			Assert.True(rock.AtOriginalLocalTransform);
		}
	}
}
