using UnityEngine;
using System;
using System.Collections.Generic;

using BrataRen.Framework.Context;
using BrataRen.Framework.Logger;
using BrataRen.Framework.Services.Database;
using BrataRen.Framework.Services.User;
using BrataRen.Framework.Services.GameBackend.Authentication;
using BrataRen.Framework.Services.GameBackend.Persistency;
using BrataRen.Framework.Services.GameBackend.Social;
using BrataRen.Framework.Services.GameBackend.PlayerProfile;
using BrataRen.Framework.Services.GameBackend.SpecialOffers;
using BrataRen.Framework.Services.GameBackend.LeaderboardSystem;
using BrataRen.Framework.Services.GameBackend.LiveEvent;
using BrataRen.Framework.Services.GameBackend.Common;
using BrataRen.Framework.Services.GameBackend.GameAction;
using BrataRen.Framework.Services.GameBackend.PushNotification;

namespace BrataRen.Framework.Services.GameBackend
{
    /// <summary>
    /// Game Backend Service implementation.
    /// </summary>
    public class GameBackendService : IProvider, IService, IAuthentication, IGameBackendService, IPersistedDatabase, IPlayerProfile, ISpecialOfferService
    {
        /// <summary>
        /// GameBackend authentication adapter reference.
        /// </summary>
        private IAuthentication _authenticationAdapter;

        /// <summary>
        /// GameBackend persisted database adapter reference.
        /// </summary>
        private IPersistedDatabase _persistedDatabaseAdapter;

        /// <summary>
        /// GameBackend social manager reference.
        /// </summary>
        private ISocial _socialManager;

        /// <summary>
        /// GameBackend player profile adapter reference.
        /// </summary>
        private IPlayerProfile _playerProfileAdapter;

        /// <summary>
        /// GameBackend special offer service reference.
        /// </summary>
        private ISpecialOfferService _specialOfferService;

        /// <summary>
        /// GameBackend live event service reference.
        /// </summary>
        private ILiveEventBackendService _liveEventBackendService;

        /// <summary>
        /// GameBackend common backend sub service reference.
        /// </summary>
        private ICommonBackendSubService _commonBackendSubService;

        /// <summary>
        /// GameBackend game action service reference.
        /// </summary>
        private IGameAction _gameActionService;

        /// <summary>
        /// GameBackend push notification service reference.
        /// </summary>
        private IPushNotification _pushNotificationService;

        /// <summary>
        /// Chosen adapter reference.
        /// </summary>
        private object _chosenAdapter;

        /// <summary>
        /// Leaderboard enabled flag.
        /// </summary>
        private bool _leaderboardIsEnabled;

        /// <summary>
        /// Player profile enabled flag.
        /// </summary>
        private bool _playerProfileIsEnabled;

        /// <summary>
        /// Special offer service enabled flag.
        /// </summary>
        private bool _specialOfferServiceIsEnabled;

        /// <summary>
        /// Social service enabled flag.
        /// </summary>
        private bool _socialServiceIsEnabled;

        /// <summary>
        /// Social service type.
        /// </summary>
        private string _socialServiceType = null;

        /// <summary>
        /// Live event backend service enabled flag.
        /// </summary>
        private bool _liveEventBackendServiceEnabled = false;

        /// <summary>
        /// Common backend sub service enabled flag.
        /// </summary>
        private bool _commonBackendSubServiceEnabled = false;

        /// <summary>
        /// Game action service enabled flag.
        /// </summary>
        private bool _gameActionServiceIsEnabled = false;

        /// <summary>
        /// Push notification service enabled flag.
        /// </summary>
        private bool _pushNotificationServiceIsEnabled = false;

        /// <summary>
        /// Custom log writer.
        /// </summary>
        private static BrataRen.Framework.Logger.LogWriter _logWriter;

        /// <summary>
        /// Listeners for events.
        /// </summary>
        private readonly Dictionary<GameBackendServiceEvent, List<Action>> _listeners = new Dictionary<GameBackendServiceEvent, List<Action>>();


        // Getters

        /// <summary>
        /// Gets ILiveEventBackendService.
        /// </summary>
        /// <value>The ILiveEventBackendService.</value>
        public ILiveEventBackendService LiveEventService
        {
            get
            {
                // Throws rather than returning null, while GetLiveEventBackendService returns null
                // for the same state. This happens before Start, when the context flag is off or
                // the factory returned null, and after Destroy.
                if (_liveEventBackendService == null)
                {
                    throw new GameBackendServiceException("LiveEventBackentService is not ready. Try again later.");
                }
                return _liveEventBackendService;
            }
        }

        /// <summary>
        /// Gets ICommonBackendSubService.
        /// </summary>
        /// <value>The ICommonBackendSubService.</value>
        public ICommonBackendSubService CommonBackendSubService
        {
            get
            {
                // Throws before Start, when the context flag is off, or when the factory returned
                // null. GetCommonBackendSubService returns null instead.
                if (_commonBackendSubService == null)
                {
                    throw new GameBackendServiceException("CommonBackendSubService is not ready. Try again later.");
                }
                return _commonBackendSubService;
            }
        }

        /// <summary>
        /// Gets IGameAction.
        /// </summary>
        /// <value>The GameActionService.</value>
        public IGameAction GameActionService
        {
            get
            {
                // Throws before Start, when the flag is off, or when no adapter was chosen.
                // GetGameActionService returns null instead.
                if (_gameActionService == null)
                {
                    throw new GameBackendServiceException("GameActionService is not ready. Try again later.");
                }
                return _gameActionService;
            }
        }

        /// <summary>
        /// Gets IPushNotification.
        /// </summary>
        /// <value>The PushNotificationService.</value>
        public IPushNotification PushNotificationService
        {
            get
            {
                // Throws before Start, when the flag is off, or when no adapter was chosen.
                // GetPushNotificationService returns null instead.
                if (_pushNotificationService == null)
                {
                    throw new GameBackendServiceException("PushNotificationService is not ready. Try again later.");
                }
                return _pushNotificationService;
            }
        }

        /// <summary>
        /// Gets the is available.
        /// </summary>
        /// <value>The is available.</value>
        public bool IsAvailable
        {
            get
            {
                // Throws instead of returning false when gameBackendAdapter is missing or is
                // neither "Gamesparks" nor "Mock".
                return GameBackendServiceUtils.IsAvailable();
            }
        }

        // Provider methods

        /// <summary>
        /// Awake this instance.
        /// </summary>
        public void Awake()
        {
        }

        /// <summary>
        /// Start this instance.
        /// </summary>
        public void Start()
        {
            // Fixed text for the log only; nothing in this class compares it.
            Log("GameBackendService Unity SDK version: 0.15.0");

            // Log GameSparks Unity SDK version
            Log("GameSparks Unity SDK version: " + GameSparks.Core.GS.Version);

            // Get chosen adapter
            _chosenAdapter = Context.Context.GetInstance().GetData("Context_GameBackend", "gameBackendAdapter");

            // Check for persisteny
            object persistencyEnabled = Context.Context.GetInstance().GetData("Context_GameBackend", "ENABLE_PERSISTENCY");
            // A missing key counts as disabled. A value that is present but is not a bool throws
            // InvalidCastException at the unboxing cast, and the same holds for the flags below.
            bool persistencyIsEnabled = (persistencyEnabled != null && ((bool)persistencyEnabled == true)) ? true : false;

            // Check for leaderboard
            object leaderboardEnabled = Context.Context.GetInstance().GetData("Context_GameBackend", "ENABLE_LEADERBOARD");
            _leaderboardIsEnabled = (leaderboardEnabled != null && ((bool)leaderboardEnabled == true)) ? true : false;

            // Check for player profile
            object playerProfileEnabled = Context.Context.GetInstance().GetData("Context_GameBackend", "ENABLE_PLAYER_PROFILE");
            _playerProfileIsEnabled = (playerProfileEnabled != null && ((bool)playerProfileEnabled == true)) ? true : false;

            // Check for special offer service
            object specialOfferServiceEnabled = Context.Context.GetInstance().GetData("Context_GameBackend", "ENABLE_SPECIAL_OFFER_SERVICE");
            _specialOfferServiceIsEnabled = (specialOfferServiceEnabled != null && ((bool)specialOfferServiceEnabled == true)) ? true : false;

            // Check for social service
            object socialServiceEnabled = Context.Context.GetInstance().GetData("Context_GameBackend", "ENABLE_SOCIAL_SERVICE");
            // When this flag is true, SOCIAL_SERVICE_TYPE must be present in the context. The
            // block below calls ToString on it, so a missing value throws a NullReferenceException
            // out of Start.
            _socialServiceIsEnabled = (socialServiceEnabled != null && ((bool)socialServiceEnabled == true)) ? true : false;

            // Get social service type if enabled
            if (_socialServiceIsEnabled == true)
            {
                // Group / Clan
                _socialServiceType = Context.Context.GetInstance().GetData("Context_GameBackend", "SOCIAL_SERVICE_TYPE").ToString();
            }

            // Log
            Log("Enabling Authentication adapter");

            // These blocks only log. The adapters themselves are created below, and only when the
            // matching flag is set.
            if (persistencyIsEnabled == true)
            {
                Log("Enabling Persistency adapter");
            }

            if (_leaderboardIsEnabled == true)
            {
                Log("Enabling Leaderboard adapter");
            }

            if (_playerProfileIsEnabled == true)
            {
                Log("Enabling Player Profile adapter");
            }

            if (_specialOfferServiceIsEnabled == true)
            {
                Log("Enabling Special Offer Service adapter");
            }

            if (_socialServiceIsEnabled == true)
            {
                Log("Enabling Social Service adapter");
            }

            // Setup adapters
            if (_chosenAdapter != null)
            {
                // Authentication adapter
                _authenticationAdapter = AuthenticationFactory.GetAuthenticationAdapter(_chosenAdapter as string);

                // Persistency adapter
                if (persistencyIsEnabled == true)
                {
                    // "as string" yields null for an adapter value that is not a string, which
                    // gives the factories the same input as the else branch.
                    _persistedDatabaseAdapter = PersistedDatabaseFactory.GetDatabaseAdapter(_chosenAdapter as string);
                }

                // Player profile adapter
                if (_playerProfileIsEnabled == true)
                {
                    _playerProfileAdapter = PlayerProfileFactory.GetPlayerProfileAdapter(_chosenAdapter as string);
                }

                // Special offer service adapter
                if (_specialOfferServiceIsEnabled == true)
                {
                    _specialOfferService = SpecialOfferFactory.GetSpecialOfferServiceAdapter(_chosenAdapter as string);
                }

                // Social service adapter
                if (_socialServiceIsEnabled == true)
                {
                    // The social factory takes the configured type first and the adapter second.
                    _socialManager = SocialManagerFactory.GetSocialManager(_socialServiceType, _chosenAdapter as string);
                }
            }
            else
            {
                // Authentication adapter
                _authenticationAdapter = AuthenticationFactory.GetAuthenticationAdapter(null);

                // Persistency adapter
                if (persistencyIsEnabled == true)
                {
                    _persistedDatabaseAdapter = PersistedDatabaseFactory.GetDatabaseAdapter(null);
                }

                // Player profile adapter
                if (_playerProfileIsEnabled == true)
                {
                    _playerProfileAdapter = PlayerProfileFactory.GetPlayerProfileAdapter(null);
                }

                // Special offer service adapter
                if (_specialOfferServiceIsEnabled == true)
                {
                    _specialOfferService = SpecialOfferFactory.GetSpecialOfferServiceAdapter(null);
                }

                // Social service adapter
                if (_socialServiceIsEnabled == true)
                {
                    _socialManager = SocialManagerFactory.GetSocialManager(_socialServiceType, null);
                }
            }

            // Enable _commonBackendSubServiceEnabled
            enableCommonBackendSubService();

            // Enable _liveEventBackendServiceEnable
            enableLiveEventService();

            // Enable _gameActionServiceIsEnabled
            enableGameActionService();

            // Enable _pushNotificationServiceIsEnabled
            enablePushNotificationService();

            // Firstly, authenticate
            Authenticate(
                () =>
                {
                    // AUTHENTICATION_SUCCESS listeners run after this callback returns, because
                    // Authenticate calls onSuccess first.
                    Log("GameSparks authentication succeeded.");
                },
                (ex) =>
                {
                    Log("GameSparks authentication failed. Error details: " + ex.Message);
                }
            );
        }

        /// <summary>
        /// Destroy this instance.
        /// </summary>
        public void Destroy()
        {
            // Set adapters to null
            _authenticationAdapter = null;
            // After this, IsAuthenticated is false and the persistence and profile calls report
            // their adapter as not set. LiveEventService throws.
            _persistedDatabaseAdapter = null;
            _playerProfileAdapter = null;
            _specialOfferService = null;
            _liveEventBackendService = null;
        }

        /// <summary>
        /// Reads _chosenAdapter, so Start must assign it before calling this. The same holds for
        /// the other enable methods below.
        /// </summary>
        private void enableLiveEventService()
        {
            //Get liveEventBackendServiceEnabled from servoConfig
            object enable = Context.Context.GetInstance().GetData("Context_GameBackend", "ctx/data/enableLiveEvents");
            // Read from its own context key rather than the ENABLE_ flags used in Start. A missing
            // value counts as disabled, and a value that is not a bool throws
            // InvalidCastException.
            _liveEventBackendServiceEnabled = enable != null ? (bool)enable : false;
            if (_liveEventBackendServiceEnabled)
            {
                Log("Enabling LiveEventBackendService adapter");
                if (_chosenAdapter != null)
                {
                    _liveEventBackendService = LiveEventBackendServiceFactory.GetLiveEventBakendServiceAdapter(_chosenAdapter as string);
                }
                else
                {
                    _liveEventBackendService = LiveEventBackendServiceFactory.GetLiveEventBakendServiceAdapter(null);
                }
                // The enabled message is logged only when the factory returned an adapter. A null
                // result leaves the LiveEventService property throwing.
                if (_liveEventBackendService != null)
                {
                    Log("Enabled LiveEventBackendService adapter");
                }
            }
        }

        private void enableCommonBackendSubService()
        {
            //Get commonBackendSubServiceEnabled from servoConfig
            object enable = Context.Context.GetInstance().GetData("Context_GameBackend", "ctx/data/enableCommonBackendSubService");
            _commonBackendSubServiceEnabled = enable != null ? (bool)enable : false;
            if (_commonBackendSubServiceEnabled)
            {
                Log("Enabling CommonBackendSubService adapter");
                if (_chosenAdapter != null)
                {
                    _commonBackendSubService = CommonBackendSubServiceFactory.GetCommonServiceAdapter(_chosenAdapter as string);
                }
                else
                {
                    _commonBackendSubService = CommonBackendSubServiceFactory.GetCommonServiceAdapter(null);
                }
                if (_commonBackendSubService != null)
                {
                    Log("Enabled CommonBackendSubService adapter");
                }
            }
        }

        private void enableGameActionService()
        {
            //Get gameActionServiceIsEnabled from servoConfig
            object enable = Context.Context.GetInstance().GetData("Context_GameBackend", "ctx/data/enableGameActionService");
            _gameActionServiceIsEnabled = enable != null ? (bool)enable : false;
            if (_gameActionServiceIsEnabled)
            {
                Log("Enabling GameActionService adapter");
                if (_chosenAdapter != null)
                {
                    _gameActionService = GameActionFactory.GetGameActionAdapter(_chosenAdapter as string);
                }
                else
                {
                    // Unlike the live event and common services, no factory is asked when no
                    // adapter is chosen. With no adapter this service stays null even when
                    // enabled, so GameActionService throws and GetGameActionService returns null.
                    _gameActionService = null;
                }
                if (_gameActionService != null)
                {
                    Log("Enabled GameActionService adapter");
                }
            }
        }

        private void enablePushNotificationService()
        {
            //Get pushNotificationServiceIsEnabled from servoConfig
            object enable = Context.Context.GetInstance().GetData("Context_GameBackend", "ctx/data/enablePushNotificationService");
            _pushNotificationServiceIsEnabled = enable != null ? (bool)enable : false;
            if (_pushNotificationServiceIsEnabled)
            {
                Log("Enabling PushNotificationService adapter");
                if (_chosenAdapter != null)
                {
                    _pushNotificationService = PushNotificationFactory.GetPushNotificationAdapter(_chosenAdapter as string);
                }
                else
                {
                    // As with game actions, no chosen adapter leaves this null even when enabled.
                    // PushNotificationService then throws and GetPushNotificationService returns
                    // null.
                    _pushNotificationService = null;
                }
                if (_pushNotificationService != null)
                {
                    Log("Enabled PushNotificationService adapter");
                }
            }
        }

        // Interface methods

        /// <summary>
        /// Gets a value indicating whether this instance is authenticated.
        /// </summary>
        /// <value><c>true</c> if this instance is authenticated; otherwise, <c>false</c>.</value>
        public bool IsAuthenticated
        {
            get
            {
                // Before Start and after Destroy there is no adapter, and the service reports
                // itself as not authenticated.
                if (_authenticationAdapter == null)
                {
                    return false;
                }

                return _authenticationAdapter.IsAuthenticated;
            }
        }

        /// <summary>
        /// Authenticate this instance in an asynchronous manner.
        /// 
        /// No matter which adapter we use, we always should authenticate the user first.
        /// </summary>
        /// <param name="onSuccess">Success callback.</param>
        /// <param name="onError">Error callback.</param>
        public void Authenticate(Action onSuccess, Action<GameBackendServiceException> onError)
        {
            if (_authenticationAdapter == null)
            {
                // With no adapter the error is reported synchronously, and no AUTHENTICATION_ERROR
                // listeners are raised.
                onError(new GameBackendServiceException("Authentication adapter is not set. Try again later."));
                return;
            }

            _authenticationAdapter.Authenticate(() =>
            {
                // The caller's callback runs before the event listeners. If onSuccess or onError
                // throws, AUTHENTICATION_SUCCESS or AUTHENTICATION_ERROR is not raised. Both
                // callbacks must be non-null.
                onSuccess();
                TriggerListeners(GameBackendServiceEvent.AUTHENTICATION_SUCCESS);
            }, (ex) =>
            {
                onError(ex);
                TriggerListeners(GameBackendServiceEvent.AUTHENTICATION_ERROR);
            });
        }

        /// <summary>
        /// Checks if player is active or not.
        /// </summary>
        /// <param name="onSuccess">Success callback.</param>
        /// <param name="onError">Error callback.</param>
        public void IsPlayerActive(Action<bool, string> onSuccess, Action<GameBackendServiceException> onError)
        {
            if (_authenticationAdapter == null)
            {
                onError(new GameBackendServiceException("Authentication adapter is not set. Try again later."));
                return;
            }

            // The reason string is forwarded unchanged alongside the active flag.
            _authenticationAdapter.IsPlayerActive((isActive, reason) =>
            {
                onSuccess(isActive, reason);
            }, (ex) =>
            {
                onError(ex);
            });
        }

        // General namespace for the data to get and set.
        // The namespaces differentiates the stored values from each other.
        public string Namespace
        {
            get
            {
                // Requires the persisted database adapter. With persistency disabled, or before
                // Start, reading or writing Namespace throws NullReferenceException instead of
                // reporting through a callback.
                return _persistedDatabaseAdapter.Namespace;
            }

            set
            {
                _persistedDatabaseAdapter.Namespace = value;
            }
        }

        /// <summary>
        /// Clears the data.
        /// </summary>
        /// <param name="dataKey">Data key.</param>
        /// <param name="dataNamespace">Data namespace.</param>
        /// <param name="onSuccess">Success callback.</param>
        /// <param name="onError">Error callback.</param>
        public void ClearData(string dataKey, string dataNamespace, Action onSuccess, Action<GameBackendServiceException> onError)
        {
            // The adapter check comes first, so with persistency disabled callers get "not set"
            // even when unauthenticated. Both failures go to onError synchronously; nothing is
            // thrown for a missing adapter or session.
            if (_persistedDatabaseAdapter == null)
            {
                onError(new GameBackendServiceException("Persisted database adapter is not set."));
                return;
            }

            // This is also false whenever the authentication adapter is null, so calls before
            // Start or after Destroy end here.
            if (IsAuthenticated == false)
            {
                onError(new GameBackendServiceException("You must authenticate to the backend service first"));
                return;
            }

            _persistedDatabaseAdapter.ClearData(dataKey, dataNamespace, () =>
            {
                onSuccess();
            }, (ex) =>
            {
                onError(ex);
            });
        }

        /// <summary>
        /// Clears the data.
        /// </summary>
        /// <param name="dataKey">Data key.</param>
        /// <param name="onSuccess">Success callback.</param>
        /// <param name="onError">Error callback.</param>
        public void ClearData(string dataKey, Action onSuccess, Action<GameBackendServiceException> onError)
        {
            if (_persistedDatabaseAdapter == null)
            {
                onError(new GameBackendServiceException("Persisted database adapter is not set."));
                return;
            }

            if (IsAuthenticated == false)
            {
                onError(new GameBackendServiceException("You must authenticate to the backend service first"));
                return;
            }

            _persistedDatabaseAdapter.ClearData(dataKey, () =>
            {
                onSuccess();
            }, (ex) =>
            {
                onError(ex);
            });
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <param name="dataKey">Data key.</param>
        /// <param name="dataNamespace">Data namespace.</param>
        /// <param name="onSuccess">Success callback.</param>
        /// <param name="onError">Error callback.</param>
        public void GetData(string dataKey, string dataNamespace, Action<string, string, string> onSuccess, Action<GameBackendServiceException> onError)
        {
            if (_persistedDatabaseAdapter == null)
            {
                onError(new GameBackendServiceException("Persisted database adapter is not set."));
                return;
            }

            if (IsAuthenticated == false)
            {
                onError(new GameBackendServiceException("You must authenticate to the backend service first"));
                return;
            }

            _persistedDatabaseAdapter.GetData(dataKey, dataNamespace, (n, k, v) =>
            {
                onSuccess(n, k, v);
            }, (ex) =>
            {
                onError(ex);
            });
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <param name="dataKey">Data key.</param>
        /// <param name="onSuccess">Success callback.</param>
        /// <param name="onError">Error callback.</param>
        public void GetData(string dataKey, Action<string, string> onSuccess, Action<GameBackendServiceException> onError)
        {
            if (_persistedDatabaseAdapter == null)
            {
                onError(new GameBackendServiceException("Persisted database adapter is not set."));
                return;
            }

            if (IsAuthenticated == false)
            {
                onError(new GameBackendServiceException("You must authenticate to the backend service first"));
                return;
            }

            _persistedDatabaseAdapter.GetData(dataKey, (k, v) =>
            {
                onSuccess(k, v);
            }, (ex) =>
            {
                onError(ex);
            });
        }

        /// <summary>
        /// Sets the data.
        /// </summary>
        /// <param name="dataKey">Data key.</param>
        /// <param name="dataValue">Data value.</param>
        /// <param name="dataNamespace">Data namespace.</param>
        /// <param name="onSuccess">Success callback.</param>
        /// <param name="onError">Error callback.</param>
        public void SetData(string dataKey, string dataValue, string dataNamespace, Action onSuccess, Action<GameBackendServiceException> onError)
        {
            if (_persistedDatabaseAdapter == null)
            {
                onError(new GameBackendServiceException("Persisted database adapter is not set."));
                return;
            }

            if (IsAuthenticated == false)
            {
                onError(new GameBackendServiceException("You must authenticate to the backend service first"));
                return;
            }

            _persistedDatabaseAdapter.SetData(dataKey, dataValue, dataNamespace,
                () =>
                {
                    onSuccess();
                }, (ex) =>
                {
                    onError(ex);
                }
            );
        }

        /// <summary>
        /// Sets the data.
        /// </summary>
        /// <param name="dataKey">Data key.</param>
        /// <param name="dataValue">Data value.</param>
        /// <param name="onSuccess">Success callback.</param>
        /// <param name="onError">Error callback.</param>
        public void SetData(string dataKey, string dataValue, Action onSuccess, Action<GameBackendServiceException> onError)
        {
            if (_persistedDatabaseAdapter == null)
            {
                onError(new GameBackendServiceException("Persisted database adapter is not set."));
                return;
            }

            if (IsAuthenticated == false)
            {
                onError(new GameBackendServiceException("You must authenticate to the backend service first"));
                return;
            }

            _persistedDatabaseAdapter.SetData(dataKey, dataValue,
                () =>
                {
                    onSuccess();
                }, (ex) =>
                {
                    onError(ex);
                }
            );
        }

        /// <summary>
        /// Sets the data partially.
        /// </summary>
        /// <param name="dataKey">Data key.</param>
        /// <param name="dataValue">Data value.</param>
        /// <param name="dataNamespace">Data namespace.</param>
        /// <param name="onSuccess">Success callback.</param>
        /// <param name="onError">Error callback.</param>
        public void SetDataPartially(string dataKey, string dataValue, string dataNamespace, Action onSuccess, Action<GameBackendServiceException> onError)
        {
            if (_persistedDatabaseAdapter == null)
            {
                onError(new GameBackendServiceException("Persisted database adapter is not set."));
                return;
            }

            if (IsAuthenticated == false)
            {
                onError(new GameBackendServiceException("You must authenticate to the backend service first"));
                return;
            }

            _persistedDatabaseAdapter.SetDataPartially(dataKey, dataValue, dataNamespace,
                () =>
                {
                    onSuccess();
                }, (ex) =>
                {
                    onError(ex);
                }
            );
        }

        /// <summary>
        /// Sets the data partially.
        /// </summary>
        /// <param name="dataKey">Data key.</param>
        /// <param name="dataValue">Data value.</param>
        /// <param name="onSuccess">Success callback.</param>
        /// <param name="onError">Error callback.</param>
        public void SetDataPartially(string dataKey, string dataValue, Action onSuccess, Action<GameBackendServiceException> onError)
        {
            if (_persistedDatabaseAdapter == null)
            {
                onError(new GameBackendServiceException("Persisted database adapter is not set."));
                return;
            }

            if (IsAuthenticated == false)
            {
                onError(new GameBackendServiceException("You must authenticate to the backend service first"));
                return;
            }

            _persistedDatabaseAdapter.SetDataPartially(dataKey, dataValue,
                () =>
                {
                    onSuccess();
                }, (ex) =>
                {
                    onError(ex);
                }
            );
        }

        /// <summary>
        /// Syncs the data with Facebook auth.
        /// </summary>
        /// <param name="accessToken">Access token.</param>
        /// <param name="onSuccess">Success callback.</param>
        /// <param name="onError">Error callback.</param>
        public void SyncDataWithFacebookAuth (string accessToken, Action<Dictionary<string, string>> onSuccess, Action<GameBackendServiceException> onError)
        {
            if (_persistedDatabaseAdapter == null)
            {
                onError(new GameBackendServiceException("Persisted database adapter is not set."));
                return;
            }

            if (IsAuthenticated == false)
            {
                onError(new GameBackendServiceException("You must authenticate to the backend service first"));
                return;
            }

            // The synced dictionary is passed to onSuccess as received from the adapter.
            _persistedDatabaseAdapter.SyncDataWithFacebookAuth(accessToken, (syncedData) =>
            {
                onSuccess(syncedData);
            }, (ex) =>
            {
                onError(ex);
            });
        }

        /// <summary>
        /// Sets the name of the display.
        /// </summary>
        /// <param name="displayName">Display name.</param>
        /// <param name="onSuccess">On success.</param>
        /// <param name="onError">On error.</param>
        public void SetDisplayName (string displayName, Action onSuccess, Action<GameBackendServiceException> onError)
        {
            // Null when ENABLE_PLAYER_PROFILE is off, before Start, or after Destroy. The adapter
            // check precedes the authentication check, as in the data methods.
            if (_playerProfileAdapter == null)
            {
                onError(new GameBackendServiceException("Player profile adapter is not set."));
                return;
            }

            if (IsAuthenticated == false)
            {
                onError(new GameBackendServiceException("You must authenticate to the backend service first"));
                return;
            }

            _playerProfileAdapter.SetDisplayName(displayName, () =>
            {
                onSuccess();
            }, (ex) =>
            {
                onError(ex);
            });
        }

        /// <summary>
        /// Sets the name of the display.
        /// </summary>
        /// <param name="displayName">Display name.</param>
        /// <param name="shouldBeUnique">If set to <c>true</c> should be unique.</param>
        /// <param name="onSuccess">On success.</param>
        /// <param name="onError">On error.</param>
        public void SetDisplayName (string displayName, bool shouldBeUnique, Action onSuccess, Action<GameBackendServiceException> onError)
        {
            if (_playerProfileAdapter == null)
            {
                onError(new GameBackendServiceException("Player profile adapter is not set."));
                return;
            }

            if (IsAuthenticated == false)
            {
                onError(new GameBackendServiceException("You must authenticate to the backend service first"));
                return;
            }

            _playerProfileAdapter.SetDisplayName(displayName, shouldBeUnique, () =>
            {
                onSuccess();
            }, (ex) =>
            {
                onError(ex);
            });
        }

        /// <summary>
        /// Gets the player profile data.
        /// </summary>
        /// <param name="onSuccess">On success.</param>
        /// <param name="onError">On error.</param>
        public void GetPlayerProfileData (Action<PlayerProfileData> onSuccess, Action<GameBackendServiceException> onError)
        {
            if (_playerProfileAdapter == null)
            {
                onError(new GameBackendServiceException("Player profile adapter is not set."));
                return;
            }

            if (IsAuthenticated == false)
            {
                onError(new GameBackendServiceException("You must authenticate to the backend service first"));
                return;
            }

            _playerProfileAdapter.GetPlayerProfileData((playerProfileData) =>
            {
                onSuccess(playerProfileData);
            }, (ex) =>
            {
                onError(ex);
            });
        }

        // Temporary helper functions
        // START ////////////////////////////////////////////////////////////

        /// <summary>
        /// Gets the logger.
        /// </summary>
        /// <returns>The logger.</returns>
        public static LogWriter GetLogger()
        {
            if (_logWriter == null)
            {
                // Created on first use and shared by every instance, because the field is static.
                _logWriter = GGLogger.GetLogWriter("GameBackend");
            }

            return _logWriter;
        }

        /// <summary>
        /// Log the specified message.
        /// </summary>
        /// <param name="message">Message.</param>
        public static void LogMock(string message)
        {
            // Writes at the custom level in the mock log colour, so mock output stands apart from
            // Log output.
            GetLogger().Log(LogLevel.Custom, message, GGLogger.DEFAULT_MOCK_LOG_COLOR);
        }

        // END //////////////////////////////////////////////////////////////

        /// <summary>
        /// Gets the leaderboard.
        /// </summary>
        /// <param name="leaderboardName">Leaderboard name.</param>
        /// <param name="onSuccess">Success callback.</param>
        /// <param name="onError">Error callback.</param>
        /// <param name="leaderboardIndex"></param>
        /// <param name="isAroundMeLeaderboard"></param>
        /// <param name="isSocial"> Is the leaderboard a social leaderboard.</param>
        public void GetLeaderboard(
            string leaderboardName,
            Action<ILeaderboard> onSuccess,
            Action<GameBackendServiceException> onError,
            int leaderboardIndex = 0,
            bool isAroundMeLeaderboard = false,
            bool isSocial = false)
        {
            // Only the enable flag is checked. Unlike the persistence and profile calls,
            // authentication is not required before asking for a leaderboard.
            if (_leaderboardIsEnabled == false)
            {
                onError(new GameBackendServiceException("Leaderboard is not enabled."));
                return;
            }

            // Nothing is cached on this service: the factory is asked on every call, and the name
            // is set before Update runs. With no chosen adapter the factory receives null.
            ILeaderboard aLeaderboard = LeaderboardFactory.GetLeaderboardAdapter(_chosenAdapter as string);
            aLeaderboard.Name = leaderboardName;

            //Updating the leaderboard. THe parameter function is triggered once the update is done.
            aLeaderboard.Update(() =>
            {
                // onSuccess receives the same object that Update filled in, not a copy made here.
                onSuccess(aLeaderboard);
            }, (ex) =>
            {
                onError(ex);
            }, leaderboardIndex, isAroundMeLeaderboard, isSocial);
        }

        /// <summary>
        /// Retrieves the social manager.
        /// </summary>
        /// <returns>The social manager.</returns>
        public ISocial GetSocialManager()
        {
            // Null when the social service is disabled or Start has not run; no exception is
            // raised.
            return _socialManager;
        }

        /// <summary>
        /// Retrieves the live events.
        /// </summary>
        /// <returns>The live events.</returns>
        public ILiveEventBackendService GetLiveEventBackendService()
        {
            // Returns null instead of throwing when the service is disabled or was not created, so
            // callers must check for null.
            return _liveEventBackendServiceEnabled && _liveEventBackendService != null ? _liveEventBackendService : null;
        }

        /// <summary>
        /// Retrieves the common service.
        /// </summary>
        /// <returns>The common service.</returns>
        public ICommonBackendSubService GetCommonBackendSubService()
        {
            // Null when disabled or not created; the CommonBackendSubService property throws in
            // the same state.
            return _commonBackendSubServiceEnabled && _commonBackendSubService != null ? _commonBackendSubService : null;
        }

        /// <summary>
        /// Retrieves the game action service.
        /// </summary>
        /// <returns>The GameActions.</returns>
        public IGameAction GetGameActionService()
        {
            // Null when disabled, when no adapter was chosen, or when the factory returned null.
            return _gameActionServiceIsEnabled && _gameActionService != null ? _gameActionService : null;
        }

        /// <summary>
        /// Retrieves the push notification service.
        /// </summary>
        /// <returns>The PushNotification.</returns>
        public IPushNotification GetPushNotificationService()
        {
            // Null when disabled, when no adapter was chosen, or when the factory returned null.
            return _pushNotificationServiceIsEnabled && _pushNotificationService != null ? _pushNotificationService : null;
        }

        /// <summary>
        /// Gets the special offer.
        /// </summary>
        /// <param name="onSuccess">Success callback.</param>
        /// <param name="onError">Error callback.</param>
        public void GetSpecialOffer(
            Action<SpecialOffer> onSuccess,
            Action<GameBackendServiceException> onError,
            bool getFromCacheWhenPossible = true)
        {
            // Only the flag is tested. The flag is set true only in Start, which calls the special
            // offer factory in the same pass.
            if (_specialOfferServiceIsEnabled == false)
            {
                onError(new GameBackendServiceException("Special Offer Service is not enabled."));
                return;
            }

            // The cache preference is passed last and defaults to true, so callers wanting fresh
            // data must pass false.
            _specialOfferService.GetSpecialOffer((specialOffer) =>
            {
                onSuccess(specialOffer);
            }, (ex) =>
            {
                onError(ex);
            }, getFromCacheWhenPossible);
        }

        /// <summary>
        /// Adds the listener.
        /// </summary>
        /// <param name="anEvent">An event.</param>
        /// <param name="listener">Listener.</param>
        public void AddListener(GameBackendServiceEvent anEvent, Action listener)
        {
            if (!_listeners.ContainsKey(anEvent))
            {
                _listeners.Add(anEvent, new List<Action>());
            }

            // Duplicates are kept, so a delegate added twice runs twice per trigger.
            _listeners[anEvent].Add(listener);
        }

        /// <summary>
        /// Removes the listener.
        /// </summary>
        /// <param name="anEvent">An event.</param>
        /// <param name="listener">Listener.</param>
        public void RemoveListener(GameBackendServiceEvent anEvent, Action listener)
        {
            if (_listeners.ContainsKey(anEvent) && _listeners[anEvent].Contains(listener))
            {
                // List.Remove drops only the first matching entry, so a delegate added twice needs
                // two removals. A lambda must be removed with the same delegate, or one with the
                // same method and target, to match.
                _listeners[anEvent].Remove(listener);
            }
        }

        /// <summary>
        /// Triggers the listeners.
        /// </summary>
        /// <param name="anEvent">An event.</param>
        private void TriggerListeners(GameBackendServiceEvent anEvent)
        {
            if (!_listeners.ContainsKey(anEvent))
            {
                return;
            }

            // The list is copied before the loop so a listener may call AddListener or
            // RemoveListener for this same event without changing the list being walked. Such
            // changes take effect from the next trigger. A listener that throws stops every
            // listener after it.
            List<Action> anActionList = new List<Action>();
            anActionList.AddRange(_listeners[anEvent]);
            for (int i = 0; i < anActionList.Count; i++)
            {
                anActionList[i]();
            }
        }

        /// <summary>
        /// Log the specified message.
        /// </summary>
        /// <param name="message">Message.</param>
        public static void Log(string message)
        {
            // Passes a null colour, unlike LogMock, which uses the mock colour.
            GetLogger().Log(LogLevel.Custom, message, null);
        }

        // END
    }

    /// <summary>
    /// GameBackend service exception class.
    /// </summary>
    public class GameBackendServiceException : Exception
    {
        // GameSparks LogEventRequest returns raw data as JSON
        public string rawAsJSON;

        /// <summary>
        /// Initializes a new instance of the <see cref="GameBackendServiceException"/> class.
        /// </summary>
        /// <param name="message">Message.</param>
        public GameBackendServiceException(string message) : base(message)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GameBackendServiceException"/> class.
        /// </summary>
        /// <param name="i_message">Message.</param>
        /// <param name="i_rawAsJSON">Raw as JSON.</param>
        public GameBackendServiceException(string i_message, string i_rawAsJSON) : base(i_message)
        {
            // Only this constructor sets rawAsJSON; with the one-argument constructor it stays
            // null.
            rawAsJSON = i_rawAsJSON;
        }
    }

    /// <summary>
    /// GameBackend service utilities.
    /// </summary>
    public static class GameBackendServiceUtils
    {
        /// <summary>
        /// Retrieves the local database provider service.
        /// </summary>
        /// <returns>IPersistencyService.</returns>
        public static IPersistencyService GetLocalDBProvider()
        {
            try
            {
                // Any failure from the locator is logged and turned into null, so callers must
                // check for null rather than catch.
                return ServiceLocator.Instance.GetService<IPersistencyService>();
            }
            catch (Exception ex)
            {
                GameBackendService.Log("Could not get local database provider. Error details: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Gets the gamesparks device auth player identifier.
        /// </summary>
        /// <returns>The gamesparks player identifier.</returns>
        public static string GetGameSparksDeviceAuthPlayerID()
        {
            IPersistencyService persistencyService =  GetLocalDBProvider();
            // A missing local database provider gives null here, the same result as an identifier
            // that was never stored.
            if (persistencyService == null)
            {
                GameBackendService.Log("Could not get GameSparks Device Auth Player ID; because local DB Provider is null.");
                return null;
            }

            // Returns null when the key has never been stored.
            return persistencyService.GetString("gamesparksPlayerID", null);
        }

        /// <summary>
        /// Gets the stored device identifier.
        /// </summary>
        /// <returns>The stored device identifier.</returns>
        public static string GetStoredDeviceID()
        {
            IPersistencyService persistencyService = GetLocalDBProvider();
            if (persistencyService == null)
            {
                GameBackendService.Log("Could not get the store device ID; because local DB Provider is null.");
                return null;
            }

            // Returns null when no device identifier has been stored under this key.
            return persistencyService.GetString("gamesparksDeviceID", null);
        }

        /// <summary>
        /// Gets the servogram user identifier.
        /// </summary>
        /// <returns>The servogram user identifier.</returns>
        public static string GetServogramUserID()
        {
            try
            {
                // A null user service throws NullReferenceException inside the try, so that case
                // also ends as null.
                return ServiceLocator.Instance.GetService<IUserService>().GetUserID();
            }
            catch (Exception ex)
            {
                GameBackendService.Log("Could not get the Servogram User ID from the UserService. Error details: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Determines whether this instance is available.
        /// </summary>
        /// <returns><c>true</c> if this instance is available; otherwise, <c>false</c>.</returns>
        public static bool IsAvailable()
        {
            // ToString throws NullReferenceException if gameBackendAdapter is missing from the
            // context, and that is not caught here. The comparison is exact and case-sensitive, so
            // only "Gamesparks" and "Mock" match.
            string adapter = Context.Context.GetInstance().GetData("Context_GameBackend", "gameBackendAdapter").ToString();
            if (adapter.Equals("Gamesparks"))
            {
                // Reports the GameSparks SDK's own availability rather than any state held by
                // GameBackendService.
                return GameSparks.Core.GS.Available;
            }
            else if (adapter.Equals("Mock"))
            {
                return true;
            }

            // Any other adapter name throws rather than returning false, so a new adapter must be
            // added here before IsAvailable can be used with it.
            throw new GameBackendServiceException("You should implement the 'GameBackendServiceUtils.IsAvailable' method for the " + adapter + " adapter.");
        }

        /// <summary>
        /// Determines whether this instance is authenticated.
        /// </summary>
        /// <returns><c>true</c> if this instance is authenticated; otherwise, <c>false</c>.</returns>
        public static bool IsAuthenticated()
        {
            // Same adapter rules as IsAvailable. This reads SDK state directly and does not
            // consult an instance's authentication adapter, so the two can disagree.
            string adapter = Context.Context.GetInstance().GetData("Context_GameBackend", "gameBackendAdapter").ToString();
            if (adapter.Equals("Gamesparks"))
            {
                return GameSparks.Core.GS.Authenticated;
            }
            else if (adapter.Equals("Mock"))
            {
                return true;
            }

            // Any other adapter name throws; "Mock" always counts as authenticated.
            throw new GameBackendServiceException("You should implement the 'GameBackendServiceUtils.IsAuthenticated' method for the " + adapter + " adapter.");
        }

        /// <summary>
        /// Gets the platform.
        /// </summary>
        /// <returns>The platform.</returns>
        public static string GetPlatform()
        {
            // Returns "android" on every platform; the runtime platform is not consulted.
            return "android";
        }
    }
}
