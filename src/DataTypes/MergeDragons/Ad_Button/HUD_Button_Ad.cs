using UnityEngine;
using BrataRen;
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;
using I2.Loc;

/// <summary>
/// Disclaimer - this class is for hooking into the HUDButtonSpotManager in a way that fits into the
/// 'hud button region' - ultimately though, it is completely independant of the rest of the game. If you need to
/// make an ad button work outside of the hud button region, this is a good example of a button that doesn't care about
/// most of the rest of the game. You likely want triggering the ad and receiving the reward to be the only
/// major entry/exit points of the game.
/// </summary>
public class HUD_Button_Ad : Singleton<HUD_Button_Ad>
{
	public GameObject[] PossibleRewardPrefabs;

	public Component_NGUI_DrawnObjectIcon m_drawnButtonIcon;

	[HideInInspector]
	public GameObject m_prefabForCurrentReward;

	/// <summary>
	/// Delegates entirely to AdManager's criteria; the button keeps no state of its own that
	/// affects visibility.
	/// </summary>
	public bool WantsToShow
	{
		get {

			return AdManager.MeetsCriteriaForShowingAd();
		}
	}

	public static GameObject AdButtonObj
	{
		get {
			// Checks Exists before reading Instance, so callers get null when no ad button is in
			// the scene.
			if( ! Exists ) {
				return null;
			}

			return Instance.gameObject;
		}
	}


	private void Start()
	{
		SetPrefabForReward();
	}

	private void SetPrefabForReward()
	{
		if( PossibleRewardPrefabs == null ||
		    PossibleRewardPrefabs.Length == 0 ) {

			// nothing to see here..?
			return;
		}

		// Chosen once, in Start. RefreshButtonRewardIcon draws this prefab, not a new pick.
		m_prefabForCurrentReward = Globals.RandomElement( PossibleRewardPrefabs );
	}

	private void RefreshButtonRewardIcon()
	{
		if(m_prefabForCurrentReward != null) {
			DrawnObject.CreateIcon_ForNGUI( m_prefabForCurrentReward, m_drawnButtonIcon, true );
			if( ! m_drawnButtonIcon.enabled ) {
				// re-enable, probably comes in here disabled to cut off the default reward
				m_drawnButtonIcon.enabled = true;
			}
		}
	}

	public void Event_Pressed()
	{
		GGAnalyticsHelper.SendUIEvent("HUD", "Ad");

		// Stamped before the dialog opens and before the visibility update below, so any check
		// based on this timestamp sees the new value.
		InnerMetrics.MostRecentAdDialog = TimeStamp.Current;

		GuiManager.ShowModal_2Button(
			ScriptLocalization.Script.Dialog_WatchAdConfirm_Title,
			ScriptLocalization.Script.Dialog_WatchAdConfirm_Body,
			ScriptLocalization.Script.Button_WatchForEgg,
			ScriptLocalization.Script.Button_HideThis,
			Event_TriggerAd,
			null,
			Event_DialogClosed,
			false,
			true,
			"Category_MysteryEggs_Root",
			true);

		Singleton<HUDButtonSpotManager>.Instance.UpdateButtonVisibility();
	}

	private void Event_DialogClosed()
	{
	}

	public void Event_TriggerAd()
	{
		// Draws its own random prefab; m_prefabForCurrentReward is not consulted here.
		var			rewardPrefab = Globals.RandomElement( PossibleRewardPrefabs );
		GameObject	animDrawnPrefab = null;

		AdManager.TryShowRewardedAd( rewardPrefab, animDrawnPrefab );
	}
}
