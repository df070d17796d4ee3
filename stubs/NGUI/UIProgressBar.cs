// Stand-in for NGUI: UIProgressBar; keeps its value between 0 and 1 and runs its onChange delegates when it changes (nothing is drawn).
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] float m_Value = 1f;

	public float value
	{
		get { return m_Value; }
		set
		{
			float clamped = Mathf.Clamp01(value);
			if (m_Value == clamped)
				return;
			m_Value = clamped;
			EventDelegate.Execute(onChange);
		}
	}

	/// <summary>Brings the drawn bar up to the value at once; nothing is drawn here, so there is nothing to bring up.</summary>
	public void ForceUpdate()
	{
	}
}
