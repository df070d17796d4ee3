/*
 * Runs a dragon home building where monsters enter as sleepers or relaxers and are hidden from the
 * board until they come back out. Sleepers wake one at a time: TrySetNextSleeper makes the front
 * of Sleepers the current sleeper and restarts the single shared sleep TimeStamp, Update_Sleeper
 * checks it each frame, and SleeperDone releases that dragon so the next frame picks the new
 * front. Relaxers leave at random, on a tap, or on a forced wake. A progress meter, a
 * premium-currency speed-up and a rewarded-video overlay sit on top of the sleep queue. For a
 * loaded save, InitFromSaveData must restore the appointment before EnterHome runs with
 * loadedFromSave, or the first sleeper is not resumed mid-sleep.
 */
using I2.Loc;
using UnityEngine;
using System.Collections.Generic;
using BrataRen.MergeDragons;
using UnityEngine.Purchasing;

public class Component_MonsterHome : MonoBehaviour
{
    public GameObject m_doorLocator;
    public GameObject m_chimneyLocator;

    #region Rewarded Video Feature Specific Values

    /// <summary>
    /// Total bonus pool for a paid wake-all, divided across every monster on the board rather than
    /// across the sleepers.
    /// </summary>
    const int k_BONUS_WORK_CAPACITY_WHEN_PAYING_TO_WAKE = 100;

    /// <summary>
    /// New-player pool, scaled down linearly as total dragon power rises and reaching zero at
    /// k_NEW_PLAYER_BONUS_ENDS_AT_DRAGON_POWER.
    /// </summary>
    const int k_NEW_PLAYER_BONUS_OVERALL_WORK_CAPACITY = 35;
    const int k_NEW_PLAYER_BONUS_ENDS_AT_DRAGON_POWER = 10;

    /// <summary>
    /// Upper limit per dragon, applied to each bonus and again to the summed wake-all bonus.
    /// </summary>
    const int k_BONUS_WORK_CAPACITY_CAP_PER_DRAGON = 15;

    #endregion Rewarded Video Feature Specific Values

    [HideInInspector]
    public DrawnObject m_drawnObject;

    /// <summary>
    /// Strength truncated toward zero, so a strength of 3.9 allows 3 sleepers.
    /// </summary>
    public int SoftCapacity
    {
        get
        {
            return (int)m_drawnObject.Strength;
        }
    }
    /// <summary>
    /// Only sleepers count against the capacity; relaxers don't use sleep space.
    /// </summary>
    public bool HasSleepSpace
    {
        get
        {
            return Sleepers.Count < SoftCapacity;
        }
    }
    /// <summary>
    /// Definition minutes turned into seconds, less the alarm-clock percentage: 30 minutes is 1800
    /// s, and a reduction of 20 gives 1800 * 0.8 = 1440 s.
    /// </summary>
    private float SleepSeconds
    {
        get
        {
            float baseSleepTime = m_drawnObject.Definition.FloatRegister2 * 60f;

            float sleepReduction = GGAlarmClockManager.GetSleepReduction();    // ex: 20
            sleepReduction = sleepReduction / 100f;                     // ex: 0.2
            sleepReduction = 1f - sleepReduction;                       // ex: 0.8
            float value = baseSleepTime * sleepReduction;

            return value;
        }
    }

    public List<Monster> Sleepers = new List<Monster>();
    public List<Monster> Relaxers = new List<Monster>();
    /// <summary>
    /// Always the front of Sleepers while set; null means the next Update_Sleepers picks a new one
    /// and restarts the appointment.
    /// </summary>
    private Monster m_currentSleeper;
    /// <summary>
    /// Index into k_ellipses, cycling 0..3 every 1.4 s to animate the dots after the header text.
    /// </summary>
    private int m_ellispisCount;
    public Timer m_ellipsisTimer = new Timer(1.4f);
    /// <summary>
    /// One appointment reused for every sleeper in turn; it is kept after the queue empties and
    /// only saved while sleepers remain.
    /// </summary>
    private TimeStamp m_sleepAppointmentFinishTime;
    private Component_ProgressMeter m_progressMeter;

    /// <summary>
    /// Null until UpdateProgressMeterPresence attaches a meter, and null again once it is detached.
    /// </summary>
    private UILabel ProgressBar_Header
    {
        get
        {
            if( m_progressMeterRider == null )
            {
                return null;
            }
            return m_progressMeterRider.OptionalLabel_1;
        }
    }
    private UILabel ProgressBar_Time
    {
        get
        {
            if( m_progressMeterRider == null )
            {
                return null;
            }
            return m_progressMeterRider.OptionalLabel_2;
        }
    }
    private Component_ProgressMeterRider m_progressMeterRider;

    private static string[] k_ellipses = new string[4]
    {
        string.Empty, ".", "..", "..."
    };

    /// <summary>
    /// Read by Update_Sleepers on the next frame after a confirmed purchase, and cleared by
    /// SpedUp_WakeAllDragons.
    /// </summary>
    private bool m_spedUp; // One-time value -- set to true when the player pays to wake up a bunch of dragons


    private void Awake()
    {
        m_drawnObject = GetComponent<DrawnObject>();
    }

    void Start()
    {
        // Resumed homes credit any sleep that finished while the game was closed.
        if( m_drawnObject.LoadedFromSave )
        {
            CheckForAppointmentProgress();
        }
    }

    /// <summary>
    /// Truncates the definition's float register to a whole number.
    /// </summary>
    public int GetSleepDiscount()
    {
        return (int)m_drawnObject.Definition.FloatRegister3;
    }

    private ParticleSystem m_zzzParticles;

    void TryStartSleepParticles()
    {
        // Created once on first need and parented to the door locator so the effect follows the
        // home; later calls only restart it.
        if( m_zzzParticles == null )
        {
            m_zzzParticles =
                Globals.CreateFromPrefabAt( "ParticleRoot_Zzz", m_doorLocator.transform.position )
                        .GetComponentInChildren<ParticleSystem>();

            m_zzzParticles.transform.parent = m_doorLocator.transform;
        }
        else if( m_zzzParticles.isStopped )
        {
            // Clear drops leftover particles so the restart doesn't show the old burst.
            m_zzzParticles.Clear();
            m_zzzParticles.Play();
        }
    }

    void TryStopSleepParticles()
    {
        if( m_zzzParticles && m_zzzParticles.isPlaying )
        {
            m_zzzParticles.Stop();
        }
    }

    private ParticleSystem m_chimneySmoke;

    void TryStartSmokeParticles()
    {
        // Same lazy create-then-restart pattern as the Zzz effect, anchored at the chimney.
        if( m_chimneySmoke == null )
        {
            m_chimneySmoke =
                Globals.CreateFromPrefabAt( "ParticleRoot_ChimneySmoke", m_chimneyLocator.transform.position )
                    .GetComponentInChildren<ParticleSystem>();

            m_chimneySmoke.transform.parent = m_chimneyLocator.transform;
        }
        else if( m_chimneySmoke.isStopped )
        {
            m_chimneySmoke.Clear();
            m_chimneySmoke.Play();
        }
    }

    void TryStopSmokeParticles()
    {
        if( m_chimneySmoke && m_chimneySmoke.isPlaying )
        {
            m_chimneySmoke.Stop();
        }
    }

    /// <summary>
    /// Credits sleep that passed while the app was not running: a positive count wakes that many
    /// dragons from the front of Sleepers, zero does nothing, and a negative count is reported and
    /// ignored.
    /// </summary>
    private void CheckForAppointmentProgress()
    {
        if ( m_sleepAppointmentFinishTime == null )
        {
            return;
        }

        int cyclesDone = m_sleepAppointmentFinishTime.Appointment_GetElapsedCycles( (int)SleepSeconds, true );
        if (cyclesDone <= 0)
        {
            if( cyclesDone < 0 )
            {
                GuiManager.ErrorMessage( "Energy Appointment wants to credit the player with negative energy. Something is wrong!" );
            }
            return;
        }

        Wake_N_Sleepers( cyclesDone );
    }

    private bool m_playedEnterExitSoundThisFrame = false;

    /// <summary>
    /// Only version 0 runs the sleep queue and random relaxer exits; other versions keep the
    /// particles in step with the lists.
    /// </summary>
    void Update()
    {
        // Only the particles are updated for other sleeping versions
        if( MergeDragonsAppConfig.DRAGON_SLEEPING_VERSION != 0 )
        {
            Update_Particles();
            return;
        }

        // Limit sounds to 1 per frame.
        m_playedEnterExitSoundThisFrame = false;

        if (Sleepers.Count > 0)
        {
            Update_Sleepers();
        }

        if( Relaxers.Count > 0 )
        {
            Update_Relaxers();
        }

        Update_Particles();
    }

    /// <summary>
    /// Zzz plays while anyone sleeps and smoke while anyone relaxes; both stop once their list is
    /// empty.
    /// </summary>
    private void Update_Particles()
    {
        if( Sleepers.Count > 0 )
        {
            TryStartSleepParticles();
        }
        else
        {
            TryStopSleepParticles();
        }

        if( Relaxers.Count > 0 )
        {
            TryStartSmokeParticles();
        }
        else
        {
            TryStopSmokeParticles();
        }
    }

    private void Update_Relaxers()
    {
        // No relaxer comes out while one more active monster would overfill the board.
        bool WouldBoardBeTooFullOfMonstersFilter = Monster.WouldBoardBeTooFullOfActiveMonstersWithNMore(1); // Filtered
        if ( WouldBoardBeTooFullOfMonstersFilter )
        {
            return;
        }

        // Once in a while, a Relaxer will come out
        if ( Globals.Chance(0.05f) )
        {
            EjectARelaxer( false );
        }
    }

    /// <summary>
    /// Relaxers leave in arrival order, spread out and set to wander, with a 50% chance of a
    /// greeting shout.
    /// </summary>
    public void EjectARelaxer( bool tryShout )
    {
        if ( Relaxers.Count == 0 )
        {
            return;
        }

        Monster relaxer = Relaxers[0];
        Relaxers.RemoveAt( 0 );
        ExitHome( relaxer, true, true );

        if ( Globals.Chance( .5f) )
        {
            Shouts.Shout( ShoutCategoryID.Hi, ShoutPrefabID.FloatingTextPro_ShoutYelloPurple, relaxer );
        }
    }

    public void Tapped()
    {
        EjectARelaxer( true );
    }

    /// <summary>
    /// A confirmed speed-up wakes everyone and removes the meter, skipping the normal queue for
    /// this frame.
    /// </summary>
    private void Update_Sleepers()
    {
        if (m_spedUp)
        {
            SpedUp_WakeAllDragons();
            UpdateProgressMeterPresence();
            return;
        }

        if (m_currentSleeper == null)
        {
            TrySetNextSleeper();
        }
        else if (m_currentSleeper != null)
        {
            Update_Sleeper();
        }

        // The ellipsis timer only advances while sleepers exist.
        m_ellipsisTimer.Update(Time.deltaTime);
        if (m_ellipsisTimer.Done)
        {
            m_ellispisCount++;
            m_ellispisCount %= k_ellipses.Length;
            m_ellipsisTimer.Reset();
        }
    }

    // Mainly used if being moved around in the editor (via deep undo)
    public void EjectAllMonstersWithoutRest()
    {
        foreach (Monster dragon in Sleepers)
        {
            ExitHome(dragon, true, false);
        }
        Sleepers.Clear();
        m_currentSleeper = null;

        foreach( Monster dragon in Relaxers )
        {
            ExitHome( dragon, true, true );
        }
        Relaxers.Clear();
    }

    // Used when a monster's home is changed via existing save data
    public void ForceDragonOutOfHome( Monster dragon, bool spreadOut, bool setToWander )
    {
        if ( Relaxers.Contains( dragon ) )
        {
            if( dragon.HomeCurrentlyInside != this )
            {
                GuiManager.ErrorMessage( "Trying to force a dragon out of a home that the Monster.HomeCurrentlyInside doesn't think it's in." );
            }
            Relaxers.Remove( dragon );
            ExitHome( dragon, spreadOut, setToWander );
        }
        else if( Sleepers.Contains( dragon ) )
        {
            if( dragon.HomeCurrentlyInside != this )
            {
                GuiManager.ErrorMessage( "Trying to force a dragon out of a home that the Monster.HomeCurrentlyInside doesn't think it's in." );
            }

            // Clearing the current sleeper makes the next frame start the new front sleeper on a
            // fresh appointment.
            if( m_currentSleeper == dragon )
            {
                m_currentSleeper = null;
            }
            Sleepers.Remove( dragon );
            ExitHome( dragon, spreadOut, setToWander );
        }
        else
        {
            GuiManager.ErrorMessage( "Trying to force a dragon out of a home that it's not in." );
        }
    }

    /// <summary>
    /// One bonus is computed for the whole group and given to every sleeper. With 8 monsters the
    /// paid share is 100/8 = 12, and a new-player share of 8 makes 20, which is capped to 15.
    /// </summary>
    public void SpedUp_WakeAllDragons()
    {
        int bonusWorkCapacity = CalculateBonusWorkCapacityPerDragonForPurchaseWakeAll(Sleepers.Count);
        int newPlayerBonus = GetNewPlayerBonusEnergyForSingleDragon();

        int bonusFinalCapacity = bonusWorkCapacity + newPlayerBonus;
        if ( bonusFinalCapacity > k_BONUS_WORK_CAPACITY_CAP_PER_DRAGON )
        {
            bonusFinalCapacity = k_BONUS_WORK_CAPACITY_CAP_PER_DRAGON;
        }

        foreach ( Monster dragon in Sleepers )
        {
            dragon.RefreshWorkCapacity(bonusFinalCapacity);
            ExitHome( dragon, true, false ); // Do not setToWander
        }
        Sleepers.Clear();
        m_currentSleeper = null;
        m_spedUp = false;

        FloatingText.CreateInfoText( ScriptLocalization.Script.Info_BonusEnergy, InfoTextColorID.Green, m_drawnObject );
    }

    // Used to award a dragon's worth of work capacity for all dragons for watching a video
    private int CalculateBonusWorkCapacityPerDragonForPurchaseWakeAll( int forNumDragons )
    {
        if ( Monster.NumMonsters == 0 || forNumDragons == 0)
        {
            return 0;
        }

        int bonusWC =  (int) (k_BONUS_WORK_CAPACITY_WHEN_PAYING_TO_WAKE / Monster.NumMonsters);
        if ( bonusWC < 1 )
        {
            bonusWC = 1;
        }
        if ( bonusWC > k_BONUS_WORK_CAPACITY_CAP_PER_DRAGON )
        {
            bonusWC = k_BONUS_WORK_CAPACITY_CAP_PER_DRAGON;
        }
        return bonusWC;
    }


    /// <summary>
    /// Scales the pool by the power still missing, splits it across all monsters and adds 1. With
    /// power 4 and 3 monsters: (10-4)/10 = 0.6, 0.6*35 = 21, 21/3 = 7, plus 1 = 8. With power 0 and
    /// 1 monster: 35+1 = 36, capped to 15.
    /// </summary>
    private int GetNewPlayerBonusEnergyForSingleDragon()
    {
        if (Monster.NumMonsters == 0 || Monster.TotalDragonPower >= k_NEW_PLAYER_BONUS_ENDS_AT_DRAGON_POWER)
        {
            return 0;
        }

        float bonusPercent = (k_NEW_PLAYER_BONUS_ENDS_AT_DRAGON_POWER - Monster.TotalDragonPower) / (float)k_NEW_PLAYER_BONUS_ENDS_AT_DRAGON_POWER;

        float bonusEnergyAwarded = 0;
        bonusEnergyAwarded = bonusPercent * k_NEW_PLAYER_BONUS_OVERALL_WORK_CAPACITY;

        int bonusWC = (int) (bonusEnergyAwarded / Monster.NumMonsters) + 1;

        if ( bonusWC > k_BONUS_WORK_CAPACITY_CAP_PER_DRAGON )
        {
            bonusWC = k_BONUS_WORK_CAPACITY_CAP_PER_DRAGON;
        }

        return bonusWC;
    }

    /// <summary>
    /// Wakes up to numToWake dragons from the front of the queue and returns how many left; asking
    /// for more than remain wakes them all.
    /// </summary>
    private int Wake_N_Sleepers( int numToWake, int bonusEnergy = 0 )
    {
        if( numToWake == 0 )
        {
            return 0;
        }

        int monstersWoken = 0;
        foreach ( Monster dragon in Sleepers )
        {
            dragon.RefreshWorkCapacity( bonusEnergy );
            ExitHome( dragon, true, false );

            monstersWoken++;
            if ( monstersWoken >= numToWake ) 
            {
                break;
            }
        }

        // Removal waits until after the loop. With 5 sleepers and numToWake 2, indices 0..1 go and
        // the former third becomes the current sleeper, keeping the running appointment rather
        // than restarting it.
        Sleepers.RemoveRange( 0, monstersWoken );
        m_currentSleeper = Sleepers.Count > 0 ? Sleepers[0] : null;

        return monstersWoken;
    }

    private void Update_Sleeper()
    {
        // SleeperDone clears the current sleeper, so the meter check below detaches the meter this
        // frame if nobody else is set.
        if (m_sleepAppointmentFinishTime.Done)
        {
            SleeperDone();
        }

        UpdateProgressMeterPresence();
    }

    /// <summary>
    /// Keeps the meter's existence tied to m_currentSleeper: attached when a sleeper is set and
    /// none exists, detached when none is set.
    /// </summary>
    private void UpdateProgressMeterPresence()
    {
        // If the progress meter doesn't exist, but it needs to, make it come into existence
        if (m_progressMeter == null)
        {
            if (m_currentSleeper != null)
            {
                m_progressMeter =
                    m_drawnObject.AttachProgressBar("NGUI_InWorld_ProgressMeter_Sleep",
                        Callback_UpdateProgressMeter, false, 0f, null);

                // The rider is cached because the header and time labels are read through it every
                // callback.
                m_progressMeterRider = m_progressMeter.m_progressBar.GetComponent<Component_ProgressMeterRider>();

                m_progressMeter.TryInitSpeedUpButton(Event_SpeedUpClicked);
                // A new meter is a place where the rewarded-video button can appear, so the
                // overlay is re-evaluated.
                UpdateMonsterHomeRewardedVideoOverlay();
            }
        }
        // If the progress meter still exists, but needs to go away, make it go away
        else if (m_currentSleeper == null && m_progressMeter != null)
        {
            m_progressMeter.DetachProgressBar();
            m_progressMeter = null;
            m_progressMeterRider = null;
        }
    }

    /// <summary>
    /// Fills the bar with the elapsed share of one sleep period: with 1440 s total and 360 s left,
    /// (1440-360)/1440 = 0.75.
    /// </summary>
    public void Callback_UpdateProgressMeter( UIProgressBar uiProgressBar, UILabel optionalUILabel )
    {
        float timeLeft = m_sleepAppointmentFinishTime.SecondsLeft;
        // Edit the progress bar to reflect the remaning time v.s. the total time
        uiProgressBar.value = (SleepSeconds - timeLeft) / (SleepSeconds);

        // Update the UI
        string timeString = Timer.GetDisplayString(timeLeft, false);
        string headerString = ScriptLocalization.Script.Sleeping + k_ellipses[m_ellispisCount];

        // Add a count of additional sleepers
        if( Sleepers.Count > 1 )
        {
            // With more than one dragon in the queue, the header is prefixed with the queue size
            // in parentheses.
            headerString = "(" + Sleepers.Count + ") " + headerString;
        }

        // Both labels come from the same rider, so checking one covers the other.
        if (ProgressBar_Time != null)
        {
            this.ProgressBar_Time.text = timeString;
            this.ProgressBar_Header.text = headerString;
        }
    }

    /// <summary>
    /// Only the current dragon wakes here, getting the new-player bonus. It leaves at the door
    /// without spreading out and wanders only if the board is already too full.
    /// </summary>
    private void SleeperDone()
    {
        // Remove the sleeper from the sleeper list
        int bonusEnergy = GetNewPlayerBonusEnergyForSingleDragon();
        m_currentSleeper.RefreshWorkCapacity( bonusEnergy );

        Sleepers.Remove(m_currentSleeper);

        bool boardTooFullFilter = Monster.IsBoardTooFullOfActiveMonsters();

        ExitHome( m_currentSleeper, false, boardTooFullFilter);

        // Cleared last because ExitHome still needs the reference; the next Update_Sleepers picks
        // the next sleeper and resets the timer.
        m_currentSleeper = null;
    }

    private void TrySetNextSleeper()
    {
        //If the sleeper list is empty, don't worry about it
        if (Sleepers.Count == 0)
        {
            return;
        }

        // Get the next sleeper
        m_currentSleeper = (Monster)(Sleepers[0]);

        // If there's a leftover finish time, use it up, otherwise create one
        if( m_sleepAppointmentFinishTime == null )
        {
            // The first sleeper creates the appointment; later sleepers reuse the same object with
            // a new duration.
            m_sleepAppointmentFinishTime = new TimeStamp( (int)SleepSeconds );
        }
        else
        {
            m_sleepAppointmentFinishTime.ResetTo( (int)SleepSeconds );
        }
    }

    public void EnterHome( Monster monster, HomeEnterReasonID reason, bool loadedFromSave )
    {
        // Sleepers join the back of the queue; an empty queue starts their timer on the next
        // frame.
        if ( reason == HomeEnterReasonID.Sleep )
        {
            Sleepers.Add(monster);

            // If this was loaded from save first on the list, and there was an appointment, it was in the middle of sleeping
            if ( loadedFromSave && Sleepers.Count == 1 && m_sleepAppointmentFinishTime != null )
            {
                m_currentSleeper = monster;
            }
        }
        else if( reason == HomeEnterReasonID.Relax )
        {
            Relaxers.Add( monster );

            // Game tip
            TomeTip.ShowGameTip( GameTipTypeID.Tip_DragonsChill );
        }
        else
        {
            GuiManager.ErrorMessage( "Unhandled HomeEnterReasonID in EnterHome: " + reason );
        }

        monster.HomeCurrentlyInside = this;

        monster.SetActiveState( false );
        // The enter/exit sound plays at most once per frame and never while the level is still
        // loading.
        if( !m_playedEnterExitSoundThisFrame && Game.Instance.CurrentLevel.LoadComplete )
        {
            Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_MonsterEnterHome, m_drawnObject.Root);
            m_playedEnterExitSoundThisFrame = true;
        }

        // Tweens, tips and overlay updates are skipped for monsters placed by a save load.
        if ( !loadedFromSave && Game.Instance.CurrentLevel.LoadComplete)
        {
            Tween.StopTweensOn(monster);

            ShowSleepGameTips();
            UpdateMonsterHomeRewardedVideoOverlay();
        }
    }

    /// <summary>
    /// Runs only once no monster is active. The all-asleep tip needs at least 2 sleepers and the
    /// many-sleep tip at least 5, tried in that order.
    /// </summary>
    private void ShowSleepGameTips()
    {
        if( Monster.ActiveMonsters.Count == 0 )
        {
            bool tipShown = false;
            if( Sleepers.Count > 1 )
            {
                tipShown = TomeTip.ShowGameTip( GameTipTypeID.Tip_AllAsleep );
            }

            if ( !tipShown && Sleepers.Count >= 5 )
            {
                tipShown = TomeTip.ShowGameTip( GameTipTypeID.Tip_ManySleep );
            }

            // When neither tip was shown, this fallback shows the asleep headline and map
            // reminder, fades the music and notifies wind loot.
            if (!tipShown)
            {
                Singleton<InLevel_UIEventHandler>.Instance.Headline_DragonsAsleep_Transitioner.Show( false );
                Singleton<InLevel_UIEventHandler>.Instance.Headline_DragonsAsleep_WorldMapArrowReminder.Show();

                MusicManager.AudioPlayer.FadeOut(5f, 0f, true);

                if ( Game.Instance.CurrentLevel.Data.WindLootData != null)
                {
                    Game.Instance.CurrentLevel.Data.WindLootData.AllCampMonstersAsleep();
                }
            }
        }
    }

    /// <summary>
    /// Each woken dragon gets a flat bonus of 5, and the floating text reports the number actually
    /// woken, which can be fewer than requested.
    /// </summary>
    public void ForceWakeUpDragons(int count)
    {
        int actualCount = Wake_N_Sleepers(count, 5);
        UpdateProgressMeterPresence();

        FloatingText.CreateInfoText( string.Format( ScriptLocalization.Script.Rewarded_Woke_Up_N_Dragons, actualCount ),
            InfoTextColorID.Blue, m_drawnObject );
    }

    /// <summary>
    /// Sleepers get the new-player bonus, recomputed for each dragon, and relaxers get no bonus.
    /// None of them wander and the meter is removed between the two loops.
    /// </summary>
    public void ForceWakeAllDragons()
    {
        foreach ( Monster dragon in Sleepers )
        {
            dragon.RefreshWorkCapacity( GetNewPlayerBonusEnergyForSingleDragon() );
            ExitHome( dragon, true, false );
        }
        Sleepers.Clear();
        m_currentSleeper = null;
        UpdateProgressMeterPresence();

        foreach ( Monster dragon in Relaxers )
        {
            dragon.RefreshWorkCapacity( 0 );
            ExitHome(dragon, true, false);
        }
        Relaxers.Clear();
    }

    /// <summary>
    /// Does nothing when the level has no monster-house category.
    /// </summary>
    public static void AwakeAllDragons()
    {
        List<Component_MonsterHome> allMonsterHomes = GetAllMonsterHomes();
        if ( allMonsterHomes == null)
        {
            return;
        }

        foreach (Component_MonsterHome home in allMonsterHomes)
        {
            home.ForceWakeAllDragons();
        }
    }

    /// <summary>
    /// Shows the video button only when videos are enabled, no monster is active, a video can be
    /// shown and no button is already on screen.
    /// </summary>
    private static void UpdateMonsterHomeRewardedVideoOverlay()
    {
        if ( !MergeDragonsAppConfig.REWARDED_VIDEO_ENABLED )
        {
            return;
        }

        // This is only necessary if there's nothing waking up in the level
        if ( Monster.ActiveMonsters.Count != 0)
        {
            return;
        }

        // The overlay will only appear if the player can see a rewarded video
        bool canShowVideo = GGAds.CanShowRewardedVideo();
        bool isOverlayVisible = Component_SleepingBar.activeRewardedVideoButton != null;

        // If we can show a video but the overlay is not visible, show it
        if ( canShowVideo && !isOverlayVisible )
        {
            List<Component_MonsterHome> allHomes = GetAllMonsterHomes();
            Component_MonsterHome videoCandidateHome = GetRewardedVideoCandidateHome( allHomes );

            if ( videoCandidateHome != null )
            {
                ShowRewardedVideoOverlay( videoCandidateHome );
            }
        }
    }

    private static void ShowRewardedVideoOverlay( Component_MonsterHome videoCanditateHome )
    {
        // The button lives on the sleep meter's rider, so a home without an attached meter can't
        // host it.
        Component_ProgressMeterRider rider = videoCanditateHome.m_progressMeterRider;
        if ( rider == null )
        {
            return;
        }

        Component_SleepingBar sleepingBar = rider.GetComponent<Component_SleepingBar>();
        if ( sleepingBar != null)
        {
            sleepingBar.ShowRewardedVideoButton( videoCanditateHome );
        }
    }

    /// <summary>
    /// Picks the first home in category order with at least two sleepers; a single sleeper doesn't
    /// qualify.
    /// </summary>
    private static Component_MonsterHome GetRewardedVideoCandidateHome( List<Component_MonsterHome> allHomes )
    {
        if ( allHomes == null )
        {
            return null;
        }

        foreach ( Component_MonsterHome home in allHomes )
        {
            if ( home.Sleepers.Count > 1 )
            {
                return home;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns null when the category is missing or its list is null, and otherwise a new list
    /// without the houses that lack this component.
    /// </summary>
    public static List<Component_MonsterHome> GetAllMonsterHomes()
    {
        if ( !DrawnObject.CategoryObjects.ContainsKey(CategoryID.MonsterHouse))
        {
            return null;
        }

        List<DrawnObject> allMonsterHousesAsDrawnObjects = DrawnObject.CategoryObjects[CategoryID.MonsterHouse];
        if ( allMonsterHousesAsDrawnObjects == null)
        {
            return null;
        }

        List<Component_MonsterHome> allMonsterHomeObjects = new List<Component_MonsterHome>();
        foreach ( DrawnObject drawnObj in allMonsterHousesAsDrawnObjects )
        {
            Component_MonsterHome mhComponent = drawnObj.GetComponent<Component_MonsterHome>();
            if ( mhComponent != null)
            {
                allMonsterHomeObjects.Add( mhComponent );
            }
        }

        return allMonsterHomeObjects;
    }

    public void ExitHome( Monster monster, bool spreadOut, bool setToWander )
    {
        ObjectAnim.PlaySpawnedSomething( m_drawnObject );

        if( !m_playedEnterExitSoundThisFrame )
        {
            Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_MonsterExitHome, m_drawnObject.Root);
            m_playedEnterExitSoundThisFrame = true;
        }

        // The monster is reactivated before it is moved to the door and animated in, and only then
        // told it left and detached from this home.
        monster.SetActiveState(true);
        monster.SetDrawnPosition(m_doorLocator.transform.position);

        ObjectAnim.PlayNewObjectAppear( monster, true );
        monster.ExitedHome( setToWander, m_drawnObject );

        monster.HomeCurrentlyInside = null;

        // Spreading out moves the dragon from the door to a free cell instead of leaving it on the
        // doorstep.
        if ( spreadOut )
        {
            Globals.SwoopDropToFreeMetaCell( monster );
        }

        Singleton<MusicManager>.Instance.TryStartOrContinueTrack();
    }

    /// <summary>
    /// The price quoted when the dialog opened, so confirming charges what the player saw even if
    /// the timer has moved since.
    /// </summary>
    private int m_agreedUponSpeedUpCost = 1;
    private float m_speedUpCostPerMinute = 0.5f;

    /// <summary>
    /// Half a unit per remaining minute of the current sleep, plus one per full sleep minute of
    /// each queued dragon, truncated with a minimum of 1. With 300 s left, 3 sleepers and 1440 s
    /// sleeps: 2.5 + 2*24 = 50.5, which gives 50.
    /// </summary>
    private int GetSpeedUpCost()
    {
        if( Sleepers.Count == 0 )
        {
            return 0;
        }

        float cost =
            ( m_speedUpCostPerMinute * ( m_sleepAppointmentFinishTime.SecondsLeft / 60 ) )
          + ( ( Sleepers.Count - 1 ) * ( SleepSeconds / 60f ) );

        int value = (int)cost;
        if( value <= 0 )
        {
            value = 1;
        }

        return value;
    }

    public void Event_SpeedUpClicked()
    {
        m_agreedUponSpeedUpCost = GetSpeedUpCost();

        GuiManager.ShowModal_PurchaseConfirmation(
            I2.Loc.ScriptLocalization.Script.Dialog_WakeAll_Title,
            I2.Loc.ScriptLocalization.Script.Dialog_WakeAll_Body,
            CurrencyID.Premium,
            m_agreedUponSpeedUpCost,
            false,
            Event_SpeedUpConfirmed,             // Confirm callback
            null, string.Empty, false );


    }

    /// <summary>
    /// Affordability is checked again at confirm time. The wake-all is only flagged here and
    /// happens in the next Update_Sleepers, after which the charge and analytics follow the
    /// effects.
    /// </summary>
    public void Event_SpeedUpConfirmed()
    {
        if( !Currencies.CanAfford( CurrencyID.Premium, m_agreedUponSpeedUpCost ) )
        {
            GuiManager.ErrorMessage( "Somehow confirmed a speed up when the player can't afford it. Cost: " + m_agreedUponSpeedUpCost + " " + CurrencyID.Premium );
            return;
        }

        m_spedUp = true;

        if ( m_progressMeter != null)
        {
            m_progressMeter.ActivateSpeedUp();
        }

        Globals.CreateFromPrefabAt( "ParticleRoot_SpeedUp", m_drawnObject.DrawnObjectPosition );

        Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_WakeDragons, 1f );

        Currencies.Charge( CurrencyID.Premium, m_agreedUponSpeedUpCost, EnumEconSpendType.WAKE_UP, m_drawnObject.Definition, (long)m_drawnObject.GUID );

        // Analytics
        Track.SpendGems( Game.Instance.CurrentLevel.Data.LevelID, m_agreedUponSpeedUpCost, "Sleep Speed Up" );
        Track.SpendGems_SpeedUpSleep( m_agreedUponSpeedUpCost );
    }

    /// <summary>
    /// After a resume, each home credits the sleep that elapsed while suspended; a house without
    /// the component is reported and skipped.
    /// </summary>
    public static void Application_UnSuspended()
    {
        // None to update?
        if ( !DrawnObject.CategoryObjects.ContainsKey( CategoryID.MonsterHouse ) )
        {
            return;
        }

        // Get the list of dragon homes
        List<DrawnObject> dragonHomes = (List<DrawnObject>)DrawnObject.CategoryObjects[CategoryID.MonsterHouse];

        // Iterate, and look for any sleeping dragons
        Component_MonsterHome home = null;
        foreach ( DrawnObject drawnObject in dragonHomes )
        {
            home = drawnObject.GetComponent<Component_MonsterHome>();

            if( home == null )
            {
                GuiManager.ErrorMessage( "Monster Home Component is NULL when it should not be." );
                continue;
            }

            home.UnSuspended();
        }
    }

    public void UnSuspended()
    {
        CheckForAppointmentProgress();
    }

    // Total sleep time left for every dragon sleeping in this home
    public float GetSleepSecondsLeftForAllOccupants()
    {
        float secondsLeft = 0;
        // If there's a current sleeper, the time left in its appointment must be taken into account
        if ( m_currentSleeper != null && m_sleepAppointmentFinishTime != null)
        {
            // A stopped or finished appointment adds nothing.
            if( m_sleepAppointmentFinishTime.Going )
            {
                // Add the time in the appointment's delay
                secondsLeft += m_sleepAppointmentFinishTime.SecondsLeft;
            }
        }

        // If there are other sleepers, they will also matter to the speed up cost
        if ( Sleepers.Count > 1 )
        {
            // Start at one, so decrement the index count
            int firstIndexIgnored = ( Sleepers.Count - 1);
            secondsLeft += ( firstIndexIgnored * SleepSeconds);
        }

        return secondsLeft;
    }

    public SaveData_MonsterHome GetSaveDataObject()
    {
        SaveData_MonsterHome dataObject = new SaveData_MonsterHome();

        // Empty lists are saved as null rather than as empty lists.
        if (Sleepers != null && Sleepers.Count > 0)
        {
            dataObject.m_sleeperGuids = new List<ulong>();
            foreach ( Monster dragon in Sleepers )
            {
                dataObject.m_sleeperGuids.Add(dragon.GUID);
            }
        }

        if ( Relaxers != null && Relaxers.Count > 0 )
        {
            dataObject.m_relaxerGuids = new List<ulong>();
            foreach ( Monster dragon in Relaxers )
            {
                dataObject.m_relaxerGuids.Add( dragon.GUID );
            }
        }

        // Some value that lets the user know first off that an appointment exists
        if (m_sleepAppointmentFinishTime != null && Sleepers != null && Sleepers.Count > 0)
        {
            dataObject.m_existsSleepAppt = true;
            dataObject.m_sleepTimeAppointment = m_sleepAppointmentFinishTime.GetSaveDataObject();
        }
        else
        {
            dataObject.m_existsSleepAppt = false;
        }

        return dataObject;
    }

    /// <summary>
    /// Guids are handed to Monster's loading maps keyed by dragon, pointing at this home's guid, so
    /// the monsters can enter this home as they load.
    /// </summary>
    public void InitFromSaveData(SaveData_MonsterHome data)
    {
        // Update any guids that are stored here
        if (data.m_sleeperGuids != null)
        {
            foreach ( ulong dragonGuid in data.m_sleeperGuids )
            {
                Monster.LoadingSleeperToHomeGuidMap.Add( dragonGuid, m_drawnObject.GUID);
            }
        }

        if( data.m_relaxerGuids != null )
        {
            foreach( ulong dragonGUID in data.m_relaxerGuids )
            {
                Monster.LoadingRelaxerToHomeGuidMap.Add( dragonGUID, m_drawnObject.GUID );
            }
        }

        // Only create an accurate finish time if there were sleepers to wake up
        if (data.m_existsSleepAppt)
        {
            // Restores the appointment that EnterHome checks to resume the first sleeper and that
            // Start uses to credit elapsed sleep.
            m_sleepAppointmentFinishTime = new TimeStamp(data.m_sleepTimeAppointment);
        }
    }
}
