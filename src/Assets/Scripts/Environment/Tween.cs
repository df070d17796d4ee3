using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's tweens: named animations on an object, moved on over time by LeanTween in the player loop.
/// A tween started under a name that the object already runs replaces it; stopping a tween puts back what it had
/// changed (the object's scale, position or colours as they were when it started).
/// </summary>
public static class Tween
{
	#region Constants
	const float k_defaultPunchSeconds = 1f;
	const float k_defaultPunchAmount = 0.25f;
	const int k_punchOscillations = 3;
	const float k_easeBackToOriginalScaleSeconds = 0.3f;

	const string k_cameraShakeName = "CameraShake";
	const string k_cameraFadeName = "CameraFade";
	const float k_shakeSeconds = 0.5f;
	const float k_shakeUnitsPerAmount = 0.05f;
	const float k_verticalImpactShakeSeconds = 0.3f;
	const float k_verticalImpactShakeUnits = 0.15f;
	const float k_defeatedShakeSeconds = 2.5f;
	const float k_defeatedShakeUnits = 0.1f;
	#endregion

	#region Running Tweens
	/// <summary>
	/// One running tween: its LeanTween, and how to put back what it changed.
	/// </summary>
	class RunningTween
	{
		public int TweenId;
		public Action Restore;
	}

	static readonly Dictionary<GameObject, Dictionary<string, RunningTween>> s_running = new Dictionary<GameObject, Dictionary<string, RunningTween>>();

	/// <summary>
	/// Runs a tween named 'name' on 'target' for 'seconds': 'update' is told the ratio done (0 to 1) each frame,
	/// 'restore' puts things back if the tween is stopped or replaced, 'onComplete' is called once it has run its time.
	/// The tween ends with its object.
	/// </summary>
	public static void Run(GameObject target, string name, float seconds, Action<float> update, Action restore, Action onComplete)
	{
		Stop(target, name);
		ForgetDestroyedObjects();

		RunningTween running = new RunningTween { Restore = restore };
		running.TweenId = LeanTween.value(target, 0f, 1f, seconds)
			.setOnUpdate((float ratio) =>
			{
				if (IsRunning(target, name, running))
					update(ratio);
			})
			.setOnComplete(() =>
			{
				if (!IsRunning(target, name, running))
					return;
				s_running[target].Remove(name);
				if (onComplete != null)
					onComplete();
			}).id;

		if (!s_running.ContainsKey(target))
			s_running[target] = new Dictionary<string, RunningTween>();
		s_running[target][name] = running;
	}

	/// <summary>
	/// True while a tween of that name runs on the object.
	/// </summary>
	static bool IsRunning(GameObject target, string name)
	{
		return target != null && s_running.ContainsKey(target) && s_running[target].ContainsKey(name);
	}

	static bool IsRunning(GameObject target, string name, RunningTween running)
	{
		return IsRunning(target, name) && s_running[target][name] == running;
	}

	/// <summary>
	/// Stops the tween of that name on the object, cancelling its LeanTween and putting back what it changed.
	/// </summary>
	public static void Stop(GameObject target, string name)
	{
		if (!IsRunning(target, name))
			return;
		RunningTween running = s_running[target][name];
		s_running[target].Remove(name);
		LeanTween.cancel(running.TweenId);
		if (running.Restore != null)
			running.Restore();
	}

	static void ForgetDestroyedObjects()
	{
		List<GameObject> destroyed = new List<GameObject>();
		foreach (GameObject key in s_running.Keys)
		{
			if (key == null || s_running[key].Count == 0)
				destroyed.Add(key);
		}
		foreach (GameObject key in destroyed)
			s_running.Remove(key);
	}
	#endregion

	#region Stopping
	/// <summary>
	/// Stops every tween on the object, putting back what they changed.
	/// </summary>
	public static void StopTweensOn(GameObject target)
	{
		if (target == null || !s_running.ContainsKey(target))
			return;
		foreach (string name in new List<string>(s_running[target].Keys))
			Stop(target, name);
	}

	/// <summary>
	/// Stops every tween on a drawn object (its own, its animation target's and its root's), and puts it back to
	/// its resting position, scale and rotation.
	/// </summary>
	public static void StopTweensOn(DrawnObject obj)
	{
		if (obj == null)
			return;
		StopTweensOn(obj.gameObject);
		StopTweensOn(obj.LocalPositionAnimTarget);
		StopTweensOn(obj.Root);
		obj.RestoreLocalPositionScaleRotation();
	}
	#endregion

	#region Movement
	/// <summary>
	/// Moves the object to (x, y) in the world over 'seconds', keeping its z; easing in and out, or only out.
	/// </summary>
	public static void MoveTo(GameObject target, string name, bool easeInOut, float seconds, float x, float y)
	{
		Vector3 from = target.transform.position;
		Vector3 to = new Vector3(x, y, from.z);
		Run(target, name, seconds, ratio =>
		{
			float eased = easeInOut ? EaseInOut(ratio) : EaseOut(ratio);
			target.transform.position = Vector3.Lerp(from, to, eased);
		}, () => target.transform.position = from, null);
	}
	#endregion

	#region Scale
	/// <summary>
	/// Punches the object's scale up by 'amount' and lets it wobble back to where it was over 'seconds'.
	/// </summary>
	public static void PunchScale(GameObject target, string name, float seconds = k_defaultPunchSeconds, float amount = k_defaultPunchAmount)
	{
		if (target == null)
			return;
		Transform transform = target.transform;
		Stop(target, name);
		Vector3 baseScale = transform.localScale;

		Run(target, name, seconds, ratio =>
		{
			float punch = amount * Punch(ratio);
			transform.localScale = new Vector3(baseScale.x + punch, baseScale.y + punch, baseScale.z);
		}, () => transform.localScale = baseScale, null);
	}

	/// <summary>
	/// Punches a drawn object's scale by 'amount' of its resting scale, back to its resting scale.
	/// </summary>
	public static void PunchScale(DrawnObject obj, string name, float seconds = k_defaultPunchSeconds, float amount = k_defaultPunchAmount)
	{
		if (obj == null)
			return;
		Transform transform = obj.transform;
		Run(obj.gameObject, name, seconds, ratio =>
		{
			float punch = 1f + amount * Punch(ratio);
			transform.localScale = new Vector3(obj.m_restingScale.x * punch, obj.m_restingScale.y * punch, obj.m_restingScale.z);
		}, obj.RestoreLocalScale, null);
	}

	/// <summary>
	/// Eases a drawn object's scale from what it is now back to its resting scale.
	/// </summary>
	public static void EaseBackToOriginalScale(DrawnObject obj)
	{
		Transform transform = obj.transform;
		Vector3 from = transform.localScale;
		Run(obj.gameObject, "EaseBackToOriginalScale", k_easeBackToOriginalScaleSeconds, ratio =>
		{
			transform.localScale = Vector3.Lerp(from, obj.m_restingScale, EaseOut(ratio));
		}, obj.RestoreLocalScale, null);
	}
	#endregion

	#region Camera
	/// <summary>
	/// Shakes the camera by 'amount', dying down over half a second.
	/// </summary>
	public static void ShakeCamera(float amount)
	{
		float units = amount * k_shakeUnitsPerAmount;
		ShakeCamera(k_shakeSeconds, new Vector2(units, units));
	}

	/// <summary>
	/// A short up-and-down shake, as of something heavy landing.
	/// </summary>
	public static void ShakeCamera_VerticalImpact()
	{
		ShakeCamera(k_verticalImpactShakeSeconds, new Vector2(0f, k_verticalImpactShakeUnits));
	}

	/// <summary>
	/// The long rumble when the level is lost.
	/// </summary>
	public static void ShakeCamera_Defeated()
	{
		ShakeCamera(k_defeatedShakeSeconds, new Vector2(k_defeatedShakeUnits, k_defeatedShakeUnits));
	}

	/// <summary>
	/// Offsets the camera each frame by a shake that dies down over 'seconds' (taking back the last frame's offset
	/// first, so the camera's own movement goes on), and ends where the camera would be unshaken.
	/// </summary>
	static void ShakeCamera(float seconds, Vector2 units)
	{
		Camera camera = CameraManager.Camera;
		if (camera == null)
			return;
		Transform transform = camera.transform;
		Vector3 offset = Vector3.zero;
		Action takeBackOffset = () =>
		{
			transform.position -= offset;
			offset = Vector3.zero;
		};
		Run(camera.gameObject, k_cameraShakeName, seconds, ratio =>
		{
			takeBackOffset();
			float strength = 1f - ratio;
			offset = new Vector3(UnityEngine.Random.Range(-units.x, units.x) * strength, UnityEngine.Random.Range(-units.y, units.y) * strength, 0f);
			transform.position += offset;
		}, takeBackOffset, null);
	}

	/// <summary>
	/// Fades what the camera shows to black over 'seconds': every sprite in the scene darkens to black.
	/// </summary>
	public static void FadeCameraOut(float seconds)
	{
		Camera camera = CameraManager.Camera;
		if (camera == null)
			return;
		SpriteRenderer[] sprites = UnityEngine.Object.FindObjectsOfType<SpriteRenderer>();
		Color[] startColors = new Color[sprites.Length];
		for (int i = 0; i < sprites.Length; i++)
			startColors[i] = sprites[i].color;

		Run(camera.gameObject, k_cameraFadeName, seconds, ratio =>
		{
			for (int i = 0; i < sprites.Length; i++)
			{
				if (sprites[i] == null)
					continue;
				Color start = startColors[i];
				float light = 1f - ratio;
				sprites[i].color = new Color(start.r * light, start.g * light, start.b * light, start.a);
			}
		}, () =>
		{
			for (int i = 0; i < sprites.Length; i++)
			{
				if (sprites[i] != null)
					sprites[i].color = startColors[i];
			}
		}, null);
	}
	#endregion

	#region Curves
	/// <summary>
	/// A punch: out, then wobbling back and forth, dying down to nothing at the end.
	/// </summary>
	public static float Punch(float ratio)
	{
		return Mathf.Sin(ratio * Mathf.PI * 2f * k_punchOscillations) * (1f - ratio);
	}

	public static float EaseOut(float ratio)
	{
		return -ratio * (ratio - 2f);
	}

	public static float EaseInOut(float ratio)
	{
		return ratio < 0.5f ? 2f * ratio * ratio : -2f * ratio * ratio + 4f * ratio - 1f;
	}
	#endregion
}
