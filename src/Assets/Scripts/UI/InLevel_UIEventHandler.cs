/*
 * Runs the in-level HUD as a singleton that holds scene references to labels, currency bars, menus
 * and modals, and switches them on or off to suit the loaded level. CurrentLevelReady is the entry
 * point after a level loads. It first resets the booster and score-puzzle UI, then configures the
 * HUD for home areas, event levels, challenge levels and score puzzles in that order, so later
 * branches override earlier ones. Event levels start a once-a-second EventStatusChecker coroutine;
 * other levels start PollForReconnection, which re-checks teasers and offline buttons. Goal UI
 * shares one info panel tracked by m_activeGoalInfoPanel, and goal progress and completion
 * feedback is delayed through coroutines. Most public handlers forward button clicks to modals and
 * send analytics funnel events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using I2.Loc;
using BrataRen.MergeDragons.Components;
using BrataRen.MergeDragons.Components.GGCompetition;
using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;
using BrataRen.MergeDragons;

/// <summary>
/// Static methods reach this component through Instance, so they need the singleton to exist in the
/// scene. Fields set in the inspector are read without null checks, except for the goal progress
/// popups.
/// </summary>
public class InLevel_UIEventHandler : Singleton<InLevel_UIEventHandler>
{
    /// <summary>
    /// Index of the goal whose info panel is open, or -1 (the same value as k_NO_ACTIVE_GOAL_PANEL)
    /// when none is. Only one goal panel can be open at a time because all goals share
    /// Universal_Goals_InfoPanel.
    /// </summary>
    private int m_activeGoalInfoPanel = -1;
    public UILabel ScoreLabel;
    public UILabel ScoreLabel_PointsAmount;
    public UIWidget ScorePointsFlyTarget;
    public GameObject Obj_PointsArea;
    public GameObject LoadTransitionScreen;
    public UILabel LoadTransitionLabel;
    public UILabel Label_Debug_CameraText;
    public UILabel Label_Debug_CameraState;
    public GameObject BLOCK_ALL_INPUT_OBJ;
    public static Color Color_MenuItemBG_Blue = new Color(0.293f, 0.5f, 1, 1);
    public static Color Color_MenuItemBG_Green = new Color(0.074f, 1.0f, 0.195f);
    public Component_CurrencyBar Bar_Coins;
    public Component_CurrencyBar Bar_Stone;
    public Component_CurrencyBar Bar_Premium;
    public Component_CurrencyBar Bar_Energy;
    public GameObject Obj_ChalicesEnergy;
    public GameObject Obj_ChaliceIcon;
    public GameObject Obj_Bar_Coins;
    public GameObject Obj_Bar_Stone;
    public GameObject Obj_Bar_Premium;
    public GameObject StarTally_Obj;
    public Component_NGUI_UITransition StarTally_RaysTransitioner;
    public UILabel StarTally_Label;
    public Component_NGUI_UITransition Obj_EggButtonSpendBannerTransitioner;
    public Component_NGUI_UITransition Obj_BuildButtonSpendBannerTransitioner;
    public GameObject Headline_LevelCompleteBanner;
    public GameObject Headline_Defeat;
    public Component_NGUI_UITransition Headline_DragonsAsleep_Transitioner;
    public Component_NGUI_UITransition Headline_DragonsAsleep_WorldMapArrowReminder;
    public UILabel HeadlineGeneric_Label;
    public Component_NGUI_UITransition HeadlineGeneric_Transitioner;
    public GameObject Obj_HomeArea_ExitToWorldButton;
    public GameObject Obj_NormalLevel_ExitButton;
    public GameObject[] GoalButtons_Empty;
    public GameObject[] GoalButtons_Full;
    public GameObject[] GoalStarNewLabels;
    public Component_NGUI_GoalProgressPopup[] GoalProgressPopups;
    const int k_NO_ACTIVE_GOAL_PANEL = -1;
    public GameObject Universal_Goals_InfoPanel;
    public GameObject Universal_Goals_CompleteStamp;
    public GameObject GoalIcon_Container;
    public Component_NGUI_DrawnObjectIcon GoalIcon_DrawnObject;
    public UILabel Universal_Goals_GoalTitle;
    public UILabel Universal_Goals_ObjectiveCount;
    public UILabel Universal_Goals_GoalText;
    public UILabel Universal_Goals_GoalTextWide;
    public UILabel Universal_Goals_HelpText;
    public GameObject Universal_Goals_RewardContainerObj;
    public UILabel Universal_Goals_RewardItemName;
    public Component_NGUI_DrawnObjectIcon UniversalGoals_RewardIcon_DrawnObject;
    public GameObject FogGoals_InfoPanel;
    public GameObject FogGoals_PremiumLand_InfoPanel;
    public UILabel FogGoals_ObjectiveCount;
    public UILabel FogGoals_GoalText;
    public UILabel FogGoals_HelpText;
    Component_FogArea m_currentFogAreaForGoalPanel;
    public Component_NGUI_UITransition CloudDungeon_LockInfoPanel_Transitioner;
    public GameObject ObjectInforBar_Container;
    /// <summary>
    /// Hidden from the inspector because Awake fills it from a component on the same GameObject.
    /// Code that runs before Awake would find it unset.
    /// </summary>
    [HideInInspector] public Component_ObjectInfoBar ObjectInfoBar;
    public GameObject ObjectInfoBar_ShowHideButton;
    public Component_NGUI_ModalLevelOptions Modal_LevelOptions;
    public Menu_DragonBook Modal_DragonBook;
    public GameObject Obj_DragonBookButton;
    public GameObject DragonBook_Pip;
    public UILabel Label_DragonBook_PipCount;
    public UIWidget BuildMenu_Container;
    public UIWidget BuildMenu_BG;
    public UIGrid BuildMenu_Grid;
    public GameObject PremiumMenu_Menu;
    public Component_NGUI_ModalBoughtGems BoughtGemsModal;
    public UIWidget ShopMenu_Container;
    public UIWidget ShopMenu_BG;
    public UIGrid ShopMenu_Grid;
    public UIWidget EggMenu_Container;
    public UIWidget EggMenu_BG;
    public UIGrid EggMenu_Grid;
    public UIWidget BringHomeMenu_Container;
    public UIGrid BringHomeMenu_Grid;
    public UILabel BringHomeMenu_SelectedObjectCount;
    public UIWidget TimedShopMenu_Container;
    public UIWidget TimedShopMenu_BG;
    public UIGrid TimedShopMenu_Grid;
    public UIWidget Win_AllTimeContainer;
    public UIWidget Win_AllScoreContainer;
    public UILabel Win_Label_FastestTime;
    public UILabel Win_Label_YourTime;
    public UILabel Win_Label_HighScore;
    public UILabel Win_Label_SpeedBonusMultiplier;
    public UILabel Win_Label_YourScore;
    public UIWidget Win_NewTimeRecordStamp;
    public UIWidget Win_NewHighScoreStamp;
    public UIWidget Win_PlayerTimeQualityStampLocator;
    public UIWidget Win_SpeedBonusQualityStampLocator;
    public UIWidget Win_PlayerScoreQualityStampLocator;
    public GameObject Win_Star_Container;
    public GameObject Win_Star1_Empty;
    public GameObject Win_Star2_Empty;
    public GameObject Win_Star3_Empty;
    public GameObject Win_Star1_Full;
    public GameObject Win_Star2_Full;
    public GameObject Win_Star3_Full;
    public GameObject DropTargetInfo;
    public Localization_TextObjectToggler DropTargetText;
    public NGUI_TomeTipDialog TomeTipWindowComponent;
    public GameObject TomeTipContainer;
    public Component_ToWinPanel ToWinPanel;
    public GameObject ToWinGoalStar;
    public GameObject ToWinGoalStar_GlowRays;
    public Component_NGUI_Button_ScrollLock ScrollLockButton;
    public Component_NGUI_ModalDailyPassConfirm Modal_DailyPassConfirm;
    public Component_NGUI_ModalCollectDailyGems Modal_CollectDailyGems;
    public GameObject DailyPassHudButton;
    public Menu_ItemsDiscovered DiscoveryMenu;
    public GameObject DiscoveryHudButtonObj;
    public HUD_Button_Discovery DiscoveryHudButton;
    public Modal_TimedBonus TimedBonusModal;
    // Events - The new and improved events.
    public Component_NGUI_ModalLiveEvent LiveEventModal;
    public Component_NGUI_ModalLiveEvent_EventOver LiveEventModal_EventOver;
    public Component_NGUI_ModalLiveEvent_DoubleItems LiveEventModal_DoubleItems;
    public Modal_EventEntry EventTeaserDialog;
    public Component_NGUI_EventBar EventProgressBar;
    public EventButton EventButton;
    /// <summary>
    /// Holds the PollForReconnection coroutine so that HideEventButton can stop it.
    /// EventStatusChecker is started without being stored, so it cannot be stopped through this
    /// field.
    /// </summary>
    private IEnumerator reconnectionPollEnumerator;
    public GameObject GachaButton;
    public Component_NGUI_Gacha GachaShop;
    public SpriteRenderer backgroundRenderer;
    public Sprite eventBackground;
    public GameObject EventTimedOfferButton;
    public Component_NGUI_ModalEventTimedOffer EventTimedOfferModal;
    public HUD_EventCountdown CountdownClock;
    public Modal_DailyQuest DailyQuestModal;
    public Modal_TimedBundle ModalTimedBundle;
    // Challenges
    public Component_NGUI_LevelTimer LevelTimer;
    public GameObject TimeUpBanner;
    public Component_NGUI_ModalBuyTime ModalBuyTime;
    public Modal_ChallengeExit ModalChallengeExit;
    public Component_NGUI_ChallengeVictory ChallengeVictory;
    public Component_NGUI_ModalChallengeIntro Component_NGUI_ModalChallengeIntro;
    public Component_NGUI_UITransition ModalChallengeLevelsShopTutorial;
    public UILabel SkipQuestCostLabel;
    public GameObject SkipQuestPanel;
    /// <summary>
    /// Set from the level data in CurrentLevelReady. It makes the options button open the challenge
    /// exit modal instead, and it routes level completion to the challenge victory screen.
    /// </summary>
    private bool isChallengeLevel = false;
    public Modal_ProgressionDupeOffer Modal_ProgressionDupeOffer;
    public Component_NGUI_ModalCompetitionEnter CompetitionEnterModal;
    public GGCompetitionLeaderboardModal CompetitionLeaderboardModal;
    public Component_NGUI_ModalStickyRewards CompetitionRewards;
    public GameObject ScorePuzzleOverBanner;
    public CompetitionEventButton CompetitionEventButton;
    public Component_NGUI_ModalCompetitionSetName CompetitionSetNameModal;
    public Component_NGUI_ModalCompetitionOver CompetitionOverModal;
    public Component_NGUI_ModalChallengeWelcome CompetitionWelcome;
    public GameObject HUD_BoosterShovelButton;
    public GameObject HUD_BoosterBombButton;
    public GameObject HUD_BoosterSwapperButton;
    public Component_NGUI_UITransition HUD_BoosterShovelInfo;
    public Component_NGUI_UITransition HUD_BoosterBombInfo;
    public Component_NGUI_UITransition HUD_BoosterSwapperInfo;
    public Component_NGUI_UITransition HUD_NoMovesBannerAndButton_Transitioner;
    public Component_NGUI_Modal_BoosterShop Modal_BoosterShop;
    public GameObject ScoreThreshold;
    public GameObject Win_Label_YourScore_Points_Icon;
    public GameObject Win_Label_HighScore_Points_Icon;
    public GameObject[] BoostArrows;
    public Component_NGUI_UberShop UberShop;
    public Component_NGUI_ShopButton UberShopButton;
    public Modal_SetDragonName ModalSetDragonName;
    // Dragon Sleeping
    public Component_NGUI_DragonSleepTimer DragonSleepTimer;
    public GGDragonSleepingController GGDragonSleepingController;
    public Component_NGUI_MasteryHUD Component_NGUI_MasteryHUD;
    public Component_NGUI_ModalMastery Component_NGUI_ModalMastery;
    public Component_NGUI_ManualTimedOffer Component_NGUI_ManualTimedOffer;

    /// <summary>
    /// True when any of the four shop containers is active, or when the static premium currency
    /// menu exists and is active. The null check covers the case where that menu has not been
    /// created.
    /// </summary>
    public bool IsAnyShopShowing
    {
        get
        {
            return ShopMenu_Container.gameObject.activeSelf ||
                   BuildMenu_Container.gameObject.activeSelf ||
                   EggMenu_Container.gameObject.activeSelf ||
                   TimedShopMenu_Container.gameObject.activeSelf ||
                   (Component_NGUI_PremiumCurrencyMenu.s_menu != null && Component_NGUI_PremiumCurrencyMenu.s_menu.activeSelf);
        }
    }

    /// <summary>
    /// Configures the whole HUD for the level that just loaded. Booster and score-puzzle objects
    /// are switched off first, and the score-puzzle block at the end switches them back on only for
    /// that level type. Because the steps run in sequence, a later block can override an earlier
    /// one: the competition button can be hidden by the first-level check, the challenge branch or
    /// the score-puzzle branch.
    /// </summary>
    public void CurrentLevelReady()
    {
        ScoreThreshold.SetActive(false);
        ScorePuzzleOverBanner.SetActive(false);
        GGScorePuzzleLevelController.Instance.gameObject.SetActive(false);
        GGBoostersController.Instance.gameObject.SetActive(false);
        GGBoostersController.Instance.DeselectBooster();
        HUD_BoosterShovelButton.SetActive(false);
        HUD_BoosterBombButton.SetActive(false);
        HUD_BoosterSwapperButton.SetActive(false);

        // Home areas show the exit-to-world button, the shop button, the manual timed offer and,
        // when the new sleeping feature is on, the mastery HUD. Normal levels show the plain exit
        // button.
        bool showHomeAreaUI = Game.Instance.CurrentLevel.Data.IsAHomeArea;
        Obj_HomeArea_ExitToWorldButton.SetActive(showHomeAreaUI);
        Obj_NormalLevel_ExitButton.SetActive(!showHomeAreaUI);
        Singleton<HUDButtonSpotManager>.Instance.UpdateButtonVisibility();
        UberShopButton.gameObject.SetActive(showHomeAreaUI);
        Component_NGUI_MasteryHUD.gameObject.SetActive(showHomeAreaUI && MergeDragonsAppConfig.IS_NEW_DRAGON_SLEEPING_ACTIVE);
        Component_NGUI_ManualTimedOffer.gameObject.SetActive(showHomeAreaUI);
        Component_NGUI_ManualTimedOffer.Init();

        // Update dragon sleeping bookkeeping as long as we're in home and the feature is active
        if (showHomeAreaUI && MergeDragonsAppConfig.IS_NEW_DRAGON_SLEEPING_ACTIVE)
        {
            GGDragonSleepingController.RefreshBestHomeSaveData();
            GGDragonSleepingController.Init(true);
        }
        
        BrataRen.MergeDragons.Components.Component_NGUI_VictoryChestsEntryButton.ShowChestHUD(false);
        // Uses Game.InAHomeArea rather than the level data flag read above, so the sleep timer
        // follows that static check.
        DragonSleepTimer.gameObject.SetActive(Game.InAHomeArea && MergeDragonsAppConfig.IS_NEW_DRAGON_SLEEPING_ACTIVE);

        // Type 1 resource-collection event levels swap the event entry button for the progress
        // bar, gacha button and countdown clock. Type 2 score puzzles are handled separately at
        // the end.
        bool eventLevel = Game.Instance.CurrentLevel.Data.IsEventLevel_Type1_ResourceCollection;
        this.EventButton.gameObject.SetActive(!eventLevel);
        UpdateEventButton();
        UpdateCompetitionEventButton();
        this.EventProgressBar.gameObject.SetActive(eventLevel);
        // Event levels still need the reset so you don't get stuck upon level load. They're generally replayable, so
        // resetting shouldn't be much of a penalty.
        Modal_LevelOptions.SetResetButtonEnabled(!eventLevel);
        GachaButton.SetActive(eventLevel);
        CountdownClock.gameObject.SetActive(eventLevel);

        UpdateTimedEventOfferButton(showHomeAreaUI, eventLevel);

        Obj_ChalicesEnergy.gameObject.SetActive(!Game.InAnEventArea);

        // Event levels get their own background sprite and a scale of 0.8 on x and 1.08 on y. With
        // a localScale of (1, 1, 1) the result is (0.8, 1.08, 0), because the Vector2 converts to
        // a Vector3 with z set to 0. The new scale is also passed to Component_MaintainScale so
        // that component keeps the new value.
        if (eventLevel)
        {
            // We have a different background for event levels
            Vector3 newScale = Vector3.Scale(backgroundRenderer.transform.localScale, new Vector2(0.8f, 1.08f));
            backgroundRenderer.sprite = eventBackground;
            backgroundRenderer.transform.localScale = newScale;
            backgroundRenderer.GetComponent<Component_MaintainScale>().SetNewScale(newScale);

            GGEventDefinition currentEvent = GGEventManager.Instance.GetCurrentEvent();

            // Records the event level as started only once per level id.
            // UpdateTimedEventOfferButton reads this flag outside event levels.
            if (!GGEventManager.Instance.HasEventBeenStarted(currentEvent.GetLevelId()))
            {
                GGEventManager.Instance.AddLevelToStartedList(currentEvent.GetLevelId());
            }

            GGAnalyticsHelper.SendEventFunnelEvent(GGEventManager.Instance.GetCurrentEvent().GetEventName(), "success");
            LiveEventModal.Init(GGEventDefinition.EventName, currentEvent.GetTimeUntilEventEnds().Ticks,
                                currentEvent.GetResourceId(), currentEvent.GetRewardsIds(),
                                currentEvent.GetRewardTierSegments());
            EventProgressBar.SetEventCurrencyIcon(currentEvent.GetResourceId());

            GGEventManager.Instance.RefreshEventUI();
            ScoreLabel.gameObject.SetActive(false);

            // Sets the shop and gacha button visibility right away, because EventStatusChecker
            // first re-checks it only after one second has passed.
            CheckForGachaShopUnlock(true);
            InitGacha();
            
            // The checker runs only on event levels and ends itself when the event finishes or the
            // backend becomes unavailable.
            StartCoroutine(EventStatusChecker());

            CountdownClock.Init(currentEvent);
		}
        else
        {
            // Non-event levels show the level's headline banner and start the reconnection poll.
            // They also check once right away for teasers and event-over popups, since the poll
            // waits one second before its first pass.
            ShowBanner(Game.Instance.CurrentLevel.Data.LevelBanner);
            reconnectionPollEnumerator = PollForReconnection();
            StartCoroutine(reconnectionPollEnumerator);

            CheckToShowEventTeasers();
            GGEventManager.Instance.CheckForEventOverPopup();
        }

        // The to-win star appears only on levels that have a win condition and are neither kind of
        // event level.
        ToWinGoalStar.SetActive(Game.Instance.CurrentLevel.Data.HasWinCondition && !eventLevel && !Game.Instance.CurrentLevel.Data.IsEventLevel_Type2_ScorePuzzle);

        Obj_DragonBookButton.SetActive(Menu_DragonBook.ShouldDragonBookButtonBeVisible);
        if (Obj_DragonBookButton.activeSelf)
        {
            Menu_DragonBook.ForceUpdatePIPCount();
        }

        ObjectInfoBar.ClearInfo();
        ObjectInfoBar.UpdateVisibilityOfInfoBarBasedOnCurrentState(false);

        Label_Debug_CameraText.gameObject.SetActive(DEBUG.CameraDebugCoordsEnabled);
        Label_Debug_CameraState.gameObject.SetActive(DEBUG.CameraDebugStateEnabled);

        TryUpdateHomeStarTally(false);

        // Before the player has won any level, the object info bar, its toggle, the scroll lock
        // and the competition button are all hidden.
        if (LevelDataManager.GetNumLevelsWon() == 0)
        {
            ObjectInforBar_Container.SetActive(false);
            ObjectInfoBar_ShowHideButton.SetActive(false);
            ScrollLockButton.gameObject.SetActive(false);
            this.CompetitionEventButton.gameObject.SetActive(false);
        }

        isChallengeLevel = Game.Instance.CurrentLevel.Data.IsChallenge;
        // Challenge levels set up the challenge controller with the level's time limit. They wire
        // the buy-time modal to the controller's purchase and cancel callbacks and the exit modal
        // to this class's three handlers, then show the intro modal. The level start tip and music
        // are triggered only in the else branch, so challenge levels skip them here.
        if (isChallengeLevel)
        {
            GGChallengeLevelController.Instance.Init(Game.Instance.CurrentLevel.Data.GetChallengeV2Data().TimeLimit);
            ModalBuyTime.Init(GGChallengeLevelController.Instance.OnExtraTimePurchased, GGChallengeLevelController.Instance.OnExtraTimeCancelled);

            ModalChallengeExit.Init(OnBuyItemsClicked_ChallengeExit, OnGetMoreTimeClicked_ChallengeExit, ExitAnyway);

            Component_NGUI_ModalChallengeIntro.Init(Game.Instance.CurrentLevel.Data);
            Component_NGUI_ModalChallengeIntro.gameObject.SetActive(true);

            this.CompetitionEventButton.gameObject.SetActive(false);

            UberShopButton.gameObject.SetActive(true);

            GGAnalyticsHelper.SendChallengeFunnelEvent(Game.Instance.CurrentLevel.ID, "start", GGChallengeLevelController.Instance.TimeLeftInSeconds);
        }
        else
        {
            LevelTimer.gameObject.SetActive(false);
            GGChallengeLevelController.Instance.SetAsDisabled();
            Game.Instance.CurrentLevel.ShowLevelStartTipAndStartMusic();
        }

        if (showHomeAreaUI)
            GGEventManager.Instance.CheckToShowEventDoublePopup();

        // score level
        if ( Game.Instance.CurrentLevel.Data.IsEventLevel_Type2_ScorePuzzle )
        {
            ScoreThreshold.SetActive(true);
            HUD_BoosterShovelButton.SetActive(true);
            HUD_BoosterBombButton.SetActive(true);
            HUD_BoosterSwapperButton.SetActive(true);
            
            GGScorePuzzleLevelController.Instance.gameObject.SetActive(true);
            GGScorePuzzleLevelController.Instance.Init();

            GGBoostersController.Instance.gameObject.SetActive( true );
            GGBoostersController.Instance.Init();
            

            foreach (GameObject goalButtons_Empty in GoalButtons_Empty)
            {
                goalButtons_Empty.SetActive(false);
            }

            foreach (GameObject goalButtons_Full in GoalButtons_Full)
            {
                goalButtons_Full.SetActive(false);
            }

            this.CompetitionEventButton.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Works out the mastery level and star progress from the total stars earned, and the base work
    /// capacity for the configured variant. It then fills the mastery modal with these values and
    /// shows it. The out parameters come back in a different order from the one Init takes them in.
    /// </summary>
    public void ShowMasteryInfoPanel()
    {
        int masteryLevel;
        int currentStartsAtThisLevel;
        int nextLevelStarsNeeded;

        SleepingTimeData.GetMasteryLevelDataFromStarCount(LevelDataManager.TotalStarsEarned,
                                                          out masteryLevel, out nextLevelStarsNeeded, out currentStartsAtThisLevel);
        int baseWorkCapacity = SleepingTimeData.GetBaseWorkCapacityAtStarCount(LevelDataManager.TotalStarsEarned,
                                                                              MergeDragonsAppConfig.GetWorkCapacityVariant());

        Component_NGUI_ModalMastery.Init(masteryLevel, currentStartsAtThisLevel, nextLevelStarsNeeded,
                                       baseWorkCapacity);
        Component_NGUI_ModalMastery.GetComponent<Component_NGUI_UITransition>().Show();
    }

    /// <summary>
    /// Like ShowMasteryInfoPanel, but passes the capacity of the previous mastery level and of the
    /// current one, so the modal can show the before and after values. For example, at mastery
    /// level 3 it compares the capacity for level 2 with the capacity for level 3.
    /// </summary>
    public void ShowMasteryLevelUp()
    {
        int masteryLevel;
        int currentStartsAtThisLevel;
        int nextLevelStarsNeeded;

        SleepingTimeData.GetMasteryLevelDataFromStarCount(LevelDataManager.TotalStarsEarned,
                                                          out masteryLevel, out nextLevelStarsNeeded, out currentStartsAtThisLevel);
        int currentCapacity = SleepingTimeData.GetBaseWorkCapacityAtMasteryLevel(masteryLevel - 1,
                                                                                MergeDragonsAppConfig.GetWorkCapacityVariant());
        int newWeeklyCapacity = SleepingTimeData.GetBaseWorkCapacityAtMasteryLevel(masteryLevel,
                                                                                  MergeDragonsAppConfig.GetWorkCapacityVariant());

        Component_NGUI_ModalMastery.Init(masteryLevel, currentStartsAtThisLevel, nextLevelStarsNeeded,
                                       currentCapacity, newWeeklyCapacity);
        Component_NGUI_ModalMastery.GetComponent<Component_NGUI_UITransition>().Show();
    }

    /// <summary>
    /// Does nothing outside challenge levels. It asks the challenge controller for the gem cost and
    /// the seconds awarded, truncating the time to whole seconds, and shows the buy-time modal with
    /// them.
    /// </summary>
    public void ShowBuyTimePopup()
    {
        if (isChallengeLevel)
        {
            int cost = GGChallengeLevelController.Instance.GetTimeBoostCost();
            int seconds = (int)GGChallengeLevelController.Instance.GetTimeAwarded();

            ModalBuyTime.SetBuyTimeData(cost, seconds);
            ModalBuyTime.gameObject.SetActive(true);

            GGAnalyticsHelper.SendChallengeFunnelEvent(Game.Instance.CurrentLevel.ID, "add_time", GGChallengeLevelController.Instance.TimeLeftInSeconds);
        }
    }

    /// <summary>
    /// Opened from LevelOptionsButtonClicked on challenge levels. It logs a "stuck" funnel step
    /// with the time left.
    /// </summary>
    public void ShowChallengeExit()
    {
        ModalChallengeExit.gameObject.SetActive(true);

        GGAnalyticsHelper.SendChallengeFunnelEvent(Game.Instance.CurrentLevel.ID, "stuck", GGChallengeLevelController.Instance.TimeLeftInSeconds);
    }

    /// <summary>
    /// Each exit-modal handler closes the modal before opening the next screen, so two modals are
    /// never layered.
    /// </summary>
    void OnGetMoreTimeClicked_ChallengeExit()
    {
        ModalChallengeExit.gameObject.SetActive(false);
        ShowBuyTimePopup();
    }

    void OnBuyItemsClicked_ChallengeExit()
    {
        ModalChallengeExit.gameObject.SetActive(false);
        Instance.ShowUberShop();
    }

    /// <summary>
    /// Passes true so LevelOptionsButtonClicked skips the challenge exit modal and opens the normal
    /// level options. Without it, the same exit modal would open again.
    /// </summary>
    void ExitAnyway()
    {
        ModalChallengeExit.gameObject.SetActive(false);
        LevelOptionsButtonClicked(true);
    }

    /// <summary>
    /// This is the only value that can change during a session. Others (event levels) have their ID changed and level
    /// reload as affected by server changes.
    /// 
    /// Sigh.
    /// </summary>
    private void CheckToShowEventTeasers()
    {
        // Returns unless there is a current event that is active.
        if (!GGEventManager.Instance.DoesCurrentAndActiveEventExist())
        {
            return;
        }

        GGEventDefinition currentEvent = GGEventManager.Instance.GetCurrentEvent();

        // In the countdown state the teaser opens once per event level id. It is marked as shown
        // before it is displayed, so the once-a-second poll does not open it again.
        if (currentEvent.GetEventState() == GGEventDefinition.EventState.Countdown &&
            !GGEventManager.Instance.HasEventBeenTeased(currentEvent.GetLevelId()))
        {
            GGEventManager.Instance.SetLevelToTeaserShown(currentEvent.GetLevelId());
            GGAnalyticsHelper.SendEventFunnelEvent(GGEventManager.Instance.GetCurrentEvent().GetEventName(), "pre_event");
            ShowEventTeaser(GGEventDefinition.EventName,
                            true,
                            GGEventDefinition.FormatTimeSpan(currentEvent.GetTimeUntilEventStarts()),
                            null,
                            null,
                            GGEventDefinition.TEASER_IMAGE_NAME);
        }
        else if (currentEvent.GetEventState() == GGEventDefinition.EventState.Live && !GGEventManager.Instance.HasEventStartPromoBeenShown(currentEvent.GetLevelId()))
        {
            GGEventManager.Instance.SetEventStartPromoShown(currentEvent.GetLevelId());
            LiveEventModal.Init(GGEventDefinition.EventName, currentEvent.GetTimeUntilEventEnds().Ticks,
                                currentEvent.GetResourceId(), currentEvent.GetRewardsIds(),
                                currentEvent.GetRewardTierSegments());
            GGEventProgress progress = currentEvent.GetEventProgress(GGEventManager.Instance.GetCurrentEventCurrency());
            LiveEventModal.SetProgress(Mathf.Min(progress.level, currentEvent.GetMaxLevel() - 1), progress.progressInCurrentTier,
                                       progress.pointsInCurrentTier);
            LiveEventModal.Show(true,
                                GGEventManager.Instance.EnterEvent,
                                EventConfirmationCancelled);
        }
    }

    /// <summary>
    /// On an event level the timed offer button shows whenever the offer has not been bought.
    /// Elsewhere it also needs the event to have been started, an active event and a home area. The
    /// label is filled with the time left in all cases, including inactive children, so it is
    /// current whenever the button appears.
    /// </summary>
    public void UpdateTimedEventOfferButton(bool isHome, bool isEventLevel)
    {
        GGEventDefinition currentEvent = GGEventManager.Instance.GetCurrentEvent();
        if (currentEvent != null)
        {
            bool didPuchaseTimedOffer =
                ShopSaveManager.DidPurchaseEventTimedOffer(GGEventManager.Instance.GetUniqueEventIdForTimedOffer());
            bool hasEventBeenStarted = GGEventManager.Instance.HasEventBeenStarted(currentEvent.GetLevelId());

            if (isEventLevel)
            {
                // We're on the event, so this could still be a good time to show the offer
                EventTimedOfferButton.SetActive(!didPuchaseTimedOffer);
            }
            else
            {
                EventTimedOfferButton.SetActive(hasEventBeenStarted && !didPuchaseTimedOffer &&
                                                GGEventManager.Instance.DoesCurrentAndActiveEventExist() && isHome);
            }

            EventTimedOfferButton.GetComponentInChildren<UILabel>(true).text =
                GGEventDefinition.FormatTimeSpanWithUnits(currentEvent.GetTimeUntilEventEnds());
        }
        else
        {
            EventTimedOfferButton.SetActive(false);
        }
    }

    public void ShowEventOverPopup(SaveData_Event eventSaveData)
    {
        LiveEventModal_EventOver.InitEventEnd(eventSaveData);
        LiveEventModal_EventOver.transitioner.Show();
    }

    public void ShowEventDoublePopup(string eventName, string[] rewardIds, int[] tierSegments, int eventProgress)
    {
        LiveEventModal_DoubleItems.InitDoubleItems(eventName, rewardIds, tierSegments, eventProgress);
        LiveEventModal_DoubleItems.transitioner.Show();
    }

    public void ShowChallengeEventOverPopup(string leaderboardId, string eventData, Action onSuccess)
    {
        CompetitionOverModal.Init(leaderboardId, eventData, onSuccess);
        CompetitionLeaderboardModal.Show(leaderboardId);
    }

    /// <summary>
    /// The shop unlocks once more than 75 cells are healed: at 75 it stays locked, and at 76 it
    /// unlocks.
    /// </summary>
    public static bool IsShopUnlocked()
    {
        return Board.Instance.GetHealedCellCount() > 75;
    }

    /// <summary>
    /// Uses the goal at the index of the open goal info panel, so it skips the goal that panel
    /// shows. If the goal can be skipped, it charges the gem cost and skips the goal when the
    /// player can afford it. Otherwise it shows the not-enough-premium prompt, passing false.
    /// </summary>
    public void SkipQuest()
    {
        Goal goal = Game.Instance.CurrentLevel.Data.ActiveStarGoals[m_activeGoalInfoPanel]; 
        if (goal.CanPayToSkip)
        {
            if (Currencies.CanAfford(CurrencyID.Premium, goal.SkipCostGems))
            {
                Currencies.Charge(CurrencyID.Premium, goal.SkipCostGems);
                goal.Skip();
            }
            else
            {
                Currencies.ShowNotEnoughPremiumCurrency(false);
            }
        }
    }

    /// <summary>
    /// The gacha unlocks at a lower bar than the shop: more than 45 healed cells, so 46 or more.
    /// </summary>
    public static bool IsGachaUnlocked()
    {
        return Board.Instance.GetHealedCellCount() > 45;
    }

    // It doesn't really need to be this frequently called, just often enough to spot when it should show itself
    private void CheckForGachaShopUnlock(bool isInitialSetup = false)
    {
        // Called once when an event level is set up and then each second by EventStatusChecker. It
        // sets the shop and gacha buttons from the healed cell count, so they appear as the board
        // heals.
        UberShopButton.gameObject.SetActive(IsShopUnlocked());
        GachaButton.SetActive(IsGachaUnlocked());
    }

    /// <summary>
    /// Caches the info bar and prepares the goal popups before any other method uses them.
    /// </summary>
    void Awake()
    {
        ObjectInfoBar = GetComponent<Component_ObjectInfoBar>();
        InitGoalProgressPopups();
    }

    /// <summary>
    /// Polls once a second. When the event reaches Finished, it shows the event manager's
    /// event-over popup or, if that returns false, a one-button modal that returns to the world
    /// map. When the backend is unavailable it shows an offline modal with the same return. Either
    /// case ends the coroutine, so it shows at most one modal.
    /// </summary>
    IEnumerator EventStatusChecker()
    {
        // check status of event every second
        while (true)
        {
            yield return new WaitForSeconds(1.0f);
            CheckForGachaShopUnlock();
            // Check if the event has ended ("finished")
            if (GGEventManager.Instance.GetCurrentEvent().GetEventState() ==
                GGEventDefinition.EventState.Finished)
            {
                //interrupt if currently in an event with a modal style popup like the event over, our record out popup, etc
                GGAnalyticsHelper.SendEventFunnelEvent(GGEventManager.Instance.GetCurrentEvent().GetEventName(), "over");
                if (!GGEventManager.Instance.CheckForEventOverPopup())
                {
                    GuiManager.ShowModal_1Button(string.Format(ScriptLocalization.Script.Event_Title, GGEventDefinition.EventName), ScriptLocalization.Script.Event_Event_Over_Popup_Desc, ScriptLocalization.Script.Button_Okay, true, delegate() { Game.Instance.Request_LoadWorldMap(); });
                }

                yield break;
            }
            
            if (!GGServices.GetGameBackendService().IsAvailable)
            {
                GGAnalyticsHelper.SendEventFunnelEvent(GGEventManager.Instance.GetCurrentEvent().GetEventName(), "offline");
                GuiManager.ShowModal_1Button(string.Format(ScriptLocalization.Script.Event_Title, GGEventDefinition.EventName), ScriptLocalization.Script.Event_Offline_Popup_Desc, ScriptLocalization.Script.Button_Okay, true, delegate() { Game.Instance.Request_LoadWorldMap(); });
                yield break;
            }
        }
    }

    public void EventButtonClicked()
    {
        // An offline button ignores taps. Otherwise it opens the teaser, the live modal with
        // capped tier progress, or an informational modal, depending on the event state.
        if (EventButton.GetIsOffline())
        {
            return;
        }

        GGAnalyticsHelper.SendEventFunnelEvent(GGEventManager.Instance.GetCurrentEvent().GetEventName(), "click");
        GGEventDefinition currentEvent = GGEventManager.Instance.GetCurrentEvent();

        switch (currentEvent.GetEventState())
        {
            case GGEventDefinition.EventState.Countdown:
                GGAnalyticsHelper.SendEventFunnelEvent(GGEventManager.Instance.GetCurrentEvent().GetEventName(), "pre_event");
                ShowEventTeaser(GGEventDefinition.EventName,
                                true,
                                GGEventDefinition.FormatTimeSpan(currentEvent.GetTimeUntilEventStarts()),
                                null,
                                null,
                                GGEventDefinition.TEASER_IMAGE_NAME);
                break;
            case GGEventDefinition.EventState.Live:
                LiveEventModal.Init(GGEventDefinition.EventName, currentEvent.GetTimeUntilEventEnds().Ticks,
                                    currentEvent.GetResourceId(), currentEvent.GetRewardsIds(),
                                    currentEvent.GetRewardTierSegments());
                GGEventProgress progress = currentEvent.GetEventProgress(GGEventManager.Instance.GetCurrentEventCurrency());
                LiveEventModal.SetProgress(Mathf.Min(progress.level, currentEvent.GetMaxLevel() - 1), progress.progressInCurrentTier,
                                           progress.pointsInCurrentTier);
                LiveEventModal.Show(true,
                                    GGEventManager.Instance.EnterEvent,
                                    EventConfirmationCancelled);
                break;
            case GGEventDefinition.EventState.Finished:
                GGAnalyticsHelper.SendEventFunnelEvent(GGEventManager.Instance.GetCurrentEvent().GetEventName(), "over");
                GuiManager.ShowModal_1Button(String.Format(ScriptLocalization.Script.Event_Title, GGEventDefinition.EventName), ScriptLocalization.Script.Event_Event_Over_Popup_Desc,
                                             ScriptLocalization.Script.Button_Okay);
                break;
        }
    }

    public void ShowEventTeaser(string eventName, bool isTeaser, string timeRemaining, Action enterLevelCallback, Action cancelCallback, string spriteName)
    {
        EventTeaserDialog.Show(eventName, isTeaser, timeRemaining, enterLevelCallback, cancelCallback, spriteName);
    }

    void EventConfirmationCancelled()
    {
        GGAnalyticsHelper.SendEventFunnelEvent(GGEventManager.Instance.GetCurrentEvent().GetEventName(), "confirm_cancel");
    }

    /// <summary>
    /// Runs for as long as the component runs it, re-checking teasers and the event-over popup each
    /// second. When the event or competition button is in its offline state and the backend is
    /// reachable again, it refreshes that button.
    /// </summary>
    IEnumerator PollForReconnection()
    {
        while (true)
        {
            yield return new WaitForSeconds(1.0f);
            CheckToShowEventTeasers();
            GGEventManager.Instance.CheckForEventOverPopup();

            if (EventButton.GetIsOffline() && GGServices.GetGameBackendService().IsAvailable)
            {
                UpdateEventButton();
            }

            if (CompetitionEventButton.GetIsOffline() && GGServices.GetGameBackendService().IsAvailable)
            {
                UpdateCompetitionEventButton();
            }
        }
    }

    /// <summary>
    /// There's no where near a full healing at this point between the web service endpoint returning a time and the
    /// level button being shown. Since the URLs are cached with the framework, there should be no problem pulling the
    /// data; worst case scenario, the player's in the middle of a lot of progress in the level. We should offline.
    /// 
    /// Show the button if, and only if the event is live, full stop.
    /// </summary>
    public void UpdateEventButton()
    {
        // Three cases: an active event sets up the button with its definition, an offline state
        // keeps the button visible but marked offline, and otherwise the button is hidden.
        if (GGEventManager.Instance.DoesCurrentAndActiveEventExist())
        {
            GGAnalyticsHelper.SendEventFunnelEvent(GGEventManager.Instance.GetCurrentEvent().GetEventName(), "visible");
            EventButton.Init(GGEventManager.Instance.GetCurrentEvent());
        }
        else if (GGEventManager.Instance.ShouldShowEventButtonOffline())
        {
            EventButton.SetOffline(true);
        }
        else
        {
            EventButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Same logic, but the competition data is stored seperately from the event data.
    /// </summary>
    public void UpdateCompetitionEventButton()
    {
        // Mirrors UpdateEventButton, but reads the competition definition and its own offline
        // flag.
        if (GGEventManager.Instance.DoesCurrentAndActiveCompetitionExists())
        {
            GGAnalyticsHelper.SendEventFunnelEvent(GGEventManager.Instance.GetCompetitionDefinition().GetEventName(), "visible");
            CompetitionEventButton.Init(GGEventManager.Instance.GetCompetitionDefinition());
        }
        else if (GGEventManager.Instance.ShouldShowCompetitionEventButtonOffline())
        {
            CompetitionEventButton.SetOffline(true);
        }
        else
        {
            CompetitionEventButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Overrides the default behavior and just turns it off. It'll come back later after reconnection.
    /// </summary>
    public void HideEventButton()
    {
        // Stopping the poll keeps it from bringing the button back through UpdateEventButton.
        if (reconnectionPollEnumerator != null)
        {
            StopCoroutine(reconnectionPollEnumerator);
        }
        EventButton.gameObject.SetActive(false);
    }

    void InitGacha()
    {
        // Sets up the gacha shop with the current event's resource id, so it is only called on
        // event levels, where a current event exists.
        GachaShop.Init(GGEventManager.Instance.GetCurrentEvent().GetResourceId(), GGGachaManager.GetGachaDefinition());
    }

    public void OpenGacha()
    {
        GachaShop.Show();
    }

    void InitGoalProgressPopups()
    {
        // Each non-null popup is switched on with an alpha of 0, so it is present but invisible
        // until Show is called on it.
        foreach( Component_NGUI_GoalProgressPopup popup in GoalProgressPopups )
        {
            if( popup == null ) continue;
            popup.gameObject.SetActive( true );
            popup.GetComponent<UIWidget>().alpha = 0;
        }
    }

    public void Event_WorldMapButtonClicked()
    {
        GGAnalyticsHelper.SendUIEvent("InLevel", "WorldMapButton");
        // Records the current level on the Android back path before the world map loads.
        AndroidBackPathItem.AddLevel(Game.Instance.CurrentLevel.Data.LevelID);
        Game.Instance.Request_LoadWorldMap();
    }

    public void LevelOptionsButtonClicked(bool challengePurchaseRejected = false)
    {
        // On challenge levels the first tap opens the exit modal. Only ExitAnyway passes true to
        // get through to the level options.
        if (isChallengeLevel && !challengePurchaseRejected)
        {
            ShowChallengeExit();
        }
        else
        {
            GGAnalyticsHelper.SendUIEvent("InLevel", "LevelOptionsButton");

            BouncingArrow.Disable(HelpArrowTypeID.ExitLevel);
            Modal_LevelOptions.Show();
        }
    }

    public void DevConsoleButtonClicked()
    {
        GGAnalyticsHelper.SendUIEvent("InLevel", "DevConsoleButton");
        DeveloperConsole.ShowConsoleButtonPressed = true;
    }

    public void ObjectInfoActionButtonClicked()
    {
        GGAnalyticsHelper.SendUIEvent("InLevel", "ObjectInfo");
        ObjectInfoBar.TryTriggerObjectAction();
    }

    public void ToggleEventInfoPanel()
    {
        // Opens and closes the live event modal without re-running Init, so it shows whatever the
        // modal was last set up with.
        if (LiveEventModal.gameObject.activeSelf)
        {
            LiveEventModal.Hide();
        }
        else
        {
            GGAnalyticsHelper.SendUIEvent("event", "event_info");
            LiveEventModal.Show(false, null);
        }
    }

    public void Goal1_InfoPanelToggle()
    {
        ToggleGoalInfoPanel(0);
    }

    public void Goal2_InfoPanelToggle()
    {
        ToggleGoalInfoPanel(1);
    }

    public void Goal3_InfoPanelToggle()
    {
        ToggleGoalInfoPanel(2);
    }

    /// <summary>
    /// Tapping the open goal's button closes the panel and resets the index to -1. Tapping another
    /// goal switches the shared panel to that goal, fills it through GoalManager and hides the
    /// to-win panel, so the two panels are never open together.
    /// </summary>
    public void ToggleGoalInfoPanel(int index)
    {
        if (m_activeGoalInfoPanel == index)
        {
            m_activeGoalInfoPanel = -1;
            Universal_Goals_InfoPanel.SetActive(false);
        }
        else
        {
            m_activeGoalInfoPanel = index;

            GoalManager.SetGoalInfoPanelTextAndState(index);

            Universal_Goals_InfoPanel.SetActive(true);

            // Turn off the to-win panel if it's showing
            ToWinPanel.Hide();
        }
    }

    /// <summary>
    /// Opens the fog goal panel if it is hidden, then writes the area's goal text and count. When
    /// the panel is already open and the given area equals m_currentFogAreaForGoalPanel, it returns
    /// without rewriting.
    /// </summary>
    public void TryShowFogGoalInfoPanel(Component_FogArea fogArea)
    {
        if (!FogGoals_InfoPanel.activeSelf)
        {
            FogGoals_InfoPanel.SetActive(true);
        }
        else
        {
            // Already active, return if the fog area is the same
            if (m_currentFogAreaForGoalPanel == fogArea)
                return;
        }

        FogGoals_GoalText.text = fogArea.m_fogGoal.Text;
        FogGoals_ObjectiveCount.text = fogArea.m_fogGoal.CountLabelText;
    }

    public void CompletePremiumLandPurchase()
    {
        // Both premium land methods act only in a home area, and only when the fog map returns the
        // matching premium area. They differ only in which getter they call.
        if( Game.InAHomeArea )
        {
            Component_FogArea fogArea =  Board.Instance.m_fogMap.GetPremiumFogArea();
            if( fogArea != null )
            {
                fogArea.Unfog();
            }
        }
    }

    public void CompletePremiumLandPurchase2()
    {
        if (Game.InAHomeArea)
        {
            Component_FogArea fogArea = Board.Instance.m_fogMap.GetPremiumFogArea2();
            if (fogArea != null)
            {
                fogArea.Unfog();
            }
        }
    }


    public void TryShowPremiumLandFogGoalInfoPanel( bool isGoalComplete, string premiumLandId )
    {
        // Ignores the call while the premium land panel is already open. Otherwise it shows the
        // panel for the given land id and completion state, and plays a random page-flip sound.
        if (!FogGoals_PremiumLand_InfoPanel.activeSelf)
        {
            FogGoals_PremiumLand_InfoPanel.GetComponent<Component_NGUI_PremiumLand>().ShowForPremiumLandId(premiumLandId, isGoalComplete);
            Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Bundle_PageFlipSound, BundlePlayTypeID.Random);
        }
    }

    public void FogGoalInfoPanelClicked()
    {
        FogGoals_InfoPanel.SetActive( false );
    }

    public void GoalInfoPanelClicked()
    {
        // This happens to also be the goal info panel background, so block the shit out of input when we hit it
        if (m_activeGoalInfoPanel == k_NO_ACTIVE_GOAL_PANEL) return;
        // Closes whichever goal panel is open. The -1 check above stops taps on the background
        // from doing anything when no panel is open.
        HideGoalInfoPanel( m_activeGoalInfoPanel );
    }

    public void ShowGoalInfoPanel(int index)
    {
        // Toggles only when a different goal is open or none is, so asking to show the goal
        // already on screen does not close it.
        if (m_activeGoalInfoPanel != index)
        {
            ToggleGoalInfoPanel(index);
        }
    }

    public void HideGoalInfoPanel(int index)
    {
        // Turns off regardless of the provided index because there isn't the concept of more than one active goal panel atm
        if (Universal_Goals_InfoPanel.activeSelf)
        {
            Universal_Goals_InfoPanel.SetActive(false);
            m_activeGoalInfoPanel = k_NO_ACTIVE_GOAL_PANEL;
        }
    }

    public void ToWinGoal_InfoPanelToggle()
    {
        // Toggle the toWin panel
        if (ToWinPanel.gameObject.activeSelf)
        {
            ToWinPanel.Hide();
        }
        else
        {
            ToWinPanel.Show();
        }
    }

    public void ShowToWinInfoPanel()
    {
        // Make sure the special goals info panel is off
        if (m_activeGoalInfoPanel != k_NO_ACTIVE_GOAL_PANEL)
        {
            ToggleGoalInfoPanel(m_activeGoalInfoPanel);
        }

        ToWinPanel.Show();
    }

    public void HideToWinInfoPanel()
    {
        ToWinPanel.Hide();
    }

    public bool SupportsGoal(int goalUIIndex)
    {
        // Checks the goal index against the number of empty-star buttons. With 3 buttons, index 2
        // is supported and index 3 is not.
        if (GoalButtons_Empty.Length >= goalUIIndex + 1)
        {
            return true;
        }
        return false;
    }

    public void GoalProgressedButNotComplete(int uiIndex, bool playProgressFeedback, Goal goal)
    {
        if (!SupportsGoal(uiIndex)) return;

        // Plays progress feedback only when asked, after a 1.5 second pause.
        if (playProgressFeedback) StartCoroutine(Pause_ActivateGoalProgressed_Feedback(uiIndex, goal));
    }

    IEnumerator Pause_ActivateGoalProgressed_Feedback(int uiIndex, Goal goal)
    {
        yield return new WaitForSeconds(1.5f);

		if (goal == null) yield break;

        // Refreshes the info panel text only when it shows this goal, so the panel never shows
        // another goal's numbers.
        if (m_activeGoalInfoPanel == uiIndex)
        {
            GoalManager.SetGoalInfoPanelTextAndState(uiIndex);
        }

        GoalProgressPopups[uiIndex].Show(goal.CountLabelText, goal.Complete);
        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_QuestProgressed);
        Globals.CreateUIParticles("ParticleRoot_GoalProgressUI", GoalButtons_Empty[uiIndex]);
    }

    public void CompleteGoal(int uiIndex, Goal goal, float delay)
    {
        if (!SupportsGoal(uiIndex)) return;

        // Schedules the star feedback after the delay and the total star retally after twice the
        // delay. With a delay of 1, the star appears at 1 s and the retally runs at 2 s.
        StartCoroutine(Pause_ActivateGoalCompleteFeedback(uiIndex, goal, delay));
        StartCoroutine(Event_RetallyTotalStarCount(delay * 2));
    }

    IEnumerator Pause_ActivateGoalCompleteFeedback(int uiIndex, Goal goal, float delay)
    {
        yield return new WaitForSeconds(delay);

        if (goal == null)
            yield break;

        // When the level is complete we hide the goal stars
        if ( Game.Instance.CurrentLevel.State != LevelStateID.Complete )
        {
            GoalButtons_Full[uiIndex].SetActive(true);
            GoalButtons_Empty[uiIndex].SetActive(false);

            if (m_activeGoalInfoPanel == uiIndex)
            {
                GoalManager.SetGoalInfoPanelTextAndState(uiIndex);
            }

            GoalProgressPopups[uiIndex].Show(goal.CountLabelText, goal.Complete);
            Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_QuestComplete);
            Globals.CreateUIParticles("ParticleRoot_GoalCompleteUI", GoalButtons_Full[uiIndex]);
        }

        // Reward Drop
        if (Game.Instance.CurrentLevel.Data.GoalRewardPrefab != null)
        {
            yield return new WaitForSeconds(1.5f);
            if (goal == null)
                yield break;
            goal.DropReward();
        }

        // Update the home tally
        if (Game.InAHomeArea)
        {
            yield return new WaitForSeconds(1.5f);
            if (goal == null)
                yield break;
            TryUpdateHomeStarTally(true);
        }
    }

    /// <summary>
    /// Hides the level complete banner, then picks one path: the challenge victory screen, the
    /// bring-home menu with the chest HUD, or a direct call to BringHomeMenuDone when there are no
    /// rewards to choose.
    /// </summary>
    public static void SetUpBringHomeMenuState()
    {
        Instance.Headline_LevelCompleteBanner.SetActive(false);
        if (Instance.isChallengeLevel)
            ShowChallengeComplete();
        else if (ShouldShowBringHomeMenu())
        {
            Component_NGUI_BringHomeMenu.TriggerBringHomeMenu();
            BrataRen.MergeDragons.Components.Component_NGUI_VictoryChestsEntryButton.ShowChestHUD(true);
        }
        else
            Game.Instance.CurrentLevel.BringHomeMenuDone();
    }

    public static void ShowChallengeComplete()
    {
        Instance.ChallengeVictory.Init(Game.Instance.CurrentLevel.Data.GetChallengeV2Data().Reward);
        Instance.ChallengeVictory.gameObject.SetActive(true);
        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_ShowChallengeRewards);
        GGAnalyticsHelper.SendChallengeFunnelEvent(Game.Instance.CurrentLevel.ID, "victory", GGChallengeLevelController.Instance.TimeLeftInSeconds);
    }

    /// <summary>
    /// The menu appears only for levels with pick-and-choose rewards, and only when
    /// LevelDataManager.UnlockedRewardsYet returns true.
    /// </summary>
    static bool ShouldShowBringHomeMenu()
    {
        // We want to make sure we only give the reward data once.
        if (Game.Instance.CurrentLevel.Data.HasPickAndChooseRewards == false)
        {
            return false;
        }

        return LevelDataManager.UnlockedRewardsYet();
    }

    public void DoneWithBringHomeMenuClicked()
    {
        GGAnalyticsHelper.SendUIEvent("BringHomeMenu", "DoneWithBringHomeMenu");
        SaveData_BringHome saveData = Component_NGUI_BringHomeMenu.GetSaveDataObject();
        // A null save object stores -1 as the reward count. Otherwise it stores the number of
        // drawn objects, marks the rewards as saved and writes them. Purchases are tracked and the
        // menu is hidden before the level is told the menu is done.
        if (saveData == null)
        {
            Component_NGUI_LevelLootWorldButton.CurrentLevelRewardCount = -1;
        }
        else
        {
            // Back up the count so it can be shown on the world button, this gets cleared when the player goes home. Not what we want for.
            Component_NGUI_LevelLootWorldButton.CurrentLevelRewardCount = saveData.m_drawnObjectsData.Count;

            Game.Instance.CurrentLevel.RewardsSavedToFile = true;
            GGSaveLoad.SaveBringHomeData(saveData);
        }

        Component_NGUI_BringHomeMenu.TrackSelectedPurchases();

        Component_NGUI_BringHomeMenu.HideMenu();

        Game.Instance.CurrentLevel.BringHomeMenuDone();
    }

    /// <summary>
    /// Clears the HUD for the win screen: exits, book, discussion button, score, goal stars, info
    /// bar, tips, event and competition buttons, currency bars and HUD spots. HideEventButton also
    /// stops the reconnection poll.
    /// </summary>
    public void HideNonLevelWinUI()
    {
        UberShopButton.gameObject.SetActive(false);
        Obj_HomeArea_ExitToWorldButton.SetActive(false);
        Obj_NormalLevel_ExitButton.SetActive(false);

        Obj_DragonBookButton.SetActive(false);

        // The discussion button is touched only when its singleton exists and it has a container
        // object.
        if (Discuss_Button.Exists)
        {
            if (Singleton<Discuss_Button>.Instance.ButtonContainerObj != null)
            {
                Singleton<Discuss_Button>.Instance.ButtonContainerObj.SetActive(false);
            }
        }

        // Hide stuff that's only applicable while in-level
        ScoreLabel.gameObject.SetActive(false);

        foreach (GameObject goalStarNewLabel in GoalStarNewLabels)
        {
            goalStarNewLabel.SetActive(false);   
        }

        ObjectInfoBar_ShowHideButton.SetActive(false);
        ObjectInforBar_Container.SetActive(false);
        TomeTipContainer.SetActive(false);
        HideEventButton();
        this.CompetitionEventButton.gameObject.SetActive(false);
        Obj_Bar_Coins.SetActive(false);
        Obj_Bar_Stone.SetActive(false);
        Obj_ChalicesEnergy.SetActive(false);
        Obj_PointsArea.SetActive(false);

        ScrollLockButton.gameObject.SetActive(false);
        
        Singleton<HUDButtonSpotManager>.Instance.HideAll();
        foreach (GameObject obj in GoalButtons_Empty) { obj.SetActive(false); }
        foreach (GameObject obj in GoalButtons_Full) { obj.SetActive(false); }
        
        ModalChallengeLevelsShopTutorial.Hide();
    }

    public void ShowTimedBonusObjectOffer(GGAlarmClock alarmClock, float timeRemaining)
    {
        TimedBonusModal.Show(alarmClock, timeRemaining);
    }

    public void ShowDailyPassConfirmation(PremiumCurrencyPackDefinition def)
    {
        this.Modal_DailyPassConfirm.ShowForSubscription(def);
    }

    public void ShowBanner(string text)
    {
        HeadlineGeneric_Label.text = text;
        HeadlineGeneric_Transitioner.Show();
    }

    public void StarTallyTapped()
    {
        int starCount = Game.Instance.CurrentLevel.Data.GoalsCompleteInAllChains;
        string sTutBody = ScriptLocalization.Script.Dialog_CampStarTally_Body;
        // Puts the number of goals completed into the "{0}" slot of the localized body text. For
        // example, 7 completed goals give the text with 7 in that slot.
        sTutBody = sTutBody.Replace("{0}", starCount.ToString());
        GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_LevelStarsEarned_Title, sTutBody, ScriptLocalization.Script.Button_Sweet, true, "Tutorial_GoalStar");
    }

    public void ForceUpdateHomeStarTally(bool playFeedback = false)
    {
        TryUpdateHomeStarTally(playFeedback);
    }

    /// <summary>
    /// In Home only, update the star tally and play feedback if desired.
    /// </summary>
    void TryUpdateHomeStarTally(bool playFeedback = false)
    {
        // Disappear if we're not at home, or we've never gotten a goal.
        // Disappear if we have new dragon sleeping

        if (!Game.InAHomeArea ||
            Game.Instance.CurrentLevel.Data.GoalsCompleteInAllChains == 0 ||
            MergeDragonsAppConfig.IS_NEW_DRAGON_SLEEPING_ACTIVE)
        {
            StarTally_Obj.SetActive(false);
            return;
        }

        StarTally_Obj.SetActive(true);

        StarTally_Label.text = Game.Instance.CurrentLevel.Data.GoalsCompleteInAllChains.ToString();

        // Feedback plays only when the count has just risen from a completed goal. The level-ready
        // call passes false so loading a level stays quiet.
        if (playFeedback)
        {
            // Punch the rays, punch the star, sound sound sound
            StarTally_RaysTransitioner.Show();
            Singleton<AudioManager>.Instance.PlayAtGui(Singleton<AudioManager>.Instance.SFX_HomeStarCountIncreased, StarTally_Obj);
            Tween.PunchScale(StarTally_Label.gameObject, "PunchStarTally");
        }
    }

    IEnumerator Event_RetallyTotalStarCount(float delay)
    {
        yield return new WaitForSeconds(delay);

        // The retally runs only if the player is still in a home area after the delay.
        if (!Game.InAHomeArea)
            yield break;

        LevelDataManager.ReTallyNumStarsEarned(false);
    }

    public void OpenEventTimedOffer()
    {
        // Builds the offer modal from the current offer, the event's resource id and the localized
        // price of the timed event pack, so it needs a current event.
        EventTimedOfferModal.Show(GGEventManager.Instance.GetCurrentOffer(),
                                  GGEventManager.Instance.GetCurrentEvent().GetResourceId(),
                                  PremiumCurrencyPackDefinition.GetTimedEventOffer().LocalizedCost);
    }

    public void ShowTimedBundle(BundleData bundleData)
    {
        ModalTimedBundle.Show(bundleData);
    }

    public void ShowChallengeLevelsShopTutorialBackground()
    {
        ModalChallengeLevelsShopTutorial.Show();
    }

    public void HideChallengeLevelsShopTutorialBackground()
    {
        this.ModalChallengeLevelsShopTutorial.Hide();
    }

    public void ShowProgressionDupeOffer(DrawnObject glassCase, GameObject itemInsideCase)
    {
        Modal_ProgressionDupeOffer.Show(glassCase, itemInsideCase);
    }

    public void CompetitionEventButtonClicked()
    {
        // An offline competition button, or a missing competition definition, ignores the tap.
        if( this.CompetitionEventButton.GetIsOffline() )
        {
            return;
        }

        GGCompetitionDefinition currentEvent = GGEventManager.Instance.GetCompetitionDefinition();
        
        if ( currentEvent == null )
        {
            return;
        }


        GGAnalyticsHelper.SendEventFunnelEvent(currentEvent.GetEventName(), "click");

        switch ( currentEvent.GetCompetitionState())
        {
            case GGCompetitionDefinition.CompetitionState.Countdown:
                GGAnalyticsHelper.SendEventFunnelEvent(currentEvent.GetEventName(), "pre_event");
                ShowEventTeaser(ScriptLocalization.Script.Competition_Dec_2017_Name,
                                true,
                                GGEventDefinition.FormatTimeSpan(currentEvent.GetTimeUntilEventStarts()),
                                null,
                                null,
                                "ancient_games_teaser");
                break;

            case GGCompetitionDefinition.CompetitionState.Live:

                // In the live state, players who have not entered yet get the welcome modal set up
                // with the leaderboard rewards. Players who have entered get the enter modal and
                // the leaderboard.
                if( GGEventManager.Instance.HasPlayerEnteredCurrentCompetitionEvent() == false )
                {
                    this.CompetitionWelcome.Init( GGEventManager.Instance.GetCompetitionDefinition().GetEventData().leaderboard_rewards );
                }
                else
                {
                    CompetitionEnterModal.Show();
                    CompetitionLeaderboardModal.Show(GGEventManager.Instance.GetCompetitionDefinition().GetEventData().leaderboard_key);
                }
                break;

            case GGCompetitionDefinition.CompetitionState.Finished:

                GGAnalyticsHelper.SendEventFunnelEvent(currentEvent.GetEventName(), "over");

                break;
        }
    }

    // This is fired after the player is in the competition. It provides a sticky name set.
    public void ShowCompetitionSetNameModal()
    {
        CompetitionSetNameModal.Show();
    }

    /// <summary>
    /// Via jump-to-definition in the hand-holder.
    /// </summary>
    public void ForceObjectInfoOpenAndShowInfo(MatchObjectDefinition definition)
    {
        ObjectInfoBar.ShowForDefinition(definition);
    }

    public void ShowBoosterShop(GGBoosterType GGBoosterType)
    {
        Modal_BoosterShop.Show(GGBoosterType);
    }

    public void CloseCompetitionModal()
    {
        this.CompetitionEnterModal.gameObject.SetActive(false);
        this.CompetitionLeaderboardModal.gameObject.SetActive(false);
    }

    public void ShowUberShop()
    {
        // While the challenge shop tutorial is at its shop-button step, opening the shop ends that
        // step by hiding the tutorial background and clearing the shop grid.
        if(MergeDragonsAppConfig.CHALLENGE_LEVELS_ENABLED &&
           GGChallengeLevelController.Instance.ShopTutorialState == GGChallengeLevelController.TutorialState.ShowShopButton)
        {
            HideChallengeLevelsShopTutorialBackground();
            Component_NGUI_ShopMenu.ClearGrid();
        }

        // Show is skipped while the shop is already open, so a second tap does not restart it.
        if (!UberShop.gameObject.activeSelf)
        {
            UberShop.Show();
        }
    }

    public void RefreshUberShop()
    {
        // The button pip shows the sum of the four shop counts. For example, 2 timed, 0 build, 1
        // shop and 3 egg items give 6.
        int shopItemPips = Component_NGUI_TimedShopMenu.TimedShopCount + Component_NGUI_BuildMenu.BuildShopCount +
                           Component_NGUI_ShopMenu.ShopCount + Component_NGUI_ShopMenu.EggShopCount;
        Instance.UberShop.RefreshAllPips();
        UberShopButton.SetPipStatus(shopItemPips);
    }
}
