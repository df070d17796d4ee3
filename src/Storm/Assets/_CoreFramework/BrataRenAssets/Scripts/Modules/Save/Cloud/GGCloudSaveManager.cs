/*
 * Tracks whether cloud sync is enabled for this device and uploads save data while it is.
 * Initialize must run first: it migrates the legacy sync time, restores the set of pending data
 * names, and authenticates the backend, and isReady and everything after it depend on that
 * authentication. Activate links a Facebook token. If the backend already holds save data, it
 * returns a mismatch that the caller settles through ResolveMismatch. Save uploads one batch at a
 * time and tracks unconfirmed keys in pendingData, which OnApplicationPause persists. Backend
 * errors may deactivate the device or route through GGCloudSaveFix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrataRen.Framework.Services.GameBackend;
using UnityEngine;

namespace BrataRen.MergeDragons
{
    public class GGCloudSaveManager
    {
        /// <summary>
        /// Result passed to the Activate callback. Only Fail_Mismatch comes with a non-null
        /// GGCloudSaveMismatch.
        /// </summary>
        public enum Result
        {
            Success,
            Fail_NotAuthenticated,
            Fail_Mismatch,
            Fail_Backend
        }

        /// <summary>
        /// Snapshot of a sync attempt: when it is recorded and whether it failed.
        /// </summary>
        public struct SyncInfo
        {
            public DateTime time;
            public bool didFail;

            public SyncInfo(DateTime time, bool didFail)
            {
                this.time = time;
                this.didFail = didFail;
            }
        }

        /// <summary>
        /// Persisted DB flag behind isActive. It defaults to false when absent.
        /// </summary>
        private const string KEY_CLOUD_SYNC_ENABLED = "is_cloud_sync_enabled";
        /// <summary>
        /// Older storage of the last successful sync time as a file-time long. Initialize converts
        /// it once and removes it.
        /// </summary>
        private const string LEGACY_KEY_LAST_SYNC_TIME = "last_sync_time";
        /// <summary>
        /// GGPersistance key under which pendingData is stored on pause and restored in Initialize.
        /// </summary>
        private const string KEY_PENDING_DATA = "pending_data";

        /// <summary>
        /// Reads the backend's live authentication state, so it is false until Initialize's
        /// Authenticate has succeeded.
        /// </summary>
        public bool isReady
        {
            get { return backend.IsAuthenticated; }
        }

        public bool isActive
        {
            get { return GGServices.GetDB().GetBool(KEY_CLOUD_SYNC_ENABLED, false); }
            private set { GGServices.GetDB().SetBool(KEY_CLOUD_SYNC_ENABLED, value, true); }
        }

        public bool isSyncing { get; private set; }

        /// <summary>
        /// Names of data keys handed to Save but not yet confirmed uploaded. Save adds them, a
        /// successful upload removes them, and they persist across sessions through
        /// OnApplicationPause and Initialize.
        /// </summary>
        public HashSet<string> pendingData = new HashSet<string>();

        /// <summary>
        /// Its time carries over from the previous value, so it is set only by the first Save of
        /// the session. Each later attempt only updates didFail.
        /// </summary>
        public SyncInfo? lastSync { get; private set; }

        public SyncInfo? lastSuccessfullSync { get; private set; }

        /// <summary>
        /// False when no sync has been attempted yet this session.
        /// </summary>
        public bool didLastSyncFail
        {
            get { return lastSync != null && lastSync.Value.didFail; }
        }

        private static IGameBackendService backend
        {
            get { return GGServices.GetGameBackendService(); }
        }

        /// <summary>
        /// Calls the callback on every path in this method, success or error. Errors are only
        /// logged, so callers learn the outcome from isReady and isActive afterwards.
        /// </summary>
        public void Initialize(Action callback)
        {
            if (GGServices.GetDB().HasKey(LEGACY_KEY_LAST_SYNC_TIME))
            {
                Debug.Log("[CloudSave] Migrating from previous sync time bookkeeping to the new one.");
                // A missing value reads as 0, which FromFileTime maps to the file-time epoch.
                var time = DateTime.FromFileTime(GGServices.GetDB().GetLong(LEGACY_KEY_LAST_SYNC_TIME, 0));
                lastSuccessfullSync = new SyncInfo(time, false);
                // Removing the legacy key makes this migration run only once.
                GGServices.GetDB().Remove(LEGACY_KEY_LAST_SYNC_TIME);
            }

            var _pendingData = GGPersistance.GetObject<HashSet<string>>(KEY_PENDING_DATA);
            if (_pendingData != null)
            {
                Debug.Log("[CloudSave] There are " + _pendingData.Count + " pending data: (" + string.Join(", ", _pendingData.ToArray()) + ")");
                // Replaces the set outright, so any names added before Initialize are dropped.
                pendingData = _pendingData;
            }

            backend.Authenticate(
                () =>
                {
                    Log("[CloudSave] Backend successfully authenticated");
                    // this.isActive is the persisted sync flag. The lambda parameter below with
                    // the same name is the backend's answer about the player.
                    if (this.isActive)
                    {
                        Log("[CloudSave] Cloud sync is active, will check if player is active");
                        backend.IsPlayerActive(
                            (bool isActive, string reason) =>
                            {
                                // Successfull request to backend confirmed that device should NOT be mapped to different ID
                                GGCloudSaveFix.OnSuccessfullRequest();

                                if (!isActive)
                                {
                                    Log("[CloudSave] Player is not active with reason: " + reason);
                                    Deactivate();
                                }
                                else
                                {
                                    Log("[CloudSave] Player is still active");
                                }

                                if (callback != null)
                                {
                                    callback();
                                }
                            },
                            (ex) =>
                            {
                                // Error when creating authenticated request to backend
                                bool shouldDeactivatePlayer = GGCloudHandler.ShouldDeactivatePlayer(ex);
                                // Errors judged fatal deactivate the device at once and skip the
                                // fix attempt.
                                if (shouldDeactivatePlayer)
                                {
                                    Log("[CloudSave] Fatal error while checking if player is active. Deactivating device: " + ex);
                                    Deactivate();

                                    if (callback != null)
                                    {
                                        callback();
                                    }
                                    return;
                                }

                                if (GGCloudSaveFix.ShouldApplyFix(ex))
                                {
                                    // The fix's callback value stands in for the player-active
                                    // answer: false deactivates, and true leaves the persisted
                                    // flag as it was.
                                    GGCloudSaveFix.ApplyFix(
                                        (bool isPlayerActive) =>
                                        {
                                            // applyFix result is whether player is active or not

                                            if (!isPlayerActive)
                                            {
                                                Log("[CloudSave] Error after applying fix. Deactivating device: " + ex);
                                                Deactivate();
                                            }

                                            if (callback != null)
                                            {
                                                callback();
                                            }
                                        }
                                    );
                                }
                                else
                                {
                                    // Any other error leaves cloud sync active, so the next launch
                                    // checks again.
                                    Log("[CloudSave] Device mapping won't be tried");
                                    Log("[CloudSave] Error while checking if player is active: " + ex);
                                    if (callback != null)
                                    {
                                        callback();
                                    }
                                }
                            }
                        );
                    }
                    else
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                    }
                },
                (ex) =>
                {
                    Log("[CloudSave] Error while authenticating to backend: " + ex);
                    if (callback != null)
                    {
                        callback();
                    }
                });
        }

        /// <summary>
        /// On success the device is activated only when the backend holds no save data. Otherwise
        /// isActive is left unchanged and the caller must pass the mismatch to ResolveMismatch.
        /// </summary>
        public void Activate(string i_accessToken, Action<Result, GGCloudSaveMismatch> callback)
        {
            if (!isReady)
            {
                Log("[CloudSave] Is not authenticated with backend");
                if (callback != null)
                {
                    callback(Result.Fail_NotAuthenticated, null);
                }
                return;
            }

            backend.SyncDataWithFacebookAuth(
                i_accessToken,
                (remoteData) =>
                {
                    Log("[CloudSave] Activation successfull");

                    GGCloudSaveFix.OnSuccessfullRequest();

                    if (GGCloudHandler.HasRemoteSaveData(remoteData))
                    {
                        Log("[CloudSave] Mismatch!");
                        // With no callback, the mismatch data is not built and activation stops
                        // here without enabling sync.
                        if (callback != null)
                        {
                            GGCloudSaveMismatch mismatchData = GGCloudHandler.CreateMismatchData(remoteData);
                            // A null result means the remote data could not be turned into a
                            // mismatch, which is reported as a backend failure.
                            if (mismatchData == null)
                            {
                                Log("[CloudSave] Cloudn't create mismatch data");
                                if (callback != null)
                                {
                                    callback(Result.Fail_Backend, null);
                                }
                            }
                            else
                            {
                                callback(Result.Fail_Mismatch, mismatchData);
                            }
                        }
                        return;
                    }

                    Log("[CloudSave] No mismatch");
                    // Setting isActive writes the persisted DB flag.
                    isActive = true;
                    if (callback != null)
                    {
                        callback(Result.Success, null);
                    }
                },
                (ex) =>
                {
                    // When the fix reports an active player, activation succeeds without checking
                    // the remote data for a mismatch.
                    if (GGCloudSaveFix.ShouldApplyFix(ex))
                    {
                        GGCloudSaveFix.ApplyFix(
                            (isPlayerActive) =>
                            {
                                if (isPlayerActive)
                                {
                                    isActive = true;

                                    if (callback != null)
                                    {
                                        callback(Result.Success, null);
                                    }
                                }
                                else
                                {
                                    Log("[CloudSave] Error while activating with backend: " + ex);
                                    isActive = false;
                                    if (callback != null)
                                    {
                                        callback(Result.Fail_Backend, null);
                                    }
                                }
                            }
                        );
                    }
                    else
                    {
                        Log("[CloudSave] Device mapping won't be tried");
                        Log("[CloudSave] Error while activating with backend: " + ex);
                        // A failed activation explicitly clears the persisted flag.
                        isActive = false;
                        if (callback != null)
                        {
                            callback(Result.Fail_Backend, null);
                        }
                    }
                }
            );
        }

        /// <summary>
        /// Only clears the persisted flag and sends an analytics event with the current screen id.
        /// pendingData and the sync history stay as they are.
        /// </summary>
        public void Deactivate()
        {
            isActive = false;
            Log("[CloudSave] Deactivated cloud save");
            GGAnalyticsHelper.SendCloudSaveEvent("deactivate", GGAnalyticsHelper.GetCurrentScreenId());
        }

        /// <summary>
        /// Both must hold: the backend is authenticated and the persisted flag is on.
        /// </summary>
        public bool CanSave()
        {
            return isReady && isActive;
        }

        /// <summary>
        /// Settles the result of Activate. Each option sets isActive, and the callback receives
        /// true when the chosen path worked.
        /// </summary>
        public void ResolveMismatch(GGCloudSaveMismatch mismatchData, GGCloudSaveMismatch.Action chosenOption, Action<bool> callback = null)
        {
            switch (chosenOption)
            {
                case GGCloudSaveMismatch.Action.KeepLocalAndDisconnect:
                {
                    isActive = false;
                    if (callback != null)
                    {
                        callback(true);
                    }
                    break;
                }
                case GGCloudSaveMismatch.Action.LoadFromRemote:
                {
                    // If no save can be extracted, the callback gets false and isActive is not
                    // touched.
                    string newSaveData = GGCloudHandler.ExtractSaveDataFromRemoteData(mismatchData.remoteData);
                    if (newSaveData == null)
                    {
                        if (callback != null)
                        {
                            callback(false);
                        }
                        return;
                    }

                    bool hasLoaded = GGSaveLoad.ReplaceSave(newSaveData);
                    // Sync stays enabled only if replacing the local save worked.
                    isActive = hasLoaded;

                    if (callback != null)
                    {
                        callback(hasLoaded);
                    }
                    break;
                }
                case GGCloudSaveMismatch.Action.OverrideRemoteWithLocal:
                {
                    // Enabled before the upload starts. The callback ignores the upload's own
                    // result and reports isActive at completion.
                    isActive = true;
                    GGSaveLoad.CloudSaveAll(
                        (_) =>
                        {
                            if (callback != null)
                            {
                                callback(isActive);
                            }
                        }
                    );
                    break;
                }
            }
        }

        /// <summary>
        /// Returns without calling the callback when the backend is not authenticated, sync is off,
        /// or an upload is already running.
        /// </summary>
        public void Save(Dictionary<string, string> data, bool isPartial, Action<bool> callback)
        {
            if (!isReady) return;
            if (!isActive) return;

            // KeyCollection is a live view of data, so the names removed on success are the
            // dictionary's keys at completion time.
            Dictionary<string, string>.KeyCollection dataNames = data.Keys;
            // Names are recorded even when the upload is skipped as busy. For example, if
            // Save({a,b}) is in flight and Save({c}) is called, pending becomes {a,b,c}; after the
            // first succeeds, {c} remains while c's data itself was not sent.
            pendingData.UnionWith(dataNames);

            if (isSyncing)
            {
                Debug.Log("[CloudSave] Is already saving. Will skip.");
                return;
            }

            isSyncing = true;

            // Marks the attempt as not failed while it is in flight. Only the first Save of the
            // session sets the time.
            lastSync = new SyncInfo(
                lastSync != null ? lastSync.Value.time : DateTime.Now,
                false
            );

            Debug.Log("[CloudSave] Saving: " + string.Join(", ", data.Keys.ToArray()));
            GGCloudHandler.UploadSaveData(
                data, isPartial,
                (result) =>
                {
                    isSyncing = false;

                    bool success = result == GGCloudHandler.Result.Success;
                    if (success)
                    {
                        pendingData.ExceptWith(dataNames);

                        lastSuccessfullSync = new SyncInfo(
                            DateTime.Now,
                            false
                        );
                    }

                    // lastSync was set before the upload started, so Value is present here.
                    lastSync = new SyncInfo(
                        lastSync.Value.time,
                        !success
                    );

                    // Besides failing the sync, a deactivated-device result turns off cloud sync
                    // for this device.
                    if (result == GGCloudHandler.Result.Fail_DeactivedDevice)
                    {
                        Deactivate();
                    }

                    if (callback != null)
                    {
                        callback(success);
                    }
                }
            );
        }

        /// <summary>
        /// Persists pendingData on every pause, whether or not sync is active.
        /// </summary>
        public void OnApplicationPause()
        {
            GGPersistance.SetObject(KEY_PENDING_DATA, pendingData);

            if (isActive)
            {
                if (isSyncing)
                {
                    // An upload still in flight at pause is recorded as failed. If it later
                    // completes, the Save callback overwrites didFail.
                    lastSync = new SyncInfo(
                        lastSync.Value.time,
                        true
                    );
                }
            }
        }

        private static void Log(string message)
        {
            UnityEngine.Debug.Log(message);
        }
    }
}
