using UnityEngine;

/// <summary>
/// The animations of dragons at work: building and harvesting (looping until stopped, telling the dragon at each
/// swing so it can throw its effects), and going inside a home.
/// </summary>
public static class MonsterAnim
{
	#region Constants
	public const float k_PlayGoInside_AnimTime = 0.5f;

	const float k_buildSwingSeconds = 0.25f;
	const float k_buildHopHeight = 0.15f;
	const float k_harvestSwingSeconds = 0.3f;
	const float k_harvestTiltDegrees = 12f;

	const string k_buildAnimName = "Build_MonsterAnim";
	const string k_harvestAnimName = "Harvest_MonsterAnim";
	const string k_goInsideAnimName = "GoInside_MonsterAnim";
	#endregion

	#region Building
	/// <summary>
	/// The dragon hops up and down on what it builds, telling itself at each hop.
	/// </summary>
	public static void PlayBuild(Monster monster)
	{
		Vector3 rest = monster.m_originalPosition;
		Transform animTarget = monster.LocalPositionAnimTarget.transform;
		ObjectAnim.Loop(monster.LocalPositionAnimTarget, k_buildAnimName, k_buildSwingSeconds, ratio =>
		{
			animTarget.localPosition = rest + Vector3.up * (k_buildHopHeight * Mathf.Sin(ratio * Mathf.PI));
		}, () => animTarget.localPosition = rest, () => monster.TweenBuildOnUpdateCallback(k_buildAnimName));
	}

	public static void StopBuild(Monster monster)
	{
		Tween.Stop(monster.LocalPositionAnimTarget, k_buildAnimName);
	}
	#endregion

	#region Harvesting
	/// <summary>
	/// The dragon tilts back and forth as it harvests, telling itself at the end of each tilt.
	/// </summary>
	public static void PlayHarvest(Monster monster)
	{
		Transform transform = monster.transform;
		Quaternion rest = monster.m_originalRotation;
		ObjectAnim.Loop(monster.gameObject, k_harvestAnimName, k_harvestSwingSeconds, ratio =>
		{
			transform.localRotation = rest * Quaternion.Euler(0f, 0f, k_harvestTiltDegrees * Mathf.Sin(ratio * Mathf.PI * 2f));
		}, monster.RestoreLocalRotation, () => monster.TweenRotateByOnCompleteCallback(k_harvestAnimName));
	}

	public static void StopHarvest(Monster monster)
	{
		Tween.Stop(monster.gameObject, k_harvestAnimName);
	}
	#endregion

	#region Homes
	/// <summary>
	/// The dragon moves to the home's door and shrinks away into it over k_PlayGoInside_AnimTime.
	/// </summary>
	public static void PlayGoInside(Monster monster, Component_MonsterHome home)
	{
		Transform animTarget = monster.LocalPositionAnimTarget.transform;
		Transform transform = monster.transform;
		Vector3 from = animTarget.position;
		Vector3 door = home.m_doorLocator != null ? home.m_doorLocator.transform.position : home.transform.position;
		Vector3 to = new Vector3(door.x, door.y, from.z);
		Vector3 size = transform.localScale;
		Tween.Run(monster.LocalPositionAnimTarget, k_goInsideAnimName, k_PlayGoInside_AnimTime, ratio =>
		{
			animTarget.position = Vector3.Lerp(from, to, Tween.EaseInOut(ratio));
			transform.localScale = Vector3.Lerp(size, Vector3.zero, ratio);
		}, monster.RestoreLocalPositionScaleRotation, null);
	}
	#endregion
}
