using UnityEngine;

/// <summary>
/// A reward disc on the sticky rewards wheel: the live event reward disc, highlighted when the wheel stops on it.
/// </summary>
public class Component_NGUI_StickyRewards_Item : Component_NGUI_LiveEvent_RewardDisc
{
    public void SetHighlight(bool highlighted)
    {
        if (highlighted)
        {
            Highlight();
        }
        else
        {
            RemoveHighlight();
        }
    }
}
