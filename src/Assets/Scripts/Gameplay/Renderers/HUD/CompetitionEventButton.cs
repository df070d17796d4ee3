/*
 * Drives a HUD side button for a competition event. It starts offline with a localized offline
 * label, and once Init gets a non-null competition definition it refreshes every frame. Each
 * Update rewrites the timer text from the competition state. It shows the rays and the green timer
 * background only while the competition is Live. It also refreshes the lives count from
 * Currencies.Life, whether or not the button is offline. SetOffline(false) needs Init to have
 * stored a definition first, because UpdateTime reads it.
 */
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.BrataRen.Game;
using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;
using UnityEngine;

public class CompetitionEventButton : MonoBehaviour
{
    public UILabel Label;
    public GameObject Rays;
    public UISprite TimerBackground;
    public UILabel LivesLeftLabel;

    private GGCompetitionDefinition ggEventDefinition;
    private bool isOffline;

    /// <summary>
    /// Runs before Init, so the button shows the offline text until a definition arrives.
    /// </summary>
    private void Awake()
    {
        SetOffline(true);
    }

    /// <summary>
    /// A null definition leaves the button offline and the stored definition unchanged.
    /// </summary>
    public void Init(GGCompetitionDefinition ggEventDefinition)
    {
        if (ggEventDefinition != null)
        {
            this.ggEventDefinition = ggEventDefinition;
            UpdateTime();
            SetOffline(false);
            LivesLeftLabel.text = Currencies.Life.ToString();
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

    /// <summary>
    /// State is read twice per frame, once for the rays and once for the background sprite.
    /// </summary>
    private void Update()
    {
        if (!isOffline)
        {
            UpdateTime();

            Rays.SetActive(ggEventDefinition.GetCompetitionState() == GGCompetitionDefinition.CompetitionState.Live);

            if (ggEventDefinition.GetCompetitionState() == GGCompetitionDefinition.CompetitionState.Live) {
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

        LivesLeftLabel.text = Currencies.Life.ToString();
    }

    /// <summary>
    /// Countdown shows the time until start and Live shows the time until end, each put into a
    /// localized format string. Finished clears the label. Any other state leaves the previous text
    /// in place.
    /// </summary>
    private void UpdateTime()
    {
        switch (ggEventDefinition.GetCompetitionState())
        {
            case GGCompetitionDefinition.CompetitionState.Countdown:
                Label.text = string.Format(I2.Loc.ScriptLocalization.Script.Event_Camp_Side_Button_Before, GGEventDefinition.FormatTimeSpan(ggEventDefinition.GetTimeUntilEventStarts()));
                break;

            case GGCompetitionDefinition.CompetitionState.Live:
                Label.text = string.Format(I2.Loc.ScriptLocalization.Script.Event_Camp_Side_Button_During, GGEventDefinition.FormatTimeSpan(ggEventDefinition.GetTimeUntilEventEnds()));
                break;

            case GGCompetitionDefinition.CompetitionState.Finished:
                Label.text = string.Empty;
                break;
        }
    }

    public void DisableEvents()
    {
        gameObject.SetActive(false);
    }

}
