/*
 * Shown when local progress and a cloud save differ, letting the player keep the local game or
 * load the cloud one. Show stores the GGCloudSaveMismatch, fills in the stars, dragon power and
 * save time for both sides, and marks a side only when it is strictly ahead on both measures. If
 * the app version is older than the one that wrote the cloud save, an incompatible section
 * replaces the normal one. Retrieving goes through two confirmation dialogs before ResolveMismatch
 * loads from remote: success reloads the game and failure shows an error modal. Keeping the local
 * save passes the mismatch to the world map's upload-choice dialog. Each step sends a cloud-save
 * analytics event.
 */
using System;
using UnityEngine;

using BrataRen.MergeDragons;
using BrataRen.Framework.Core.App;

public class Modal_CloudSaveFound : MonoBehaviour
{
	/// <summary>
	/// This token in the incompatible subheader's text is replaced with the cloud save's app
	/// version.
	/// </summary>
	public const string k_VERSION_REPLACE_TOKEN = "{VER}";

	public UILabel m_label_dateTime;
	public UILabel m_label_starProgress_cloud;
	public UILabel m_label_starProgress_local;
	public UILabel m_label_dragonPowerProgress_cloud;
	public UILabel m_label_dragonPowerProgress_local;
	public UILabel m_label_save_cloudHeader;
	public UILabel m_label_save_localHeader;

	public GameObject m_subheader_normal;
	public GameObject m_subheader_incompatible;
	public GameObject m_cloudSaveArea_normal;
	public GameObject m_cloudSaveArea_incompatible;

	/// <summary>
	/// Fetched from this object the first time Show runs.
	/// </summary>
	private Component_NGUI_UITransition m_transitioner;
	/// <summary>
	/// Kept across both confirmation dialogs for Step2 to resolve, and set to null on close, on
	/// keep and after the resolve callback.
	/// </summary>
	private GGCloudSaveMismatch mismatchData;

	public void Show(GGCloudSaveMismatch mismatch)
	{
		GGAnalyticsHelper.SendCloudSaveEvent("save_found", "cloud_save_found");

		mismatchData = mismatch;
		RefreshDynamicText();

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

	private void RefreshDynamicText()
	{
		int localStars  = mismatchData.localMetadata.stars;
		int localPower  = mismatchData.localMetadata.dragonPower;
		// Date as day/month/four-digit year and time as a 24-hour hour with no leading zero, then
		// minutes.
		string remoteDate = mismatchData.remoteMetadata.date.ToString("dd/MM/yyyy");
		string remoteTime = mismatchData.remoteMetadata.date.ToString("H:mm");
		int remoteStars = mismatchData.remoteMetadata.stars;
		int remotePower = mismatchData.remoteMetadata.dragonPower;

		m_label_dateTime.text                     = I2.Loc.ScriptLocalization.Script.CloudSave_SaveFound_When.Replace("{DATE}", remoteDate);
		m_label_dateTime.text                     = m_label_dateTime.text.Replace("{TIME}", remoteTime);
		m_label_starProgress_cloud.text           = I2.Loc.ScriptLocalization.Script.CloudSave_StarProgress.Replace("{STARCOUNT}", remoteStars.ToString());
		m_label_starProgress_local.text           = I2.Loc.ScriptLocalization.Script.CloudSave_StarProgress.Replace("{STARCOUNT}", localStars.ToString());
		m_label_dragonPowerProgress_cloud.text    = I2.Loc.ScriptLocalization.Script.CloudSave_DragonPowerProgress.Replace("{DPCOUNT}", remotePower.ToString());
		m_label_dragonPowerProgress_local.text    = I2.Loc.ScriptLocalization.Script.CloudSave_DragonPowerProgress.Replace("{DPCOUNT}", localPower.ToString());
		// Both headers are reset first, so a marker from an earlier Show does not carry over.
		m_label_save_localHeader.text             = I2.Loc.ScriptLocalization.Script.CurrentGame;
		m_label_save_cloudHeader.text             = I2.Loc.ScriptLocalization.Script.CloudSave;

		// Both measures must be strictly greater for a marker. Local 10 stars and 500 power
		// against remote 8 and 600 is mixed, so neither side is marked; ties are not marked
		// either.
		if (localStars > remoteStars && localPower > remotePower)
		{
			m_label_save_localHeader.text         = I2.Loc.ScriptLocalization.Script.CurrentGame + " " + I2.Loc.ScriptLocalization.Script.CloudSave_SaveFound_MostProgress;
		}
		else if (remoteStars > localStars && remotePower > localPower)
		{
			m_label_save_cloudHeader.text         = I2.Loc.ScriptLocalization.Script.CloudSave + " " + I2.Loc.ScriptLocalization.Script.CloudSave_SaveFound_MostProgress;
		}

		string remoteVersion = mismatchData.remoteMetadata.appVersion;
		bool isLocalVersionSufficientForRemoteSave = IsLocalVersionEqualOrGreaterThanRemoteVersion(remoteVersion);
		ShowCloudSaveSection(isLocalVersionSufficientForRemoteSave, remoteVersion);
	}

	private bool IsLocalVersionEqualOrGreaterThanRemoteVersion(string remoteVersion)
	{
		// The local version counts as sufficient when the comparison result is zero or positive.
		return GGUtils.CompareAppVersions(GGApp.AppVersion, remoteVersion) >= 0;
	}

	private void ShowCloudSaveSection(bool isSaveCompatible, string remoteVersion)
	{
		m_subheader_normal.SetActive(isSaveCompatible);
		m_subheader_incompatible.SetActive(!isSaveCompatible);

		m_cloudSaveArea_normal.SetActive(isSaveCompatible);
		m_cloudSaveArea_incompatible.SetActive(!isSaveCompatible);

		if (!isSaveCompatible)
		{
			UILabel ver = m_subheader_incompatible.GetComponent<UILabel>();
			// The I2 Localize component is disabled so the label keeps the substituted version and
			// is not re-localized over it.
			ver.GetComponent<I2.Loc.Localize>().enabled = false;
			String final = ver.text.Replace(k_VERSION_REPLACE_TOKEN, remoteVersion);
			ver.text = final;
		}
	}







	//---- EVENTS ----//


	public void Event_ButtonPress_CloseX()
	{
		Hide();
		// Closing drops the mismatch without resolving it.
		mismatchData = null;
	}


	public void Event_ButtonPress_RetrieveCloudSave()
	{
		Hide();

		GGAnalyticsHelper.SendCloudSaveEvent("retrieve_save", "cloud_save_found");

		string header = I2.Loc.ScriptLocalization.Script.RetrieveCloudSave_Header;
		string body = I2.Loc.ScriptLocalization.Script.RetrieveCloudSave_Body;
		string button1 = I2.Loc.ScriptLocalization.Script.RetrieveCloudSave_ConfirmButton;
		string cancelButton = I2.Loc.ScriptLocalization.Script.Button_Cancel;

		// Only the green button leads on to the second confirmation; the red button has no
		// callback of its own, and closedCallback logs the first cancel event.
		GuiManager.ShowModal_2Button(headerText			: header, 
		                             bodyText			: body, 
		                             greenButtonText  		: button1, 
		                             redButtonText 		: cancelButton, 
		                             greenButtonCallback	: Event_RetrieveCloudSave_Confirmed_Step1, 
		                             redButtonCallback	: null, 
		                             closedCallback 	: Event_RetrieveCloudSave_DialogCancelled1);
	}

	public void Event_RetrieveCloudSave_Confirmed_Step1()
	{
		GGAnalyticsHelper.SendCloudSaveEvent("retrieve_save_confirm", "cloud_save_found");

		string header = I2.Loc.ScriptLocalization.Script.RetrieveCloudSave_Confirmed_Header;
		string body = I2.Loc.ScriptLocalization.Script.RetrieveCloudSave_Confirmed_Body;
		string button1 = I2.Loc.ScriptLocalization.Script.Button_Continue;
		string cancelButton = I2.Loc.ScriptLocalization.Script.Button_Cancel;

		GuiManager.ShowModal_2Button(headerText			: header, 
		                             bodyText			: body, 
		                             greenButtonText  		: button1, 
		                             redButtonText 		: cancelButton, 
		                             greenButtonCallback	: Event_RetrieveCloudSave_Confirmed_Step2, 
		                             redButtonCallback	: null, 
		                             closedCallback 	: Event_RetrieveCloudSave_DialogCancelled2);
	}

	private void Event_RetrieveCloudSave_DialogCancelled1()
	{
		GGAnalyticsHelper.SendCloudSaveEvent("retrieve_save_cancel", "cloud_save_found");
	}

	private void Event_RetrieveCloudSave_DialogCancelled2()
	{
		GGAnalyticsHelper.SendCloudSaveEvent("retrieve_save_cancel2", "cloud_save_found");
	}

	public void Event_RetrieveCloudSave_Confirmed_Step2()
	{
		GGAnalyticsHelper.SendCloudSaveEvent("retrieve_save_confirm2", "cloud_save_found");

		// The result arrives through the callback. Only success reloads the game from the save,
		// and the mismatch is cleared and the cloud HUD button refreshed in both cases.
		Game.Instance.CloudSaveManager.ResolveMismatch(mismatchData, GGCloudSaveMismatch.Action.LoadFromRemote, isSucessfull =>
		{
			if (isSucessfull)
			{
				GGAnalyticsHelper.SendCloudSaveEvent("retrieve_success", "cloud_save_found");
				Game.Instance.ReloadFromSave();
			}
			else
			{
				GGAnalyticsHelper.SendCloudSaveEvent("retrieve_fail", "cloud_save_found");
				Event_RetrieveCloudSaveFailed();
			}

			mismatchData = null;
            Singleton<HUD_Button_CloudSettings>.Instance.RefreshVisualState();

		});
	}

	public void Event_RetrieveCloudSaveFailed()
	{
		string header = I2.Loc.ScriptLocalization.Script.Cloud_Modal_RetrieveSaveFailed_Header;
		string body = I2.Loc.ScriptLocalization.Script.Cloud_Modal_RetrieveSaveFailed_Body;
		GuiManager.ShowModal_1Button(header, body);
        Singleton<HUD_Button_CloudSettings>.Instance.RefreshVisualState();
    }




	public void Event_ButtonPress_KeepLocalSave()
	{
		Hide();

		GGAnalyticsHelper.SendCloudSaveEvent("keep_current", "cloud_save_found");
		// The mismatch is handed over before being cleared here, so the upload-choice dialog
		// receives the live data.
		Singleton<WorldMap_UIEventHandler>.Instance.ShowCloudSaveUploadChoiceDialog(mismatchData);
		mismatchData = null;

		Singleton<HUD_Button_CloudSettings>.Instance.RefreshVisualState();
	}

	public void Event_ButtonPress_CheckForUpdates()
	{
		// Opens the store page and leaves this modal showing.
		GGUtils.OpenMergeDragonsStorePage();
	}
}
