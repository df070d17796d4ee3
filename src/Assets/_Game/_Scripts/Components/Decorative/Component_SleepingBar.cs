/*
 * Shows a rewarded-video wake-up button on a sleeping bar. A static field lets only one bar own
 * the visible button at a time: showing claims it and stores the home, and hiding releases it. A
 * click asks for confirmation. Confirming plays a rewarded video whose completion callback wakes
 * dragons in the stored home. Each step sends a funnel analytics event. The button hides itself
 * once any monster is active.
 */
using UnityEngine;
using BrataRen.MergeDragons;

public class Component_SleepingBar : MonoBehaviour
{
    /// <summary>
    /// The bar that currently owns the visible button, or null when no bar shows it.
    /// </summary>
    public static Component_SleepingBar activeRewardedVideoButton;

    [SerializeField]
    private GameObject rewardedVideoButton;

    private Component_MonsterHome showingForHome;

    void Awake()
    {
        // Every bar except the current owner starts with its button hidden.
        if (activeRewardedVideoButton != this)
        {
            rewardedVideoButton.SetActive(false);
        }
    }

    public void ShowRewardedVideoButton(Component_MonsterHome forHome)
    {
        // Does nothing while any bar, this one included, already owns the button.
        if (activeRewardedVideoButton == null)
        {
            GGAnalyticsHelper.SendRewardedFunnelEvent("wake_up", "visible");
            rewardedVideoButton.SetActive(true);
            showingForHome = forHome;
            activeRewardedVideoButton = this;
        }
    }

    public void HideRewardedVideoButton()
    {
        rewardedVideoButton.SetActive(false);
        showingForHome = null;
        if (activeRewardedVideoButton == this)
        {
            activeRewardedVideoButton = null;
        }
    }

    public void OnRewardedButtonClicked()
    {
        GGAnalyticsHelper.SendRewardedFunnelEvent("wake_up", "click");
        string title = I2.Loc.ScriptLocalization.Script.Rewarded_Dragon_Sleep_Ask_Title;
        string description = I2.Loc.ScriptLocalization.Script.Rewarded_Dragon_Sleep_Ask_Description;
        string confirmText = I2.Loc.ScriptLocalization.Script.Rewarded_Ask_Confirm_Button;
        GuiManager.ShowModal_2Button(title, description, confirmText, 
            I2.Loc.ScriptLocalization.Script.Button_Cancel, WatchRewardedVideoConfirmed, null, WatchRewardedVideoCancelled);
    }

    private void WatchRewardedVideoConfirmed()
    {
        GGAnalyticsHelper.SendRewardedFunnelEvent("wake_up", "confirm");
        // The home goes in as data and comes back in the callback, and the tag check ignores
        // results meant for other videos.
        GGAds.ShowRewardedVideo("wake_dragons", showingForHome, (tag, data) => 
        {
            if (tag.Equals("wake_dragons"))
            {
                GGAnalyticsHelper.SendRewardedFunnelEvent("wake_up", "success");
                Component_MonsterHome home = data as Component_MonsterHome;
                if (home != null)
                {
                    // The integer Random.Range excludes its upper bound, so this wakes 3, 4 or 5
                    // dragons.
                    home.ForceWakeUpDragons(Random.Range(3, 6));
                }
                // Clears only the stored home; the static owner and the visible button stay until
                // Hide runs.
                showingForHome = null;
            }
        });
    }

    private void WatchRewardedVideoCancelled()
    {
        GGAnalyticsHelper.SendRewardedFunnelEvent("wake_up", "cancel");
    }

    void Update()
    {
        // Hides the button as soon as any monster is active again.
        if (rewardedVideoButton.activeSelf && Monster.ActiveMonsters.Count > 0)
        {
            HideRewardedVideoButton();
        }
    }

    void OnDestroy()
    {
        // Releases the static slot, so a destroyed bar doesn't block other bars from showing the
        // button.
        if (activeRewardedVideoButton == this)
        {
            HideRewardedVideoButton();
        }
    }
}
