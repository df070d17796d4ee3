using BrataRen.Framework.Core;
using BrataRen.MergeDragons;
using UnityEngine;

/// <summary>
/// An alarm clock bonus on the board: an offer (GGAlarmClock) to buy a shorter dragon sleep, open for the alarm's
/// timeout from when it appeared. A meter over it counts the time down; once the time is up, the alarm goes.
/// </summary>
public class Component_AlarmBonus : MonoBehaviour
{
	public GGAlarmClock alarmClock;
	public long startingTime;
	public DrawnObject drawnObject;

	private Component_ProgressMeterRider m_progressMeterRider;

	public bool isOnCell
	{
		get { return drawnObject != null && drawnObject.m_metaCell != null; }
	}

	void Awake()
	{
		drawnObject = GetComponent<DrawnObject>();
	}

	void Start()
	{
		if (drawnObject == null || drawnObject.IsIcon)
			return;

		if (alarmClock == null)
		{
			alarmClock = GGAlarmClockManager.GetNextAlarmClock();
			startingTime = TimeUtils.GetEpochTimestamp();
		}
		if (alarmClock == null)
		{
			// Every alarm is bought or already on the board.
			drawnObject.DestroyDrawnObject();
			return;
		}

		alarmClock.attachedDrawnObjectGuid = drawnObject.GUID_String;

		Component_ProgressMeter progressMeter = drawnObject.AttachProgressBar(PrefabDB.kPrefabName_ProgressBar_AlarmBonus, Callback_UpdateProgressMeter, false);
		m_progressMeterRider = progressMeter.m_progressBar.GetComponent<Component_ProgressMeterRider>();
	}

	void Update()
	{
		if (alarmClock == null || drawnObject == null || drawnObject.IsIcon)
			return;

		if (GetTimeRemaining() <= 0f)
		{
			alarmClock = null;
			drawnObject.DestroyDrawnObject();
		}
	}

	public float GetTimeRemaining()
	{
		if (alarmClock == null)
			return 0f;

		long secondsPassed = TimeUtils.GetEpochTimestamp() - startingTime;
		return Mathf.Max(0f, alarmClock.timeout - secondsPassed);
	}

	public void InitFromSave(SaveData_DrawnObject data)
	{
		alarmClock = GGAlarmClockManager.GetAlarmClockWithId(data.m_alarmBonusId);
		startingTime = data.m_alarmBonusStartingTime;
	}

	void Callback_UpdateProgressMeter(UIProgressBar uiProgressBar, UILabel optionalUILabel)
	{
		if (alarmClock == null)
			return;

		float timeRemaining = GetTimeRemaining();
		uiProgressBar.value = alarmClock.timeout > 0 ? timeRemaining / alarmClock.timeout : 0f;

		if (m_progressMeterRider != null && m_progressMeterRider.OptionalLabel_1 != null)
			m_progressMeterRider.OptionalLabel_1.text = Timer.GetDisplayString(timeRemaining, false);
	}
}
