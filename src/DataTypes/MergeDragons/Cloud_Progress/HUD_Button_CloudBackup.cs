/*
 * Reflects cloud-save status on a HUD button by switching four child containers according to the
 * game's cloud save manager. Start sets the connected or disconnected pair once. Update polls
 * every frame: while a sync runs it shows the spinner and hides the failure marker, and otherwise
 * it hides the spinner and shows the failure marker when the manager is active but not ready or
 * its last sync failed.
 */
using UnityEngine;
using BrataRen;
using I2.Loc;


public class HUD_Button_CloudSettings : Singleton<HUD_Button_CloudSettings>
{

	public GameObject Container_Connected;
	public GameObject Container_Disconnected;
	public GameObject Container_Spinner;
	public GameObject Container_SyncFailed;

	void Start() 
	{
		RefreshVisualState();
	}
	
	void Update()
	{
		if (Game.Instance.CloudSaveManager.isSyncing)
		{
			ShowSpinner();
			HideSyncFailed();
		}
		else
		{
			HideSpinner();

			var cloudSaveManager = Game.Instance.CloudSaveManager;
			// When the manager is inactive the failure marker stays hidden, even if it is not
			// ready.
			var showSyncFailed = cloudSaveManager.isActive && (!cloudSaveManager.isReady || cloudSaveManager.didLastSyncFail);

			if (showSyncFailed)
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
	/// Update never touches these two containers, so a change in active state shows only when this
	/// is called again.
	/// </summary>
	public void RefreshVisualState()
	{
		Container_Connected.SetActive(Game.Instance.CloudSaveManager.isActive);
		Container_Disconnected.SetActive(! Game.Instance.CloudSaveManager.isActive);
	}

	public void ShowSpinner()
	{
		if (!Container_Spinner.activeSelf)
		{
			Container_Spinner.SetActive(true);
		}
	}

	public void HideSpinner()
	{
		if (Container_Spinner.activeSelf)
		{
			Container_Spinner.SetActive(false);
		}
	}

	public void ShowSyncFailed()
	{
		if (!Container_SyncFailed.activeSelf)
		{
			Container_SyncFailed.SetActive(true);
		}
	}

	public void HideSyncFailed()
	{
		if (Container_SyncFailed.activeSelf)
		{
			Container_SyncFailed.SetActive(false);
		}
	}
}
