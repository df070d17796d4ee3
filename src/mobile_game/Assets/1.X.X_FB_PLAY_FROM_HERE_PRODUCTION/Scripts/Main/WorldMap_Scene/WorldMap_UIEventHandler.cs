/*
 * Drives the world-map HUD. It holds scene references to dialogs, buttons and labels, refreshes
 * them from game state and answers button presses. Start hooks the rate-app prompt, refreshes the
 * HUD once and starts a coroutine that runs every second for as long as the coroutine lives. Each
 * tick re-checks event teasers and the event-over popup, and re-initializes an offline event or
 * competition button once the backend reports it is available. Most state is read from shared
 * singletons (GGEventManager, UniRate, Currencies, LevelDataManager). Event and competition clicks
 * branch on state: countdown shows a teaser, live opens a progress or entry modal, and finished
 * records analytics.
 */
using I2.Loc;
using System;
using System.Collections;
using UnityEngine;
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;
using BrataRen.MergeDragons.Components;
/// <summary>
/// Other code reaches the single instance through
/// Singleton&lt;WorldMap_UIEventHandler&gt;.Instance, as ShowRateAppModal does. The reference
/// fields below are dereferenced without null checks, so an unassigned one throws when its method
/// runs.
/// </summary>
public class WorldMap_UIEventHandler : Singleton<WorldMap_UIEventHandler> {
	public Component_NGUI_ModalBoughtGems BoughtGemsModal;
	public Component_NGUI_UITransition    SettingsDialogTransitioner;
	public Modal_CloudSaveSettings 		  CloudSaveSettings;
	public Modal_CloudSaveFound			  CloudSaveFoundDialog;
	public Modal_CloudSaveUploadChoice	  CloudSaveUploadChoiceDialog;

	public Modal_EventEntry EventTeaserDialog;

	public Component_NGUI_LevelInfoPanel LevelInfoPanelScript;
	public UIWidget LevelInfoPanel;
	public UIWidget LevelInfoPanelBackground;

	public Component_NGUI_ModalRateApp Modal_RateApp;

	public GameObject RateButtonObj;


	public WorldMapLocation        Location_Home;
	public GameObject              CampLevelMarker;
	public GameObject              CampLevelArrow;
	public GameObject			  CampUIButtonArrow;

	public GameObject			  LoadTransitionScreen;
	public UILabel				  LoadTransitionLabel;

	public UILabel				  Label_StarCount;

	public GameObject			  ChaliceObj;
	public GameObject			  rewardedVideoButton;

	public UILabel				  Label_Debug_CameraText;
	public UILabel				  Label_Debug_CameraState;

	public WorldMapLocation        EzrasLevel;
	public GameObject              EzrasLevelArrow;

	public GameObject              PremiumMenu_Menu;

	public NGUI_TomeTipDialog TomeTipWindowComponent;

	public Component_NGUI_ModalDailyPassConfirm Modal_DailyPassConfirm;
	public Component_NGUI_ModalCollectDailyGems Modal_CollectDailyGems;
	public GameObject DailyPassHudButton;

	public EventButton EventButton;
	public Component_NGUI_ModalLiveEvent LiveEventModal;
	public Component_NGUI_ModalLiveEvent_EventOver LiveEventModal_EventOver;
	public Component_NGUI_ModalCompetitionEnter CompetitionEnterModal;
	public BrataRen.MergeDragons.Components.GGCompetition.GGCompetitionLeaderboardModal CompetitionLeaderboardModal;
	public CompetitionEventButton CompetitionEventButton;
	public BrataRen.MergeDragons.Components.Component_NGUI_ModalCompetitionSetName CompetitionSetNameModal;
	public Component_NGUI_ModalCompetitionOver CompetitionOverModal;
	public Component_NGUI_ModalChallengeWelcome CompetitionWelcome;
	
	public Component_NGUI_MasteryHUD Component_NGUI_MasteryHUD;
	public Component_NGUI_ModalMastery Component_NGUI_ModalMastery;

	public GameObject OldStarCountContainer;

	public Component_NGUI_DragonSleepTimer Component_NGUI_DragonSleepTimer;
	public GGDragonSleepingController GGDragonSleepingController;
		
	/// <summary>
	/// Holds the static ShowRateAppModal as a delegate, so the same delegate object is the one
	/// added to UniRate's prompt event.
	/// </summary>
	private UniRate.OnPromptedForRatingDelegate m_ratingDelegate = ShowRateAppModal;
	// Use this for initialization
	void Start () {
		// The handler is added only when UniRate reports that no rating delegate is set yet.
		if (!UniRate.Instance.RatingDelegateSet) {
			UniRate.Instance.OnPromptedForRating += m_ratingDelegate;
		}
		UpdateStarCount();
        UpdateRateButtonState();
		UpdateDebugState();
		UpdateRewardedVideoButton();
		UpdateEventButton();
		UpdateCompetitionEventButton();
		CheckToShowEventTeasers();
        // Starts the once-per-second loop in PollForReconnection. It has no exit, so it runs until
        // Unity stops the coroutine.
        StartCoroutine(PollForReconnection());
	}

	/// <summary>
	/// Update can only hide the rewarded-video button and never shows it; UpdateRewardedVideoButton
	/// shows it. For example, energy 3 with an ad ready keeps it visible, while energy rising to 4
	/// or the ad becoming unavailable hides it on the next frame.
	/// </summary>
	void Update() {
		// clear rewarded video button if not valid
		if (rewardedVideoButton.activeSelf) {
			int valueCurrent = Currencies.CurrencyAmounts[CurrencyID.Energy];
			bool isUnderThreshold = IsChaliceUnderThreshold(valueCurrent);
			bool adReady = GGAds.CanShowRewardedVideo();
			if (!isUnderThreshold || !adReady) {
				rewardedVideoButton.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Refreshes only the star count, rate button and rewarded-video button; the event buttons and
	/// debug labels are refreshed elsewhere.
	/// </summary>
	public void UpdateUI() {
		UpdateStarCount();
        UpdateRateButtonState();
		UpdateRewardedVideoButton();
	}

	void UpdateDebugState() {
		// Goes through the singleton instance instead of this, which is the same object while only
		// one handler exists.
		Singleton<WorldMap_UIEventHandler>.Instance.Label_Debug_CameraText.gameObject.SetActive(DEBUG.CameraDebugCoordsEnabled);
		Singleton<WorldMap_UIEventHandler>.Instance.Label_Debug_CameraState.gameObject.SetActive(DEBUG.CameraDebugStateEnabled);
	}

	public void ShowMasteryInfoPanel(){
		int masteryLevel;
		int starsToNextMasteryLevel;
		int starsForCurrentMasteryLevel;

		// The out arguments arrive as current-level stars then next-level stars, but Init below
		// takes next-level stars first, so the named variables must stay matched.
		SleepingTimeData.GetMasteryLevelDataFromStarCount(LevelDataManager.TotalStarsEarned, out masteryLevel, out starsForCurrentMasteryLevel, out starsToNextMasteryLevel);
		int workCapacity = SleepingTimeData.GetBaseWorkCapacityAtStarCount(LevelDataManager.TotalStarsEarned, MergeDragonsAppConfig.GetWorkCapacityVariant());
		Component_NGUI_ModalMastery.Init(masteryLevel, starsToNextMasteryLevel, starsForCurrentMasteryLevel, workCapacity);
		Component_NGUI_ModalMastery.GetComponent<Component_NGUI_UITransition>().Show();
	}

	public void ShowMasteryLevelUp(){
		int masteryLevel;
		int starsToNextMasteryLevel;
		int starsForCurrentMasteryLevel;
		SleepingTimeData.GetMasteryLevelDataFromStarCount(LevelDataManager.TotalStarsEarned, out masteryLevel, out starsForCurrentMasteryLevel, out starsToNextMasteryLevel);

		// Treats the level before the current one as the old level to compare capacities for the
		// level-up dialog. At mastery level 0 this passes -1.
		int oldWorkCapacity = SleepingTimeData.GetBaseWorkCapacityAtMasteryLevel(masteryLevel-1, MergeDragonsAppConfig.GetWorkCapacityVariant());
		int newWorkCapacity = SleepingTimeData.GetBaseWorkCapacityAtMasteryLevel(masteryLevel, MergeDragonsAppConfig.GetWorkCapacityVariant());

		Component_NGUI_ModalMastery.Init(masteryLevel, starsToNextMasteryLevel, starsForCurrentMasteryLevel, oldWorkCapacity, newWorkCapacity);
		Component_NGUI_ModalMastery.GetComponent<Component_NGUI_UITransition>().Show();
	}

	/// <summary>
	/// Inclusive limit: energy 3 counts as under the threshold, 4 does not.
	/// </summary>
	private bool IsChaliceUnderThreshold(int valueCurrent) {
		return valueCurrent <= 3;
	}

	void UpdateRewardedVideoButton() {
		// When rewarded video is disabled in config, the button keeps whatever active state it
		// already had.
		if (!MergeDragonsAppConfig.REWARDED_VIDEO_ENABLED) {
			return;
		}

		int valueCurrent = Currencies.CurrencyAmounts[CurrencyID.Energy];
		bool isUnderThreshold = IsChaliceUnderThreshold(valueCurrent);
		bool adReady = GGAds.CanShowRewardedVideo();
		bool hasValidButton = isUnderThreshold && adReady;

		// Records the old visibility so the "visible" funnel event fires only on a hidden-to-shown
		// change, not on every refresh.
		bool isOldVisible = rewardedVideoButton.gameObject.activeSelf;
		rewardedVideoButton.gameObject.SetActive(hasValidButton);
		if (!isOldVisible && hasValidButton) {
			GGAnalyticsHelper.SendRewardedFunnelEvent("chalice", "visible");
		}
	}

	public void ToggleCampLevelButtonArrow(bool on) {
		CampUIButtonArrow.SetActive(on);
	}

	void UpdateStarCount(){
		Label_StarCount.text = LevelDataManager.TotalStarsEarned.ToString();
		// The mastery HUD and sleep timer need both the new sleeping flag and an unlocked camp.
		// The old star container depends only on the flag, so with the flag on and the camp locked
		// neither star display shows.
		Component_NGUI_MasteryHUD.gameObject.SetActive(MergeDragonsAppConfig.IS_NEW_DRAGON_SLEEPING_ACTIVE && Game.Instance.IsCampUnlocked());
		OldStarCountContainer.SetActive(!MergeDragonsAppConfig.IS_NEW_DRAGON_SLEEPING_ACTIVE);
		Component_NGUI_DragonSleepTimer.gameObject.SetActive(MergeDragonsAppConfig.IS_NEW_DRAGON_SLEEPING_ACTIVE && Game.Instance.IsCampUnlocked());
		
		if (MergeDragonsAppConfig.IS_NEW_DRAGON_SLEEPING_ACTIVE) {
			// Re-initializes the sleeping controller on every star-count refresh while the new
			// system is active.
			GGDragonSleepingController.Init(false);
		}
	}

	public void Event_StarCountPressed() {
		GGAnalyticsHelper.SendUIEvent("HUD", "StarCount");

		// Fills the localized template by literal "{0}"/"{1}" replacement, not string.Format, so
		// other braces in the text cannot throw. For example, "{0} of {1}" with 12 and 30 gives
		// "12 of 30".
		System.Text.StringBuilder sb = new System.Text.StringBuilder(ScriptLocalization.Script.Dialog_LevelStarsEarned_Body);
		sb.Replace("{0}", LevelDataManager.TotalStarsEarned.ToString());
		sb.Replace("{1}", LevelDataManager.TotalStarsPossible.ToString());

		GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_LevelStarsEarned_Title, sb.ToString(), ScriptLocalization.Script.Button_Okay, true, "Tutorial_GoalStar", true);
	}

    /// <summary>
    /// Shows the button only when the player has never declined, has not rated this version and is
    /// waiting after "remind later"; every other combination hides it.
    /// </summary>
    public void UpdateRateButtonState() {
        if (UniRate.Instance.declinedAnyVersion == true) {
            RateButtonObj.SetActive(false);
        }
        else if (UniRate.Instance.ratedThisVersion == false && UniRate.Instance.waitingByRemindLater == true) {
            RateButtonObj.SetActive(true);
        }
        else {
            RateButtonObj.SetActive(false);
        }
    }

    public void HideRateButton() {
        RateButtonObj.SetActive(false);
    }

	public void UnlockAllLevelsButtonClicked(){
		// Debug toggle: each press flips the flag, then the map re-applies which locations are
		// shown.
		DEBUG.UnlockAllLevels = !DEBUG.UnlockAllLevels;
		
		Singleton<WorldMapManager>.Instance.ShowProperWorldLocations();
	}

	public void TestPurchaseButtonClicked(){
		Singleton<ConsoleCommands>.Instance.TestPurchase();
	}

	/// <summary>
	/// Static so it can serve as the UniRate prompt delegate. It does nothing while any world-map
	/// modal is open.
	/// </summary>
	public static void ShowRateAppModal() {
		if (Game.NumModalsShowingOnWorldMap > 0) {
			return;
		}
		
		// A rated version logs an error. Release builds stop there, while debug builds still open
		// the modal.
		if (UniRate.Instance.ratedThisVersion) {
			GuiManager.ErrorMessage("This version has already been rated, but something requested showing the Rate Modal.");
			if (!Debug.isDebugBuild) {
				return;
			}
		}
		Singleton<WorldMap_UIEventHandler>.Instance.Modal_RateApp.Show();
	}

    public void RateButtonClicked(){
		// Repeats the rated check done in ShowRateAppModal, so a debug build logs the error twice
		// before showing the modal.
		if (UniRate.Instance.ratedThisVersion) {
			GuiManager.ErrorMessage("This version has already been rated, but somehow the Rate Button was clicked in the World HUD.");
			if (!Debug.isDebugBuild) {
				return;
			}
		}
		ShowRateAppModal();
    }

	public void CampButtonClicked(){
		
		// The camp marker's active state decides whether the camp can be entered; otherwise a
		// failure dialog explains why. The guide arrow is hidden in both cases.
		if (CampLevelMarker.activeSelf) {
			Singleton<WorldMapManager>.Instance.LevelClicked(Location_Home);
		}
		else {
			GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_CampButtonFail_Title, ScriptLocalization.Script.Dialog_CampButtonFail_Body);
		}
		CampUIButtonArrow.SetActive(false);
	}

	public void SettingsButtonClicked(){
		SettingsDialogTransitioner.Show();
	}

	public void CloudButtonClicked() {
		CloudSaveSettings.Show();
	}


	public void EventButtonClicked() {
		// Clicks on an offline button, or with no current event, are ignored without analytics.
		if (EventButton.GetIsOffline()) {
			return;
		}

		GGEventDefinition ev = Singleton<GGEventManager>.Instance.GetCurrentEvent();
		if (ev == null) {
			return;
		}

		GGAnalyticsHelper.SendEventFunnelEvent(Singleton<GGEventManager>.Instance.GetCurrentEvent().GetEventName(), "click");
		switch (ev.GetEventState()) {
			case GGEventDefinition.EventState.Countdown:
				GGAnalyticsHelper.SendEventFunnelEvent(Singleton<GGEventManager>.Instance.GetCurrentEvent().GetEventName(), "pre_event");
				// Countdown opens the teaser with the formatted time until start and no enter or
				// cancel callbacks.
				ShowEventTeaser(GGEventDefinition.EventName, true, GGEventDefinition.FormatTimeSpan(ev.GetTimeUntilEventStarts()), null, null, GGEventDefinition.TEASER_IMAGE_NAME);

				break;
			case GGEventDefinition.EventState.Live:
				// The remaining time is passed as a tick count, not a TimeSpan.
				LiveEventModal.Init(GGEventDefinition.EventName, ev.GetTimeUntilEventEnds().Ticks, ev.GetResourceId(), ev.GetRewardsIds(), ev.GetRewardTierSegments());
				GGEventProgress progress = ev.GetEventProgress(Singleton<GGEventManager>.Instance.GetCurrentEventCurrency());
				// Caps the shown level at one below the max. With a max of 10, a stored level of
				// 10 displays as 9.
				LiveEventModal.SetProgress( Mathf.Min(progress.level, ev.GetMaxLevel() - 1), progress.progressInCurrentTier, progress.pointsInCurrentTier);
				// Confirming calls GGEventManager.EnterEvent; cancelling only records the
				// "confirm_cancel" funnel step.
				LiveEventModal.Show(true, Singleton<GGEventManager>.Instance.EnterEvent, () => { EventConfirmationCancelled(); });

				break;
			case GGEventDefinition.EventState.Finished:
				GGAnalyticsHelper.SendEventFunnelEvent(Singleton<GGEventManager>.Instance.GetCurrentEvent().GetEventName(), "over");
				GuiManager.ShowModal_1Button(string.Format(ScriptLocalization.Script.Event_Title, GGEventDefinition.EventName), ScriptLocalization.Script.Event_Event_Over_Popup_Desc, ScriptLocalization.Script.Button_Okay);
				break;
		}
		
	}

	public void ShowEventTeaser(string eventName, bool isTeaser, string timeRemaining, Action enterLevelCallback, Action cancelCallback, string spriteName) {
		EventTeaserDialog.Show(eventName, isTeaser, timeRemaining, enterLevelCallback, cancelCallback, spriteName);
	}

	private void EventConfirmationCancelled () {
		GGAnalyticsHelper.SendEventFunnelEvent(Singleton<GGEventManager>.Instance.GetCurrentEvent().GetEventName(), "confirm_cancel");
	}

	/// <summary>
	/// Once per second: re-checks teasers and the event-over popup, then rebuilds any offline
	/// button once the backend is available, which clears its offline state.
	/// </summary>
	private IEnumerator PollForReconnection() {
		while (true) {
			yield return new WaitForSeconds(1.0f);
			CheckToShowEventTeasers();
			Singleton<GGEventManager>.Instance.CheckForEventOverPopup();
			if (EventButton.GetIsOffline() && GGServices.GetGameBackendService().IsAvailable) {

				UpdateEventButton();
			}
			if (CompetitionEventButton.GetIsOffline() && GGServices.GetGameBackendService().IsAvailable) {
				UpdateCompetitionEventButton();
			}
		}
	}

	/// <summary>
	/// Three cases: an active event sends "visible" and initializes the button, an offline-eligible
	/// event marks the button offline, and otherwise the button is hidden. "visible" is sent each
	/// time this runs, including after reconnection.
	/// </summary>
	public void UpdateEventButton () {
		GGEventDefinition ev = Singleton<GGEventManager>.Instance.GetCurrentEvent();
		if (Singleton<GGEventManager>.Instance.DoesCurrentAndActiveEventExist()) {
			GGAnalyticsHelper.SendEventFunnelEvent(Singleton<GGEventManager>.Instance.GetCurrentEvent().GetEventName(), "visible");
			EventButton.Init(ev);
		} 
		else if (Singleton<GGEventManager>.Instance.ShouldShowEventButtonOffline()) {
			EventButton.SetOffline(true);
		}
		else {
			EventButton.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Same three-way choice as UpdateEventButton, applied to the competition button and
	/// definition.
	/// </summary>
	public void UpdateCompetitionEventButton() {
		if (Singleton<GGEventManager>.Instance.DoesCurrentAndActiveCompetitionExists()) {
			GGAnalyticsHelper.SendEventFunnelEvent(Singleton<GGEventManager>.Instance.GetCompetitionDefinition().GetEventName(), "visible");
			CompetitionEventButton.Init(Singleton<GGEventManager>.Instance.GetCompetitionDefinition());
		}
		else if(Singleton<GGEventManager>.Instance.ShouldShowCompetitionEventButtonOffline()) {
			CompetitionEventButton.SetOffline(true);
		}
		else {
			CompetitionEventButton.gameObject.SetActive(false);
		}
	}

	public void ShowEventOverPopup(SaveData_Event eventSaveData) {
		LiveEventModal_EventOver.InitEventEnd(eventSaveData);
		LiveEventModal_EventOver.transitioner.Show();
	}

	/// <summary>
	/// Prepares the competition-over modal and opens the leaderboard for the same leaderboard id.
	/// </summary>
	public void ShowChallengeEventOverPopup(string leaderboardId, string eventData, Action onSuccess)
	{
		CompetitionOverModal.Init(leaderboardId, eventData, onSuccess);
		CompetitionLeaderboardModal.Show(leaderboardId);
	}

	/// <summary>
	/// Runs from Start and each poll tick. The teaser and the start promo each show once per event
	/// level id because the shown flag is set before display, and the else-if lets at most one of
	/// them open per call.
	/// </summary>
	private void CheckToShowEventTeasers() {
		if (!Singleton<GGEventManager>.Instance.DoesCurrentAndActiveEventExist()) {
			return;
		}

		GGEventDefinition ev = Singleton<GGEventManager>.Instance.GetCurrentEvent();
		if (ev.GetEventState() == GGEventDefinition.EventState.Countdown && !Singleton<GGEventManager>.Instance.HasEventBeenTeased(ev.GetLevelId())) {
			Singleton<GGEventManager>.Instance.SetLevelToTeaserShown(ev.GetLevelId());

			GGAnalyticsHelper.SendEventFunnelEvent(Singleton<GGEventManager>.Instance.GetCurrentEvent().GetEventName(), "pre_event");
			ShowEventTeaser(GGEventDefinition.EventName, true, GGEventDefinition.FormatTimeSpan(ev.GetTimeUntilEventStarts()), null, null, GGEventDefinition.TEASER_IMAGE_NAME);
		}
		else if (ev.GetEventState() == GGEventDefinition.EventState.Live && !Singleton<GGEventManager>.Instance.HasEventStartPromoBeenShown(ev.GetLevelId())) {
			Singleton<GGEventManager>.Instance.SetEventStartPromoShown(ev.GetLevelId());

			LiveEventModal.Init(GGEventDefinition.EventName, ev.GetTimeUntilEventEnds().Ticks, ev.GetResourceId(), ev.GetRewardsIds(), ev.GetRewardTierSegments());
			GGEventProgress progress = ev.GetEventProgress(Singleton<GGEventManager>.Instance.GetCurrentEventCurrency());
			LiveEventModal.SetProgress( Mathf.Min(progress.level, ev.GetMaxLevel() - 1), progress.progressInCurrentTier, progress.pointsInCurrentTier);
			LiveEventModal.Show(true, Singleton<GGEventManager>.Instance.EnterEvent, () => { EventConfirmationCancelled(); });
		}
	}

	public void SkipToLastLevelButtonClicked() {
		Singleton<WorldMapManager>.Instance.JumpToHighestUnlockedLevel();
	}

	public void DeleteSavesButtonClicked() {
		SaveLoad.DELETE_ALL_SAVES();
	}

	public void WatchRewardedVideoButtonClicked() {
		GGAnalyticsHelper.SendRewardedFunnelEvent("chalice", "click");

		string title = ScriptLocalization.Script.Rewarded_Chalice_Ask_Title;
		// The reward amount 2 is hard-coded here and again in the success title and the credit, so
		// all three must change together.
		string body = string.Format(ScriptLocalization.Script.Rewarded_Chalice_Ask_Description, 2);
		string confirmLabel = ScriptLocalization.Script.Rewarded_Ask_Confirm_Button;
		GuiManager.ShowModal_2Button(title, body, confirmLabel, ScriptLocalization.Script.Button_Cancel, WatchRewardedVideoConfirmed, null, WatchRewardedVideoCancelled);
	}

	private void WatchRewardedVideoConfirmed() {
		GGAnalyticsHelper.SendRewardedFunnelEvent("chalice", "confirm");
		// The reward is granted only when the callback's tag is "chalice". The success dialog
		// opens, then 2 energy is credited.
		GGAds.ShowRewardedVideo("chalice", null, (tag, data) => {
			if (tag.Equals("chalice")) {
				GGAnalyticsHelper.SendRewardedFunnelEvent("chalice", "success");

				string title = string.Format(ScriptLocalization.Script.Rewarded_Chalice_Reward_Title, 2);
				string body = ScriptLocalization.Script.Rewarded_Chalice_Reward_Description;
				GuiManager.ShowModal_1Button(title, body);
				Currencies.Credit(CurrencyID.Energy, 2);
			}
		});
	}

	/// <summary>
	/// Cancel path of the confirm dialog; it only records analytics.
	/// </summary>
	private void WatchRewardedVideoCancelled() {
		GGAnalyticsHelper.SendRewardedFunnelEvent("chalice", "cancel");
	}

	public void ShowCloudSaveFoundDialog(GGCloudSaveMismatch mismatch) {
		CloudSaveFoundDialog.Show(mismatch);
	}

	public void ShowCloudSaveUploadChoiceDialog(GGCloudSaveMismatch mismatch) {
		CloudSaveUploadChoiceDialog.Show(mismatch);
	}

	public void ShowForPremiumCurrencySubscription(PremiumCurrencyPackDefinition def) {
		Modal_DailyPassConfirm.ShowForSubscription(def);
	}

	
	/// <summary>
	/// Mirrors EventButtonClicked for competitions: offline or missing definitions are ignored, and
	/// "click" is recorded before branching on state.
	/// </summary>
	public void CompetitionEventButtonClicked() {
		if (CompetitionEventButton.GetIsOffline()) {
			return;
		}

		GGCompetitionDefinition gameEvent = Singleton<GGEventManager>.Instance.GetCompetitionDefinition();
		if (gameEvent == null) {
			return;
		}

		GGAnalyticsHelper.SendEventFunnelEvent(gameEvent.GetEventName(), "click");
		switch (gameEvent.GetCompetitionState()) {
			case GGCompetitionDefinition.CompetitionState.Countdown:
				GGAnalyticsHelper.SendEventFunnelEvent(gameEvent.GetEventName(), "pre_event");
				// The teaser uses a fixed localized competition name and the
				// "ancient_games_teaser" sprite, not values from the definition.
				ShowEventTeaser(ScriptLocalization.Script.Competition_Dec_2017_Name, true, GGEventDefinition.FormatTimeSpan(gameEvent.GetTimeUntilEventStarts()), null, null, "ancient_games_teaser");
				break;
			case GGCompetitionDefinition.CompetitionState.Live:
				// A player who has not entered gets the welcome modal initialized with the
				// leaderboard rewards. An entered player gets the entry modal and the leaderboard
				// for the event's leaderboard key.
				if (!Singleton<GGEventManager>.Instance.HasPlayerEnteredCurrentCompetitionEvent()) {
					CompetitionWelcome.Init(Singleton<GGEventManager>.Instance.GetCompetitionDefinition().GetEventData().leaderboard_rewards);
				}
				else {
					CompetitionEnterModal.Show();
					CompetitionLeaderboardModal.Show(Singleton<GGEventManager>.Instance.GetCompetitionDefinition().GetEventData().leaderboard_key);
				}
				break;
			case GGCompetitionDefinition.CompetitionState.Finished:
				// Unlike the event flow, a finished competition only records "over" and opens no
				// dialog.
				GGAnalyticsHelper.SendEventFunnelEvent(gameEvent.GetEventName(), "over");
				break;
		}
	}

	public void ShowCompetitionSetNameModal() {
		CompetitionSetNameModal.Show();
	}

	/// <summary>
	/// Closes both competition dialogs by deactivating their GameObjects directly, without their
	/// show/hide transitions.
	/// </summary>
	public void CloseCompetitionModal() {
		CompetitionEnterModal.gameObject.SetActive(false);
		CompetitionLeaderboardModal.gameObject.SetActive(false);
	}
}
