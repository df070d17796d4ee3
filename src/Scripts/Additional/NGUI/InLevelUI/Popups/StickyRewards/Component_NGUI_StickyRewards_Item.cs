#if NGUI
using UnityEngine;

public class Component_NGUI_StickyRewards_Item : MonoBehaviour
{
	public Component_NGUI_DrawnObjectIcon rewardIcon;
	public GameObject highlight;

	public void SetHighlight(bool isHighlighted)
	{
		highlight.SetActive(isHighlighted);

		if (isHighlighted)
		{
			rewardIcon.Punch();
		}
	}

	public void SetRewardIcon(string rewardId)
	{
		DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(rewardId), rewardIcon, false, true, RenderQueueModifierID.FRONT);
		rewardIcon.enabled = true;
	}
}
#endif
