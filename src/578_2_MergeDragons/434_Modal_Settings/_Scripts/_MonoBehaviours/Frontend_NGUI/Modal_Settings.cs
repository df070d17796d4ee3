/*
 * Settings modal. On enable it copies each setting's current value from the audio, music,
 * notification, tracking and Game stores into its toggle buttons, and it listens for language
 * popup changes only while enabled. Most toggle handlers send a UI analytics event, write the
 * toggle's state back to its store, report the change to Track and play an on or off sound.
 * Several buttons hide this modal before opening another dialog, such as reset tutorial, restore
 * purchases, data, child mode, battery and email. Actions that need a confirmation run later
 * through callbacks passed to GuiManager.
 */
using BrataRen.Framework.Core.App;
using BrataRen.MergeDragons;
using UnityEngine;
using I2.Loc;

public class Modal_Settings : MonoBehaviour
{
  // External References.
  public Component_NGUI_UITransition m_transitioner;
  public ToggleButton m_soundToggle;
  public ToggleButton m_musicToggle;
  public ToggleButton m_dataToggle;
  public ToggleButton m_tutorialToggle;
  public ToggleButton m_childModeToggle;
  public ToggleButton m_tapConfirmToggle;
  public ToggleButton m_notificationsToggle;
  public ToggleButton m_campAutonomyToggle;
  public ToggleButton m_campMergeRequiresOverlapToggle;
  public ToggleButton m_campAllowChainReactionsToggle;
  public GameObject m_scrollArea;
  /// <summary>
  /// Only one of these two containers is visible: the data toggle when the notifications feature is
  /// off, and the notifications toggle when it is on.
  /// </summary>
  public GameObject dataToggleContainer;
  public GameObject notificationsToggleContainer;
  public Component_NGUI_UITransition m_childModeTransitioner;
  public Component_NGUI_UITransition m_batteryLifeTransitioner;
  public UIPopupList m_languagePopup;
  public UILabel m_versionLabel;

  // Overrides /////////////////////////////////////////////////
  #region Overrides
  private void OnEnable()
  {
    // The toggles are refreshed from their stores each time the modal is enabled, so changes made
    // elsewhere while it was hidden show up.
    m_soundToggle.Turn(Singleton<AudioManager>.Instance.IsSoundOn);
    m_musicToggle.Turn(Singleton<MusicManager>.Instance.IsMusicOn);    
    m_notificationsToggle.Turn(Game.Instance.Notifications.isLocalNotificationsOn);
    m_dataToggle.Turn(Track.Enabled);
    m_tutorialToggle.Turn(Game.TutorialOn);
    m_childModeToggle.Turn(Game.ChildModeOn);
    m_campAutonomyToggle.Turn(Game.CampAutonomyOn);
    m_tapConfirmToggle.Turn(Game.TapConfirmSettingOn);
    m_campMergeRequiresOverlapToggle.Turn(Game.CampMergeRequiresOverlapToInitiate);
    m_campAllowChainReactionsToggle.Turn(Game.CampAllowChainReactions);
    // The version text is v followed by the app version, then a space, b and the build number.
    m_versionLabel.text = string.Format("v{0} b{1}", GGApp.AppVersion, GGApp.AppBuildNumber);
    dataToggleContainer.SetActive(!Game.Instance.Notifications.isFeatureEnabled);
    notificationsToggleContainer.SetActive(Game.Instance.Notifications.isFeatureEnabled);
    // Paired with the Remove in OnDisable, so OnLanguageChange is subscribed only while the modal
    // is enabled.
    EventDelegate.Add(m_languagePopup.onChange, OnLanguageChange);
  }

  private void OnDisable()
  {
    EventDelegate.Remove(m_languagePopup.onChange, OnLanguageChange);
  }

  /// <summary>
  /// Re-reads the same toggle states and container visibility as OnEnable, without the version
  /// label or the subscription, after the language popup changes.
  /// </summary>
  public void OnLanguageChange()
  {
    m_soundToggle.Turn(Singleton<AudioManager>.Instance.IsSoundOn);
    m_musicToggle.Turn(Singleton<MusicManager>.Instance.IsMusicOn);
    m_notificationsToggle.Turn(Game.Instance.Notifications.isLocalNotificationsOn);
    m_dataToggle.Turn(Track.Enabled);
    m_tutorialToggle.Turn(Game.TutorialOn);
    m_childModeToggle.Turn(Game.ChildModeOn);
    m_campAutonomyToggle.Turn(Game.CampAutonomyOn);
    m_tapConfirmToggle.Turn(Game.TapConfirmSettingOn);
    m_campMergeRequiresOverlapToggle.Turn(Game.CampMergeRequiresOverlapToInitiate);
    m_campAllowChainReactionsToggle.Turn(Game.CampAllowChainReactions);
    dataToggleContainer.SetActive(!Game.Instance.Notifications.isFeatureEnabled);
    notificationsToggleContainer.SetActive(Game.Instance.Notifications.isFeatureEnabled);
  }
  #endregion

  // Methods ///////////////////////////////////////////////////
  #region Public Methods
  public void Show()
  {
    m_transitioner.Show();
  }
  #endregion

  #region Private Methods
  /// <summary>
  /// Picks the on or off option sound from the setting's new state. The toggle handlers below pass
  /// the toggle's isOn after they have applied it.
  /// </summary>
  public void PlayToggleSound(bool settingIsNowOn)
  {
    if (settingIsNowOn)
    {
      Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_OptionToggleOn);
    }
    else
    {
      Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_OptionToggleOff);
    }
  }
  
  // Specific Setting Callbacks /////////////////////////
  public void Event_SoundToggled()
  {
    GGAnalyticsHelper.SendUIEvent("ModalSettings", "Sound");
    // The toggle's isOn is passed as the new state to the manager, to Track and to the sound.
    Singleton<AudioManager>.Instance.SoundToggled(m_soundToggle.isOn);
    Track.SettingChanged("Sounds", m_soundToggle.isOn);
    PlayToggleSound(m_soundToggle.isOn);
  }
  
  public void Event_MusicToggled()
  {
    GGAnalyticsHelper.SendUIEvent("ModalSettings", "Music");
    Singleton<MusicManager>.Instance.MusicToggled(m_musicToggle.isOn);
    Track.SettingChanged("Music", m_musicToggle.isOn);
    PlayToggleSound(m_musicToggle.isOn);
  }
  
  public void Event_TapConfirmToggled()
  {
    GGAnalyticsHelper.SendUIEvent("ModalSettings", "TapConfirm");
    // Written straight to the Game setting; the Track key here matches the analytics label.
    Game.TapConfirmSettingOn = m_tapConfirmToggle.isOn;

    Track.SettingChanged("TapConfirm", m_tapConfirmToggle.isOn);
    PlayToggleSound(m_tapConfirmToggle.isOn);    
  }

  public void Event_CampAutonomyToggled()
  {
    GGAnalyticsHelper.SendUIEvent("ModalSettings", "AutonomyToggle");
    // The analytics label for this toggle differs from its Track key, so searches in either system
    // must use the name sent there.
    Game.CampAutonomyOn = m_campAutonomyToggle.isOn;

    Track.SettingChanged("CampAutonomy", m_campAutonomyToggle.isOn);
    PlayToggleSound(m_campAutonomyToggle.isOn);
  }
  
  public void Event_CampMergeOverlapToggled()
  {
    GGAnalyticsHelper.SendUIEvent("ModalSettings", "CampMergeOverlapToggle");
    Game.CampMergeRequiresOverlapToInitiate = m_campMergeRequiresOverlapToggle.isOn;
    
    Track.SettingChanged("CampMergeOverlapToggle", m_campMergeRequiresOverlapToggle.isOn);
    PlayToggleSound(m_campMergeRequiresOverlapToggle.isOn);
  }
  
  public void Event_CampAllowChainReactionsToggled()
  {
    GGAnalyticsHelper.SendUIEvent("ModalSettings", "CampAllowChainReactionsToggle");
    Game.CampAllowChainReactions = m_campAllowChainReactionsToggle.isOn;
    
    Track.SettingChanged("CampAllowChainReactionsToggle", m_campAllowChainReactionsToggle.isOn);
    PlayToggleSound(m_campAllowChainReactionsToggle.isOn);
  }
  
  public void Event_TutorialToggled()
  {
    GGAnalyticsHelper.SendUIEvent("ModalSettings", "Tutorial");
    Game.TutorialOn = m_tutorialToggle.isOn;
    
    // Tutorial changes use their own tracking call instead of SettingChanged.
    Track.TutorialSettingChanged(m_tutorialToggle.isOn);
    PlayToggleSound(m_tutorialToggle.isOn);
  }

  public void Event_ResetTutorialTapped()
  {
    // Hide this modal.
    m_transitioner.Hide();
    
    // Show the dialog.
    string cancelButtonText = ScriptLocalization.Script.Button_Cancel;
    string okayButtonText = ScriptLocalization.Script.Button_ResetTutorial;
    string tutorialResetMessage = ScriptLocalization.Script.Dialog_ResetTutorial_Body;
    // This only opens the confirmation and nothing is reset yet. The cancel button gets a null
    // callback, and okay runs ResetTutorial_Confirmed.
    GuiManager.ShowModal_2Button(ScriptLocalization.Script.Button_ResetTutorialQuestion, tutorialResetMessage, cancelButtonText, okayButtonText, null, ResetTutorial_Confirmed);
  }

  /// <summary>
  /// Turns the tutorial back on in both the toggle and Game, clears TomeTip progress and deletes
  /// the saved tutorial, then confirms with a one-button dialog and tracks the reset.
  /// </summary>
  public void ResetTutorial_Confirmed()
  {
    GGAnalyticsHelper.SendUIEvent("ModalSettings", "ResetTutorial");
    // Make sure tutorial is enabled.
    m_tutorialToggle.TurnOn();
    Game.TutorialOn = true;
    
    // Iterate thru all TomeTips and reset their shows.
    TomeTip.ResetAllProgress();

    GGSaveLoad.DeleteTutorial();
    
    // Notify user.
    GuiManager.ShowModal_1Button(ScriptLocalization.Script.SuccessExclamation, ScriptLocalization.Script.Dialog_ResetTutorialSuccess_Body);
    
    // Track setting changed.
    Track.ResetTutorial();

    Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_OtherSettingTriggered);
  }
  
  public void Event_BatterySettingsTapped()
  {
    GGAnalyticsHelper.SendUIEvent("ModalSettings", "BatterySettings");
    m_transitioner.Hide();
    m_batteryLifeTransitioner.Show();
  }
  
  public void Event_ContactUsTapped()
  {
    GGHelpshiftUtils.ShowHelpshift();
  }

  public void Event_RestorePurchasesButtonPressed()
  {
    // Hide this modal.
    m_transitioner.Hide();

    // Show the confirmation dialog.
    string messageHeader = ScriptLocalization.Script.Dialog_RestorePurchases_Header;
    string message = ScriptLocalization.Script.Dialog_RestorePurchases_Body;
    string confirmButtonText = ScriptLocalization.Script.Dialog_RestorePurchases_ConfirmButton;
    string cancelButtonText = ScriptLocalization.Script.Button_Cancel;
    // Here the confirm text comes first and its callback is the first one, the reverse of the
    // reset-tutorial dialog's order. The first button is still the one paired with the first
    // callback.
    GuiManager.ShowModal_2Button(messageHeader, message, confirmButtonText, cancelButtonText, Callback_RestorePurchases_RequestedByPlayer);
  }

  private void Callback_RestorePurchases_RequestedByPlayer()
  {
    // Billing reports the result through this delegate, which shows either the restored or the
    // failed header and body in a one-button dialog.
    Billing.Instance.RestorePurchases(delegate(bool isSuccessfull)
    {
      string messageHeader;
      string message;

      if (isSuccessfull)
      {
        messageHeader = ScriptLocalization.Script.Dialog_PurchasesRestored_Header;
        message = ScriptLocalization.Script.Dialog_PurchasesRestored_Body;
        GuiManager.ShowModal_1Button(messageHeader, message);
      }
      else
      {
        messageHeader = ScriptLocalization.Script.Dialog_PurchasesRestoreFailed_Header;
        message = ScriptLocalization.Script.Dialog_PurchasesRestoreFailed_Body;
        GuiManager.ShowModal_1Button(messageHeader, message);
      }
    });
  }
  
  public void Event_NotificationsTogglePressed()
  {
    // Unlike the other toggles, this handler only calls the notification toggle: it sends no
    // analytics event, does no tracking and plays no sound.
    Game.Instance.Notifications.ToggleLocalNotifications();
  }
  
  public void Event_DataButtonPressed()
  {
    GGAnalyticsHelper.SendUIEvent("ModalSettings", "Data");
    // Hide this modal.
    m_transitioner.Hide();
    
    // Show confirmation dialog.
    string greenButtonText = Track.Enabled ? ScriptLocalization.Script.KeepOn : ScriptLocalization.Script.TurnOn;
    string redButtonText = Track.Enabled ? ScriptLocalization.Script.TurnOff : ScriptLocalization.Script.KeepOff;
    string noneOrFoo = Track.Enabled ? ScriptLocalization.Script.OnCaps : ScriptLocalization.Script.OffCaps;
    string message = ScriptLocalization.Script.Setting_DataBody + "\n" + ScriptLocalization.Script.Setting_YourCurrent + " " + noneOrFoo;
    GuiManager.ShowModal_2Button(ScriptLocalization.Script.Label_Metrics, message, greenButtonText, redButtonText, Analytics_GreenButtonPressed, Analytics_RedButtonPressed, null, true, false);
  }
  
  private void Analytics_GreenButtonPressed()
  {
    GGAnalyticsHelper.SendUIEvent("ModalSettings", "AnalyticsGreen");
    // Nothing changes.
    if (Track.Enabled == true)
    {
      // No changes
    }
    else // Was OFF, turn back ON.
    {
      Track.Enable();
      Track.SettingChanged("Metrics", true);
      GuiManager.ShowModal_1Button(ScriptLocalization.Script.Setting_Changed, ScriptLocalization.Script.Setting_Data_NowOn_Part1 + "\n" + ScriptLocalization.Script.Setting_Data_NowOn_Part2);
      PlayToggleSound(true);
    }
    
    // Update it onscreen.
    m_dataToggle.Turn(Track.Enabled);
  }
  
  private void Analytics_RedButtonPressed()
  {
    GGAnalyticsHelper.SendUIEvent("ModalSettings", "AnalyticsRed");
    // Turning OFF.
    if (Track.Enabled == true)
    {
      // The metrics change is reported before Disable here and after Enable in the green callback,
      // so each report is made while tracking is on.
      Track.SettingChanged("Metrics", false);
      Track.Disable();
      GuiManager.ShowModal_1Button(ScriptLocalization.Script.Setting_Changed, ScriptLocalization.Script.Setting_Data_NowOff_Part1 + "\n" + ScriptLocalization.Script.Setting_Data_NowOff_Part2);
      PlayToggleSound(false);
    }
    else // Was OFF, keep it off.
    {
      // No changes
    }
    
    // Update it onscreen.
    m_dataToggle.Turn(Track.Enabled);
  }

  /// <summary>
  /// This handler does not flip child mode itself; it hands off to the child mode modal.
  /// </summary>
  public void Event_ChildModeToggled()
  {
    GGAnalyticsHelper.SendUIEvent("ModalSettings", "ChildMode");
    // Hide this modal and show the child mode.
    m_transitioner.Hide();
    
    // Show child mode modal.
    m_childModeTransitioner.Show();
  }
  
  public void Event_EmailDeveloperTapped()
  {
    GGAnalyticsHelper.SendUIEvent("ModalSettings", "EmailDeveloper");
    // Hide this modal.
    m_transitioner.Hide();

    // Show the confirmation dialog.
    GuiManager.ShowModal_2Button(ScriptLocalization.Script.Dialog_EmailTheDev_Title, ScriptLocalization.Script.Dialog_EmailTheDev_Body,  ScriptLocalization.Script.Button_EmailDev, ScriptLocalization.Script.Button_NoThanks, EmailDeveloper_Confirmed);
  }
  
  public void EmailDeveloper_Confirmed()
  {
    // Call Feedback.
    Globals.SendFeedbackEmail_General("About Merge Dragons!");
  }
  
  public void Event_OpenHintsPageTapped()
  {
    GGAnalyticsHelper.SendUIEvent("ModalSettings", "OpenHints");
    // Hide this modal.
    m_transitioner.Hide();
    
    Application.OpenURL("http://www.game-hints.example/tips--tricks.html");
  }
  
  public void Event_LanguageValueChanged()
  {
    GGAnalyticsHelper.SendUIEvent("ModalSettings", "LanguageValueChanged");
    // The chosen language is read from NGUI's current popup, so this must be called from the
    // popup's change event.
    LanguageManager.PlayerSelectedNewLanguage(UIPopupList.current.value);
    Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_OtherSettingTriggered);
  }


  public void Event_Done()
  {
    GGAnalyticsHelper.SendUIEvent("ModalSettings", "Done");
    m_transitioner.Hide();
  }
  #endregion
}
