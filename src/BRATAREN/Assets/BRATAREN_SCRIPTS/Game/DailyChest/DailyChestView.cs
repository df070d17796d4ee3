/*
 * Shows the in-world daily chest. Every frame it shows the chest and large flames while the daily
 * chest is unlocked, and the small flames otherwise. Start attaches a progress bar whose callback
 * fills the bar and labels it with either a countdown or a collect prompt.
 */
using UnityEngine;
using BrataRen.MergeDragons;

public class GGDailyChestView : MonoBehaviour
{
	Component_ProgressMeterRider progressMeterRider;
	Component_ProgressMeter meter;

	[SerializeField]
	GameObject Chest;

	[SerializeField]
	GameObject LeftFlameLarge;

	[SerializeField]
	GameObject RightFlameLarge;

	[SerializeField]
	GameObject LeftFlameSmall;

	[SerializeField]
	GameObject RightFlameSmall;

	void Start()
	{
		DrawnObject drawnObject = this.GetComponentInChildren<DrawnObject>();
		meter = drawnObject.AttachProgressBar("NGUI_InWorld_ProgressMeter_AlarmBonus", Callback_UpdateProgressMeter, false, -1.9f, Chest);
		// The rider may be missing from the bar, so the callback checks it for null before writing
		// the label.
		progressMeterRider =  meter.m_progressBar.GetComponent<Component_ProgressMeterRider>();
	}

	void Update()
	{
		Chest.SetActive(GGDailyChestsManager.IsDailyChestUnlocked());

		LeftFlameLarge.SetActive(GGDailyChestsManager.IsDailyChestUnlocked());
		RightFlameLarge.SetActive(GGDailyChestsManager.IsDailyChestUnlocked());
		LeftFlameSmall.SetActive(!GGDailyChestsManager.IsDailyChestUnlocked());
		RightFlameSmall.SetActive(!GGDailyChestsManager.IsDailyChestUnlocked());
	}

	void Callback_UpdateProgressMeter(UIProgressBar uiProgressBar, UILabel optionalUILabel)
	{
		float totalSecondsRemaining = (float)GGDailyChestsManager.GetTimeUntilDailyChestUnlocked().TotalSeconds;
		float fractionProgress = GGDailyChestsManager.GetFractionOfTimeLeft();

		uiProgressBar.gameObject.SetActive(true);
		fractionProgress = Mathf.Max(0f, fractionProgress);
		uiProgressBar.value = fractionProgress;

		if(progressMeterRider != null)
		{
			if(totalSecondsRemaining < 0)
			{
				// Remaining time goes negative once the chest is unlocked; the number shown is the
				// count already collected plus one, so 4 collected reads (#5).
				int totalChestsCollected = GGDailyChestsManager.GetTotalChestsCollected() + 1;

				progressMeterRider.OptionalLabel_1.text = I2.Loc.ScriptLocalization.Script.Chest_Room_Collect + " (#" + totalChestsCollected + ")";
			}
			else
			{
				progressMeterRider.OptionalLabel_1.text = string.Format(I2.Loc.ScriptLocalization.Script.Event_Camp_Side_Button_Before,Timer.GetDisplayString(totalSecondsRemaining,false));
			}
		}		
	}
}
