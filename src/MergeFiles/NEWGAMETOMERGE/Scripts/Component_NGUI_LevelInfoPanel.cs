/*
 * Fills in and shows the info panel for a world-map location, which is either a playable level or
 * a camp (home area), and handles the taps on it. ShowForLevel caches the level ID, the map
 * location and the LevelData. It then rebuilds every section through UpdateLevelInfo: name, reward
 * eggs or best dragons, time or dragon power, the progress slot, score, victory chest, play label
 * and energy cost. After that it slides the panel on-screen and swaps in a challenge UI when
 * needed. The click handlers read the same cached fields, either to open one-button modal dialogs
 * or to enter the level.
 */
using UnityEngine;
using System;
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory;

public class Component_NGUI_LevelInfoPanel : MonoBehaviour
{
    //--------------------[PUBLIC MEMBERS]-----------------
    //Labels
    public UILabel Label_LevelName; // swapped out based on whether a location is an actual level or a camp area
    public UILabel Label_CampName;
    public UILabel Label_LevelLength;

    //Lvl / Camp view info
    public GameObject[] EggIconObjects; //used for overall best dragons in camps, normal level rewards in levels
    /// <summary>
    /// Indexed in parallel with EggIconObjects and EggRarityLabels by slot 0–2, so all three arrays
    /// need at least three entries; slot 1 always gets the primary item (free reward egg or first
    /// best dragon).
    /// </summary>
    public Component_NGUI_DrawnObjectIcon[] EggDrawnObjectIcons;
    public UILabel[] EggRarityLabels;
    public UILabel Label_NoIndigenousEggs;
    public UILabel Label_BestTime;
    public UILabel Label_HighScore;
    public UILabel Label_ItemsCollected;
    public UILabel Label_PlayButtonText; // changes depending on if the player is continuing or replaying a level.
    public UILabel Label_PlayButtonText_NoEnergyRing;
    public UILabel Label_Guaranteed;

    public GameObject Obj_LabelRewards;
    public GameObject Obj_LabelBestDragons;
    public GameObject DragonPowerIconObj;
    public GameObject ClockIconObj;

    //the info slot with score an progress done/to go for levels or camps
    public GameObject Slot3Container;
    /// <summary>
    /// Slot 3 shows healed land for camps or win progress toward a progress reward for levels, and
    /// is hidden when neither applies.
    /// </summary>
    public Component_NGUI_DrawnObjectIcon DrawnIcon3;
    public UISlider Slot3ProgressSlider;
    public UIWidget Slot3ProgressSliderWidget;

    //energy cost
    public GameObject EnergySpriteObj;
    public UILabel Label_EnergyCost;

    public Component_NGUI_UITransition Transitioner; // allows us to move the UI off-screen instead of disabling it.

    //Camera screen offset width will line up the texture with touch controls.
    public UIWidget CameraScreenOffsetWidthMarker;

    public GameObject RewardsLockIconObj;

    public Component_NGUI_DrawnObjectIcon VictoryChestIcon;
    public UILabel VictoryChestDescription;

    /// <summary>
    /// Reactivated at the start of every UpdateLevelInfo and deactivated again by
    /// SetUpForChallengeLevel for challenge levels.
    /// </summary>
    public Transform[] StandardUI;

    // Challenge
    public Component_NGUI_ChallengeUIHolder_v1 ChallengeLevelUI_v1;
    public Component_NGUI_ChallengeUIHolder_v2 ChallengeLevelUI_v2;

    //--------------------[PRIVATE MEMBERS]-----------------
    //Private vars
    private string m_currentLevelID;
    /// <summary>
    /// Assigned together with the ID and level data only in ShowForLevel; every other method reads
    /// these fields, so they rely on ShowForLevel having run first.
    /// </summary>
    private WorldMapLocation m_currentLocation;

    // Level data - cache it for convenience
    private LevelData m_currentLevelData;

    //--------------------[COLORS]-----------------
    public static Color Color_ProgressBarLightBlue = new Color( 0.714f, 0.612f, 1.0f, 1.0f ); //purple-ish
    /// <summary>
    /// The dusk colour tints the camp healed-land bar; the light colour above it tints the level
    /// win-progress bar.
    /// </summary>
    public static Color Color_ProgressBarDuskBlue = new Color( 0.945f, 0.612f, 1.0f, 1.0f ); //pinky-purple

    public bool IsShowingFor( string levelID )
    {
        // False for any other ID even while the panel is on-screen, and false for this ID once the
        // transitioner has hidden the panel.
        return levelID == m_currentLevelID && Transitioner.IsShowing;
    }

    public void ShowForLevel( string levelID )
    {
        m_currentLevelID = levelID;
        m_currentLocation = Singleton<WorldMapManager>.Instance.GetLocationForLevelID( levelID );
        // Indexing the level-data table throws if the ID has no entry, so the ID must be a known
        // level.
        m_currentLevelData = LevelDataManager.LevelData[ levelID ];
        
        // UpdateLevelInfo must run before the challenge setup. It reactivates every StandardUI
        // transform and writes the play label, and the challenge setup then hides those transforms
        // and overrides Label_PlayButtonText; in the reverse order, challenge levels would show
        // the standard UI.
        UpdateLevelInfo();
        Transitioner.Show( false );

        // Challenge - show relevant challenge UI elements only.
        SetUpForChallengeLevel( m_currentLevelData.IsChallenge );
    }

    private void SetUpForChallengeLevel( bool isChallengeLevel )
    {
        // The app-config flag picks exactly one challenge holder; for non-challenge levels both
        // holders are deactivated and the standard UI stays as UpdateLevelInfo left it.
        bool useChallenLevelV1 = !BrataRen.MergeDragons.MergeDragonsAppConfig.CHALLENGE_LEVEL_VERSION_2_ACTIVE;

        ChallengeLevelUI_v1.gameObject.SetActive(isChallengeLevel && useChallenLevelV1);
        ChallengeLevelUI_v2.gameObject.SetActive(isChallengeLevel && !useChallenLevelV1);

        if (isChallengeLevel)
        {
            foreach (Transform t in StandardUI)
            {
                t.gameObject.SetActive(false);
            }

            Label_PlayButtonText.text = I2.Loc.ScriptLocalization.Script.Challenge_PlayChallenge;

            // Active the relevant challenge UI stuff too.
            if (useChallenLevelV1)
            {
                ChallengeLevelUI_v1.Init(m_currentLevelData);
            }
            else
            {
                ChallengeLevelUI_v2.Init(m_currentLevelData);
            }
        }
    }

    private void UpdateLevelInfo()
    {
        foreach (Transform t in StandardUI)
        {
            t.gameObject.SetActive(true);
        }

        // Level name.
        SetLevelName();

        // Set the eggs or best dragons.
        SetEggIconsOrBestDragons();

        // Set the time or Dragon Power.
        SetTimeOrDragonPower();

        // Set eggs or progress.
        SetLandHealedOrWinProgressToReward();

        // Set Highscore or High time.
        SetHighScore();

        SetVictoryChests();

        bool hasEnergyCost = m_currentLevelData.EnergyCost > 0;
        
        // Two play labels exist, one laid out with the energy ring and one without; only the one
        // matching the cost is shown and written to below.
        var label = hasEnergyCost ? Label_PlayButtonText : Label_PlayButtonText_NoEnergyRing;

        Label_PlayButtonText.gameObject.SetActive(hasEnergyCost);
        Label_PlayButtonText_NoEnergyRing.gameObject.SetActive(!hasEnergyCost);

        // A saved in-progress run takes priority over completion state, so a completed level with
        // a save file still reads as Continue.
        if (Level.LevelSaveFileExists(m_currentLevelID))
        {
            label.text = I2.Loc.ScriptLocalization.Script.Level_Continue;

            if (m_currentLevelData.EnergyCost > 0)
            {
                // Continuing adds one energy per earlier exit without finishing: a cost of 5 with
                // 2 such exits charges 7, before SetCost clamps it to the energy cap.
                SetCost(m_currentLevelData.EnergyCost + m_currentLevelData.TimesExitedWithoutEnd);
            }
            else
            {
                SetCost(0);
            }
        }
        else if (m_currentLevelData.EverCompleted)
        {
            label.text = I2.Loc.ScriptLocalization.Script.Level_PlayAgain;
            SetCost(m_currentLevelData.EnergyCost);
        }
        else
        {
            label.text = I2.Loc.ScriptLocalization.Script.Level_Play;
            SetCost(m_currentLevelData.EnergyCost);
        }
    }

    private void SetLevelName()
    {
        //Set level name
        string levelName = string.Empty;
        if ( m_currentLocation.TextToggler_LevelName != null )
        {
            levelName = m_currentLocation.TextToggler_LevelName.GetText();
        }

        // Levels use the level-name label and camps use the camp-name label; the text falls back
        // to empty when the location has no name toggler.
        Label_LevelName.gameObject.SetActive(m_currentLevelData.IsALevel);
        Label_CampName.gameObject.SetActive(m_currentLevelData.IsAHomeArea);

        if (m_currentLevelData.IsAHomeArea)
        {
            Label_CampName.text = levelName;
        }
        else
        {
            Label_LevelName.text = levelName;
        }
    }

    private void SetHighScore()
    {
        if (m_currentLevelData.IsALevel) //show most recently earned high-score and regular time (not DP)
        {
            // Levels show the best score only once completed and a dash otherwise; camps show the
            // running score, or "0" when no home stats exist yet.
            Label_HighScore.text = m_currentLevelData.EverCompleted ? Globals.FormatWithCommas( m_currentLevelData.HighScore ) : " - ";
        }
        else //get higher-visibility Point value and DP
        {
            Label_HighScore.text = m_currentLevelData.HomeStats != null ? Globals.FormatWithCommas( m_currentLevelData.HomeStats.m_runningScore ) : "0";
        }
    }

    private void SetTimeOrDragonPower()
    {
        ClockIconObj.SetActive(!m_currentLevelData.IsAHomeArea);
        DragonPowerIconObj.SetActive(m_currentLevelData.IsAHomeArea);

        if (m_currentLevelData.IsAHomeArea)
        {
            // Label_BestTime is shared: camps put dragon power in it, levels put their best time.
            Label_BestTime.text = m_currentLevelData.HomeStats == null ? "0" : m_currentLevelData.HomeStats.m_dragonPower.ToString();
        }
        else //levels
        {
            Label_BestTime.text = m_currentLevelData.EverCompleted ? Timer.GetDisplayString(m_currentLevelData.BestTime) : " - ";
        }
    }

    private void SetCost(int cost)
    {
        // A cost of zero or less hides the energy sprite and leaves the cost label's old text in
        // place.
        if (cost > 0)
        {
            int energyCap = Currencies.CurrencyCaps[CurrencyID.Energy];

            if (cost > energyCap)
            {
                // Clamps the displayed cost to the energy currency cap: with a cap of 30, a cost
                // of 35 shows as 30.
                cost = energyCap;
            }

            EnergySpriteObj.SetActive(true);
            Label_EnergyCost.text = cost.ToString();
        }
        else
        {
            EnergySpriteObj.SetActive(false);
        }
    }

    private void SetLandHealedOrWinProgressToReward()
    {
        // Camps without home stats hide the slot; levels without progress rewards hide it as well.
        if (m_currentLevelData.IsAHomeArea)
        {
            //PLOTS
            if (m_currentLevelData.HomeStats == null)
            {
                Slot3Container.SetActive(false);
            }
            else
            {
                Slot3Container.SetActive(true);

                //Icon
                DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab("HomeInfo_HealLand"), DrawnIcon3);

                //Progress bar color
                Slot3ProgressSliderWidget.color = Color_ProgressBarDuskBlue;

                //Value
                int totalPlotsInLocation = m_currentLevelData.HomeStats.m_healedLand + m_currentLevelData.HomeStats.m_unhealedLand;
                // Healed fraction of all plots: 3 healed and 5 unhealed give the label "3 / 8" and
                // a slider value of 0.375.
                float value = (float)(m_currentLevelData.HomeStats.m_healedLand) / (float)totalPlotsInLocation;

                Label_ItemsCollected.text = m_currentLevelData.HomeStats.m_healedLand + " / " + totalPlotsInLocation;
                Slot3ProgressSlider.value = value;
                // Forces the slider to redraw at once with the new value.
                Slot3ProgressSlider.ForceUpdate();
            }
        }
        else if (m_currentLevelData.HasProgressRewards)
        {
            //LEVELS
            Slot3Container.SetActive(true);

            //Icon
            var progRewardPrefab = m_currentLevelData.GetProgressRewardPrefab();
            DrawnObject.CreateIcon_ForNGUI(progRewardPrefab, DrawnIcon3);

            //Progress bar color
            Slot3ProgressSliderWidget.color = Color_ProgressBarLightBlue;

            //Value
            Label_ItemsCollected.text = 
                m_currentLevelData.GetProgressToProgressReward() +
                " / " +
                m_currentLevelData.GetTotalWinsNeededForThisProgressReward() +
                " " + I2.Loc.ScriptLocalization.Script.Level_Wins;

            // The slider takes the level data's own progress fraction, while the label shows wins
            // so far over the wins this reward needs.
            Slot3ProgressSlider.value = m_currentLevelData.GetProgressPercentToProgressReward();
            Slot3ProgressSlider.ForceUpdate();
        }
        else
        {
            Slot3Container.SetActive(false);
        }
    }

    private void SetVictoryChests()
    {
        // The chest is shown only when retention chests are enabled, the location is a level,
        // rewards are unlocked and a free reward egg exists; otherwise the egg icons get the
        // upper, larger layout.
        if (!MergeDragonsAppConfig.RETENTION_CHESTS_ENABLED
            || !m_currentLevelData.IsALevel
            || RewardsLocked()
            || m_currentLevelData.FreeRewardEgg == null)
        {
            VictoryChestIcon.gameObject.SetActive(false);
            SetIconPositions(true);
            return;
        }

        SetIconPositions(false);
        VictoryChestIcon.gameObject.SetActive(true);

        // The chest prefab is chosen by the victory-chest manager's current tier index, which must
        // be within this level's TimedChests_BasicSize array.
        string chestPrefabName = m_currentLevelData.TimedChests_BasicSize[ VictoryChestManager.GetCurrentTierIndex() ];
        MatchObjectDefinition chestDef = MatchObjectDefinition.Definitions[chestPrefabName];
        DrawnObject.CreateIcon_ForNGUI(chestDef.Prefab, VictoryChestIcon, true, true, RenderQueueModifierID.FRONT);

        float chestIconAlpha = 1f;
        // When the manager reports no free chest space, the label switches to "full" and every
        // sprite under the chest icon is drawn at half opacity.
        if (VictoryChestManager.IsThereFreeSpace())
        {
            Label_Guaranteed.text = I2.Loc.ScriptLocalization.Script.Chest_Guaranteed;
        }
        else
        {
            Label_Guaranteed.text = I2.Loc.ScriptLocalization.Script.Chest_Full;
            chestIconAlpha = 0.5f;
        }

        SpriteRenderer[] sprites = VictoryChestIcon.GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < sprites.Length; i++)
        {
            Color tmp = sprites[i].color;
            sprites[i].color = new Color(tmp.r, tmp.g, tmp.b, chestIconAlpha);
        }

        // Two lines: the chest definition's headline, then its unlock duration formatted with
        // units from TimedUnlockSeconds.
        VictoryChestDescription.text = string.Format("{0}\n{1}", chestDef.InfoPanelHeadlineText, VictoryChestManager.FormatTimeSpanWithUnits(TimeSpan.FromSeconds(chestDef.TimedUnlockSeconds)));
    }

    private void SetIconPositions(bool isUpper)
    {
        foreach (GameObject go in EggIconObjects)
        {
            Component_NGUI_DrawnObjectIcon DOIcon = go.GetComponent<Component_NGUI_DrawnObjectIcon>();
            // The upper layout draws egg icons at twice the scale of the layout used when the
            // chest is visible.
            DOIcon.m_scale = isUpper ? 2.0f : 1.0f;
        }

        UIWidget w = Obj_LabelRewards.GetComponent<UIWidget>();
        if (isUpper)
        {
            // The rewards label keeps a 62-unit tall band in both layouts, at 312–374 above the
            // target in the upper layout and 171–233 when the chest is shown; both anchors use the
            // bottom anchor's target.
            w.bottomAnchor.Set(w.bottomAnchor.target, 0f, 312f);
            w.topAnchor.Set(w.bottomAnchor.target, 0f, 374f);
        }
        else
        {
            w.bottomAnchor.Set(w.bottomAnchor.target, 0f, 171f);
            w.topAnchor.Set(w.bottomAnchor.target, 0f, 233f);
        }
    }

    private void SetEggIconsOrBestDragons()
    {
        Obj_LabelRewards.SetActive(m_currentLevelData.IsALevel);
        Obj_LabelBestDragons.SetActive(m_currentLevelData.IsAHomeArea);

        // All three slots are cleared first so icons from a previously shown location never linger
        // in slots this one leaves empty.
        ClearEggIcon(0);
        ClearEggIcon(1);
        ClearEggIcon(2);

        if (m_currentLevelData.IsALevel)
        {
            SetEggIcons();
        }
        else
        {
            SetBestDragons();
        }
    }

    private void SetBestDragons()
    {
        RewardsLockIconObj.SetActive(false);
        // Best dragons are filled in order and stop at the first empty ID: the first goes to slot
        // 1, the second to slot 0 and the third to slot 2.
        bool noDragonsEarnedYet = m_currentLevelData.HomeStats == null || m_currentLevelData.HomeStats.m_bestDragon1 == string.Empty;
        Label_NoIndigenousEggs.gameObject.SetActive(noDragonsEarnedYet);
        if (noDragonsEarnedYet) //this area hasn't gotten any dragons yet, but these aren't "eggs", even if those are currently the only way to earn new dragons.
            return;

        SetEggIcon(MatchObjectDefinition.Definitions[m_currentLevelData.HomeStats.m_bestDragon1], 1);

        if (m_currentLevelData.HomeStats.m_bestDragon2 == string.Empty)
            return;

        SetEggIcon(MatchObjectDefinition.Definitions[m_currentLevelData.HomeStats.m_bestDragon2], 0);

        if (m_currentLevelData.HomeStats.m_bestDragon3 == string.Empty)
            return;

        SetEggIcon(MatchObjectDefinition.Definitions[m_currentLevelData.HomeStats.m_bestDragon3], 2);
    }

    private void SetEggIcons() //is slightly complex bc array order needs to be based on rarity
    {
        if ( RewardsLocked() ) //new implementation has *1* reward chest for everything, so we can use this one lock icon
        {
            // While rewards are locked, only the lock icon shows; the rewards label and the
            // no-eggs label are both hidden.
            RewardsLockIconObj.SetActive(true);

            //Don't show any eggs if the rewards are locked.  
            Obj_LabelRewards.SetActive(false);
            Label_NoIndigenousEggs.gameObject.SetActive(false);
        }
        else //just a pile of null checking, with differing slot array order depending on whether retention chests are on
        {
            // The no-eggs label depends only on the free reward egg, even if chance rewards exist.
            Label_NoIndigenousEggs.gameObject.SetActive(m_currentLevelData.FreeRewardEgg == null);

            Obj_LabelRewards.SetActive(true);
            RewardsLockIconObj.SetActive(false);

            if (m_currentLevelData.FreeRewardEgg != null)
            {
                SetEggIcon(m_currentLevelData.FreeRewardEgg, 1);
            }
            
            if (m_currentLevelData.FreeReward_Chance1 != null)
            {
                SetEggIcon(m_currentLevelData.FreeReward_Chance1, 0);
            }

            // Slot 2 gets the rare reward egg only when one exists and retention chests are
            // disabled; otherwise it falls back to the second chance reward if present.
            if (m_currentLevelData.RareRewardEgg != null && !MergeDragonsAppConfig.RETENTION_CHESTS_ENABLED)
            {
                SetEggIcon(m_currentLevelData.RareRewardEgg, 2);
            }
            else if (m_currentLevelData.FreeReward_Chance2 != null)
            {
                SetEggIcon(m_currentLevelData.FreeReward_Chance2, 2);
            }
        }
    }

    private bool RewardsLocked()
    {
        return !LevelDataManager.UnlockedRewardsYet();
    }

    private void SetEggIcon( MatchObjectDefinition itemDef, int itemIndex )
    {
        // Activates the slot and its rarity label, draws the item's prefab into the slot icon, and
        // styles the label with the rarity's name, text colour and shadow colour.
        EggIconObjects[ itemIndex ].SetActive(true);
        EggRarityLabels[itemIndex].gameObject.SetActive(true);

        DrawnObject.CreateIcon_ForNGUI(itemDef.Prefab, EggDrawnObjectIcons[itemIndex], true); 

        EggRarityLabels[itemIndex].text = itemDef.Rarity.Name;
        EggRarityLabels[itemIndex].color = itemDef.Rarity.TextColor;
        EggRarityLabels[itemIndex].effectColor = itemDef.Rarity.TextShadowColor;
    }

    private void ClearEggIcon( int eggIndex )
    {
        EggIconObjects[eggIndex].SetActive(false);
        EggRarityLabels[eggIndex].gameObject.SetActive(false);
    }

    //--------------------[EVENT PROCESSORS]-----------------
    //Play button clicked
    public void PlayLevelButtonClicked()
    {
        // A non-empty ID is handed to the world-map manager, which enters the level and charges
        // its energy cost using this panel's transitioner and location.
        if ( m_currentLevelID != string.Empty )
        {
            WorldMapManager.TryEnterLevelAndChargeProperEnergyCost(m_currentLevelID, true, Transitioner, m_currentLocation);
        }
        else
        {
            GuiManager.ErrorMessage( "Trying to enter level when LevelInfoPanel's current level ID is set to an empty string." );
        }
    }    

    public void TimeDragonPowerClicked()
    {
        if ( m_currentLevelData.IsAHomeArea )
        {
            string dpMessage = I2.Loc.ScriptLocalization.Script.Dialog_LevelInfo_DragonPower_None;
            if ( m_currentLevelData.HomeStats != null )
            {
                string points = Globals.FormatWithCommas(m_currentLevelData.HomeStats.m_dragonPower);
                // The two localized halves are joined with a space before the {DRAGONPOWER}
                // placeholder is replaced with the comma-formatted value.
                dpMessage = I2.Loc.ScriptLocalization.Script.Dialog_LevelInfo_DragonPower_TallyA + " " + I2.Loc.ScriptLocalization.Script.Dialog_LevelInfo_DragonPower_TallyB;
                dpMessage = dpMessage.Replace("{DRAGONPOWER}", points);
            }
            GuiManager.ShowModal_1Button( I2.Loc.ScriptLocalization.Script.TotalDragonPower, dpMessage, I2.Loc.ScriptLocalization.Script.Button_Right, true, "LevelInfo_DragonPowerIcon", true );
        }
        else
        {
            string timeMessage = I2.Loc.ScriptLocalization.Script.Dialog_LevelInfo_FastestTime_None;
            if ( m_currentLevelData.EverCompleted )
            {
                // The best time is wrapped in NGUI colour markup inside the localized sentence.
                timeMessage = I2.Loc.ScriptLocalization.Script.Dialog_LevelInfo_FastestTime_Tally + " [A804FF]" + Timer.GetDisplayString(m_currentLevelData.BestTime) + "[-]!";
            }
            GuiManager.ShowModal_1Button( I2.Loc.ScriptLocalization.Script.Dialog_LevelInfo_FastestTime_Title, timeMessage, I2.Loc.ScriptLocalization.Script.Button_Okay, true, "LevelInfo_Time" );
        }
    }

    public void PointsClicked()
    {
        if ( m_currentLevelData.IsAHomeArea )
        {
            string homeMessage = I2.Loc.ScriptLocalization.Script.Dialog_LevelInfo_HomeScore_None;
            if ( m_currentLevelData.HomeStats != null )
            {
                string points = Globals.FormatWithCommas( m_currentLevelData.HomeStats.m_runningScore );
                // Same placeholder pattern as the level branch below: the {HIGHSCOREPOINTS} token
                // is replaced with the comma-formatted score.
                homeMessage = I2.Loc.ScriptLocalization.Script.Dialog_LevelInfo_HomeScore_Tally;
                homeMessage = homeMessage.Replace( "{HIGHSCOREPOINTS}", points );
            }
            string title = I2.Loc.ScriptLocalization.Script.Dialog_LevelInfo_HomeScore_Title;
            GuiManager.ShowModal_1Button( title, homeMessage, I2.Loc.ScriptLocalization.Script.Button_Okay, true, "TriPhase_6_Root" );
        }
        else
        {
            string highScoreMessage = I2.Loc.ScriptLocalization.Script.Dialog_LevelInfo_Points_None;
			if ( m_currentLevelData.EverCompleted )
			{
				string points = Globals.FormatWithCommas( m_currentLevelData.HighScore );
				highScoreMessage = I2.Loc.ScriptLocalization.Script.Dialog_LevelInfo_Points_Tally;
				highScoreMessage = highScoreMessage.Replace( "{HIGHSCOREPOINTS}", points );
            }
            GuiManager.ShowModal_1Button( I2.Loc.ScriptLocalization.Script.Dialog_LevelInfo_Points_Title, highScoreMessage, I2.Loc.ScriptLocalization.Script.Button_Okay, true, "TriPhase_6_Root" );
        }
    }

    public void RewardHealProgressClicked()
    {
        if ( m_currentLevelData.IsAHomeArea )
        {
            string healMessage = I2.Loc.ScriptLocalization.Script.Dialog_LevelInfo_HealedLand_None;
            if ( m_currentLevelData.HomeStats != null )
            {
                string landAmount = m_currentLevelData.HomeStats.m_healedLand.ToString();
                healMessage = I2.Loc.ScriptLocalization.Script.Dialog_LevelInfo_HealedLand_Tally;
                healMessage = healMessage.Replace( "{TOTALHEALEDLAND}", landAmount );
            }
            GuiManager.ShowModal_1Button( I2.Loc.ScriptLocalization.Script.Dialog_LevelInfo_HealedLand_Title, healMessage, I2.Loc.ScriptLocalization.Script.Button_Okay, true, "HomeInfo_HealLand" );
        }
        else
        {
            int winsNeeded = m_currentLevelData.GetWinsNeededForNextReward();
            string progressRewardPrefabName = m_currentLevelData.GetProgressRewardPrefabName();
            // The singular body text is chosen only when exactly one win is needed; zero or
            // several wins use the plural text.
            bool singular = (winsNeeded == 1);

            //Build message parts
            string messageBody;

            if ( singular )
                messageBody = I2.Loc.ScriptLocalization.Script.Dialog_MultiWinReward_Body_Singular;
            else
                messageBody = I2.Loc.ScriptLocalization.Script.Dialog_MultiWinReward_Body_Plural;

            messageBody = messageBody.Replace( "{WINSNEEDED}", winsNeeded.ToString() );
            // The reward's display name comes from the match-object definition found under the
            // progress reward's prefab name.
            messageBody = messageBody.Replace( "{REWARDNAME}", MatchObjectDefinition.Definitions[progressRewardPrefabName].Name);

            GuiManager.ShowModal_1Button(I2.Loc.ScriptLocalization.Script.Dialog_MultiWinReward_Progress, messageBody, I2.Loc.ScriptLocalization.Script.Button_Sweet, true, progressRewardPrefabName, true);
        }
    }

    public void Reward1Clicked()
    {
        // Reward buttons 1–3 map to icon slots 0–2, which hold reward eggs for levels and best
        // dragons for camps.
        ShowItemInfoForClickedRewardOrDragon( EggDrawnObjectIcons[0].DrawnObj );
    }

    public void Reward2Clicked()
    {
        ShowItemInfoForClickedRewardOrDragon( EggDrawnObjectIcons[1].DrawnObj );
    }

    public void Reward3Clicked()
    {
        ShowItemInfoForClickedRewardOrDragon( EggDrawnObjectIcons[2].DrawnObj );
    }

    public void ShowItemInfoForClickedRewardOrDragon( DrawnObject drawnObj )
    {
        if ( drawnObj == null )
        {
            GuiManager.ErrorMessage("Trying to show info for a null DrawnObject in the Reward Items / Best Dragons array.");
            return;
        }

        // Focal rays are used only for items whose rarity ranks above Rare.
        bool glow = ( drawnObj.Definition.Rarity.Rareness > RarityID.Rare );

        GuiManager.ShowModal_1Button(
            headerText: drawnObj.Definition.Name,
            bodyText: drawnObj.Definition.DescriptionShort_Base,
            closeButtonText: I2.Loc.ScriptLocalization.Script.Button_Okay,
            obscureScreen: true,
            focalObjectPrefabName: drawnObj.Definition.PrefabName,
            useRaysForFocalObj: glow
        );
    }
}
