/*
 * Uploads the game's save data and a small metadata record to the game backend under two fixed
 * keys, and inspects data read back from it. UploadSaveData serializes the save dictionary and
 * writes it fully or partially. Only after that succeeds does it build fresh metadata and upload
 * it, so the caller's callback reports the metadata step's result. Backend errors are sorted into
 * device deactivation or generic failure by parsing the error's raw JSON. The remote-data helpers
 * check that both keys exist, extract the save payload, and pair remote metadata with local
 * metadata to describe a conflict.
 */
using System;
using System.Collections.Generic;

using BrataRen.Framework.Core.App;
using BrataRen.Framework.SceneAttach;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.GameBackend;

using Object = System.Object;

using Debug = UnityEngine.Debug;

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// Save data is uploaded to the cloud about app state. It can be uploaded multiple times during the app or
    /// whenever the app is closed. The save from the last always been taken as the final save.
    /// </summary>
    public static class GGCloudHandler
    {
       #region Types

        /// <summary>
        /// Outcome codes handed to upload callbacks.
        /// </summary>
        public enum Result
        {
            Success,
            Fail_BackendException,
            Fail_DeactivedDevice,
            Fail_Serialization,
            Fail_NoRemoteData,
            Fail_MissingFiles,
            Fail_IO,
        }

        [Serializable]
        public class BackendResponse
        {
            /// <summary>
            /// Inside this class the name Result resolves to the nested class below, not the outer
            /// enum, so this field holds the parsed status and type of a backend error body.
            /// </summary>
            public Result result;
            [Serializable]
            public class Result
            {
                public string status;
                public string type;
            }
        }
       #endregion Types

       #region Constants

        /// <summary>
        /// Keys indicate what data is be saved and how it is saved.
        /// </summary>
        private const string SAVE_DATA_KEY = "save_data";
        private const string SAVE_METADATA_KEY = "save_metadata";

        /// <summary>
        /// If remote data doesn't have these keys, it means it is not a valid a save-data.
        /// </summary>
        private static readonly List<string> requiredRemoteDataKeys = new List<string>
        {
            SAVE_DATA_KEY, 
            SAVE_METADATA_KEY,
        };

        #endregion Constants

       #region Public API

        /// <summary>
        /// If there is no remote file, save from local. If there is a remote file, load it.
        /// </summary>
        /// <returns><c>true</c>, if remote save data was found, <c>false</c> otherwise.</returns>
        /// <param name="remoteData">Remote data.</param>
        public static bool HasRemoteSaveData(Dictionary<string, string> remoteData)
        {
            if (remoteData == null)
            {
                return false;
            }

            // Each required key must be present; values are not checked, so an empty save string
            // still counts.
            foreach (string key in requiredRemoteDataKeys)
            {
                if (!remoteData.ContainsKey(key))
                {
                    return false;
                }
            }

            return true;
        }

        public static void UploadSaveData(Dictionary<string, string> data, bool isPartial, Action<Result> callback)
        {
			IGameBackendService backendService = GGServices.GetGameBackendService();

            Debug.Log("[CloudSave] Uploading save data");

            string serializedData = GGJson.Serialize(data);
            // Null or empty serializer output is reported as Fail_Serialization, and nothing is
            // sent.
            if (String.IsNullOrEmpty(serializedData))
            {
                Debug.Log("[CloudSave] Save data couldn't be serialized");
                if (callback != null)
                {
                    callback(Result.Fail_Serialization);
                }
                return;
            }

			// Both setters share one signature, so the partial variant can be swapped in without
			// changing the call below.
			Action<string, string, Action, Action<GameBackendServiceException>> dataSetter = backendService.SetData;
			if (isPartial)
			{
				dataSetter = backendService.SetDataPartially;
				Debug.Log("[CloudSave] Doing a partial save.");
			}

			dataSetter(SAVE_DATA_KEY, serializedData, 
                () =>
                {
                    Debug.Log("[CloudSave] Save data is uploaded.");

                    // meta data
                    var metaData = CreateMetaData();

                    // Success for the whole upload is reported only once the metadata write also
                    // succeeds; a metadata failure yields Fail_BackendException or
                    // Fail_Serialization even though the save data was already stored.
                    UploadMetaData(metaData, result =>
                        {
                            if (callback != null)
                            {
                                callback(result);
                            }
                        });
                },
                (ex) =>
                {
                    // Certain backend error types are reported as Fail_DeactivedDevice, separately
                    // from ordinary failures.
                    var shouldDeactivatePlayer = ShouldDeactivatePlayer(ex);
                    if (shouldDeactivatePlayer)
                    {
                        Debug.LogError("[CloudSave] Fatal error. Deactivating device: " + ex);
                        if (callback != null)
                        {
                            callback(Result.Fail_DeactivedDevice);
                        }
                        return;
                    }

                    Debug.LogError("[CloudSave] Exception while setting data to backend: " + ex);
                    if (callback != null)
                    {
                        callback(Result.Fail_BackendException);
                    }
                });
        }

        public static bool ShouldDeactivatePlayer(GameBackendServiceException ex)
        {
            if (!String.IsNullOrEmpty(ex.rawAsJSON))
            {
                BackendResponse response = GGJson.Deserialize<BackendResponse>(ex.rawAsJSON);
                if (response != null)
                {
                    bool hasValidResult = response.result != null && !String.IsNullOrEmpty(response.result.type);
                    if (hasValidResult)
                    {
                        // Case-sensitive comparison against three error types; any other type, an
                        // empty body, a null parse result or a missing type returns false.
                        bool shouldDeactiveTheDevice = response.result.type.Equals("ERROR_GAME_DATA_NOT_FOUND") ||
                                                       response.result.type.Equals("ERROR_INVALID_PLAYER_ID") ||
                                                       response.result.type.Equals("ERROR_PLAYER_NOT_FOUND");
                        return shouldDeactiveTheDevice;
                    }
                }
            }

            return false;
        }

        public static String ExtractSaveDataFromRemoteData(Dictionary<string, string> remoteData)
        {
            // Returns null rather than throwing when the key is absent.
            if (!remoteData.ContainsKey(SAVE_DATA_KEY))
            {
                return null;
            }

            return remoteData[SAVE_DATA_KEY];
        }

        public static void UploadMetaData(GGSaveMetaData metaData, Action<Result> callback)
        {
            IGameBackendService backendService = GGServices.GetGameBackendService();

            Debug.Log("[CloudSave] Uploading meta data");

            string serializedData = GGJson.Serialize(metaData);
            // Only null output counts as failure here, unlike the null-or-empty check for save
            // data.
            if (serializedData == null)
            {
                Debug.Log("[CloudSave] Cloudn't serialize meta data");   
                if (callback != null)
                {
                    callback(Result.Fail_Serialization);
                }
                return;
            }

            // Metadata is always written in full, never partially.
            backendService.SetData(SAVE_METADATA_KEY, serializedData,
                () =>
                {
                    Debug.Log("[CloudSave] meta data is uploaded");
                    if (callback != null)
                    {
                        callback(Result.Success);
                    }
                },
                (ex) =>
                {
                    Debug.LogError("[CloudSave] Exception while getting metadata from backend: " + ex);
                    if (callback != null)
                    {
                        callback(Result.Fail_BackendException);
                    }
                });
        }

        public static GGSaveMetaData CreateMetaData()
        {
            // Uses local time, not UTC, and reads stars and dragon power from LevelDataManager at
            // call time.
            var metaData = new GGSaveMetaData
            {
                date = DateTime.Now,
                stars = LevelDataManager.TotalStarsEarned,
                dragonPower = LevelDataManager.GetTotalDragonPowerInAllCamps(),
                appVersion = GGApp.AppVersion
            };

            return metaData;
        }


        public static GGCloudSaveMismatch CreateMismatchData(Dictionary<string, string> remoteData)
        {
            // Null is returned when the metadata key is missing or its JSON parses to null.
            // Otherwise local metadata is built fresh for comparison, and the whole remote
            // dictionary is kept alongside it.
            if (!remoteData.ContainsKey(SAVE_METADATA_KEY))
            {
                return null;
            }

            GGSaveMetaData remoteMetaData = GGJson.Deserialize<GGSaveMetaData>(remoteData[SAVE_METADATA_KEY]);
            if (remoteMetaData == null)
            {
                return null;
            }

            var mismatchData = new GGCloudSaveMismatch
            {
                localMetadata = CreateMetaData(),
                remoteMetadata = remoteMetaData,
                remoteData = remoteData,
            };

            return mismatchData;
        }

       #endregion Public API


    }
}
