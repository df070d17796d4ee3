/*
 * Holds the string keys shared by the game backend layer: adapter and context keys that switch
 * sub-services on, event names with their attribute keys, leaderboard names, platform values and
 * local storage keys. Each literal must be spelled the same on both ends, so changing a value
 * breaks the pairing even when the constant name stays. Several constants share one string, for
 * example four live event id keys are all liveEventID, so they differ only in name.
 */
namespace BrataRen.Framework.Services.GameBackend
{
    public static class Constants
    {
        /// <summary>
        /// The GameBackendService SDK version. 
        /// </summary>
        public const string GAME_BACKEND_SERVICE_SDK_VERSION = "0.15.0";

        /// <summary>
        /// The key for the configuration property, which determines the used backend service adapter.
        /// </summary>
        public const string USED_ADAPTER = "gameBackendAdapter";

        /// <summary>
        /// The key for the configuration property, which determines the backend service adapter mock name.
        /// </summary>
        public const string ADAPTER_MOCK = "Mock";
        /// <summary>
        /// Adapter name placed next to ADAPTER_MOCK; the two strings that follow are a log category
        /// and a context namespace label.
        /// </summary>
        public const string ADAPTER_GAMESPARKS = "Gamesparks";
        public const string LOG_WRITER_CATEGORY = "GameBackend";
        public const string CONTEXT_NAMESPACE = "Context_GameBackend";
        /// <summary>
        /// These five enable flags are bare upper-case names, unlike the later enable keys in
        /// ctx/data/ path form, so a lookup has to use the exact constant rather than a guessed
        /// pattern.
        /// </summary>
        public const string CONTEXT_ENABLE_PERSISTENCY = "ENABLE_PERSISTENCY";
        public const string CONTEXT_ENABLE_LEADERBOARD = "ENABLE_LEADERBOARD";
        public const string CONTEXT_ENABLE_PLAYER_PROFILE = "ENABLE_PLAYER_PROFILE";
        public const string CONTEXT_ENABLE_SPECIAL_OFFER_SERVICE = "ENABLE_SPECIAL_OFFER_SERVICE";
        public const string CONTEXT_ENABLE_SOCIAL_SERVICE = "ENABLE_SOCIAL_SERVICE";

        /// <summary>
        /// Event name and its attribute key garvomexUserID; the local key
        /// LOCAL_DB_GAMESPARKS_PLAYER_ALREADY_MAPPED_WITH_GARVOMEX_USER at the end of the class has
        /// a related name.
        /// </summary>
        public const string GS_EVENT_GARVOMEX_USER_ID_MAPPING = "mapUserWithGarvomex";
        public const string GS_EVENT_GARVOMEX_USER_ID_MAPPING_ATTR_GARVOMEX_ID = "garvomexUserID";

        /// <summary>
        /// Three game data event names followed by the attribute keys dataKey and dataValue;
        /// IPersistedDatabase exposes SetData, SetDataPartially and GetData methods under the same
        /// terms.
        /// </summary>
        public const string GS_EVENT_SET_GAME_DATA = "setGameData";
        public const string GS_EVENT_SET_GAME_DATA_PARTIALLY = "setGameDataPartially";
        public const string GS_EVENT_GET_GAME_DATA = "getGameData";
        public const string GS_EVENT_GAME_DATA_KEY = "dataKey";
        public const string GS_EVENT_GAME_DATA_VALUE = "dataValue";

        /// <summary>
        /// Event name plus its accessToken attribute key, paired by name with
        /// IPersistedDatabase.SyncDataWithFacebookAuth.
        /// </summary>
        public const string GS_EVENT_SYNC_DATA_WITH_FACEBOOK_AUTH = "syncDataWithFacebookAuth";
        public const string GS_EVENT_SYNC_DATA_ACCESS_TOKEN = "accessToken";


        /// <summary>
        /// isActive and reason have the same shape as the bool and string that
        /// IAuthentication.IsPlayerActive passes to onSuccess.
        /// </summary>
        public const string GS_EVENT_IS_PLAYER_ACTIVE = "isPlayerActive";
        public const string GS_EVENT_KEY_IS_PLAYER_ACTIVE = "isActive";
        public const string GS_EVENT_KEY_INACTIVE_REASON = "reason";

        public const string GS_EVENT_PLAYER_ID_KEY = "userId";

        /// <summary>
        /// score and statusID carry the same strings as the leaderboard response keys below, so one
        /// literal serves both groups.
        /// </summary>
        public const string GS_EVENT_SET_SCORE = "setScoreFromClient";
        public const string GS_EVENT_SCORE_KEY = "score";
        public const string GS_EVENT_STATUS_ID_KEY = "statusID";

        /// <summary>
        /// displayName is also the value of GS_EVENT_GET_LEADERBOARD_RESPONSE_DISPLAY_NAME_KEY, and
        /// shouldBeUnique further down lines up with the flag in IPlayerProfile.SetDisplayName.
        /// </summary>
        public const string GS_EVENT_SET_DISPLAY_NAME = "setDisplayName";
        public const string GS_EVENT_DISPLAY_NAME_KEY = "displayName";

        /// <summary>
        /// ILeaderboard.SetScore has an overload that takes a customData object next to the score.
        /// </summary>
        public const string GS_EVENT_CUSTOM_DATA = "data";

        public const string GS_EVENT_SHOULD_BE_UNIQUE_KEY = "shouldBeUnique";

        /// <summary>
        /// Six leaderboard names built as scope_kind_resetPeriod: global or local, overall or
        /// weeklyProgress, then a daily or weekly reset. weeklyProgress appears only with a weekly
        /// reset.
        /// </summary>
        public const string GS_LB_GLOBAL_OVERALL_RESET_DAILY = "global_overall_resetDaily";
        public const string GS_LB_GLOBAL_OVERALL_RESET_WEEKLY = "global_overall_resetWeekly";
        public const string GS_LB_GLOBAL_WEEKLY_PROGRESS_RESET_WEEKLY = "global_weeklyProgress_resetWeekly";
        public const string GS_LB_LOCAL_OVERALL_RESET_DAILY = "local_overall_resetDaily";
        public const string GS_LB_LOCAL_OVERALL_RESET_WEEKLY = "local_overall_resetWeekly";
        public const string GS_LB_LOCAL_WEEKLY_PROGRESS_RESET_WEEKLY = "local_weeklyProgress_resetWeekly";

        /// <summary>
        /// The four attribute names line up one for one with the parameters of
        /// IGameBackendService.GetLeaderboard: name, index, around-me flag and social flag.
        /// </summary>
        public const string GS_EVENT_GET_LEADERBOARD = "getLeaderboard";
        public const string GS_EVENT_GET_LEADERBOARD_ATTR_LEADERBOARD_NAME = "leaderboardName";
        public const string GS_EVENT_GET_LEADERBOARD_ATTR_LEADERBOARD_INDEX = "leaderboardIndex";
        public const string GS_EVENT_GET_LEADERBOARD_ATTR_IS_AROUND_ME_LEADERBOARD = "isAroundMeLeaderboard";
        public const string GS_EVENT_GET_LEADERBOARD_ATTR_IS_SOCIAL = "isSocial";
        /// <summary>
        /// Response field keys; score, displayName and statusID repeat earlier values, and
        /// isCurrentUser is the only new one.
        /// </summary>
        public const string GS_EVENT_GET_LEADERBOARD_RESPONSE_IS_CURRENT_USER_KEY = "isCurrentUser";
        public const string GS_EVENT_GET_LEADERBOARD_RESPONSE_SCORE_KEY = "score";
        public const string GS_EVENT_GET_LEADERBOARD_RESPONSE_RANK_KEY = "rank";
        public const string GS_EVENT_GET_LEADERBOARD_RESPONSE_DISPLAY_NAME_KEY = "displayName";
        public const string GS_EVENT_GET_LEADERBOARD_RESPONSE_STATUS_ID_KEY = "statusID";



        public const string GS_EVENT_GET_DATA = "getData";

        /// <summary>
        /// 900 is a count of seconds, 15 × 60, and this is the only int constant in the class.
        /// </summary>
        public const int SOCIAL_GAME_INVITATION_EXPIRE_DURATION = 900; // 15 Minutes
        public const string GS_EVENT_GET_SPECIAL_OFFER = "getSpecialOffer";
        /// <summary>
        /// platform is the attribute key, and the four constants after it are its values, with N/A
        /// standing for unknown.
        /// </summary>
        public const string GS_EVENT_PLATFORM_KEY = "platform";
        public const string GS_EVENT_PLATFORM_IOS = "ios";
        public const string GS_EVENT_PLATFORM_ANDROID = "android";
        public const string GS_EVENT_PLATFORM_UNKNOWN = "N/A";
        public const string GS_EVENT_PLATFORM_UNITY = "unity";

        /// <summary>
        /// Context key and value for the social service type; facebook is the only value defined
        /// here.
        /// </summary>
        public const string GS_SOCIAL_SERVICE_TYPE = "SOCIAL_SERVICE_TYPE";
        public const string GS_SOCIAL_SERVICE_TYPE_FACEBOOK = "facebook";

    
        //[ Start ] Common Backend Subservice stuff
        public const string CONTEXT_DATA_KEY__ENABLE_COMMON_SUBSERVICE = "ctx/data/enableCommonBackendSubService";
    
        /// <summary>
        /// Event names for the two ICommonBackendSubService calls, each followed by its single
        /// attribute key, callbackPayload or appID.
        /// </summary>
        public const string GS_EVENT___COMMON__GET_CURRENT_SERVER_UTC = "getCurrentServerUTC";
        public const string GS_EVENT___COMMON__GET_CURRENT_SERVER_UTC__ATTR__CALLBACKPAYLOAD = "callbackPayload";

        public const string GS_EVENT___COMMON__GET_APPLICATION_SETTINGS = "commonGetApplicationSettings";
        public const string GS_EVENT___COMMON__GET_APPLICATION_SETTINGS__ATTR__APPID = "appID";
        /// <summary>
        /// ctx/settings lacks the /data segment that the enable keys in this section carry.
        /// </summary>
        public const string CONTEXT_KEY__SETTINGS = "ctx/settings";
        //[ End ] Common Backend Subservice stuff


        //[ Start ] Live Event Service
        public const string CONTEXT_DATA_KEY__ENABLE_LIVE_EVENTS = "ctx/data/enableLiveEvents";
        public const string CONTEXT_DATA_KEY__LIVE_EVENT_STATUS = "ctx/data/liveEventStatus";
        
        /// <summary>
        /// Create, get, is-active and update all use liveEventID as the id attribute; create and
        /// update also take liveEventData, and get-active takes appVersion instead of an id.
        /// </summary>
        public const string GS_EVENT_LIVE_EVENT_CREATE = "liveEventCreate";
        public const string GS_EVENT_LIVE_EVENT_CREATE_ATTR_ID = "liveEventID";
        public const string GS_EVENT_LIVE_EVENT_CREATE_ATTR_DATA = "liveEventData";
        
        public const string GS_EVENT_LIVE_EVENT_GET = "liveEventGet";
        public const string GS_EVENT_LIVE_EVENT_GET_ATTR_ID = "liveEventID";

        public const string GS_EVENT_LIVE_EVENT_GET_ACTIVE = "liveEventGetActive";
        public const string GS_EVENT_LIVE_EVENT_GET_ACTIVE_ATTR_APPVERSION = "appVersion";

        public const string GS_EVENT_LIVE_EVENT_IS_ACTIVE = "liveEventIsActive";
        public const string GS_EVENT_LIVE_EVENT_IS_ACTIVE_ATTR_ID = "liveEventID";
        
        public const string GS_EVENT_LIVE_EVENT_UPDATE = "liveEventUpdate";
        public const string GS_EVENT_LIVE_EVENT_UPDATE_ATTR_ID = "liveEventID";
        public const string GS_EVENT_LIVE_EVENT_UPDATE_ATTR_DATA = "liveEventData";
        //[ End ] Live Event Service
        
        //[ Start ] Game Action Service
        public const string CONTEXT_ENABLE_GAME_ACTION_SERVICE = "ctx/data/enableGameActionService";
        /// <summary>
        /// One event name and two attribute keys for game actions: a type and a data payload.
        /// </summary>
        public const string GS_EVENT_HANDLE_GAME_ACTION = "handleGameAction";
        public const string GS_EVENT_HANDLE_GAME_ACTION_TYPE = "gameActionType";
        public const string GS_EVENT_HANDLE_GAME_ACTION_DATA = "gameActionData";
        //[ End ] Game Action Service

        //[ Start ] Push Notification Service
        public const string CONTEXT_ENABLE_PUSH_NOTIFICATION_SERVICE = "ctx/data/enablePushNotificationService";
        /// <summary>
        /// pushID and clientPlatform are attribute keys; IPushNotification.RegisterClient takes the
        /// push id as a string.
        /// </summary>
        public const string GS_EVENT_PUSH_NOTIFICATIONS_REGISTER_CLIENT = "pushNotificationsRegisterClient";
        public const string GS_EVENT_PUSH_NOTIFICATIONS_PUSH_ID = "pushID";
        public const string GS_EVENT_PUSH_NOTIFICATIONS_PLATFORM = "clientPlatform";
        //[ End ] Push Notification Service

        // Local storage PlayerPrefs keys
        public const string LOCAL_DB_GAMESPARKS_PLAYER_ID = "gamesparksPlayerID";
        /// <summary>
        /// This constant's name leaves out the gamesparks prefix that its stored string carries.
        /// Values saved under these keys are found again only while the strings stay unchanged.
        /// </summary>
        public const string LOCAL_DB_DEVICE_ID = "gamesparksDeviceID";
        public const string LOCAL_DB_GAMESPARKS_PLAYER_ALREADY_MAPPED_WITH_GARVOMEX_USER = "gamesparksGarvomexMappingSucceeded";
    }
}
