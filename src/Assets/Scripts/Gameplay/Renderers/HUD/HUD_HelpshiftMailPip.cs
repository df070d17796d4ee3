/*
 * Shows its child sprites as a mail pip while Helpshift reports unread notifications. Start hides
 * the sprites, subscribes to count changes on the delegate singleton, then asks the SDK for the
 * count. A count above zero shows the sprites. A count of zero hides them and destroys this
 * component, and OnDestroy then unsubscribes.
 */
using Helpshift;
using UnityEngine;

public class HUD_HelpshiftMailPip : MonoBehaviour
{
    private UISprite[] renderers;
    
    private void Start()
    {
        this.renderers = this.GetComponentsInChildren<UISprite>();
        HideSprites();

        Singleton<GGHelpshiftDelegate>.Instance.SubscribeToNotificationCountChange(Event_HasNumberOfMessagesChanged);
        PollForMessages();
    }

    private void OnDestroy()
    {
        Singleton<GGHelpshiftDelegate>.Instance.UnsubscribeToNotificationCountChange(Event_HasNumberOfMessagesChanged);
    }
    
    public void Event_HasNumberOfMessagesChanged(int numMessages)
    {
        Event_HasMessagesPollCompleted(numMessages > 0);
    }

    public void Event_HasMessagesPollCompleted(bool hasMessages)
    {
        if (hasMessages)
        {
            ShowSprites();
        }
        else
        {
            this.HideSprites();
            UnityEngine.Object.Destroy(this);
        }
    }
    
    private void PollForMessages()
    {
        HelpshiftSdk.getInstance().getNotificationCount(
            true
        );
    }
    
    private void HideSprites()
    {
        this.ToggleSprites(false);
    }

    private void ShowSprites()
    {
        this.ToggleSprites(true);
    }

    /// <summary>
    /// renderers is null only before Start has filled it; in that case the component destroys
    /// itself instead of toggling.
    /// </summary>
    private void ToggleSprites(bool on)
    {
        if (this.renderers == null)
        {
            UnityEngine.Object.Destroy(this);
            return;
        }

        foreach (UISprite sprit in this.renderers)
        {
            sprit.enabled = on;
        }
    }
}
