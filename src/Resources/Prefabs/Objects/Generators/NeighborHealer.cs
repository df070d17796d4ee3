/*
 * Drives a one-shot heal pulse for a DrawnObject. Once the object is alive, it waits out a delay,
 * plays a particle effect and sound, and waits again. It then marks itself dying and heals the
 * neighbors of its anchor cell. Update advances this state machine on each unpaused frame, while
 * NeighborWasHealed and Tapped are outside entry points that revive the object or skip the first
 * wait.
 */
using UnityEngine;

public class Component_NeighborHealer : MonoBehaviour
{
	bool m_initialized = false;

	DrawnObject m_drawnObject;

	/// <summary>
	/// Starts at the enum's zero value. Tapped compares the integer values of the states, so it
	/// relies on them being declared in the order they run.
	/// </summary>
	NeighborHealStateID m_state = 0;

	/// <summary>
	/// Holds the 10 second wait before the pulse; PlayVFX reuses the same timer for the 0.75 second
	/// wait before the heal.
	/// </summary>
	Timer m_delayTimer = new Timer(10.0f);

	bool IsSelfHealed { get { return (! m_drawnObject.Dead); } }
	/// <summary>
	/// Removes this component when there is no DrawnObject or when the object is only an icon, so
	/// Update never runs on icons or with a null m_drawnObject.
	/// </summary>
	void Start()
	{
		m_drawnObject = GetComponent<DrawnObject>();
		if (m_drawnObject == null)
		{
			GuiManager.ErrorMessage("Component_NeighborHealer couldn't find DrawnObject.");
			Destroy(this);
		}
		else if (m_drawnObject.IsIcon)
		{
			Destroy(this);
		}
	}

	/// <summary>
	/// Runs on the first eligible Update rather than in Start. An object that is already alive then
	/// begins its countdown, while a dead one stays put until NeighborWasHealed revives it.
	/// </summary>
	void Init()
	{
		if (IsSelfHealed)
		{
			m_state = NeighborHealStateID.CountDownBeforeVFX;
		}
		
		m_initialized = true;
	}

	void Update()
	{
		if (Game.IsSimulationPaused())	{ return; }
		if (m_drawnObject.IsDying())	{ return; }

		if (! m_initialized)
		{
			Init(); return;
		}


		if (m_state == NeighborHealStateID.NotHealed)
		{

		}
		else if (m_state == NeighborHealStateID.CountDownBeforeVFX)
		{
			if (m_delayTimer.Going)
			{
				m_delayTimer.Update(Time.deltaTime);
			}
			else
			{
				m_state = NeighborHealStateID.PlayVFX;
			}
		}
		else if (m_state == NeighborHealStateID.PlayVFX)
		{
			Globals.CreateFromPrefabAt("ParticleRoot_NeighborHealPulse", m_drawnObject.Root.transform.position);
			Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_ActivateNeighborHealerWoosh, m_drawnObject.gameObject);

			m_state = NeighborHealStateID.CountDownToHeal;
			m_delayTimer.Set(0.75f);
		}
		else if (m_state == NeighborHealStateID.CountDownToHeal)
		{
			if (m_delayTimer.Going)
			{
				m_delayTimer.Update(Time.deltaTime);
			}
			else
			{
				HealNeighbors();
			}
		}
		else if (m_state == NeighborHealStateID.Done)
		{

		}

	}

	public void NeighborWasHealed()
	{
		if (m_drawnObject.IsDying()) { return; }

		if (! IsSelfHealed)
		{
			HealSelf();
			m_state = NeighborHealStateID.CountDownBeforeVFX;
		}
	}

	public void Tapped()
	{
		// Only moves the state forward: a tap during the first wait jumps straight to the pulse,
		// while taps during or after the pulse are ignored.
		if ((int)m_state < (int)NeighborHealStateID.PlayVFX)
		{
			m_state = NeighborHealStateID.PlayVFX;
		}
	}

	void HealSelf()
	{
		if (m_drawnObject.m_metaCell == null)
		{
			GuiManager.ErrorMessage("Neighbor Healer had a null meta cell. " + m_drawnObject);
			return;
		}
		// Only single-cell objects are healed here; any other area logs an error and leaves the
		// cell unhealed, although NeighborWasHealed still starts the countdown afterwards.
		if (m_drawnObject.m_metaCell.Area != 1)
		{
			GuiManager.ErrorMessage("Neighbor Healer had a meta cell with area not 1. This case is not handled yet. " + m_drawnObject + ", " + m_drawnObject.m_metaCell);
			return;
		}
		m_drawnObject.m_metaCell.Anchor.TryInstantHeal();
	}

	void HealNeighbors()
	{
		// Once the object counts as dying, Update returns early on later frames, so this method is
		// meant to run a single time.
		m_drawnObject.TrySetToSetToDying(DeathReasonID.PurposeFulfilled);
		bool healedSomething = m_drawnObject.m_metaCell.Anchor.TryInfiniteHealNeighbors();
		if (healedSomething)
		{
			Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_ActivateNeighborHealer, m_drawnObject.gameObject);
		}
		m_state = NeighborHealStateID.Done;
	}
}
