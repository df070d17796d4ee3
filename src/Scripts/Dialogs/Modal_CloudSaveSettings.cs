/*
 * Runs the cloud save settings dialog. Show picks the connection panel, the first-time bonus panel
 * and the last-save text from the cloud save manager's state, and Update polls that manager every
 * frame to toggle the syncing spinner and the sync-failed icon and label. Connecting starts a
 * Facebook login. The LOGGED_IN listener, added in Awake and removed in OnDestroy, then activates
 * cloud save with the access token and routes the result to one of three places: a success dialog
 * that chains to the one-time gem grant, the cloud-save-found dialog on a mismatch, or a generic
 * failure dialog. Show must run before Hide, because Show fetches the transition component that
 * Hide uses.
 */
using System;
using BrataRen.Framework.Core;
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.Components;
using UnityEngine;
using I2.Loc;

public class Modal_CloudSaveSettings : MonoBehaviour {

	public GameObject Container_NotConnected;
	public GameObject Container_Connected_Facebook;
	public GameObject Container_FirstTimeGemBonus;

	public GameObject Sync_Spinner;
	public GameObject Container_SyncFailed_Icon;
	public GameObject Container_SyncFailed_Label;

	public UILabel Label_FirstTimeGemBounsAmount;
	public UILabel Label_LastSave;

	Component_NGUI_UITransition m_transitioner = null;

	/// <summary>
	/// Gems granted once by Event_TryGiveFirstTimeGems, and shown as "+25" in the bonus panel and
	/// the reward dialog text.
	/// </summary>
	const int k_firstTimeConnectGemBonus = 25;

	/// <summary>
	/// Persisted flag in the GGServices database that reads false when the key is absent. Once it
	/// is true, Show hides the bonus panel and Event_TryGiveFirstTimeGems returns early.
	/// </summary>
	bool collectedFirstTimeGemBonus
	{
		get
		{
			return GGServices.GetDB().GetBool("collected_fb_first_time_gem_bonus", false);
		}
		set
		{
			GGServices.GetDB().SetBool("collected_fb_first_time_gem_bonus", value, true);
		}
	}

	bool CloudSaveActive
	{
		get
		{
			return Game.Instance.CloudSaveManager.isActive;
		}
	}

	/// <summary>
	/// The listener is registered for the component's lifetime rather than in Show, because
	/// Event_ButtonPress_ConnectFacebook hides the dialog before logging in and the login result
	/// still has to reach OnFacebookLogin.
	/// </summary>
	void Awake()
	{
		GGServices.GetFacebookAdapter().AddListener(BrataRen.Framework.Services.SocialNetwork.Facebook.FacebookEvent.LOGGED_IN, OnFacebookLogin);
	}

	void Update()
	{
		// The spinner and the failed indicator are never shown together; syncing wins.
		if (Game.Instance.CloudSaveManager.isSyncing)
		{
			ShowSpinner();
			HideSyncFailed();
		}
		else
		{
			HideSpinner();

			var cloudSaveManager = Game.Instance.CloudSaveManager;
			// Failure is shown only when cloud save is active and either not ready or its last
			// sync failed. For example, active, ready and a last sync that succeeded gives false,
			// which hides the icon.
			var showFailedIcon = cloudSaveManager.isActive && (!cloudSaveManager.isReady || cloudSaveManager.didLastSyncFail);
			if (showFailedIcon)
			{
				ShowSyncFailed();
			}
			else
			{
				HideSyncFailed();
			}
		}
	}

	/// <summary>
	/// The activeSelf guard makes the label refresh happen only on a real state change, not on
	/// every Update.
	/// </summary>
	public void ShowSpinner()
	{
		if (!Sync_Spinner.activeSelf)
		{
			Sync_Spinner.SetActive(true);

			UpdateLastSaveString();
		}
	}

	/// <summary>
	/// The spinner is switched off before the refresh, so GetLastSaveString returns elapsed-time
	/// text instead of the saving-now text.
	/// </summary>
	public void HideSpinner()
	{ 
		if (Sync_Spinner.activeSelf)
		{
			Sync_Spinner.SetActive(false);

			UpdateLastSaveString();
		}
	}

	/// <summary>
	/// The icon's state stands for both objects, so the icon and the label must only be toggled
	/// together.
	/// </summary>
	public void ShowSyncFailed()
	{
		if (!Container_SyncFailed_Icon.activeSelf)
		{
			Container_SyncFailed_Icon.SetActive(true);
			Container_SyncFailed_Label.SetActive(true);
		}
	}

	public void HideSyncFailed()
	{
		if (Container_SyncFailed_Icon.activeSelf)
		{
			Container_SyncFailed_Icon.SetActive(false);
			Container_SyncFailed_Label.SetActive(false);
		}
	}

	private void UpdateLastSaveString()
	{
		Label_LastSave.text = GetLastSaveString();
	}

	/// <summary>
	/// While the spinner is active this returns the saving-now text. Otherwise it returns the
	/// preface plus the largest whole unit of local time elapsed since the last successful sync.
	/// For example, 26 hours floors to 1 day and gives the singular day text, 90 minutes gives the
	/// singular hour text, 5 minutes gives the plural minutes text, and 45 seconds gives just-now.
	/// </summary>
	private string GetLastSaveString()
	{
		var str = ScriptLocalization.Script.CloudSave_LastSave_SavingNow;

		if (Sync_Spinner.activeSelf)
		{
			return str;
		}

		str = ScriptLocalization.Script.CloudSave_LastSave_Preface + " ";

		// With no successful sync recorded, only the preface and its trailing space are returned.
		if (!Game.Instance.CloudSaveManager.lastSuccessfullSync.HasValue)
		{
			return str;
		}

		TimeSpan timeSinceLastSave = DateTime.Now - Game.Instance.CloudSaveManager.lastSuccessfullSync.Value.time;

		int dispTimeDays = Mathf.FloorToInt((float)timeSinceLastSave.TotalDays);
		int dispTimeHours = Mathf.FloorToInt((float)timeSinceLastSave.TotalHours);
		int dispTimeMinutes = Mathf.FloorToInt((float)timeSinceLastSave.TotalMinutes);

		if (dispTimeDays > 0)
		{
			if (dispTimeDays > 1)
			{
				str += string.Format(ScriptLocalization.Script.CloudSave_LastSave_Days_Plural, dispTimeDays);
			}
			else
			{
				str += ScriptLocalization.Script.CloudSave_LastSave_Days_Singular;
			}
		}
		else if (dispTimeHours > 0)
		{
			if (dispTimeHours > 1)
			{
				str += string.Format(ScriptLocalization.Script.CloudSave_LastSave_Hours_Plural, dispTimeHours);
			}
			else
			{
				str += ScriptLocalization.Script.CloudSave_LastSave_Hours_Singular;
			}
		}
		else if (dispTimeMinutes > 1)
		{
			str += string.Format(ScriptLocalization.Script.CloudSave_LastSave_Minutes_Plural, dispTimeMinutes);
		}
		else if (dispTimeMinutes == 1)
		{
			str += ScriptLocalization.Script.CloudSave_LastSave_Minutes_Singular;
		}
		else
		{
			str += ScriptLocalization.Script.CloudSave_LastSave_JustNow;
		}

		return str;
	}

	void OnDestroy()
	{
		GGServices.GetFacebookAdapter().RemoveListener(BrataRen.Framework.Services.SocialNetwork.Facebook.FacebookEvent.LOGGED_IN, OnFacebookLogin);
	}

	void OnFacebookLogin()
	{
		// Handles every LOGGED_IN event while this component exists. It records the login and
		// profile, then passes the current access token to the cloud save manager, whose callback
		// reports a result and any mismatch.
		GGAnalyticsHelper.SendCloudSaveEvent("fb_success", "cloud_settings");

		var fbUser = GGServices.GetFacebookAdapter().GetMe();
		Debug.Log("%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%% " + fbUser.RawData);
		GGAnalyticsHelper.SendFacebookProfileEvent(fbUser.RawData);

		Game.Instance.CloudSaveManager.Activate(GGServices.GetFacebookAdapter().GetCurrentAccessToken(),
			(result, mismatch) => 
		{
			switch (result)
			{
				// The player is told of success and offered the bonus first, and then all save
				// data is pushed to the cloud.
				case GGCloudSaveManager.Result.Success:
				{
					GGAnalyticsHelper.SendCloudSaveEvent("cloud_success", "cloud_settings");

					Event_ConnectFacebook_HandleResult(CloudConnectResultID.Success);

					GGSaveLoad.CloudSaveAll();
					break;
				}
				// Local and remote saves differ, so the cloud-save-found dialog lets the player
				// choose which to keep.
				case GGCloudSaveManager.Result.Fail_Mismatch:
				{
					GGAnalyticsHelper.SendCloudSaveEvent("cloud_success", "cloud_settings");

					// Keep existing save...
					// ... or override local save with remote save

					Singleton<WorldMap_UIEventHandler>.Instance.ShowCloudSaveFoundDialog(mismatch);

					break;
				}
				// Any other result shows the generic connection failure.
				default:
				{
					GGAnalyticsHelper.SendCloudSaveEvent("cloud_fail", "cloud_settings");

					Event_GenericConnection_Fail();
					break;
				}
			}
		});
	}

	public void Show()
	{
		GGAnalyticsHelper.SendCloudSaveEvent("open", "map");

		// Fetched on every Show; the connected and not-connected panels are always set to opposite
		// states.
		m_transitioner = GetComponent<Component_NGUI_UITransition>();
		m_transitioner.Show();

		Container_Connected_Facebook.SetActive(CloudSaveActive);
		Container_NotConnected.SetActive(!CloudSaveActive);

		Container_FirstTimeGemBonus.SetActive(!collectedFirstTimeGemBonus);
		Label_FirstTimeGemBounsAmount.text = "+" + k_firstTimeConnectGemBonus;

		UpdateLastSaveString();
	}

	public void Hide()
	{
		m_transitioner.Hide();
	}

	public void Event_ButtonPress_Okay()
	{
		Hide();
	}

	public void Event_ButtonPress_CloseX()
	{
		Hide();
	}

	public void Event_ButtonPress_ConnectFacebook()
	{
		// The dialog is hidden before login. The first callback does nothing because success
		// arrives through the LOGGED_IN listener. The second callback records fb_fail and shows
		// the failure dialog.
		Hide();
		Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_OptionToggleOn);
		GGAnalyticsHelper.SendCloudSaveEvent("connect", "cloud_settings");

		var fb = GGServices.GetFacebookAdapter();
		fb.Login(() =>
		{
		},
		(wasSuccess) =>
		{
			GGAnalyticsHelper.SendCloudSaveEvent("fb_fail", "cloud_settings");
			Event_ConnectFacebook_HandleResult(CloudConnectResultID.Fail);
		});
	}

	public void Event_ConnectFacebook_HandleResult(CloudConnectResultID connectionResult)
	{
		// Only Success and Fail are handled; any other value does nothing.
		if (connectionResult == CloudConnectResultID.Success)
		{
			Event_ConnectFacebook_Success();
		}
		else if (connectionResult == CloudConnectResultID.Fail)
		{
			Event_ConnectFacebook_Fail();
		}
	}

	public void Event_ConnectFacebook_Success()
	{
		string header = ScriptLocalization.Script.Cloud_Modal_ConnectFB_Success_Header;
		string body = ScriptLocalization.Script.Cloud_Modal_ConnectFB_Success_Body;

		// Event_TryGiveFirstTimeGems is passed as the callback of the success dialog's button, so
		// the bonus is offered from there.
		GuiManager.ShowModal_1Button(header, body, ScriptLocalization.Script.Button_Okay, true, Event_TryGiveFirstTimeGems);

		Singleton<HUD_Button_CloudSettings>.Instance.RefreshVisualState();
	}

	public void Event_TryGiveFirstTimeGems()
	{
		// Order: check the persisted flag, then show the reward with {GEMAMOUNT} replaced by
		// "+25", credit 25 premium currency, play a sound, and finally set the flag so later calls
		// return early.
		var collectedBonus = collectedFirstTimeGemBonus;

		if (collectedBonus)
		{
			return;
		}

		string header = ScriptLocalization.Script.CloudSave_FirstTimeGems_Received_Header;
		header = header.Replace("{GEMAMOUNT}", "+" + k_firstTimeConnectGemBonus);

		string body = ScriptLocalization.Script.CloudSave_FirstTimeGems_Received_Body;
		body = body.Replace("{GEMAMOUNT}", "+" + k_firstTimeConnectGemBonus);

		GuiManager.ShowModal_1Button(header, body);

		Currencies.Credit(CurrencyID.Premium, k_firstTimeConnectGemBonus);

		Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_PremiumPurchased, 1.0f);

		// They've collected it now.

		collectedFirstTimeGemBonus = true;

		GGAnalyticsHelper.SendCloudSaveEvent("claim_gift", "cloud_settings");
	}

	public void Event_ConnectFacebook_Fail()
	{
		string header = ScriptLocalization.Script.Cloud_Modal_ConnectFB_Fail_Header;
		string body = ScriptLocalization.Script.Cloud_Modal_ConnectFB_Fail_Body;

		GuiManager.ShowModal_1Button(header, body);

		Singleton<HUD_Button_CloudSettings>.Instance.RefreshVisualState();
	}

	public void Event_GenericConnection_Fail()
	{
		string header = ScriptLocalization.Script.Cloud_Modal_CannotConnectGeneric_Header;
		string body = ScriptLocalization.Script.Cloud_Modal_CannotConnectGeneric_Body;

		GuiManager.ShowModal_1Button(header, body);

		Singleton<HUD_Button_CloudSettings>.Instance.RefreshVisualState();
	}

	public void Event_ButtonPress_DisconnectFacebook()
	{
		// Hides first, then deactivates cloud save, confirms with a dialog, refreshes the HUD
		// cloud button and plays the toggle-off sound.
		Hide();

		GGAnalyticsHelper.SendCloudSaveEvent("cloud_logout", "cloud_settings");

		Game.Instance.CloudSaveManager.Deactivate();

		string header = ScriptLocalization.Script.Cloud_Modal_DisconnectFB_Success_Header;
		string body = ScriptLocalization.Script.Cloud_Modal_DisconnectFB_Success_Body;

		GuiManager.ShowModal_1Button(header, body);

		Singleton<HUD_Button_CloudSettings>.Instance.RefreshVisualState();

		Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_OptionToggleOff);
	}
}
