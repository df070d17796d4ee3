/*
 * Alarm clock offer modal. Show takes an alarm clock and its remaining seconds, fills the header,
 * body, level, price and discount from the alarm's IAP pack and fixed alarm bonus assets, opens
 * the modal and logs a funnel click. Update counts the time down by frame time, refreshing the
 * timer and meter, and hides the modal once the time drops below zero. The purchase button hides
 * the modal and passes the pack to Billing. The static Event_PurchaseSuccess shows the success
 * dialog with the sleep bonus filled in.
 */
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.Components;
using UnityEngine;
using I2.Loc;

public class Modal_TimedBonus : MonoBehaviour
{
  private enum BonusItemPriceTypeID : int
  { UNSET = 0, IAP, GEMS }

  private enum TimedBonusType : int
  { ALARM = 0}

  // External References.
  public Component_NGUI_UITransition m_transitioner;
  public UILabel m_label_header;
  public UILabel m_label_body;
  public UILabel m_label_objectLevel;
  public UILabel m_label_timer_time;
  public UILabel m_label_buttonHeader;
  public UILabel m_label_cost;
  public UISlider m_progressMeter;
  public Component_NGUI_DrawnObjectIcon m_drawnIcon_Gems;
  public Component_NGUI_DrawnObjectIcon m_drawnIcon_BonusObject;
  public GameObject m_discountBadge;
  public UILabel m_discountAmount;

  // Internal Data References.
  BrataRen.MergeDragons.GGAlarmClock alarmClock;

  // Settings.
  float m_totalSecondsStartedWith = 180f;

  // Internal Data.
  float m_timeLeftSeconds = 180f;

  // Overrides /////////////////////////////////////////////////
  #region Overrides
  private void Start()
  {

  }
  #endregion

  // Methods ///////////////////////////////////////////////////
  #region Public Methods
  public void Show(BrataRen.MergeDragons.GGAlarmClock alarmClock, float timeRemaining)
  {
    // A null alarm returns before any state changes, so the modal stays closed.
    if (alarmClock == null)
       return;
    
    m_totalSecondsStartedWith = alarmClock.timeout;

    this.alarmClock = alarmClock;

    m_timeLeftSeconds = timeRemaining;
    
    SetUpValuesForOffer();
    
    m_transitioner.Show();
    
    Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_OpenSpecialMenu);
    BrataRen.MergeDragons.GGAnalyticsHelper.SendAlarmFunnelEvent("click", alarmClock.id, alarmClock.attachedDrawnObjectGuid);

  }


  #endregion

  #region Private Methods
  private void SetUpValuesForOffer()
  {

    BonusItemPriceTypeID priceType = BonusItemPriceTypeID.IAP;
    string iconPrefabName = "Alarm_Bonus_0";
    string bonusIconPrefabName = "Alarm_Bonus_1";
    string bodyLocKey = "Dialogs/TimedBonus_Alarm_Offer_Body";
    string buttonLocKey = "Dialogs/TimedBonus_Alarm_Offer_ButtonLabel";
    int alarmDiscount = alarmClock.discount;
    // The price shown is the store-localized cost of the alarm's IAP pack.
    PremiumCurrencyPackDefinition premiumCurrencyPackDefinition = PremiumCurrencyPackDefinition.DefinitionMap[alarmClock.iapId];
    string cost = premiumCurrencyPackDefinition.LocalizedCost;
    TimedBonusType timedBonusType = TimedBonusType.ALARM;

    MatchObjectDefinition defn = MatchObjectDefinition.Definitions[iconPrefabName];

    m_label_header.text = defn.Name;
    m_label_body.text = TryDoStringSubstitutions(ScriptLocalization.Get(bodyLocKey), timedBonusType, alarmClock);
    m_label_objectLevel.text = defn.GetVisibleLevelText();
    m_label_buttonHeader.text = ScriptLocalization.Get(buttonLocKey);
    m_label_cost.text = cost;
    // Shown as, e.g., -20%; the badge is hidden when the discount is zero or less.
    m_discountAmount.text = "-" + alarmDiscount + "%";
    m_discountBadge.SetActive(alarmDiscount > 0);

    if (priceType == BonusItemPriceTypeID.GEMS)
    {
      DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab("Premium_1_Root"), m_drawnIcon_Gems);
    }

    DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(bonusIconPrefabName), m_drawnIcon_BonusObject);
  }

  private static string TryDoStringSubstitutions(string text, TimedBonusType bonusType, BrataRen.MergeDragons.GGAlarmClock alarmClock)
  {
    switch (bonusType)
    {
        case TimedBonusType.ALARM:
            // The offer's bonus is the manager's sleep reduction plus this alarm's own, e.g. 10 +
            // 5 shows 15.
            int sleepReduction = BrataRen.MergeDragons.GGAlarmClockManager.GetSleepReduction() + alarmClock.sleepReduction;
            text = text.Replace("{SLEEPBONUS}", sleepReduction.ToString());
            break;

      default:
        break;
    }

    return text;
  }
  
  public void Hide()
  {
    m_transitioner.Hide();
  }
  #endregion
  
  // UPDATING ////////////////////////////////////////////////////
  private void Update()
  {
    // Counts down by frame time from the value given to Show.
    m_timeLeftSeconds -= Time.deltaTime;
    
    // Below zero the modal hides and the display is not updated.
    if (m_timeLeftSeconds < 0f)
    {
      Hide();
      return;
    }
    
    m_label_timer_time.text = Timer.GetDisplayString(m_timeLeftSeconds);
    // The meter shows the fraction left, e.g. 45 of 180 seconds gives 0.25.
    m_progressMeter.value = m_timeLeftSeconds / m_totalSecondsStartedWith;
  }
  
  #region Event Methods
  public void Event_CloseButtonPressed()
  {
    Hide();
    BrataRen.MergeDragons.GGAnalyticsHelper.SendAlarmFunnelEvent("close", alarmClock.id, alarmClock.attachedDrawnObjectGuid);
  }

  public void Event_PurchaseButtonPressed()
  {
    // Hides before starting the store purchase; the success dialog comes later from
    // Event_PurchaseSuccess.
    Hide();

    BrataRen.MergeDragons.GGAnalyticsHelper.SendAlarmFunnelEvent("buyClick", alarmClock.id, alarmClock.attachedDrawnObjectGuid);

    Billing.Instance.TryMakePurchase(PremiumCurrencyPackDefinition.DefinitionMap[alarmClock.iapId]);
  }
  #endregion
  
  #region Callbacks
  /// <summary>
  /// Static, so it can be called with only the alarm clock after a purchase, with no modal instance
  /// needed.
  /// </summary>
  public static void Event_PurchaseSuccess(BrataRen.MergeDragons.GGAlarmClock alarmClock)
  {
    BrataRen.MergeDragons.GGAnalyticsHelper.SendAlarmFunnelEvent("success", alarmClock.id, alarmClock.attachedDrawnObjectGuid);

    string bodyLocKey = "Dialogs/TimedBonus_Alarm_Success_Body";
    TimedBonusType timedBonusType = TimedBonusType.ALARM;
    string bonusIconPrefabName = "Alarm_Bonus_1";

    string message = ScriptLocalization.Get(bodyLocKey);
    switch (timedBonusType)
    {
      case TimedBonusType.ALARM:
        // The success text uses the manager's sleep reduction alone, without the alarm's own value
        // that the offer text adds.
        message = message.Replace("{SLEEPBONUS}", BrataRen.MergeDragons.GGAlarmClockManager.GetSleepReduction().ToString());
        break;

      default:
        break;
    }

    GuiManager.ShowModal_1Button(ScriptLocalization.Script.SuccessExclamation, message, ScriptLocalization.Script.Button_Awesome, true, bonusIconPrefabName, true);

    Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_PremiumPurchased);
  }
  #endregion
}
