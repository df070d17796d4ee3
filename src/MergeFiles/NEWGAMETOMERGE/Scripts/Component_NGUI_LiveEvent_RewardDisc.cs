/*
 * One reward disc in a live-event track: it draws its reward icon, shows a tick when completed and
 * a highlight when selected, and reports clicks to whoever set its callback.
 */
using UnityEngine;
using BrataRen.MergeDragons;

public class Component_NGUI_LiveEvent_RewardDisc : MonoBehaviour
{
    public int tier;
    public Component_NGUI_DrawnObjectIcon rewardIcon;
    public GameObject tickImage;
    public GameObject highlight;

    /// <summary>
    /// Invoked with this disc on click; clicks are ignored while no callback is set.
    /// </summary>
    public System.Action<Component_NGUI_LiveEvent_RewardDisc> clickCallback;

    public void OnClick()
    {
        if (clickCallback != null)
        {
            clickCallback(this);
        }
    }

    public void SetRewardIcon(string rewardId)
    {
        // Looks up the prefab by reward ID and draws it in the back render queue, not anchored to
        // the bottom of its bounds.
        DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(rewardId), rewardIcon, anchorToBottomOfBounds: false, renderQueueModifier: RenderQueueModifierID.BACK);
        rewardIcon.enabled = true;
    }

    public void ShowCompleted()
    {
        tickImage.gameObject.SetActive(true);
    }

    public void ShowUncompleted()
    {
        tickImage.gameObject.SetActive(false);
    }

    public void Highlight()
    {
        highlight.SetActive(true);
    }

    public void RemoveHighlight()
    {
        highlight.SetActive(false);
    }
}
