/*
 * Shows the daily gem collection popup. On Show it fills the body text from the DailyPass counts,
 * sets the per-day gem label and the visible footer label, plays the show transition and spawns a
 * gem burst particle effect. Start draws the large gem icon once if none is drawn yet.
 */
using BrataRen.MergeDragons;
using I2.Loc;
using System;
using UnityEngine;

public class Component_NGUI_ModalCollectDailyGems : MonoBehaviour
{
    public UILabel BodyText;
    public UILabel Label_PlusGems;
    public GameObject Label_ComeBackTomorrow;
    public GameObject Label_CollectionComplete;
    public Component_NGUI_UITransition m_transitioner;
    public Component_NGUI_DrawnObjectIcon m_giantGemIcon;
    public UIWidget m_burstParticlesInFrontOfThis;

    void Start()
    {
        if( false == m_giantGemIcon.HasDrawnObject )
        {
            DrawnObject.CreateIcon_ForNGUI( PrefabDB.GetPrefab( "Premium_1_Root" ), m_giantGemIcon, false );
        }
    }

    /// <summary>
    /// Holds the label's template text from the first SetInfo, so later calls replace {0} in the
    /// template rather than in already filled text. Because it is static, it is shared by every
    /// instance.
    /// </summary>
    static string s_cachedPlusGemsText = string.Empty;
    public void Event_OkayClicked()
    {
        GGAnalyticsHelper.SendUIEvent("CollectDaily", "Okay");
        m_transitioner.Hide();
    }
    
    public void Show()
    {
        SetInfo();
        m_transitioner.Show();
        Globals.CreateParticlesOverUI( "ParticleRoot_GemPurchase", m_burstParticlesInFrontOfThis, m_burstParticlesInFrontOfThis.gameObject );
    }

    void SetInfo()
    {
        DailyPass daily = DailyPass.Instance;
        // Without a DailyPass instance an error is reported and the labels keep their previous
        // values.
        if( daily == null )
        {
            GuiManager.ErrorMessage( "Trying to set info for a Daily Dragon Gems collect window, but DailyPass.Instance is null." );
            return;
        }

        string text = ScriptLocalization.Script.Dialog_CollectDailyGems_Body;
        if( s_cachedPlusGemsText == string.Empty )
        {
            s_cachedPlusGemsText = Label_PlusGems.text;
        }
        // The three placeholders are days collected, days missed and days left, in that order.
        text = text.Replace( "{0}", daily.DaysCollected.ToString() );
        text = text.Replace( "{1}", daily.DaysMissed.ToString() );
        text = text.Replace( "{2}", daily.DaysLeftToCollect.ToString() );
        BodyText.text = text;

        text = s_cachedPlusGemsText;
        text = text.Replace( "{0}", daily.GemsPerDay.ToString() );
        Label_PlusGems.text = text;

        // Exactly one footer shows: collection complete when zero or fewer days are left,
        // otherwise come back tomorrow.
        Label_CollectionComplete.SetActive( daily.DaysLeftToCollect <= 0 );
        Label_ComeBackTomorrow.SetActive( daily.DaysLeftToCollect > 0 );
    }
}
