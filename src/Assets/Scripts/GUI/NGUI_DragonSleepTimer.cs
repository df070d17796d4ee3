/*
 * Shows the dragons' sleep-or-stamina bar and keeps the sleep modal's details in step with it.
 * While dragons sleep, the bar shows the time until they wake and the fraction of the countdown
 * left. While they are awake, it shows remaining actions against the work capacity for the stars
 * earned. In both states the bar color, the icons and the awake-now indicator follow the sleeping
 * state, and each UpdateStatus call also pushes info into the modal.
 */
using System;
using UnityEngine;
using BrataRen.MergeDragons;
using BrataRen.Framework.Services.GameBackend.LiveEvent;


public class Component_NGUI_DragonSleepTimer : MonoBehaviour
{
    public Color SleepingBarColor;
    public Color AwakeBarColor;

    public GameObject AwakeIcon;
    public GameObject SleepingIcon;
    public GameObject AwakeNowIndicator;

    public UISprite ProgressFill;

    public UILabel SliderLabel_Stamina;
    public UILabel SliderLabel_Sleep;

    public UISlider Slider;

    public Component_NGUI_ModalDragonSleeping Component_NGUI_ModalDragonSleeping;
	
	public void OnProgressBarClicked()
	{
		Component_NGUI_ModalDragonSleeping.Init(
			GGDragonSleepingController.GetIdOfBestHome(),
			"Alarm_Bonus_1",
			GGDragonSleepingController.GetHomeDiscount(),
			GGAlarmClockManager.GetSleepReduction(),
			GGDragonSleepingController.AreDragonsSleeping());
		
		// The modal is initialized and then refreshed through UpdateStatus before it is shown, so
		// it opens with the current time and cost.
		UpdateStatus();
		
		Component_NGUI_ModalDragonSleeping.GetComponent<Component_NGUI_UITransition>().Show();
	}
	
	public void UpdateStatus()
	{
        ProgressFill.color = GGDragonSleepingController.AreDragonsSleeping() ? SleepingBarColor : AwakeBarColor;

        AwakeIcon.SetActive(!GGDragonSleepingController.AreDragonsSleeping());
        SleepingIcon.SetActive(GGDragonSleepingController.AreDragonsSleeping());

        AwakeNowIndicator.SetActive(GGDragonSleepingController.AreDragonsSleeping());
		
        if(GGDragonSleepingController.AreDragonsSleeping())
		{
            string formattedTimeUntilDragonWakening = GGDragonSleepingController.GetFormattedTimeUntilDragonWakening();
            float fractionOfCountdownLeft = GGDragonSleepingController.GetFractionOfCountdownLeft();

            SliderLabel_Stamina.text = string.Empty;
            SliderLabel_Sleep.text = formattedTimeUntilDragonWakening;
            Slider.value = fractionOfCountdownLeft;

			Component_NGUI_ModalDragonSleeping.RefreshInfo( formattedTimeUntilDragonWakening, fractionOfCountdownLeft, GGDragonSleepingController.GetAwakeNowCost());
		}
		else
		{
			int actionsLeft = GGDragonSleepingController.GetActionsLeft();
			int totalActions = SleepingTimeData.GetBaseWorkCapacityAtStarCount(
				                   LevelDataManager.TotalStarsEarned, 
				                   MergeDragonsAppConfig.GetWorkCapacityVariant());

            SliderLabel_Sleep.text = string.Empty;
            SliderLabel_Stamina.text = string.Format("{0}/{1}", actionsLeft, totalActions);
            // The stamina fraction is clamped to 0..1: 12 actions left of 10 fills the bar fully,
            // and 5 of 10 fills half.
            Slider.value = Mathf.Clamp01((float)actionsLeft/(float)totalActions);

            // While awake, the modal gets the full sleep duration in seconds scaled by the
            // discount multiplier, e.g. 3600 × 0.5 formats an 1800 second span, along with a
            // fraction of 1.
            Component_NGUI_ModalDragonSleeping.RefreshInfo(
                               GGEventDefinition.FormatTimeSpanWithUnits(TimeSpan.FromSeconds(GGDragonSleepingController.GetCountdownDiscountMultiplier() * GGDragonSleepingController.GetTotalSecondsToWakeDragons())), 
				               1f,
				               GGDragonSleepingController.GetAwakeNowCost());

            

        }
       
	}
}
