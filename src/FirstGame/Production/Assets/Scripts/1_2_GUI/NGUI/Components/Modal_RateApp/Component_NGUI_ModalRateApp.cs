/*
 * Shows a rate-the-app modal with a reward amount, a stretched backdrop and a dragon icon. Each of
 * the three answers logs a UI event, forwards the choice to UniRate by SendMessage, records it
 * with Track and closes the modal. Yes and No also hide the world map's rate button, and Yes shows
 * a thank-you modal.
 */
using UnityEngine;

public class Component_NGUI_ModalRateApp : MonoBehaviour
{
    public Component_NGUI_UITransition 			    m_uiTransitioner;
    public UISprite 							    m_screenBackdrop;
	public Component_NGUI_DrawnObjectIcon		    m_dragonIcon;
    public Component_NGUI_DrawnObjectIcon           m_premiumIcon;
    public UILabel                                  m_rewardAmountLabel;

    private const int k_RATE_REWARD = 55;

    private void Start()
    {
        m_rewardAmountLabel.text = "+" + k_RATE_REWARD.ToString();
        GuiManager.StretchBackdropSpriteAcrossScreen(m_screenBackdrop, Singleton<UIPanelManager>.Instance.ModalPanel.transform);

		// Draws the dragon only if the icon is empty, so a restarted modal does not add a second
		// one.
		if(m_dragonIcon.HasDrawnObject == false)
		{
			DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab("Dragon_Crimson_1_Root"), m_dragonIcon, true);
		}
    }

    public void Show()
    {
        m_uiTransitioner.Show();
    }

    public void Hide()
    {
        m_uiTransitioner.Hide();
    }


    /// <summary>
    /// The rate button exists only on the world map. In any other state, an error message is shown
    /// instead.
    /// </summary>
    private void HideRateButton()
    {
        if(Game.GameState == GameStateID.WorldMap)
        {
            Singleton<WorldMap_UIEventHandler>.Instance.HideRateButton();
        }
        else
        {
            GuiManager.ErrorMessage("UniRate Dialog was up and the Rate button was pressed, but we aren't in the World Map?");
        }
    }

    public void Event_Button_No()
    {
        BrataRen.MergeDragons.GGAnalyticsHelper.SendUIEvent("RateApp", "No");
        HideRateButton();
        UniRate.Instance.SendMessage("UniRateUserDeclinedPrompt");
		Track.RatingPopUp_Never();
        Hide();
    }

    public void Event_Button_Yes()
     {
        BrataRen.MergeDragons.GGAnalyticsHelper.SendUIEvent("RateApp", "Yes");
        HideRateButton();
        UniRate.Instance.SendMessage("UniRateUserWantToRate");
        Track.RatingPopUp_Okay();
        Hide();
        GuiManager.ShowModal_1Button(I2.Loc.ScriptLocalization.Script.Dialog_Rate_Success_Title, I2.Loc.ScriptLocalization.Script.Dialog_Rate_Success_Body);
   }

    public void Event_Button_RemindMe()
    {
        BrataRen.MergeDragons.GGAnalyticsHelper.SendUIEvent("RateApp", "RemindMe");
        UniRate.Instance.SendMessage("UniRateUserWantRemind");
        Track.RatingPopUp_RemindMe();
        Hide();
    }

   /// <summary>
   /// Closing the box counts as a remind-me answer.
   /// </summary>
   public void Event_CloseBoxPressed() {
     Event_Button_RemindMe();
   }
}
