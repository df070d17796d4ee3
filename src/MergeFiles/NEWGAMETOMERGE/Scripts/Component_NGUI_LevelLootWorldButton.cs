/*
 * Shows a HUD button with the current level's reward count, and opens a modal through its
 * transitioner when it is pressed. The static count and the static Instance let other code reset
 * the count or reveal the button later without holding a reference to it.
 */
using UnityEngine;
using BrataRen.MergeDragons;

public class Component_NGUI_LevelLootWorldButton : MonoBehaviour 
{
    public static Component_NGUI_LevelLootWorldButton Instance;

    //-------[PUBLIC MEMBERS]--------
    public UILabel m_labelCount;
    public Component_NGUI_UITransition m_transitionerForModal;

    /// <summary>
    /// ClearLevelLootCount resets the count to 0; Awake hides the button for 0 or negative counts,
    /// and ShowIfHidden prints a negative count as an empty label.
    /// </summary>
    public static int CurrentLevelRewardCount = -1; // use negative as flag for not a level

    public static void ClearLevelLootCount()
    {
        CurrentLevelRewardCount = 0;
    }

    void Awake()
    {
        // Instance is set before the object may deactivate itself, so ShowIfHidden can still find
        // it and reactivate it; Start then fills the label on its first activation.
        Instance = this;

        //Kind of a hack. Would be better (and not slower) to toggle this from outside.
        if (CurrentLevelRewardCount < 1)
        {
            gameObject.SetActive(false);
        }
    }

    private void Start()
    {
        m_labelCount.text = CurrentLevelRewardCount.ToString();
    }

    //--------------------[EVENT PROCESSORS]-----------------
    public void Event_Pressed()
    {
        GGAnalyticsHelper.SendUIEvent( "HUD", "LootWorldButton" );
        m_transitionerForModal.Show();
    }

    private void OnDestroy()
    {
        // Clearing Instance makes ShowIfHidden a no-op once the button has been destroyed.
        Instance = null;
    }

    public static void ShowIfHidden()
    {
        if (Instance == null || Instance.gameObject == null)
        {
            return;
        }

        if (CurrentLevelRewardCount < 0)
        {
            Instance.m_labelCount.text = string.Empty;
        }
        else
        {
            Instance.m_labelCount.text = CurrentLevelRewardCount.ToString();
        }

        // Reactivates the button even if Awake hid it, then plays a punch-scale tween on it.
        Instance.gameObject.SetActive(true);

        Tween.PunchScale(Instance.gameObject, "PunchRewardChestIconCount");
    }
}
