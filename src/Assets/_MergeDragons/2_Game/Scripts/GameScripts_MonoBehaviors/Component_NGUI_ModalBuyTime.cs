/*
 * Fills the buy-time popup with its gem cost and the seconds it adds, picking a localized wording
 * by the size of the time.
 */
using BrataRen.MergeDragons;
using I2.Loc;
using System;
using UnityEngine;

public class Component_NGUI_ModalBuyTime : Component_NGUI_GenericPopup
{
    public UILabel TimeAddedLabel;
    public UILabel GemCostLabel;
    public GameObject SpecialFreeBadge;

    public void SetBuyTimeData( int gemCost, int timeAdded )
    {
        // A cost of 0 turns on the free badge and shows a fixed number wrapped in NGUI
        // strikethrough tags instead of the cost.
        SpecialFreeBadge.SetActive( gemCost == 0 );
        if( gemCost == 0 )
        {
            GemCostLabel.text = string.Format( "[s] {0} [/s]", 50 );
        }
        else
        {
            GemCostLabel.text = gemCost.ToString();
        }

        System.TimeSpan t = TimeSpan.FromSeconds( timeAdded );
        // Under a minute uses the seconds form, whole minutes use the minute or minutes form, and
        // anything else shows minutes and seconds. For example, 90 gives 1 and 30, 60 uses the
        // singular form, and 120 uses the plural form with 2.
        if( timeAdded < 60 )
        {
            TimeAddedLabel.text = string.Format( ScriptLocalization.Script.GetTime_HowMuch, timeAdded );
        }
        else if( t.Seconds == 0 )
        {
            if( timeAdded == 60 )
            {
                TimeAddedLabel.text = string.Format( ScriptLocalization.Script.GetTime_HowMuch_JustMinute, t.Minutes );
            }
            else
            {
                TimeAddedLabel.text = string.Format( ScriptLocalization.Script.GetTime_HowMuch_JustMinutes, t.Minutes );
            }
        }
        else
        {
            TimeAddedLabel.text = string.Format( ScriptLocalization.Script.GetTime_HowMuch_MinutesSeconds, t.Minutes, t.Seconds );
        }
    }
}
