/*
 * Shows a comparison between the local game and the remote save taken from a cloud save mismatch:
 * when the remote save was made, the star and dragon power counts for each, and the remote and
 * local app versions. Show fills every label before starting the transition. Keeping the local
 * save passes the mismatch on to the upload choice dialog, while the X button only hides the
 * dialog and drops the mismatch.
 */
using System;
using BrataRen.Framework.Core.App;
using BrataRen.MergeDragons;
using UnityEngine;
using I2.Loc;

public class Modal_CloudSaveVersionIncompatible : MonoBehaviour {

	public UILabel m_label_dateTime;
	public UILabel m_label_remoteAppVersion;
	public UILabel m_label_localAppVersion;
	public UILabel m_label_starProgress_cloud;
	public UILabel m_label_starProgress_local;
	public UILabel m_label_dragonPowerProgress_cloud;
	public UILabel m_label_dragonPowerProgress_local;
	public UILabel m_label_save_cloudHeader;
	public UILabel m_label_save_localHeader;
	private Component_NGUI_UITransition m_transitioner;
	
	GGCloudSaveMismatch mismatchData;
	
	public void Show(GGCloudSaveMismatch mismatch)
	{
		// mismatchData must be set before RefreshDynamicText, which reads it.
		mismatchData = mismatch;
		// Set all the text stuff here first...
		RefreshDynamicText();

		// The transition is fetched lazily on the first Show; Hide relies on Show having run.
		if (m_transitioner == null)
		{
			m_transitioner = GetComponent<Component_NGUI_UITransition>();
		}

		m_transitioner.Show();
	}
	
	public void Hide()
	{
		m_transitioner.Hide();
	}

	void RefreshDynamicText()
	{
		Int32 toolInventory_local = mismatchData.localMetadata.stars;
		Int32 toolInventory_sum_local = mismatchData.localMetadata.dragonPower;

		// The fixed formats give a two-digit day and month and an hour with no leading zero, so
		// hour 9, minute 5 renders as "9:05".
		String cloudDate = mismatchData.remoteMetadata.date.ToString("dd/MM/yyyy");
		String cloudTime = mismatchData.remoteMetadata.date.ToString("H:mm");
		Int32 toolInventory_cloud = mismatchData.remoteMetadata.stars;
		Int32 toolInventory_sum_cloud = mismatchData.remoteMetadata.dragonPower;

		// {DATE} and {TIME} are replaced in two passes on the same label text.
		m_label_dateTime.text = (ScriptLocalization.Script.CloudSave_SaveFound_When)
			.Replace("{DATE}", cloudDate);
		m_label_dateTime.text = m_label_dateTime.text.Replace("{TIME}", cloudTime);

		m_label_starProgress_cloud.text = ScriptLocalization.Script.CloudSave_StarProgress
			.Replace("{STARCOUNT}", toolInventory_cloud.ToString());
		m_label_starProgress_local.text = ScriptLocalization.Script.CloudSave_StarProgress
			.Replace("{STARCOUNT}", toolInventory_local.ToString());

		m_label_dragonPowerProgress_cloud.text = ScriptLocalization.Script.CloudSave_DragonPowerProgress
			.Replace("{DPCOUNT}", toolInventory_sum_cloud.ToString());
		m_label_dragonPowerProgress_local.text = ScriptLocalization.Script.CloudSave_DragonPowerProgress
			.Replace("{DPCOUNT}", toolInventory_sum_local.ToString());

		// Headers are reset to their plain text first, so a progress suffix from an earlier Show
		// does not carry over.
		m_label_save_localHeader.text = ScriptLocalization.Script.CurrentGame;
		m_label_save_cloudHeader.text = ScriptLocalization.Script.CloudSave;

		// A side is marked as having the most progress only when it is strictly ahead on both
		// stars and dragon power. For example, local 10 stars and 500 power against cloud 12 stars
		// and 400 power marks neither side, and equal values also mark neither.
		if (toolInventory_local > toolInventory_cloud && toolInventory_sum_local > toolInventory_sum_cloud)
		{
			m_label_save_localHeader.text = ScriptLocalization.Script.CurrentGame 
				+ " " + ScriptLocalization.Script.CloudSave_SaveFound_MostProgress;
		}
		if (toolInventory_cloud > toolInventory_local && toolInventory_sum_cloud > toolInventory_sum_local)
		{
			m_label_save_cloudHeader.text = ScriptLocalization.Script.CloudSave
				+ " " + ScriptLocalization.Script.CloudSave_SaveFound_MostProgress;
		}

		m_label_remoteAppVersion.text = String.Format("{0}", mismatchData.remoteMetadata.appVersion);
		m_label_localAppVersion.text = String.Format("{0}", GGApp.AppVersion);
	}

	public void Event_ButtonPress_CloseX()
	{
		Hide();

		mismatchData = null;
	}

	public void Event_ButtonPress_KeepLocalSave()
	{
		Hide();
		GGAnalyticsHelper.SendCloudSaveEvent("keep_current", "cloud_save_found");

		// The mismatch is handed to the upload choice dialog before it is cleared here.
		Singleton<WorldMap_UIEventHandler>.Instance.ShowCloudSaveUploadChoiceDialog(mismatchData);

		mismatchData = null;
	
		Singleton<HUD_Button_CloudSettings>.Instance.RefreshVisualState();
	}
}
