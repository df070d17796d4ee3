using UnityEngine;

/// <summary>
/// The little animations of drawn objects on the board: appearing, being grabbed, dropped, pushed, wanting to match.
/// They move the object's scale and rotation, and its local position anim target's position, away from their resting
/// values and back; stopping one (or Tween.StopTweensOn) puts the object back to rest.
/// </summary>
public static class ObjectAnim
{
	#region Constants
	const float k_appearSeconds = 0.35f;
	const float k_appearHopHeight = 0.5f;
	const float k_cellAppearSeconds = 0.3f;
	const float k_spawnedSomethingSeconds = 0.4f;
	const float k_spawnedSomethingPunch = 0.2f;
	const float k_grabbedSeconds = 0.3f;
	const float k_grabbedPunch = 0.15f;
	const float k_tapJitterSeconds = 0.3f;
	const float k_tapJitterDegrees = 8f;
	const float k_hitBoundarySeconds = 0.3f;
	const float k_hitBoundaryShakeUnits = 0.08f;
	const float k_greenArrowBobSeconds = 0.6f;
	const float k_greenArrowBobHeight = 0.15f;
	const float k_potentialMatchPulseSeconds = 0.5f;
	const float k_potentialMatchPulse = 0.06f;
	const float k_potentialMatchLeanSeconds = 0.5f;
	const float k_potentialMatchLeanUnits = 0.08f;
	const float k_pushedLeanSeconds = 0.4f;
	const float k_pushedLeanUnits = 0.1f;
	const float k_dropFromCarrySeconds = 0.25f;

	const string k_scaleAnimName = "ObjectAnim_Scale";
	const string k_positionAnimName = "ObjectAnim_Position";
	const string k_rotationAnimName = "ObjectAnim_Rotation";
	const string k_potentialMatchOwnerName = "ObjectAnim_PotentialMatchOwner";
	const string k_potentialMatchName = "ObjectAnim_PotentialMatch";
	const string k_pushedName = "ObjectAnim_Pushed";
	const string k_dropFromCarryName = "ObjectAnim_DropFromCarry";
	#endregion

	#region Appearing
	/// <summary>
	/// The cell at board (x, y) grows into place.
	/// </summary>
	public static void PlayCellAppears(int x, int y)
	{
		Cell cell = Singleton<Board>.Instance.GetCell(x, y, false, false);
		if (cell == null || cell.gameObject == null)
			return;
		GrowFromNothing(cell.gameObject, k_cellAppearSeconds);
	}

	/// <summary>
	/// A new object grows from nothing to its size; with a hop, it also jumps up and lands.
	/// </summary>
	public static void PlayNewObjectAppear(DrawnObject obj, bool hop = false)
	{
		GrowFromNothing(obj.gameObject, k_appearSeconds);
		if (hop)
			Hop(obj, k_appearSeconds, k_appearHopHeight);
	}

	/// <summary>
	/// A new enemy grows from nothing and hops into the level.
	/// </summary>
	public static void PlayNewEnemyAppear(DrawnObject enemy)
	{
		PlayNewObjectAppear(enemy, true);
	}

	/// <summary>
	/// An icon in the UI grows from nothing to its size.
	/// </summary>
	public static void PlayNewUIIconObjectAppear(GameObject iconRoot)
	{
		GrowFromNothing(iconRoot, k_appearSeconds);
	}

	/// <summary>
	/// The green arrow pops up and keeps bobbing until its tweens are stopped.
	/// </summary>
	public static void PlayGreenArrowAppear(DrawnObject arrow)
	{
		GrowFromNothing(arrow.gameObject, k_appearSeconds);
		Vector3 rest = arrow.m_originalPosition;
		Transform animTarget = arrow.LocalPositionAnimTarget.transform;
		Loop(arrow.LocalPositionAnimTarget, k_positionAnimName, k_greenArrowBobSeconds, ratio =>
		{
			animTarget.localPosition = rest + Vector3.up * (k_greenArrowBobHeight * Mathf.Sin(ratio * Mathf.PI));
		}, () => animTarget.localPosition = rest, null);
	}
	#endregion

	#region Reactions
	/// <summary>
	/// A spawner puffs up as it lets something out.
	/// </summary>
	public static void PlaySpawnedSomething(DrawnObject spawner)
	{
		Tween.PunchScale(spawner, k_scaleAnimName, k_spawnedSomethingSeconds, k_spawnedSomethingPunch);
	}

	/// <summary>
	/// A selected object puffs up as it is picked up.
	/// </summary>
	public static void PlayGrabbed(DrawnObject obj)
	{
		Tween.PunchScale(obj, k_scaleAnimName, k_grabbedSeconds, k_grabbedPunch);
	}

	/// <summary>
	/// A tapped object jitters from side to side.
	/// </summary>
	public static void PlayTapBehaviorJitter(DrawnObject obj)
	{
		Transform transform = obj.transform;
		Quaternion rest = obj.m_originalRotation;
		Tween.Run(obj.gameObject, k_rotationAnimName, k_tapJitterSeconds, ratio =>
		{
			transform.localRotation = rest * Quaternion.Euler(0f, 0f, k_tapJitterDegrees * Tween.Punch(ratio));
		}, obj.RestoreLocalRotation, null);
	}

	/// <summary>
	/// An object that cannot go where it was headed shakes from side to side.
	/// </summary>
	public static void PlayHitBoundary(DrawnObject obj)
	{
		Vector3 rest = obj.m_originalPosition;
		Transform animTarget = obj.LocalPositionAnimTarget.transform;
		Tween.Run(obj.LocalPositionAnimTarget, k_positionAnimName, k_hitBoundarySeconds, ratio =>
		{
			animTarget.localPosition = rest + Vector3.right * (k_hitBoundaryShakeUnits * Tween.Punch(ratio));
		}, () => animTarget.localPosition = rest, null);
	}

	/// <summary>
	/// A dying object shrinks away over the time it takes to die.
	/// </summary>
	public static void PlayDieFromTimeout(DrawnObject obj)
	{
		Transform transform = obj.transform;
		Vector3 from = transform.localScale;
		Tween.Run(obj.gameObject, k_scaleAnimName, DrawnObject.k_timeToShrinkAndDie, ratio =>
		{
			transform.localScale = Vector3.Lerp(from, Vector3.zero, ratio);
		}, obj.RestoreLocalScale, null);
	}
	#endregion

	#region Matching
	/// <summary>
	/// The object being dragged into a match pulses until the match is let go.
	/// </summary>
	public static void PlayPotentialMatch_OnOwner(DrawnObject owner)
	{
		Transform transform = owner.transform;
		Loop(owner.gameObject, k_potentialMatchOwnerName, k_potentialMatchPulseSeconds, ratio =>
		{
			float pulse = 1f + k_potentialMatchPulse * Mathf.Sin(ratio * Mathf.PI);
			transform.localScale = new Vector3(owner.m_restingScale.x * pulse, owner.m_restingScale.y * pulse, owner.m_restingScale.z);
		}, owner.RestoreLocalScale, null);
	}

	public static void StopPotentialMatch_OnOwner(DrawnObject owner)
	{
		Tween.Stop(owner.gameObject, k_potentialMatchOwnerName);
	}

	/// <summary>
	/// A match partner leans again and again toward where the match would happen: the master's target cell, or the
	/// master itself when it has none.
	/// </summary>
	public static void PlayPotentialMatch(DrawnObject master, DrawnObject partner, MetaCell masterTargetMetaCell)
	{
		Vector2 matchPoint = masterTargetMetaCell != null ? (Vector2)masterTargetMetaCell.Center : master.Position2D;
		Lean(partner, k_potentialMatchName, k_potentialMatchLeanSeconds, (matchPoint - partner.Position2D).normalized * k_potentialMatchLeanUnits);
	}

	public static void StopPotentialMatch(DrawnObject partner)
	{
		Tween.Stop(partner.LocalPositionAnimTarget, k_potentialMatchName);
	}
	#endregion

	#region Pushing and Carrying
	/// <summary>
	/// An object in the way of a drop leans again and again away from the zone being dropped on.
	/// </summary>
	public static void PlayPushed(DrawnObject pushed, MetaCell pushZone)
	{
		Vector2 zoneCenter = pushZone.Center;
		Lean(pushed, k_pushedName, k_pushedLeanSeconds, (pushed.Position2D - zoneCenter).normalized * k_pushedLeanUnits);
	}

	public static void StopPushed(DrawnObject pushed)
	{
		Tween.Stop(pushed.LocalPositionAnimTarget, k_pushedName);
	}

	/// <summary>
	/// A carried object drops to the target point and grows back to its resting size; its depth is set once it lands.
	/// </summary>
	public static void PlayDropFromCarry(DrawnObject obj, Vector2 target)
	{
		Transform root = obj.Root.transform;
		Vector3 from = root.position;
		Vector3 to = new Vector3(target.x, target.y, from.z);
		Tween.Run(obj.Root, k_dropFromCarryName, k_dropFromCarrySeconds, ratio =>
		{
			root.position = Vector3.Lerp(from, to, Tween.EaseInOut(ratio));
		}, null, obj.Tween_MoveTo_Root_OnCompleteCallback);
		PlayDropFromCarry_ScaleUpOnly(obj);
	}

	/// <summary>
	/// A carried object grows back from its carried size to its resting size.
	/// </summary>
	public static void PlayDropFromCarry_ScaleUpOnly(DrawnObject obj)
	{
		Transform transform = obj.transform;
		Vector3 from = transform.localScale;
		Tween.Run(obj.gameObject, k_scaleAnimName, k_dropFromCarrySeconds, ratio =>
		{
			transform.localScale = Vector3.Lerp(from, obj.m_restingScale, Tween.EaseOut(ratio));
		}, obj.RestoreLocalScale, null);
	}
	#endregion

	#region Shared Motions
	/// <summary>
	/// Grows the object from nothing to the scale it has now (or had, if a growth was already under way).
	/// </summary>
	static void GrowFromNothing(GameObject target, float seconds)
	{
		Transform transform = target.transform;
		Tween.Stop(target, k_scaleAnimName);
		Vector3 size = transform.localScale;
		transform.localScale = Vector3.zero;
		Tween.Run(target, k_scaleAnimName, seconds, ratio =>
		{
			transform.localScale = size * EaseOutBack(ratio);
		}, () => transform.localScale = size, null);
	}

	/// <summary>
	/// Jumps the object's anim target up and down once.
	/// </summary>
	static void Hop(DrawnObject obj, float seconds, float height)
	{
		Vector3 rest = obj.m_originalPosition;
		Transform animTarget = obj.LocalPositionAnimTarget.transform;
		Tween.Run(obj.LocalPositionAnimTarget, k_positionAnimName, seconds, ratio =>
		{
			animTarget.localPosition = rest + Vector3.up * (height * 4f * ratio * (1f - ratio));
		}, () => animTarget.localPosition = rest, null);
	}

	/// <summary>
	/// Leans the object's anim target out by 'offset' and back, again and again until stopped.
	/// </summary>
	static void Lean(DrawnObject obj, string name, float seconds, Vector2 offset)
	{
		Vector3 rest = obj.m_originalPosition;
		Transform animTarget = obj.LocalPositionAnimTarget.transform;
		Loop(obj.LocalPositionAnimTarget, name, seconds, ratio =>
		{
			animTarget.localPosition = rest + (Vector3)offset * Mathf.Sin(ratio * Mathf.PI);
		}, () => animTarget.localPosition = rest, null);
	}

	/// <summary>
	/// Runs a tween over and over until it is stopped, telling 'onEachLoop' each time one round ends.
	/// </summary>
	public static void Loop(GameObject target, string name, float seconds, System.Action<float> update, System.Action restore, System.Action onEachLoop)
	{
		Tween.Run(target, name, seconds, update, restore, () =>
		{
			if (onEachLoop != null)
				onEachLoop();
			if (target != null)
				Loop(target, name, seconds, update, restore, onEachLoop);
		});
	}

	static float EaseOutBack(float ratio)
	{
		const float overshoot = 1.70158f;
		float t = ratio - 1f;
		return t * t * ((overshoot + 1f) * t + overshoot) + 1f;
	}
	#endregion
}
