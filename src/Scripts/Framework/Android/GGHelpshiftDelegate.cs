/*
 * Receives Helpshift SDK events and passes the unread notification count on to subscribers. It
 * also registers push notifications when a conversation starts, and asks the SDK for a fresh count
 * when a session ends.
 */
using System;
using UnityEngine;
using Helpshift;

// The "wrapper" class that communicates with the native SDK.
public class GGHelpshiftDelegate : Singleton<GGHelpshiftDelegate>
{
    private Action<int> onNotificationCountChanged;

    public void newConversationStarted(string newConversationMessage)
    {
        BrataRen.MergeDragons.GGServices.GetPushNotification().Register();
    }

    public void didReceiveNotificationCount(string countString)
    {
        int result = -1;
        // TryParse overwrites result with 0 when parsing fails, so a null or non-numeric string
        // reaches subscribers as 0, not -1.
        int.TryParse(countString, out result);

        if (onNotificationCountChanged != null)
        {
            onNotificationCountChanged(result);
        }
    }

    public void helpshiftSessionEnded()
    {
        UnityEngine.Debug.Log("Helpshit Session Ended");
        HelpshiftSdk.getInstance().getNotificationCount(true);
    }

    public void SubscribeToNotificationCountChange(Action<int> callback)
    {
        onNotificationCountChanged += callback;
    }

    public void UnsubscribeToNotificationCountChange(Action<int> callback)
    {
        onNotificationCountChanged -= callback;
    }
}
