/*
 * Tracks live events from the game backend and stores the player's progress in them. There are two
 * kinds: regular reward-tier events and "challenge_level" competitions. Init asks the backend for
 * the active event. The success callback builds the matching definition and finds or creates a
 * save record, which goes into one of two static lists. OnLoad and OnSave swap those lists with
 * the player save object. Popup checks, currency collection and the offline button checks then
 * read those records, comparing server-adjusted UTC time against each record's end timestamp. Most
 * state changes are written to disk straight away through GGSaveLoad.SavePlayerData.
 */
using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;
using BrataRen.Framework.Services.GameBackend.LiveEvent;
using I2.Loc;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// Single shared instance that holds the definitions of the currently active event and the
    /// persisted records of every event the player has seen.
    /// </summary>
    public class GGEventManager : Singleton<GGEventManager>
    {
        /// <summary>
        /// Built only when the backend returns a regular event; it stays null after an error or
        /// when the active event is a competition.
        /// </summary>
        private GGEventDefinition 					eventDefinition;
        /// <summary>
        /// Built only when the active event's custom data has event_type "challenge_level";
        /// otherwise it stays null.
        /// </summary>
        private GGCompetitionDefinition             competitionDefinition;
        /// <summary>
        /// Created together with eventDefinition, so it is null whenever no regular event has
        /// loaded.
        /// </summary>
        private GGTimedEventOffer                   timedEventOffer;

        /// <summary>
        /// One record per regular event, matched by level id. OnLoad replaces this list with the
        /// save object's own list, so later Add calls change the list that OnSave hands back.
        /// </summary>
        private static List<SaveData_Event> 		userEventData = new List<SaveData_Event>();
        /// <summary>
        /// One record per competition, matched by leaderboard key. OnLoad and OnSave share it with
        /// the save object in the same way as userEventData.
        /// </summary>
        private static List<SaveData_Event_Challenge> userEventData_Challenge = new List<SaveData_Event_Challenge>();

        /// <summary>
        /// Set to true by both the success path and the error path, so it means the request has
        /// finished, not that an event exists.
        /// </summary>
        private bool _isEventLoaded = false;

        /// <summary>
        /// Spins recorded so far. It is compared against riggedSpinNumber and persisted through
        /// OnLoad and OnSave.
        /// </summary>
        private static int numberOfSpins = 0;
        /// <summary>
        /// A negative value means no spin index has been chosen yet; IsNextSpinRigged replaces it
        /// with a value from 0 to 4.
        /// </summary>
        private static int riggedSpinNumber = -1;

        /// <summary>
        /// Record for the active regular event; it points at an entry inside userEventData, so
        /// changes to it are saved with that list.
        /// </summary>
        private SaveData_Event currentEventSaveData;
        /// <summary>
        /// Record for the active competition; it points at an entry inside userEventData_Challenge.
        /// </summary>
        private SaveData_Event_Challenge currentEventSaveData_Challenge;

        /// <summary>
        /// Starts the asynchronous backend request; definitions and current records stay unset
        /// until a callback runs.
        /// </summary>
        public void Init()
        {
            LoadEvent();
        }

        /// <summary>
        /// Takes the save object's lists and counters by reference, so from here on the manager and
        /// the save object share the same list instances.
        /// </summary>
        public static void OnLoad(SaveData_PlayerData data)
        {
            userEventData = data.eventsData;
            userEventData_Challenge = data.eventsData_Challenge;
            numberOfSpins = data.m_numberOfSpins;
            riggedSpinNumber = data.m_riggedSpinNumber;
        }

        /// <summary>
        /// Writes the shared lists and spin counters back into the save object before it is
        /// serialized.
        /// </summary>
        public static void OnSave(SaveData_PlayerData data)
        {
            data.eventsData = userEventData;
            data.eventsData_Challenge = userEventData_Challenge;
            data.m_numberOfSpins = numberOfSpins;
            data.m_riggedSpinNumber = riggedSpinNumber;
        }

        /// <summary>
        /// Backend success callback. The event's CustomData string is parsed as JSON, and its
        /// event_type picks which initializer builds the definition and save record.
        /// </summary>
        private void OnEventSuccess(LiveEventRO i_liveEventRO)
        {
            Debug.Log("--------------------->>> GetLiveEvent-->onSuccess id:" + i_liveEventRO.ID + " name:" + i_liveEventRO.Name + " desc:" + i_liveEventRO.Description);

            Debug.Log("--------------------->>> GetLiveEvent-->onSuccess status:" + i_liveEventRO.Status +
                " teaseTime: " + i_liveEventRO.TeaserStartDateTimestamp + " startTime:" + i_liveEventRO.StartDateTimestamp + " endTime: " + i_liveEventRO.EndDateTimestamp + " custom data: " + i_liveEventRO.CustomData);

            //if it is competition, challenge_level event type
            GGEventCustomData customData = JsonUtility.FromJson<GGEventCustomData>(i_liveEventRO.CustomData);
            Debug.Log("Event type: " + customData.event_type);
            // Only the exact string "challenge_level" selects the competition path; every other
            // value, including an empty one, is treated as a regular event.
            if(customData.event_type == "challenge_level")
            {
                InitEventType2(i_liveEventRO);
            }
            else
            {
                InitEventType1(i_liveEventRO);
            }
            
            
        }

        /// <summary>
        /// Builds the competition definition and finds the save record matching its leaderboard
        /// key. A new record is created and saved only if none exists; an existing record is left
        /// untouched, including its end time.
        /// </summary>
        private void InitEventType2(LiveEventRO i_liveEventRO)
        {
            competitionDefinition = new GGCompetitionDefinition(i_liveEventRO);
            _isEventLoaded = true;

            string uniqueId = competitionDefinition.GetEventData().leaderboard_key;
            currentEventSaveData_Challenge = GetEventSaveDataById_Challenge(uniqueId);
            if (currentEventSaveData_Challenge == null)
            {
                currentEventSaveData_Challenge = new SaveData_Event_Challenge();
                currentEventSaveData_Challenge.m_leaderboardKey = uniqueId;
                currentEventSaveData_Challenge.m_hasPlayerEnteredEvent = false;
                currentEventSaveData_Challenge.m_timeOfEventEnd = i_liveEventRO.EndDateTimestamp;
                currentEventSaveData_Challenge.m_hasPlayerReceivedFinalReward = false;
                // The raw custom data is kept so the end-of-competition popup can be built later
                // from the record alone, without a live definition.
                currentEventSaveData_Challenge.m_rawJson = i_liveEventRO.CustomData;
                userEventData_Challenge.Add(currentEventSaveData_Challenge);

                GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
            }
        }

        public GGCompetitionDefinition GetCompetitionDefinition()
        {
            return competitionDefinition;
        }
        public SaveData_Event_Challenge GetCurrentCompetitionSaveData()
        {
            return currentEventSaveData_Challenge;
        }

        /// <summary>
        /// Counts one spin and saves at once, so the count stays in step with the rigged index
        /// across sessions.
        /// </summary>
        public void RecordSpin()
        {
            numberOfSpins++;
            GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
        }

        //this logic determines if the next spin, is (or was .. if this is called post spin)
        //rigged via the reward spinner
        public bool IsNextSpinRigged()
        {
            // The index is chosen lazily on first use and then persisted. Because Random.Range
            // with ints excludes the upper bound, the choice is 0 to 4.
            if(riggedSpinNumber < 0)
            {
                riggedSpinNumber = UnityEngine.Random.Range(0, 5);
                GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
            }
          
            // Only one spin count ever matches. For example, with riggedSpinNumber 2, counts 0 and
            // 1 return false and 2 returns true. Later counts return false, since the index is
            // never reset here.
            return numberOfSpins == riggedSpinNumber;
        }

        /// <summary>
        /// Builds the regular event definition and the timed offer, then finds or creates the save
        /// record keyed by the event's level id.
        /// </summary>
        private void InitEventType1(LiveEventRO i_liveEventRO)
        {
            eventDefinition = new GGEventDefinition(i_liveEventRO);
            // The arguments map in order to resourceAmount, goldAmount and gemAmount.
            timedEventOffer = new GGTimedEventOffer(3000, 1100, 60);
            _isEventLoaded = true;
            currentEventSaveData = GetEventSaveDataById(eventDefinition.GetLevelId());
            if (currentEventSaveData == null)
            {
                currentEventSaveData = new SaveData_Event();
                currentEventSaveData.m_eventId = eventDefinition.GetLevelId();
                currentEventSaveData.m_eventProgress = 0;
                currentEventSaveData.m_hasUserStartedEvent = false;
                currentEventSaveData.m_timeOfEventEnd = i_liveEventRO.EndDateTimestamp;
                currentEventSaveData.m_timeOfLastFreeGacha = 0;
                currentEventSaveData.m_hasTeaserBeenShown = false;
                currentEventSaveData.m_hasEventStartedBeenShown = false;
                currentEventSaveData.m_eventName = eventDefinition.GetEventName();

                // The two arrays are parallel: index i holds tier i's reward id and its progress
                // threshold. CheckForEventOverPopup counts unlocked rewards by walking the
                // thresholds in this order.
                string[] rewardIds = new string[i_liveEventRO.RewardData.Tiers.Count];
                int[] rewardEventThresholds = new int[i_liveEventRO.RewardData.Tiers.Count];

                for (int i = 0; i < i_liveEventRO.RewardData.Tiers.Count; i++)
                {
                    rewardIds[i] = i_liveEventRO.RewardData.Tiers[i].RewardObjectID;
                    rewardEventThresholds[i] = i_liveEventRO.RewardData.Tiers[i].Tier;
                }
                currentEventSaveData.m_rewardIds = rewardIds;
                currentEventSaveData.m_rewardProgressThresholds = rewardEventThresholds;

                currentEventSaveData.m_hasUserSeenEventOverPopup = false;
                currentEventSaveData.m_hasUserSeenDoubleOffer = false;
                userEventData.Add(currentEventSaveData);

                GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
            }
            else
            {
                // For a record that already exists, only the end timestamp is synced from the
                // server. The save happens only when that value actually changed.
                if(currentEventSaveData.m_timeOfEventEnd != i_liveEventRO.EndDateTimestamp)
                {
                    currentEventSaveData.m_timeOfEventEnd = i_liveEventRO.EndDateTimestamp;
                    GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
                }
            }
        }

        /// <summary>
        /// Shows at most one end-of-event popup per call and returns true if it did. Regular events
        /// are checked first; competitions are checked only when the player is in a home area or on
        /// the world map.
        /// </summary>
        public bool CheckForEventOverPopup()
        {
            // Without the backend nothing is checked, so no flags are set while offline.
            if (!GGServices.GetGameBackendService().IsAvailable) return false;

            System.DateTime time = System.DateTime.UtcNow;
            // Local UTC is shifted by the remote-local delta so it can be compared with server end
            // timestamps.
            time = time.AddSeconds(GGServices.GetTimerManager().RemoteLocalTimeDelta);

            foreach (SaveData_Event saveDataEvent in userEventData)
            {
                // Records without reward data are skipped, because the unlocked count needs their
                // thresholds.
                if (saveDataEvent.m_rewardIds == null) continue;

                // m_timeOfEventEnd is seconds since the Unix epoch, so it is added to 1970-01-01
                // UTC.
                System.DateTime endTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
                endTime = endTime.AddSeconds(saveDataEvent.m_timeOfEventEnd);

                bool hasEventEnded = time > endTime;

                if (!saveDataEvent.m_hasUserSeenEventOverPopup && hasEventEnded)
                {
                    // The count starts at the total number of tiers and drops to the index of the
                    // first threshold the progress has not reached. For example, thresholds
                    // [10,20,30,40,50] with progress 35 give 3; progress 60 never breaks, so the
                    // count stays 5.
                    int numRewardsUnlocked = saveDataEvent.m_rewardProgressThresholds.Length;
                    for (int i = 0; i < saveDataEvent.m_rewardProgressThresholds.Length; ++i)
                    {
                        if (saveDataEvent.m_eventProgress < saveDataEvent.m_rewardProgressThresholds[i])
                        {
                            numRewardsUnlocked = i;
                            break;
                        }
                    }

                    Debug.LogFormat("Num rewards Unlocked: {0}, total rewards: {1}", numRewardsUnlocked, saveDataEvent.m_rewardProgressThresholds.Length);
                    // Only players with more than three unlocked rewards see the popup. Anyone
                    // else has the flag set silently, so the event is not checked again.
                    if (numRewardsUnlocked > 3)
                    {
                        ShowEventOverPopupForEventID(saveDataEvent.m_eventId);
                        return true;
                    }
                    else
                    {
                        saveDataEvent.m_hasUserSeenEventOverPopup = true;
                        GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
                    }
                }
            }

            if (Game.InAHomeArea || Game.InWorld)
            {
                foreach (SaveData_Event_Challenge saveDataEvent in userEventData_Challenge)
                {
                    System.DateTime endTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
                    endTime = endTime.AddSeconds(saveDataEvent.m_timeOfEventEnd);

                    bool hasEventEnded = time > endTime;

                    // A competition qualifies only if the player entered it, it has ended and the
                    // final reward is still unclaimed.
                    if (!saveDataEvent.m_hasPlayerReceivedFinalReward && hasEventEnded && saveDataEvent.m_hasPlayerEnteredEvent)
                    {
                        // The claimed flag is set only inside the success callback. If the popup
                        // closes without success, the same competition qualifies again on the next
                        // check.
                        ShowChallengeEventOverPopupById(saveDataEvent.m_leaderboardKey, saveDataEvent.m_rawJson, ()=> {
                            saveDataEvent.m_hasPlayerReceivedFinalReward = true;
                            GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
                        });
                        return true;
                    }
                }
            }
            
            return false;
        }

        /// <summary>
        /// Uses the same unlocked-reward rule as the end-of-event popup, tracked by its own flag,
        /// and shows at most one double-offer popup per call.
        /// </summary>
        public void CheckToShowEventDoublePopup()
        {
            if (!GGServices.GetGameBackendService().IsAvailable) return;

            System.DateTime time = System.DateTime.UtcNow;
            time = time.AddSeconds(GGServices.GetTimerManager().RemoteLocalTimeDelta);

            foreach (SaveData_Event saveDataEvent in userEventData)
            {
                if (saveDataEvent.m_rewardIds == null) continue;

                System.DateTime endTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
                endTime = endTime.AddSeconds(saveDataEvent.m_timeOfEventEnd);

                bool hasEventEnded = time > endTime;

                if (!saveDataEvent.m_hasUserSeenDoubleOffer && hasEventEnded)
                {
                    int numRewardsUnlocked = saveDataEvent.m_rewardProgressThresholds.Length;
                    for (int i = 0; i < saveDataEvent.m_rewardProgressThresholds.Length; ++i)
                    {
                        if (saveDataEvent.m_eventProgress < saveDataEvent.m_rewardProgressThresholds[i])
                        {
                            numRewardsUnlocked = i;
                            break;
                        }
                    }

                    Debug.LogFormat("Num rewards Unlocked: {0}, total rewards: {1}", numRewardsUnlocked, saveDataEvent.m_rewardProgressThresholds.Length);
                    if (numRewardsUnlocked > 3)
                    {
                        // The target method acts only in a home area. Elsewhere the flag stays
                        // unset, so this loop stops here again on later calls until the player is
                        // home.
                        ShowEventDoublePopupForEventID(saveDataEvent.m_eventId);
                        return;
                    }
                    else
                    {
                        saveDataEvent.m_hasUserSeenDoubleOffer = true;
                        GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
                    }
                }
            }
        }

        /// <summary>
        /// Routes the popup to the handler for the current scene. If the player is neither in a
        /// home area nor on the world map, nothing is shown and onSuccess is never called.
        /// </summary>
        private void ShowChallengeEventOverPopupById(string leaderboardId, string eventJson, System.Action onSuccess)
        {
            if (Game.InAHomeArea)
            {
                Singleton<InLevel_UIEventHandler>.Instance.ShowChallengeEventOverPopup(leaderboardId, eventJson, onSuccess);
            }
            else if (Game.InWorld)
            {
                Singleton<WorldMap_UIEventHandler>.Instance.ShowChallengeEventOverPopup(leaderboardId, eventJson, onSuccess);
            }
        }

        /// <summary>
        /// The seen flag is persisted before the popup opens, so the popup is not offered again
        /// even if it is closed at once. Any scene other than the world map uses the in-level
        /// handler.
        /// </summary>
        public void ShowEventOverPopupForEventID(string eventId)
        {
            // Expects a record for eventId to exist; callers pass ids taken from userEventData.
            SaveData_Event saveDataEvent = GetEventSaveDataById(eventId);
            saveDataEvent.m_hasUserSeenEventOverPopup = true;
            GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());

            if (Game.InWorld)
            {
                Singleton<WorldMap_UIEventHandler>.Instance.ShowEventOverPopup(saveDataEvent);
            }
            else
            {
                Singleton<InLevel_UIEventHandler>.Instance.ShowEventOverPopup(saveDataEvent);
            }
        }

        /// <summary>
        /// Does nothing outside a home area, and in that case leaves m_hasUserSeenDoubleOffer
        /// unchanged.
        /// </summary>
        public void ShowEventDoublePopupForEventID(string eventId)
        {
            if (Game.InAHomeArea)
            {
                SaveData_Event saveDataEvent = GetEventSaveDataById(eventId);
                saveDataEvent.m_hasUserSeenDoubleOffer = true;
                GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());

                Singleton<InLevel_UIEventHandler>.Instance.ShowEventDoublePopup(saveDataEvent.m_eventName,
                                                                                saveDataEvent.m_rewardIds,
                                                                                saveDataEvent.m_rewardProgressThresholds,
                                                                                saveDataEvent.m_eventProgress);
            }
        }

        /// <summary>
        /// Backend failure callback. It marks loading as finished while leaving both definitions
        /// null, so the online checks report no active event.
        /// </summary>
        private void OnEventError(global::BrataRen.Framework.Services.GameBackend.GameBackendServiceException i_ex)
        {
            Debug.Log("--------------------->>> GetLiveEvent-->onError " + i_ex);
            _isEventLoaded = true;
        }

        /// <summary>
        /// The result arrives through exactly one of the two callbacks.
        /// </summary>
        private void LoadEvent()
        {
            GGServices.GetGameBackendService().GetLiveEventBackendService().GetActiveLiveEvent(OnEventSuccess, OnEventError);
        }

        public GGEventDefinition GetCurrentEvent() { return eventDefinition; }
        public GGTimedEventOffer     GetCurrentOffer() { return timedEventOffer; }
        public bool                 IsEventLoaded() { return _isEventLoaded; }

        public SaveData_Event GetEventSaveDataForCurrentEvent()
        {
            return currentEventSaveData;
        }

        /// <summary>
        /// Returns false when no record exists for the level id. The lookup runs twice, each time
        /// as a linear search.
        /// </summary>
        public bool HasEventBeenStarted(string levelId)
        {
            if (GetEventSaveDataById(levelId) != null)
            {
                return GetEventSaveDataById(levelId).m_hasUserStartedEvent;
            }

            return false;
        }

        /// <summary>
        /// Sets the flag only if a record exists, but saves in either case.
        /// </summary>
        public void AddLevelToStartedList(string levelId)
        {
            if (GetEventSaveDataById(levelId) != null)
            {
                GetEventSaveDataById(levelId).m_hasUserStartedEvent = true;
            }
            
            GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
        }

        public bool HasEventBeenTeased(string levelId)
        {
            if (GetEventSaveDataById(levelId) != null)
            {
                return GetEventSaveDataById(levelId).m_hasTeaserBeenShown;
            }
            return false;
        }

        /// <summary>
        /// Expects a record for levelId to exist, since the lookup result is used directly.
        /// </summary>
        public void SetLevelToTeaserShown(string levelId)
        {
            GetEventSaveDataById(levelId).m_hasTeaserBeenShown = true;
            GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
        }

        /// <summary>
        /// A started event also counts as promoted, so the start promo is skipped once the player
        /// has begun the event.
        /// </summary>
        public bool HasEventStartPromoBeenShown(string levelId)
        {
            if (GetEventSaveDataById(levelId) != null)
            {
                return GetEventSaveDataById(levelId).m_hasUserStartedEvent || GetEventSaveDataById(levelId).m_hasEventStartedBeenShown;
            }
            return false;
        }

        /// <summary>
        /// Like SetLevelToTeaserShown, it expects a record for levelId to exist.
        /// </summary>
        public void SetEventStartPromoShown(string levelId)
        {
            GetEventSaveDataById(levelId).m_hasEventStartedBeenShown = true;
            GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
        }

        /// <summary>
        /// Events unlock once the level keyed "Level_Grove_1" has been won at least once.
        /// </summary>
        public bool AreEventsUnlockedForPlayer()
        {
            return LevelDataManager.LevelData["Level_Grove_1"].TimesWon > 0;
        }

        /// <summary>
        /// Uses only saved records, so it works offline. It returns true if any started event's end
        /// time is still in the future.
        /// </summary>
        public bool AreAnyEventsUnderway()
        {
            foreach (SaveData_Event eventData in userEventData)
            {
                if (eventData.m_hasUserStartedEvent)
                {
                    System.DateTime time = System.DateTime.UtcNow;
                    time = time.AddSeconds(GGServices.GetTimerManager().RemoteLocalTimeDelta);

                    System.DateTime endTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
                    endTime = endTime.AddSeconds(eventData.m_timeOfEventEnd);

                    if (time < endTime)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The competition version of AreAnyEventsUnderway; it only counts competitions the player
        /// has entered.
        /// </summary>
        public bool AreAnyCompetitionEventsUnderway()
        {
            foreach (SaveData_Event_Challenge eventData in userEventData_Challenge)
            {
                if (eventData.m_hasPlayerEnteredEvent)
                {
                    System.DateTime time = System.DateTime.UtcNow;
                    time = time.AddSeconds(GGServices.GetTimerManager().RemoteLocalTimeDelta);

                    System.DateTime endTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
                    endTime = endTime.AddSeconds(eventData.m_timeOfEventEnd);

                    if (time < endTime)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Offline, the button depends on saved records. Online, DoesCurrentAndActiveEventExist
        /// relies on the live definition instead.
        /// </summary>
        public bool ShouldShowEventButtonOffline()
        {
            return AreEventsUnlockedForPlayer() && !GGServices.GetGameBackendService().IsAvailable && AreAnyEventsUnderway() ;
        }
        /// <summary>
        /// Needs the backend and a loaded regular event definition whose state is not Finished.
        /// </summary>
        public bool DoesCurrentAndActiveEventExist()
        {
            return AreEventsUnlockedForPlayer() && GGServices.GetGameBackendService().IsAvailable && eventDefinition != null && eventDefinition.GetEventState() != GGEventDefinition.EventState.Finished;
        }

        /// <summary>
        /// The competition version of DoesCurrentAndActiveEventExist, using the live competition
        /// definition.
        /// </summary>
        public bool DoesCurrentAndActiveCompetitionExists()
        {
            return AreEventsUnlockedForPlayer() && GGServices.GetGameBackendService().IsAvailable && competitionDefinition != null && competitionDefinition.GetCompetitionState() != GGCompetitionDefinition.CompetitionState.Finished;
        }

        public bool ShouldShowCompetitionEventButtonOffline()
        {
            return AreEventsUnlockedForPlayer() && !GGServices.GetGameBackendService().IsAvailable && AreAnyCompetitionEventsUnderway();
        }


        /// <summary>
        /// Sends the funnel analytics event, then tries to enter the current event's level and
        /// charge its energy cost. Requires a loaded regular event definition.
        /// </summary>
        public void EnterEvent()
        {
            GGAnalyticsHelper.SendEventFunnelEvent(Singleton<GGEventManager>.Instance.GetCurrentEvent().GetEventName(), "confirm_okay");
            GGEventDefinition eventDef = Singleton<GGEventManager>.Instance.GetCurrentEvent();
            string currentEventId = eventDef.GetLevelId();
            WorldMapManager.TryEnterLevelAndChargeProperEnergyCost(currentEventId, true);
        }

        /// <summary>
        /// Requires a loaded competition record. Marking the player as entered is what later
        /// qualifies the competition for the end popup and the offline underway check. It is saved
        /// only the first time.
        /// </summary>
        public void EnterCompetitionEvent()
        {
            if(currentEventSaveData_Challenge.m_hasPlayerEnteredEvent == false)
            {
                currentEventSaveData_Challenge.m_hasPlayerEnteredEvent = true;
                GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
            }
            

            GGCompetitionDefinition eventDef = Singleton<GGEventManager>.Instance.GetCompetitionDefinition();
            string currentEventId = eventDef.levelId;
            WorldMapManager.TryEnterLevelAndChargeProperEnergyCost(currentEventId, true);
        }

        public bool HasPlayerEnteredCurrentCompetitionEvent()
        {
            return currentEventSaveData_Challenge != null && currentEventSaveData_Challenge.m_hasPlayerEnteredEvent;
        }

        /// <summary>
        /// Linear search that returns the first record whose id matches, or null if none does.
        /// </summary>
        public static SaveData_Event GetEventSaveDataById(string eventId)
        {
            SaveData_Event saveDataEvent = null;
            foreach(SaveData_Event saveData in userEventData)
            {
                if(saveData.m_eventId == eventId)
                {
                    saveDataEvent = saveData;
                    break;
                }
            }
            return saveDataEvent;
        }

        /// <summary>
        /// Linear search by leaderboard key; it returns the first match or null.
        /// </summary>
        public static SaveData_Event_Challenge GetEventSaveDataById_Challenge(string leaderboardKey)
        {
            SaveData_Event_Challenge saveDataEvent = null;
            foreach (SaveData_Event_Challenge saveData in userEventData_Challenge)
            {
                if (saveData.m_leaderboardKey == leaderboardKey)
                {
                    saveDataEvent = saveData;
                    break;
                }
            }
            return saveDataEvent;
        }

        /// <summary>
        /// The event currency total is the same value as the record's progress, which is compared
        /// against the tier thresholds.
        /// </summary>
        public int GetCurrentEventCurrency()
        {
            return currentEventSaveData.m_eventProgress;
        }

        /// <summary>
        /// Adds event currency and returns the definitions of every reward tier crossed. Once
        /// progress is already at the max level, the call returns an empty list and adds nothing.
        /// </summary>
        public List<MatchObjectDefinition> RecieveEventCurrency(int value)
        {
            GGEventProgress lastEventProgress = eventDefinition.GetEventProgress(GetCurrentEventCurrency());
            if (lastEventProgress.level == eventDefinition.GetMaxLevel()) return new List<MatchObjectDefinition>();

            currentEventSaveData.m_eventProgress += value;
            GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());

            Debug.Log("Total Event Currency Collected: " + GetCurrentEventCurrency());
            GGEventProgress newEventProgress = eventDefinition.GetEventProgress(GetCurrentEventCurrency());

            // Tiers between the old and new level drive the event bar animation.
            List<GGEventRewardTier> unlockedRewards = eventDefinition.GetRewardTiersBetween(lastEventProgress.level, newEventProgress.level);

            // The event bar and modal are updated only while the player is inside an event level.
            if (Game.InLevelOrHome && Game.Instance.CurrentLevel.Data.IsEventLevel)
            {
                Singleton<Component_NGUI_EventBar>.Instance.AnimateIncrease(lastEventProgress.progressInCurrentTier, newEventProgress.progressInCurrentTier, unlockedRewards);
                Singleton<InLevel_UIEventHandler>.Instance.LiveEventModal.SetProgress(newEventProgress.level, (int)newEventProgress.progressInCurrentTier, (int)newEventProgress.pointsInCurrentTier);
            }

            List<MatchObjectDefinition> treasureList = new List<MatchObjectDefinition>();
            if (newEventProgress.level > lastEventProgress.level)
            {
                // One reward per level crossed. For example, going from level 1 to level 3 grants
                // the tiers at indices 1 and 2.
                for (int i = lastEventProgress.level; i < newEventProgress.level; i++)
                {
                    GGEventRewardTier newRewardTier = eventDefinition.GetRewardTierAtIndex(i);
                    string rewardId = newRewardTier.rewardId;
                    // Rewards whose id has no MatchObjectDefinition are left out of the returned
                    // list and analytics, but are still queued below when outside a home area.
                    if (MatchObjectDefinition.Definitions.ContainsKey(rewardId))
                    {
                        MatchObjectDefinition def = MatchObjectDefinition.Definitions[rewardId];
                        treasureList.Add(def);

                        if(newRewardTier != null)
                        {
                            // Analytics reports the tier number starting at 1, so tier level 0 is
                            // sent as "1".
                            GGAnalyticsHelper.SendEventRewardEvent(eventDefinition.GetEventName(), (newRewardTier.level + 1).ToString(), def);
                        }
                    }

                    // Outside a home area, rewards are queued to be carried home rather than
                    // handed out on the spot.
                    if (!Game.InAHomeArea)
                    {
                        SaveLoad.AddItemToSavedBringHomeRewards(rewardId);
                    }
                }

                // One sound plays when at least one tier was crossed and another when the gauge
                // just rose.
                Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Moon_RewardObtained);
            }
            else
            {
                Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Moon_GaugeUp);
            }
           
            return treasureList;
        }

        //updates ui based on event progress
        //if progress is null, it will refresh based on existing points in event deefinition
        public void RefreshEventUI(GGEventProgress progress = null)
        {
            if(progress == null)
            {
                progress = eventDefinition.GetEventProgress(GetCurrentEventCurrency());
            }

            //refresh up previous value
            Singleton<Component_NGUI_EventBar>.Instance.SetReward(progress.rewardId);
            Singleton<Component_NGUI_EventBar>.Instance.SetCurrentRewardProgress(progress.progressInCurrentTier, progress.pointsInCurrentTier);
            Singleton<Component_NGUI_EventBar>.Instance.SetOverallRewardProgress(progress.level);

            // The modal's level is capped at max level minus one. For example, with a max of 5, a
            // progress level of 5 is shown as 4.
            Singleton<InLevel_UIEventHandler>.Instance.LiveEventModal.SetProgress(Mathf.Min(progress.level, eventDefinition.GetMaxLevel()-1), (int) progress.progressInCurrentTier, (int)progress.pointsInCurrentTier);
        }

        //handles the player receiving the timed offer from inside the event level or the home area
        public void OnPurchaseEventOffer()
        {
            ShopSaveManager.EventTimedOfferPurchased(GetUniqueEventIdForTimedOffer());

            if (Game.InLevelOrHome)
            {
                // Refreshes the offer button so it reflects the purchase just recorded.
                Singleton<InLevel_UIEventHandler>.Instance.UpdateTimedEventOfferButton(Game.Instance.CurrentLevel.Data.IsAHomeArea, Game.Instance.CurrentLevel.Data.IsEventLevel);
            }

            // The scene flags are captured after the purchase is recorded and the button
            // refreshed; they decide how rewards are delivered below.
            bool isEventLevel = Game.InLevelOrHome && Game.Instance.CurrentLevel.Data.IsEventLevel;
            bool isInHomeArea = Game.InAHomeArea;
            GGTimedEventOffer offerDef = GetCurrentOffer();

            Currencies.Credit(CurrencyID.Premium, offerDef.gemAmount, EnumEconEarnType.IAP);
            Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_BuyFromShop);

            // In an event level, two gem prefabs are queued to carry home. Any tier rewards from
            // the currency are also queued by RecieveEventCurrency, because this is not a home
            // area.
            if (isEventLevel)
            {
                MatchObjectDefinition gemDef = MatchObjectDefinition.Definitions["Treasure_Gem_1"];
                SaveLoad.AddItemToSavedBringHomeRewards(gemDef.PrefabName);
                SaveLoad.AddItemToSavedBringHomeRewards(gemDef.PrefabName);
                
                RecieveEventCurrency(offerDef.resourceAmount);
            }
            else if(isInHomeArea)
            {
                List<MatchObjectDefinition> rewardsArray = RecieveEventCurrency(offerDef.resourceAmount);

                MatchObjectDefinition gemDef = MatchObjectDefinition.Definitions["Treasure_Gem_1"];
                rewardsArray.Add(gemDef);
                rewardsArray.Add(gemDef);
                DropRewardsInsideOrb(rewardsArray.ToArray());
            }
        }

        /// <summary>
        /// Appends the level id to a fixed prefix, so level "Level_A" gives
        /// "event_timed_offer_Level_A". It requires a loaded regular event definition.
        /// </summary>
        public string GetUniqueEventIdForTimedOffer()
        {
            return "event_timed_offer_" + eventDefinition.GetLevelId();
        }

        /// <summary>
        /// Packs all given rewards into one loot orb and drops it onto the board. The first
        /// definition's prefab creates the orb and the rest are added as extra treasure.
        /// </summary>
        private void DropRewardsInsideOrb(MatchObjectDefinition[] objs)
        {
            // An empty array creates no orb.
            if (objs.Length == 0)
            {
                return;
            }

            // Instantiate loot orb
            DrawnObject orb = LootOrb.Create(objs[0].Prefab);
            LootOrb lootOrb = orb.GetComponent<LootOrb>();

            // Add rest of loot items
            foreach (MatchObjectDefinition objDef in objs.Skip(1))
            {
                lootOrb.AddTreasure(objDef.Prefab);
            }

            orb.ScaleRestingScale(1.5f);
            orb.RestoreLocalScale();
            // Flagged as immune to death on creation, after being scaled up to 1.5 times its
            // resting scale.
            orb.MakeImmuneToDeathOnCreation = true;
            orb.SetLabel(ScriptLocalization.Script.Level_OrbRewardsLable);



            // Apply particles to interior
            GameObject particles = Globals.CreateFromPrefab("ParticleRoot_LevelLootOrb");
            // The particles are parented to the orb so they move with it, offset by a fixed local
            // position.
            particles.transform.parent = orb.transform;
            particles.transform.localPosition = new Vector3(0, 0.3f, 0.2f);

            // Drop to closest free cell
            MetaCell closestFreeMetaCell = Singleton<Board>.Instance.GetClosestMetaCellToScreenCenter();

            // Drops to the meta cell closest to the screen center when the board returns one;
            // otherwise it falls back to a free meta cell.
            if (closestFreeMetaCell != null)
            {
                Globals.SwoopDropToMetaCell(orb, closestFreeMetaCell, orb.Position2D);
            }
            else
            {
                Globals.SwoopDropToFreeMetaCell(orb);
            }
        }
    } //end class

    /// <summary>
    /// Plain holder for the timed offer's three reward amounts. The manager credits gemAmount as
    /// premium currency and feeds resourceAmount into event currency.
    /// </summary>
    public class GGTimedEventOffer
    {
        public int resourceAmount = 0;
        public int goldAmount = 0;
        public int gemAmount = 0;

        public GGTimedEventOffer(int resourceAmount, int goldAmount, int gemAmount)
        {
            this.resourceAmount = resourceAmount;
            this.goldAmount = goldAmount;
            this.gemAmount = gemAmount;
        }
    }
}
