// Stand-in for LeanTween: LeanTween, which starts tweens and moves them on every frame from a hidden object of its own in the player loop.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeanTween : MonoBehaviour
{
	static LeanTween s_Instance;
	static readonly List<LTDescr> s_Tweens = new List<LTDescr>();
	static int s_NextId;

	/// <summary>Makes the hidden object that moves the tweens, once a new player loop has destroyed the last one (and its tweens with it).</summary>
	static LTDescr Add(LTDescr tween)
	{
		if (s_Instance == null)
		{
			s_Tweens.Clear();
			GameObject go = new GameObject("~LeanTween");
			DontDestroyOnLoad(go);
			s_Instance = go.AddComponent<LeanTween>();
		}
		tween.id = ++s_NextId;
		s_Tweens.Add(tween);
		return tween;
	}

	static LTDescr Add(LTDescr.Kind kind, GameObject gameObject, Vector3 from, Vector3 to, float time)
	{
		return Add(new LTDescr { m_Kind = kind, m_GameObject = gameObject, m_HasGameObject = gameObject != null, m_From = from, m_To = to, m_Time = time });
	}

	void Update()
	{
		foreach (LTDescr tween in s_Tweens.ToArray())
		{
			if (tween.m_Paused || !s_Tweens.Contains(tween))
				continue;
			if (tween.m_HasGameObject && !tween.m_GameObject)
			{
				s_Tweens.Remove(tween);
				continue;
			}
			if (tween.Step(Time.deltaTime))
				s_Tweens.Remove(tween);
		}
	}

	public static LTDescr value(float from, float to, float time)
	{
		return Add(LTDescr.Kind.Value, null, new Vector3(from, 0f, 0f), new Vector3(to, 0f, 0f), time);
	}

	public static LTDescr value(GameObject gameObject, float from, float to, float time)
	{
		return Add(LTDescr.Kind.Value, gameObject, new Vector3(from, 0f, 0f), new Vector3(to, 0f, 0f), time);
	}

	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		return Add(LTDescr.Kind.Move, gameObject, Vector3.zero, to, time);
	}

	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
	{
		return Add(LTDescr.Kind.MoveLocal, gameObject, Vector3.zero, to, time);
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		return Add(LTDescr.Kind.Scale, gameObject, Vector3.zero, to, time);
	}

	public static LTDescr delayedCall(float delayTime, Action callback)
	{
		return Add(new LTDescr { m_Kind = LTDescr.Kind.DelayedCall, m_Delay = delayTime, m_OnComplete = callback });
	}

	public static void pause(int uniqueId)
	{
		foreach (LTDescr tween in s_Tweens)
			if (tween.id == uniqueId)
				tween.m_Paused = true;
	}

	public static void resume(int uniqueId)
	{
		foreach (LTDescr tween in s_Tweens)
			if (tween.id == uniqueId)
				tween.m_Paused = false;
	}

	/// <summary>Stops the tween without calling its completion callback.</summary>
	public static void cancel(int uniqueId)
	{
		s_Tweens.RemoveAll(tween => tween.id == uniqueId);
	}

	/// <summary>Stops the tweens of that object without calling their completion callbacks.</summary>
	public static void cancel(GameObject gameObject)
	{
		s_Tweens.RemoveAll(tween => tween.m_HasGameObject && tween.m_GameObject == gameObject);
	}

	/// <summary>Stops every tween without calling its completion callback.</summary>
	public static void cancelAll()
	{
		s_Tweens.Clear();
	}
}
