/*
 * Holds a snapshot of global player state and moves it between the running game's statics and a
 * versioned binary stream. GetSaveDataObject copies currencies, caps, timers, flags and nested
 * save objects out of the game, then passes the object to several managers' OnSave. Write emits
 * everything in a fixed order, led by the format number. Read consumes the same order and gates
 * each later block on the stored format, so older files still load. InitGameWithLoadedPlayerData
 * then pushes the values back into the game and passes the object to each manager's OnLoad. Write
 * and Read must stay in lockstep, field for field.
 */
using System;
using System.Collections.Generic;
using BrataRen.MergeDragons;

//SAVE DATA
public class SaveData_PlayerData : IBinarySerialization
{
    /// <summary>
    /// Read compares the stored format against thresholds block by block. The pattern for a new
    /// field is to append its write at the end of Write and read it at the end of Read under a
    /// matching format check.
    /// </summary>
    public const int Format = 16;
    private const string k_playerDataFileName = "_playerData";
    /// <summary>
    /// All three file names share one stem and differ only by suffix, so the main, temp and backup
    /// files sit side by side.
    /// </summary>
    public static string SaveFileName { get { return k_playerDataFileName + ".txt"; } }
    public static string TempSaveFileName { get { return k_playerDataFileName + "_TEMP.txt"; } }
    public static string BackupSaveFileName { get { return k_playerDataFileName + "_BACKUP.txt"; } }

    public bool            m_showingInfoBar;
    public bool            m_scrollLockActive;
    public bool            m_optOutFromAnalytics;
    /// <summary>
    /// Restored into DrawnObject.s_guidCounter on load, so the counter resumes from the saved
    /// value.
    /// </summary>
    public ulong           m_guidCounter;
    public int             m_cap_emblems;
    public int             m_cap_stone;
    public int             m_cap_premium;
    public int             m_cap_energy;
    public int             m_emblems;
    public int             m_stone;
    public int             m_premium;
    public int             m_energy;
    public SaveData_TimeStamp m_saveDataNextEnergyTimestamp;
    public int             m_earnedAdditionalConcurrentHarvesters;
    public string          m_mostRecentHomeID;
    public bool            m_unlockedAnyCamps;
    public bool            m_wasSavedInLevel;
    /// <summary>
    /// Written and read only when m_wasSavedInLevel is true; otherwise Read leaves it unassigned.
    /// </summary>
    public string          m_savedInLevelID;
    public SaveData_PermaCostIncs m_permaCostIncs;
    public SaveData_Shop   m_shopSaveData;
    /// <summary>
    /// Read fills this only for streams older than format 2, where the purple star record sits at
    /// that point in the stream.
    /// </summary>
    public SaveData_PurpleStarManager m_purpleStarManagerData;
    /// <summary>
    /// Read creates this only for format 9 or later, so older streams leave it null.
    /// </summary>
    public SaveData_DailyQuest m_dailyQuestData;
    public bool            m_notificationsPermission_asked_1;
    public bool            m_notificationsPermission_asked_2;
    /// <summary>
    /// Lists are initialized inline so the Read loops can Add directly, and so blocks that an older
    /// format lacks leave them empty rather than null.
    /// </summary>
    public List<int>       spawnedStarGoals = new List<int>();
    public int             totalSleepReduction;
    public List<string>    purchasedAlarmIds = new List<string>();
    public int               eventCurrencyValue;
    public long               timeOfLastFreeGacha;
    public List<string> startedEvents = new List<string>();
    public long               timeOfEventEnd;
    public long               timeOfLastDailyChest;
    public int               totalDailyChestsReceived; //Total daily chests ever received, purely for numbers
    public List<SaveData_VictoryChest> victoryChestsInventory = new List<SaveData_VictoryChest>();
    public List<SaveData_Event> eventsData = new List<SaveData_Event>();
    public bool HasReceivedFreeTimeBoost;

    public int m_cap_life;
    public int m_life;
    public SaveData_TimeStamp m_saveDataNextLifeTimestamp;
    public int m_numberOfSpins;
    /// <summary>
    /// Keeps -1 when the stream predates format 12.
    /// </summary>
    public int m_riggedSpinNumber = -1;
    public List<SaveData_Event_Challenge> eventsData_Challenge = new List<SaveData_Event_Challenge>();

    public int m_boosterShovelQuantity;
    public int m_boosterBombQuantity;
    public int m_boosterSwapperQuantity;

    public bool              m_campMergeRequiresOverlap;
    /// <summary>
    /// Stays true when the stream predates format 14.
    /// </summary>
    public bool              m_campAllowChainReactions = true;

    public SaveData_TimeStamp m_dragonWakingTimestamp;
	
    /// <summary>
    /// Stays -1 when the stream predates format 16.
    /// </summary>
    public int m_totalDragonActions = -1;

    //default Ctor
    public SaveData_PlayerData() {
}
    //Ctor
    public SaveData_PlayerData(GGBinaryReader r)
    {
        // Reading happens in the constructor, so the reader ends up positioned just after the last
        // field this object's stored format contains.
        Read(r);
    }
    //Write Function
    public void Write(GGBinaryWriter w)
    {
        // The format goes first so Read can decide which optional blocks follow.
        w.Write(Format);
        w.Write(m_guidCounter);
        w.Write(m_cap_emblems);
        w.Write(m_cap_stone);
        w.Write(m_cap_premium);
        w.Write(m_cap_energy);
        w.Write(m_emblems);
        w.Write(m_stone);
        w.Write(m_premium);
        w.Write(m_energy);
        m_saveDataNextEnergyTimestamp.Write(w);
        w.Write(m_earnedAdditionalConcurrentHarvesters);
        w.Write(m_mostRecentHomeID);
        w.Write(m_unlockedAnyCamps);
        w.Write(m_optOutFromAnalytics);
        w.Write(m_wasSavedInLevel);
        // The level ID is written only when the flag is true, and Read checks the same flag before
        // reading it, so the flag must come first.
        if (m_wasSavedInLevel)
        {
            w.Write(m_savedInLevelID);
        }
        w.Write(m_showingInfoBar);
        w.Write(m_scrollLockActive);
        // Nested records write their own format numbers, so each can change its layout
        // independently of this one.
        m_permaCostIncs.Write(w);
        m_shopSaveData.Write(w);
        w.Write(m_notificationsPermission_asked_1);
        w.Write(m_notificationsPermission_asked_2);
        
        // Each list is written as its count followed by its items. For example, spawnedStarGoals
        // {3, 7} writes 2, 3, 7.
        w.Write(spawnedStarGoals.Count);
        foreach (var star in spawnedStarGoals) w.Write(star);
        w.Write(purchasedAlarmIds.Count);
        foreach (var pid in purchasedAlarmIds) w.Write(pid);
        // This follows purchasedAlarmIds here, unlike the declaration order; Read uses the same
        // order as Write.
        w.Write(totalSleepReduction);
        w.Write(eventCurrencyValue);
        w.Write(timeOfLastFreeGacha);
        w.Write(startedEvents.Count);
        foreach (var pid in startedEvents) w.Write(pid);
        w.Write(timeOfEventEnd);
        w.Write(timeOfLastDailyChest);
        w.Write(totalDailyChestsReceived);
        w.Write(victoryChestsInventory.Count);
        foreach (var pid in victoryChestsInventory) pid.Write(w);
        m_dailyQuestData.Write(w);
        w.Write(eventsData.Count);
        foreach (var pid in eventsData) pid.Write(w);
        w.Write(HasReceivedFreeTimeBoost);

        // From here on, each group matches one later format step in Read: 12 adds life, spins and
        // challenge events, 13 boosters, 14 camp options, 15 the dragon-waking timestamp, and 16
        // the total dragon actions.
        w.Write(m_cap_life);
        w.Write(m_life);
        m_saveDataNextLifeTimestamp.Write(w);
        w.Write(m_numberOfSpins);
        w.Write(m_riggedSpinNumber);

        w.Write(eventsData_Challenge.Count);
        foreach (var pid in eventsData_Challenge) pid.Write(w);

        w.Write(m_boosterShovelQuantity);
        w.Write(m_boosterBombQuantity);
        w.Write(m_boosterSwapperQuantity);

        w.Write(m_campMergeRequiresOverlap);
        w.Write(m_campAllowChainReactions);
        m_dragonWakingTimestamp.Write(w);
		
		w.Write(m_totalDragonActions);
    }
    //Read Function
    public void Read(GGBinaryReader r)
    {
        // Every later branch compares against this value. Fields in blocks newer than the stored
        // format keep their initializers, or the values set in the else branches.
        int format = r.Read <int>();
            // This leading block is read with no format check, so every stored format is assumed
            // to contain it.
            m_guidCounter         = r.Read<ulong>();
            m_cap_emblems         = r.Read<int>();
            m_cap_stone           = r.Read<int>();
            m_cap_premium         = r.Read<int>();
            m_cap_energy          = r.Read<int>();
            m_emblems             = r.Read<int>();
            m_stone               = r.Read<int>();
            m_premium             = r.Read<int>();
            m_energy              = r.Read<int>();
            m_saveDataNextEnergyTimestamp    = new SaveData_TimeStamp(r);
            m_earnedAdditionalConcurrentHarvesters  = r.Read<int>();
            m_mostRecentHomeID     = r.Read<string>();
            m_unlockedAnyCamps     = r.Read<bool>();
            m_optOutFromAnalytics  = r.Read<bool>();
            m_wasSavedInLevel      = r.Read<bool>();
            if (m_wasSavedInLevel)
            {
                m_savedInLevelID = r.Read<string>();
            }
            m_showingInfoBar = r.Read<bool>();
            m_scrollLockActive = r.Read<bool>();
            m_permaCostIncs = new SaveData_PermaCostIncs(r);
            m_shopSaveData = new SaveData_Shop(r);
            // Streams before format 2 carry purple star data at this position, and it must be
            // consumed to keep the reader aligned with the fields after it.
            if (format < 2)
            {
                m_purpleStarManagerData = new SaveData_PurpleStarManager(r);
            }
            // Streams older than format 3 get false for both prompt flags.
            if (format >= 3)
            {
                m_notificationsPermission_asked_1 = r.Read<bool>();
                m_notificationsPermission_asked_2 = r.Read<bool>();
            }
            else
            {
                m_notificationsPermission_asked_1 = false;
                m_notificationsPermission_asked_2 = false;
            }
            // Format 4 added two lists and totalSleepReduction. Older streams leave the lists
            // empty and leave totalSleepReduction at its current value.
            if(format >= 4)
            {
                int count = r.Read<int>();
                for(int i = 0; i < count; ++i)
                {
                    spawnedStarGoals.Add(r.Read<int>());
                }

                count = r.Read<int>();
                for(int i = 0; i < count; ++i)
                {
                    purchasedAlarmIds.Add(r.Read<string>());
                }

                totalSleepReduction = r.Read<int>();
            }
            if(format >= 5)
            {
                eventCurrencyValue = r.Read<int>();
            }
            else
            {
                eventCurrencyValue = 0;
            }
            // Streams older than format 6 get 0.
            if(format >= 6)
                timeOfLastFreeGacha = r.Read<long>();
            else
                timeOfLastFreeGacha = 0;

            if(format >= 7)
            {
                int count = r.Read<int>();
                for(int i = 0; i < count; ++i)
                {
                    startedEvents.Add(r.Read<string>());
                }
            }
            if(format >= 8)
            {
                timeOfEventEnd = r.Read<long>();
            }
            // Format 9 added daily chest timing, the victory chest inventory and the daily quest
            // record. The counters reset to 0 for older streams.
            if(format >= 9)
            {
                timeOfLastDailyChest = r.Read<long>();
                totalDailyChestsReceived = r.Read<int>();

                int count = r.Read<int>();
                for(int i = 0; i < count; ++i)
                {
                    victoryChestsInventory.Add(new SaveData_VictoryChest(r));
                }
                
                m_dailyQuestData = new SaveData_DailyQuest(r);
            }
            else
            {
                timeOfLastDailyChest = 0;
                totalDailyChestsReceived = 0;
            }
            if(format >= 10)
            {
                int count = r.Read<int>();
                for(int i = 0; i < count; ++i)
                {
                    eventsData.Add(new SaveData_Event(r));
                }
            }
            if (format >= 11)
            {
                HasReceivedFreeTimeBoost = r.Read<bool>();
            }

            // In streams older than format 12, m_cap_life stays 0 and m_saveDataNextLifeTimestamp
            // stays null. InitGameWithLoadedPlayerData detects both of these cases.
            if (format >= 12)
            {
                m_cap_life = r.Read<int>();
                m_life = r.Read<int>();
                m_saveDataNextLifeTimestamp = new SaveData_TimeStamp(r);

                m_numberOfSpins = r.Read<int>();
                m_riggedSpinNumber = r.Read<int>();

                int count = r.Read<int>();
                for(int i = 0; i < count; ++i)
                {
                    eventsData_Challenge.Add(new SaveData_Event_Challenge(r));
                }
            }

            if (format >= 13)
            {
                m_boosterShovelQuantity = r.Read<int>();
                m_boosterBombQuantity = r.Read<int>();
                m_boosterSwapperQuantity = r.Read<int>();
            }

            if (format >= 14)
            {
                m_campMergeRequiresOverlap = r.Read<bool>();
                m_campAllowChainReactions = r.Read<bool>();
            }

            // For streams older than format 15, m_dragonWakingTimestamp remains null.
            if (format >= 15)
                m_dragonWakingTimestamp = new SaveData_TimeStamp(r);
			
			if (format >= 16)
				m_totalDragonActions = r.Read<int>();
    }

    /// <summary>
    /// Builds a new instance from live static game state rather than from a stream. Lists, event
    /// data, spins and the dragon-waking timestamp are not assigned here. After the directly copied
    /// fields are set, each manager's OnSave receives the object.
    /// </summary>
    public static SaveData_PlayerData GetSaveDataObject()
    {
        var ret = new SaveData_PlayerData();

        ret.m_guidCounter                 = DrawnObject.s_guidCounter;
        ret.m_cap_emblems                 = Currencies.CurrencyCaps[CurrencyID.Emblems];
        ret.m_cap_stone                   = Currencies.CurrencyCaps[CurrencyID.Stone];
        ret.m_cap_premium                 = Currencies.CurrencyCaps[CurrencyID.Premium];
        ret.m_cap_energy                  = Currencies.CurrencyCaps[CurrencyID.Energy];
        ret.m_cap_life                    = Currencies.CurrencyCaps[CurrencyID.Life];
        ret.m_emblems                     = Currencies.Emblems;
        ret.m_stone                       = Currencies.Stone;
        ret.m_premium                     = Currencies.Premium;
        ret.m_energy                      = Currencies.Energy;
        ret.m_life                        = Currencies.Life;
        ret.m_boosterShovelQuantity       = Currencies.Booster_Shovel;
        ret.m_boosterBombQuantity         = Currencies.Booster_Bomb;
        ret.m_boosterSwapperQuantity      = Currencies.Booster_Swapper;
        ret.m_saveDataNextEnergyTimestamp = Currencies.s_nextEnergyTime.GetSaveDataObject();
        ret.m_saveDataNextLifeTimestamp   = Currencies.s_nextLifeTime.GetSaveDataObject();
        ret.m_earnedAdditionalConcurrentHarvesters = Monster.s_earnedAdditionalConcurrentHarvesters;
        ret.m_mostRecentHomeID            = Game.Instance.m_mostRecentHomeID;
        ret.m_unlockedAnyCamps            = Level.UnlockedAnyCamps;
        ret.m_wasSavedInLevel             = Game.InLevelOrHome;
        // The level ID is fetched only when Game.InLevelOrHome is true, so CurrentLevel is not
        // touched otherwise.
        if (ret.m_wasSavedInLevel)
        {
            ret.m_savedInLevelID          = Game.Instance.CurrentLevel.ID;
        }
        ret.m_showingInfoBar              = Game.Instance.ShowingObjectInfoBar;
        ret.m_scrollLockActive            = Game.Instance.ScrollLock_SavedState;
        ret.m_campMergeRequiresOverlap    = Game.CampMergeRequiresOverlapToInitiate;
        ret.m_campAllowChainReactions     = Game.CampAllowChainReactions;
        ret.m_permaCostIncs               = PermaCostIncManager.GetSaveDataObject();
        ret.m_shopSaveData                = ShopSaveManager.GetSaveDataObject();
        ret.m_notificationsPermission_asked_1 = Game.Instance.NotificationPermissionPromptShown_1;
        ret.m_notificationsPermission_asked_2 = Game.Instance.NotificationPermissionPromptShown_2;
        ret.m_dailyQuestData                = Game.Instance.DailyQuestManager.GetSaveDataObject();
        ret.m_boosterShovelQuantity         = Currencies.Booster_Shovel;
        ret.m_boosterBombQuantity         = Currencies.Booster_Bomb;
        ret.m_boosterSwapperQuantity      = Currencies.Booster_Swapper;
        // The OnSave calls run last, once the directly copied fields are set.
        GGAlarmClockManager.OnSave(ret);
        GGCurrencyManager.OnSave(ret);
        GGEventManager.OnSave(ret);
        GGDailyChestsManager.OnSave(ret);
        BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory.VictoryChestManager.OnSave(ret);
        GGChallengeLevelController.OnSave(ret);
        GGDragonSleepingController.OnSave(ret);
        return ret;
    }

    /// <summary>
    /// Reverses GetSaveDataObject by pushing each loaded value into game statics and singletons. It
    /// then hands this object to each manager's OnLoad, in the same order the managers are called
    /// on save. Call it after Read has filled the object.
    /// </summary>
    public void InitGameWithLoadedPlayerData()
    {
        UnityEngine.Debug.Log("InitGameWithLoadedPlayerData");
        DrawnObject.s_guidCounter     = m_guidCounter;
        Currencies.CurrencyCaps[CurrencyID.Emblems]       = m_cap_emblems;
        Currencies.CurrencyCaps[CurrencyID.Stone]         = m_cap_stone;
        Currencies.CurrencyCaps[CurrencyID.Premium]       = m_cap_premium;
        Currencies.CurrencyCaps[CurrencyID.Energy]        = m_cap_energy;
        // A life cap of zero is treated as missing life data. Both the cap and the current life
        // then fall back to Globals.CurrencyBaseStorageAmounts. For example, with a base amount of
        // 5, both become 5.
        if(m_cap_life == 0)
        {
            Currencies.CurrencyCaps[CurrencyID.Life] = Globals.CurrencyBaseStorageAmounts[CurrencyID.Life];
            Currencies.Life                   = Globals.CurrencyBaseStorageAmounts[CurrencyID.Life];
        }
        else
        {
            Currencies.CurrencyCaps[CurrencyID.Life]          = m_cap_life;
            Currencies.Life                   = m_life;
        }
        Currencies.Emblems                = m_emblems;
        Currencies.Stone                  = m_stone;
        Currencies.Premium                = m_premium;
        Currencies.Energy                 = m_energy;
        Currencies.Booster_Shovel = m_boosterShovelQuantity;
        Currencies.Booster_Bomb = m_boosterBombQuantity;
        Currencies.Booster_Swapper = m_boosterSwapperQuantity;
        // The energy timestamp is read unconditionally, so it needs no null check here.
        Currencies.s_nextEnergyTime       = new TimeStamp(m_saveDataNextEnergyTimestamp);
        // Null when the stream predates format 12. A new TimeStamp is then built from
        // Currencies.k_lifeEveryNSeconds instead.
        if(m_saveDataNextLifeTimestamp == null)
        {
            Currencies.s_nextLifeTime = new TimeStamp(Currencies.k_lifeEveryNSeconds);
        }
        else
        {
            Currencies.s_nextLifeTime = new TimeStamp(m_saveDataNextLifeTimestamp);
        }
        Monster.s_earnedAdditionalConcurrentHarvesters  = m_earnedAdditionalConcurrentHarvesters;
        Game.Instance.m_mostRecentHomeID  = m_mostRecentHomeID;
        Level.UnlockedAnyCamps            = m_unlockedAnyCamps;
       
        // GamePreviouslyExitedOnLevelID is assigned only when a level ID was saved, so otherwise
        // it keeps its current value.
        if (m_wasSavedInLevel)
        {
            Game.Instance.GamePreviouslyExitedOnLevelID = m_savedInLevelID;
        }
        Game.Instance.ShowingObjectInfoBar = m_showingInfoBar;
        Game.Instance.ScrollLock_SavedState = m_scrollLockActive;
        Game.CampMergeRequiresOverlapToInitiate = m_campMergeRequiresOverlap;
        Game.CampAllowChainReactions = m_campAllowChainReactions;
        // Nested records are handed to their owning managers, which rebuild their own state from
        // them.
        PermaCostIncManager.InitFromSaveData(m_permaCostIncs);
        ShopSaveManager.InitFromSaveData(m_shopSaveData);
        Game.Instance.NotificationPermissionPromptShown_1 = m_notificationsPermission_asked_1;
        Game.Instance.NotificationPermissionPromptShown_2 = m_notificationsPermission_asked_2;

        // Each manager reads the fields it needs from this object.
        GGAlarmClockManager.OnLoad(this);
        GGCurrencyManager.OnLoad(this);
        GGEventManager.OnLoad(this);
        GGDailyChestsManager.OnLoad(this);
        BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory.VictoryChestManager.OnLoad(this);
        GGChallengeLevelController.OnLoad(this);
        GGDragonSleepingController.OnLoad(this);
    }
}
// END OF FILE
