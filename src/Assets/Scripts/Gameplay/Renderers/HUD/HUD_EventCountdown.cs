/*
 * Once Init has supplied a definition, each frame writes the time until the event ends into the
 * label, using the localized during-event format. Until then, the label is left as it is.
 */
using BrataRen.MergeDragons;
using UnityEngine;

public class HUD_EventCountdown : MonoBehaviour
{
    public UILabel Label;

    private GGEventDefinition ggEventDefinition;

    public void Init(GGEventDefinition ggEventDefinition)
    {
        this.ggEventDefinition = ggEventDefinition;
    }

    private void Update()
    {
        if (ggEventDefinition != null)
        {
            Label.text = string.Format(I2.Loc.ScriptLocalization.Script.Event_Camp_Side_Button_During, GGEventDefinition.FormatTimeSpan(ggEventDefinition.GetTimeUntilEventEnds()));
        }
    }
}
