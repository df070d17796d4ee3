/*
 * Drives a HUD side button for a timed event. The button starts offline with a localized offline
 * label and switches to live updates once Init receives a non-null event definition. Every frame
 * after that, the label shows the time to the event's start or end, and the rays and green timer
 * background appear only while the event is Live. Calling SetOffline(false) needs a definition
 * stored by Init first, since UpdateTime reads it.
 */
using BrataRen.MergeDragons;
using UnityEngine;

public class EventButton : MonoBehaviour
{
    public UILabel Label;
    public GameObject Rays;
    public UISprite TimerBackground;

    private GGEventDefinition ggEventDefinition;
    private bool isOffline;

    private void Awake()
    {
        SetOffline(true);
    }

    /// <summary>
    /// UpdateTime runs here and again inside SetOffline(false). With a null argument the button
    /// stays offline.
    /// </summary>
    public void Init(GGEventDefinition ggEventDefinition)
    {
        if (ggEventDefinition != null)
        {
            this.ggEventDefinition = ggEventDefinition;
            UpdateTime();
            SetOffline(false);
        }
    }

    public bool GetIsOffline()
    {
        return isOffline;
    }

    public void SetOffline(bool isOffline)
    {
        this.isOffline = isOffline;
        if (this.isOffline)
        {
            Label.text = I2.Loc.ScriptLocalization.Script.Event_Camp_Side_Button_Offline;
        }
        else
        {
            UpdateTime();
        }
    }

    private void Update()
    {
        if (!isOffline)
        {
            UpdateTime();

            Rays.SetActive(ggEventDefinition.GetEventState() == GGEventDefinition.EventState.Live);

            if (ggEventDefinition.GetEventState() == GGEventDefinition.EventState.Live) {
                TimerBackground.spriteName = "timer_BG_green";
            }
            else {
                TimerBackground.spriteName = "LiveEventToolTip";
            }
        }
        else
        {
            Rays.SetActive(false);
            TimerBackground.spriteName = "LiveEventToolTip";
        }
    }

    /// <summary>
    /// Finished blanks the label. States without a case keep whatever text was last written.
    /// </summary>
    private void UpdateTime()
    {
        switch (ggEventDefinition.GetEventState())
        {
            case GGEventDefinition.EventState.Countdown:
                Label.text = string.Format(I2.Loc.ScriptLocalization.Script.Event_Camp_Side_Button_Before, GGEventDefinition.FormatTimeSpan(ggEventDefinition.GetTimeUntilEventStarts()));
                break;

            case GGEventDefinition.EventState.Live:
                Label.text = string.Format(I2.Loc.ScriptLocalization.Script.Event_Camp_Side_Button_During, GGEventDefinition.FormatTimeSpan(ggEventDefinition.GetTimeUntilEventEnds()));
                break;

            case GGEventDefinition.EventState.Finished:
                Label.text = string.Empty;
                break;
        }
    }

    public void DisableEvents()
    {
        gameObject.SetActive(false);
    }

}
