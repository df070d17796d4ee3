// Stand-in for LeanTween: LTDescr, one tween: what it moves from where to where, over how long, after what delay, along which curve, and whom it tells.
using System;
using UnityEngine;

public class LTDescr
{
	internal enum Kind
	{
		Value,
		Move,
		MoveLocal,
		Scale,
		DelayedCall
	}

	internal Kind m_Kind;
	internal GameObject m_GameObject;
	internal bool m_HasGameObject;
	internal Vector3 m_From;
	internal Vector3 m_To;
	internal float m_Time;
	internal float m_Passed;
	internal float m_Delay;
	internal bool m_Paused;
	internal bool m_Started;
	internal LeanTweenType m_Ease = LeanTweenType.linear;
	internal Action<float> m_OnUpdate;
	internal Action m_OnComplete;

	public int id { get; internal set; }

	public LTDescr setOnUpdate(Action<float> onUpdate)
	{
		m_OnUpdate = onUpdate;
		return this;
	}

	public LTDescr setOnComplete(Action onComplete)
	{
		m_OnComplete = onComplete;
		return this;
	}

	public LTDescr setDelay(float delay)
	{
		m_Delay = delay;
		return this;
	}

	public LTDescr setEase(LeanTweenType ease)
	{
		m_Ease = ease;
		return this;
	}

	/// <summary>Moves the tween on by a frame; true once it has reached its end (and told its completion callback).</summary>
	internal bool Step(float deltaTime)
	{
		if (m_Delay > 0f)
		{
			m_Delay -= deltaTime;
			if (m_Delay > 0f)
				return false;
			deltaTime = -m_Delay;
		}
		if (!m_Started)
		{
			m_Started = true;
			Begin();
		}
		m_Passed += deltaTime;
		float ratio = m_Time > 0f ? Mathf.Clamp01(m_Passed / m_Time) : 1f;
		if (m_Kind != Kind.DelayedCall)
		{
			float eased = Ease(m_Ease, ratio);
			Vector3 now = m_From + (m_To - m_From) * eased;
			switch (m_Kind)
			{
				case Kind.Value:
					if (m_OnUpdate != null)
						m_OnUpdate(now.x);
					break;
				case Kind.Move:
					m_GameObject.transform.position = now;
					break;
				case Kind.MoveLocal:
					m_GameObject.transform.localPosition = now;
					break;
				case Kind.Scale:
					m_GameObject.transform.localScale = now;
					break;
			}
		}
		if (ratio < 1f)
			return false;
		if (m_OnComplete != null)
			m_OnComplete();
		return true;
	}

	/// <summary>A moving tween starts from where its object is when its delay is over.</summary>
	void Begin()
	{
		if (m_Kind == Kind.Move)
			m_From = m_GameObject.transform.position;
		else if (m_Kind == Kind.MoveLocal)
			m_From = m_GameObject.transform.localPosition;
		else if (m_Kind == Kind.Scale)
			m_From = m_GameObject.transform.localScale;
	}

	static float Ease(LeanTweenType ease, float t)
	{
		switch (ease)
		{
			case LeanTweenType.easeOutQuad:
				return -t * (t - 2f);
			case LeanTweenType.easeInOutQuad:
				return t < 0.5f ? 2f * t * t : -2f * t * t + 4f * t - 1f;
			case LeanTweenType.easeInOutCubic:
				return t < 0.5f ? 4f * t * t * t : 1f + 4f * (t - 1f) * (t - 1f) * (t - 1f);
			case LeanTweenType.easeOutBack:
				const float overshoot = 1.70158f;
				float u = t - 1f;
				return u * u * ((overshoot + 1f) * u + overshoot) + 1f;
			default:
				return t;
		}
	}
}
