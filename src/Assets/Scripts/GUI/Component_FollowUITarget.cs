using UnityEngine;

/// <summary>
/// Keeps an effect in the world over a piece of the UI: each frame it moves the effect to where the UI piece shows
/// on the UI effects camera. The effect goes when the UI piece does.
/// </summary>
public class Component_FollowUITarget : MonoBehaviour
{
	private GameObject m_follower;
	private GameObject m_uiTarget;

	public void Init(GameObject follower, GameObject uiTarget)
	{
		m_follower = follower;
		m_uiTarget = uiTarget;
	}

	void LateUpdate()
	{
		if (m_follower == null)
		{
			return;
		}

		if (m_uiTarget == null)
		{
			Destroy(m_follower);
			return;
		}

		m_follower.transform.position = GuiManager.GetUIParticleWorldSpacePositionOfGUI(m_uiTarget);
	}
}
