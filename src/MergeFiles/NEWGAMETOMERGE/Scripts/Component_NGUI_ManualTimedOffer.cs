/*
 * Shows a countdown for a timed bundle offer and opens that bundle when tapped. The timer callback
 * updates the label with the remaining time and ends the offer when its timer reports expiry.
 */
using UnityEngine;
using System;
using BrataRen.MergeDragons;

public class Component_NGUI_ManualTimedOffer : MonoBehaviour
{
    public UILabel CountdownLabel;

    BundleData currentBundle;

    public void Init()
    {
        // The offer starts hidden.
        gameObject.SetActive(false);
    }

    public void OnButtonClicked()
    {
        // Taps do nothing while no bundle is set.
        if (currentBundle != null)
            InLevel_UIEventHandler.Instance.ShowTimedBundle(currentBundle);
    }

    void TimerListener(string i_timerID, double i_duration, double i_remaining, EnumTimerStatus i_timerStatus)
    {
        // An expired status ends the offer; any other status only refreshes the countdown text.
        if(i_timerStatus == EnumTimerStatus.EXPIRED)
        {
            StopTimerForCurrentBundle();
        }
        else
        {
            CountdownLabel.text = GGEventDefinition.FormatTimeSpanWithUnits(TimeSpan.FromSeconds(i_remaining));
        }
    }

    void StopTimerForCurrentBundle()
    {
        if (currentBundle != null)
        {
            // Writes a value under the bundle's ID in the services database, stops that bundle's
            // timer and hides the offer.
            GGServices.GetDB().SetInt(currentBundle.ID, 3, false);
            GGServices.GetBundleManager().StopBundleTimer(currentBundle.ID);
            gameObject.SetActive(false);
        }
    }
}
