/*
 * Shows the mystic cloud lock dialog, fetching its transition lazily on the first Show. On Start
 * it draws the lock and how-to icons from PrefabDB, skipping any icon that already holds a drawn
 * object so it is not drawn twice.
 */
using UnityEngine;
using BrataRen.MergeDragons;

public class Modal_MysticCloudLock : MonoBehaviour {

	public Component_NGUI_DrawnObjectIcon m_drawnIcon_lock;
	public Component_NGUI_DrawnObjectIcon m_drawnIcon_howTo;

	private Component_NGUI_UITransition m_transitioner;

	public void Show()
	{
		if (m_transitioner == null)
		{
			m_transitioner = GetComponent<Component_NGUI_UITransition>();
		}

		m_transitioner.Show();
	}
	
	public void Hide()
	{
		m_transitioner.Hide();
	}

	void Start()
	{
		if (m_drawnIcon_lock.HasDrawnObject == false)
		{
			DrawnObject.CreateIcon_ForNGUI(
				PrefabDB.GetPrefab("MysticCloud_LockAndCloudsImage"),
				m_drawnIcon_lock);
		}
		if (m_drawnIcon_howTo.HasDrawnObject == false)
		{
			DrawnObject.CreateIcon_ForNGUI(
				PrefabDB.GetPrefab("MysticCloud_HowToUnlock"), 
				m_drawnIcon_howTo);
		}
	}
}
