/*
 * Tracks a global dragon work-and-sleep cycle in static state: a pool of actions that TryUseAction
 * spends, and a timestamp for when sleeping dragons wake. Once the pool is empty,
 * RefreshDragonSleepStatus puts every active monster to sleep, starts a countdown shortened by
 * home and alarm-clock discounts, refills the pool and saves; when the countdown runs out, the
 * dragons wake. Each component instance polls this status every 0.2 seconds while in a level or on
 * the world map and updates its timer UI. OnSave and OnLoad persist the timestamp and action
 * count, and further helpers work out the best monster home and the gem price of waking early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BrataRen.MergeDragons;

public class GGDragonSleepingController : MonoBehaviour
{
    public Component_NGUI_DragonSleepTimer DragonSleepTimer;

    /// <summary>
    /// Each call starts another polling coroutine, so Init should run once per instance.
    /// </summary>
    public void Init( bool isHome ) {
        if( isHome ) {
            if( _dragonSleepingState == DragonSleepingEnum.AWAKE ) {
                Component_MonsterHome.AwakeAllDragons();
            }
        }

        StartCoroutine( StatusRefreshCoroutine() );
    }

    /// <summary>
    /// Recomputes the best home and its discount from the homes in the current level, writes them
    /// into the level's home stats and saves that level.
    /// </summary>
    public static void RefreshBestHomeSaveData() {
        SaveData_HomeStats save = Game.Instance.CurrentLevel.GetHomeStatsSaveDataObject();

        save.m_bestHomeId = CalculateIdOfBestHome();
        save.m_homeSleepDiscount = CalculateHomeDiscountFromLevel();

        GGSaveLoad.SaveHomeStats( Game.Instance.CurrentLevel.ID, Game.Instance.CurrentLevel.GetHomeStatsSaveDataObject() );

        Track.TrackCurrencies();
        LevelDataManager.SaveFileJustUpdated();
    }

    /// <summary>
    /// Loops until the coroutine is stopped or its GameObject is destroyed or deactivated.
    /// </summary>
    private IEnumerator StatusRefreshCoroutine() {
        while( true ) {
            if( Game.GameState == GameStateID.InLevel || Game.GameState == GameStateID.WorldMap ) {
                RefreshDragonSleepStatus();

                DragonSleepTimer.UpdateStatus();
            }

            yield return new WaitForSeconds( 0.2f );
        }
    }

    public static void OnSave( SaveData_PlayerData data ) {
        data.m_dragonWakingTimestamp = _timestampDragonWaking.GetSaveDataObject();
        data.m_totalDragonActions = _totalActionsLeft;
    }

    /// <summary>
    /// With no saved timestamp, the current state is left as it is.
    /// </summary>
    public static void OnLoad( SaveData_PlayerData data ) {
        if( data.m_dragonWakingTimestamp == null )
            return;

        _timestampDragonWaking = new TimeStamp( data.m_dragonWakingTimestamp );

        // An unexpired countdown puts the monsters back to sleep; the state itself is inferred
        // from the timestamp, since it is not saved.
        if( _timestampDragonWaking.Appointment_SecondsUntil() > 0 )  // has not expired
        {
            foreach( Monster monster in Monster.ActiveMonsters )
                monster.ForceSleep();

            _dragonSleepingState = DragonSleepingEnum.SLEEPING;
        }
        else {
            _dragonSleepingState = DragonSleepingEnum.AWAKE;
        }

        _totalActionsLeft = data.m_totalDragonActions;

        // The action count is restored before this check, so a negative count (as in the initial
        // -1) gets replaced by the fresh pool that AwakeAllDragons sets.
        if( _totalActionsLeft < 0 && MergeDragonsAppConfig.IS_NEW_DRAGON_SLEEPING_ACTIVE )
            AwakeAllDragons();
    }

    public static bool AreDragonsSleeping() {
        return _dragonSleepingState == DragonSleepingEnum.SLEEPING;
    }

    public static int GetActionsLeft() {
        return _totalActionsLeft;
    }

    public static bool AreAnyActionsLeft() {
        return _totalActionsLeft > 0;
    }

    /// <summary>
    /// Spends one action only when at least one is left, and returns false otherwise.
    /// </summary>
    public static bool TryUseAction() {
        if( !AreAnyActionsLeft() )
            return false;

        --_totalActionsLeft;

        return true;
    }

    /// <summary>
    /// Wakes sleeping dragons once the remaining time goes negative.
    /// </summary>
    public static void RefreshDragonSleepStatus() {
        if( _dragonSleepingState == DragonSleepingEnum.SLEEPING ) {
            if( GetTimeUntilDragonWakening() < System.TimeSpan.Zero ) {
                AwakeAllDragons();
            }
        }
        else if( _dragonSleepingState == DragonSleepingEnum.AWAKE ) {
            // An awake state with zero or fewer actions, including the initial -1, sends every
            // dragon to sleep straight away.
            if( !AreAnyActionsLeft() ) {
                foreach( Monster monster in Monster.ActiveMonsters )
                    monster.ForceSleep();

                // The countdown is the full sleep time scaled by the discount and rounded up: 3600
                // s with a 25% discount gives 2700 s.
                int timeSeconds = Mathf.CeilToInt( GetTotalSecondsToWakeDragons() * GetCountdownDiscountMultiplier() );
                _timestampDragonWaking = new TimeStamp( timeSeconds );

                // The pool is refilled when sleep starts, so the actions are ready on waking; the
                // save holds the new timestamp, which OnLoad uses to infer sleep.
                _totalActionsLeft = SleepingTimeData.GetBaseWorkCapacityAtStarCount( LevelDataManager.TotalStarsEarned, 
                    MergeDragonsAppConfig.GetWorkCapacityVariant() );
                GGSaveLoad.SavePlayerData( SaveData_PlayerData.GetSaveDataObject() );

                _dragonSleepingState = DragonSleepingEnum.SLEEPING;
            }
        }
    }

    public static void AwakeAllDragons() {
        Component_MonsterHome.AwakeAllDragons();
        _totalActionsLeft = SleepingTimeData.GetBaseWorkCapacityAtStarCount( LevelDataManager.TotalStarsEarned, MergeDragonsAppConfig.GetWorkCapacityVariant() );
        _dragonSleepingState = DragonSleepingEnum.AWAKE;
    }

    public static void AwakeAllDragonsPurchased() {
        AwakeAllDragons();
    }

    /// <summary>
    /// The price is interpolated from 1 gem up to the full cost by the fraction of the countdown
    /// left, then truncated: with a full cost of 40 and half the countdown left, 1 + 39 × 0.5 =
    /// 20.5 becomes 20, and an expired countdown costs 1.
    /// </summary>
    public static int GetAwakeNowCost() {
        int fullGemCost = SleepingTimeData.GetGemSkipCost( LevelDataManager.GetTotalDragonPowerInAllCamps(), MergeDragonsAppConfig.GetWorkCapacityVariant() );

        int gemCost = (int)Mathf.Lerp( 1f, fullGemCost, GetFractionOfCountdownLeft() );

        return gemCost;
    }

    /// <summary>
    /// Divides by the undiscounted total, so a discounted countdown starts below 1 (0.75 with a 25%
    /// discount); Clamp01 turns negative time after expiry into 0.
    /// </summary>
    public static float GetFractionOfCountdownLeft() {
        return Mathf.Clamp01( (float)GetTimeUntilDragonWakening().TotalSeconds / GetTotalSecondsToWakeDragons() );
    }

    public static int GetTotalSecondsToWakeDragons() {
        int totalSeconds = SleepingTimeData.GetSleepingTimeAtStarCount( LevelDataManager.TotalStarsEarned, MergeDragonsAppConfig.GetSleepingTimeVariant() );

        return totalSeconds;
    }

    /// <summary>
    /// Discount percentages are added together: a home discount of 20 plus an alarm-clock reduction
    /// of 10 gives 0.70.
    /// </summary>
    public static float GetCountdownDiscountMultiplier() {
        int discount = GetHomeDiscount() + GGAlarmClockManager.GetSleepReduction();
        return ( 100 - discount ) * 0.01f;
    }

    public static int GetHomeDiscount() {
        return LevelDataManager.GetBestHomeDiscount();
    }

    /// <summary>
    /// Returns 1 when the home list is null; otherwise it returns the highest positive discount, or
    /// 0 when there are no homes or no discount is above zero.
    /// </summary>
    private static int CalculateHomeDiscountFromLevel() {
        List<Component_MonsterHome> monsterHomes = Component_MonsterHome.GetAllMonsterHomes();
        if( monsterHomes == null )
            return 1;

        int bestDiscount = 0;
        foreach( Component_MonsterHome monsterHome in monsterHomes ) {
            int homeDiscount = monsterHome.GetSleepDiscount();
            if( homeDiscount > bestDiscount )
                bestDiscount = homeDiscount;
        }

        return bestDiscount;
    }

    public static string GetIdOfBestHome() {
        return LevelDataManager.GetIdOfBestHome();
    }

    /// <summary>
    /// Picks the home with the highest strictly positive discount, keeping the first on ties, and
    /// falls back to "MonsterHouse_1" when there is no list or no positive discount.
    /// </summary>
    public static string CalculateIdOfBestHome() {
        List<Component_MonsterHome> monsterHomes = Component_MonsterHome.GetAllMonsterHomes();
        if( monsterHomes == null )
            return "MonsterHouse_1";

        Component_MonsterHome bestHome = null;
        int bestDiscount = 0;
        foreach( Component_MonsterHome monsterHome in monsterHomes ) {
            int homeDiscount = monsterHome.GetSleepDiscount();
            if( homeDiscount > bestDiscount ) {
                bestDiscount = homeDiscount;
                bestHome = monsterHome;
            }
        }

        return bestHome != null ? bestHome.m_drawnObject.Definition.PrefabName : "MonsterHouse_1";
    }

    private static System.TimeSpan GetTimeUntilDragonWakening() {
        return System.TimeSpan.FromSeconds( _timestampDragonWaking.Appointment_SecondsUntil() );
    }

    public static string GetFormattedTimeUntilDragonWakening() {
        return GGEventDefinition.FormatTimeSpanWithUnits( GetTimeUntilDragonWakening() );
    }

    /// <summary>
    /// Shared by all instances and by the static API, and persisted through OnSave and OnLoad.
    /// </summary>
    static TimeStamp _timestampDragonWaking = new TimeStamp();
    static DragonSleepingEnum _dragonSleepingState = DragonSleepingEnum.AWAKE;
    /// <summary>
    /// Starts at -1, which AreAnyActionsLeft treats as no actions left.
    /// </summary>
    static int _totalActionsLeft = -1;

    enum DragonSleepingEnum { AWAKE, SLEEPING }
}
