/*
 * Offers the choice that follows a cloud save mismatch where the local game was kept: keep it and
 * disconnect, or upload it over the remote save. Show stores the mismatch so the button handlers
 * can pass it to the cloud save manager's ResolveMismatch. Uploading first opens a confirmation
 * dialog. Its confirm callback starts the upload, and the upload's result picks a success or
 * failure dialog.
 */
using System;
using BrataRen.MergeDragons;
using UnityEngine;
using I2.Loc;

public class Modal_CloudSaveUploadChoice : MonoBehaviour {

	private Component_NGUI_UITransition m_transitioner;

	GGCloudSaveMismatch mismatchData;

	void Start () {
	
	}

	public void Show(GGCloudSaveMismatch mismatch)
	{
		// The transition is fetched lazily on the first Show; Hide relies on Show having run.
		if (m_transitioner == null)
		{
			m_transitioner = GetComponent<Component_NGUI_UITransition>();
		}

		m_transitioner.Show();

		mismatchData = mismatch;
	}

	public void Hide()
	{
		m_transitioner.Hide();
	}

	public void Event_ButtonPress_CloseX()
	{
		Hide();
	}

	public void Event_ButtonPress_KeepLocal()
	{
		Hide();
		GGAnalyticsHelper.SendCloudSaveEvent("dont_upload", "cloud_upload_choice");

		// Kill the connection, override to revert all values
		Game.Instance.CloudSaveManager.ResolveMismatch(mismatchData, GGCloudSaveMismatch.Action.KeepLocalAndDisconnect);

		// Cleared once it has been handed to ResolveMismatch.
		mismatchData = null;

		Singleton<HUD_Button_CloudSettings>.Instance.RefreshVisualState();
	}

	public void Event_ButtonPress_Upload()
	{
		// This only opens the confirmation. mismatchData stays set so Event_InitiateUploadNow can
		// use it if the player confirms, while cancelling just records analytics.
		Hide();
		GGAnalyticsHelper.SendCloudSaveEvent("upload_save", "cloud_upload_choice");


		string header = "Upload";
		string body = "Your current game will be now be uploaded to the cloud.";
		string confirmButtonTitle = "Upload Now";
		string cancelButtonTitle = ScriptLocalization.Script.Button_Cancel;

		GuiManager.ShowModal_2Button(header, body, confirmButtonTitle, cancelButtonTitle, Event_InitiateUploadNow, null, Event_UploadConfirmation_DialogCancelled, true, true);
	}

	void Event_UploadConfirmation_DialogCancelled()
	{
		GGAnalyticsHelper.SendCloudSaveEvent("upload_save_cancel", "cloud_upload_choice");
	}

	public void Event_InitiateUploadNow()
	{
		GGAnalyticsHelper.SendCloudSaveEvent("upload_save_confirm", "cloud_upload_choice");

		// Override remote with local
		Game.Instance.CloudSaveManager.ResolveMismatch(mismatchData, GGCloudSaveMismatch.Action.OverrideRemoteWithLocal, success =>
		{
			if (success)
			{
				Event_UploadSuccessful();
			}
			else
			{
				Event_UploadFailed();
			}

		});
	}

	public void Event_UploadSuccessful()
	{
		string header = "Success!";
		string body = "Your current game is now in the cloud and available for playing on other devices.";
		
		GuiManager.ShowModal_1Button(header, body);

		Singleton<HUD_Button_CloudSettings>.Instance.RefreshVisualState();
	}

	public void Event_UploadFailed()
	{
		string header = "Whoops!";
		string body = "Upload failed for some reason. Cloud save will not be used for now. Try again later.";
		
		GuiManager.ShowModal_1Button(header, body);

		Singleton<HUD_Button_CloudSettings>.Instance.RefreshVisualState();
	}

}
