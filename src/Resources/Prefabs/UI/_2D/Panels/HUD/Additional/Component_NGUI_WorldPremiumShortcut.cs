using UnityEngine;
using BrataRen.MergeDragons;
public class Component_NGUI_WorldPremiumShortcut : MonoBehaviour
{
	/// <summary>
	/// Checked only once, in Awake. Nothing here shows the shortcut again when the star total later
	/// reaches 30.
	/// </summary>
	static int k_LEVEL_STARS_TO_UNLOCK = 30;
	public Component_NGUI_DrawnObjectIcon m_mainIcon;
	
	void Awake()
	{
		if (LevelDataManager.TotalLevelStarsEarned < k_LEVEL_STARS_TO_UNLOCK)
		{
			gameObject.SetActive(false);
		}
	}

	void Start()
	{
		// Builds the icon only if none exists yet, so re-running Start does not stack icons.
		if (!m_mainIcon.HasDrawnObject)
		{
			//This is a bit of a hack, we are creating the 'Large' variant of this pack to create and animate the prefab, but the
			//shortcut is designed to work with the smaller 'Small' variant of the pack. In the offer system, we actually want the
			//Small and Large variants to use the same prefab, with a different color scheme.
			DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab("PremiumPack_Large"), m_mainIcon, false);
		}
	}

	public void Event_Tapped()
	{
		GGAnalyticsHelper.SendUIEvent("World", "PremiumShortcut");
		Component_NGUI_PremiumCurrencyMenu.TriggerMenu(false);
	}

}
