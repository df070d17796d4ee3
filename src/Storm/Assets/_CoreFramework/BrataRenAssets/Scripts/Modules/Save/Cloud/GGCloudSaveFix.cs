/*
 * Sends a backend event asking the server to map this device to the user's ID, then reads the
 * nested result and reports through a callback whether the player counts as active. An accepted
 * answer sets a persisted flag, and a synced save also sends a migration analytics event. Flags
 * are stored in PlayerPrefs as the ints 0 and 1 and written to disk at once. GGCloudSaveManager
 * calls ApplyFix from its backend error handlers when ShouldApplyFix accepts the exception, and it
 * decides from the callback value whether to deactivate cloud sync.
 */
using System;
using GameSparks.Api.Requests;
using BrataRen.Framework.Services.Database;
using BrataRen.Framework.Services.GameBackend;
using BrataRen.MergeDragons;
using UnityEngine;

namespace BrataRen.MergeDragons
{
    public static class GGCloudSaveFix
    {
        /// <summary>
        /// PlayerPrefs key set to 1 once a mapping response is accepted: status and type both "ok"
        /// with both data flags present, or the mapping-not-required warning.
        /// </summary>
        private const string KEY_CLOUD_SAVE_FIX_APPLIED = "cloud_save_fix_applied";

        private const string KEY_SERVOGRAM_ID_MAPPED_ON_LAUNCH = "servogram_id_was_already_mapped_on_launch";

        /// <summary>
        /// Event key sent with the LogEventRequest; the server answers under ScriptData.
        /// </summary>
        private const string REQUEST_FIX_DEVICE_MAPPING = "fixDeviceMappings";
        /// <summary>
        /// Compared against result.type. Status and type are compared with String.Equals, so a null
        /// field throws and is handled by the catch below.
        /// </summary>
        private const string RESPONSE_TYPE_WARNING_MAPPING_NOT_REQUIRED = "WARNING_MAPPING_NOT_REQUIRED";
        private const string RESPONSE_TYPE_USER_DATA_NOT_FOUND = "ERROR_USER_DATA_NOT_FOUND";
        private const string RESPONSE_TYPE_OK = "ok";

        private static bool canApplyFix
        {
            get
            {
                return PlayerPrefs.GetInt(KEY_SERVOGRAM_ID_MAPPED_ON_LAUNCH, 0) == 1;
            }
        }

        private static bool didApplyFix
        {
            get
            {
                return PlayerPrefs.GetInt(KEY_CLOUD_SAVE_FIX_APPLIED, 0) == 1;
            }
        }

        public static void OnLaunch(IPersistencyService db)
        {
        }

        public static void OnSuccessfullRequest()
        {
        }

        /// <summary>
        /// Returns false for every exception, without inspecting it.
        /// </summary>
        public static bool ShouldApplyFix(GameBackendServiceException ex)
        {
            return false;
        }

        public static void ApplyFix(Action<bool> callback)
        {
            var request = new LogEventRequest();
            if (request != null)
            {

                Debug.Log("[CloudSave_DeviceMapping] Sending device mapping request");

                var _GGUser = GGServices.GetUserService();

                string servogramUserID = _GGUser.GetUserID();

                // The builder calls chain on one request: set the event key, attach the user ID
                // from the user service as the servogramUserID attribute, then send. The lambda
                // runs when the backend replies.
                request.SetEventKey(REQUEST_FIX_DEVICE_MAPPING).SetEventAttribute("servogramUserID", servogramUserID).Send((response) =>
                    {
                        Debug.Log("[CloudSave_DeviceMapping] Response: " + response.JSONString);
                        if (!response.HasErrors)
                        {
                            try
                            {
                                // Expects ScriptData.result to hold "status", "type" and "data".
                                // If result is missing, the null dereference on the next lines
                                // lands in the catch, which reports false.
                                var _result = response.ScriptData.GetGSData("result");
                                
                                string _scriptStatus = _result.GetString("status");
                                string _type = _result.GetString("type");

                                if (_scriptStatus.Equals(RESPONSE_TYPE_OK))
                                {
                                    if (_type.Equals(RESPONSE_TYPE_OK))
                                    {
                                        // Saved device to GS

                                        var _resultData = _result.GetGSData("data");

                                        // GetBoolean returns a nullable bool, so an absent
                                        // attribute reads as null and is not treated as false.
                                        bool? _dataSynced = _resultData.GetBoolean("dataSynced");
                                        bool? _isActive = _resultData.GetBoolean("isActive");

                                        // Both flags must be present. If either is missing,
                                        // nothing is persisted and control falls through to the
                                        // error report below, which passes false.
                                        if (_dataSynced != null && _isActive != null)
                                        {
                                            Debug.Log("[CloudSave_DeviceMapping] Successfully mapped devices");
                                            // The flag is persisted before the analytics work. If
                                            // the Android or Facebook calls throw, the flag stays
                                            // set while the catch still reports false.
                                            SetDidApplyFix(true);

                                            // Only a synced save triggers the migration event.
                                            // isActive alone decides the callback value.
                                            if ((bool)_dataSynced)
                                            {

                                                // Save exists on ServoGram and successfully mapped to AdobeGram
                                                // Track attempt to backup save data from Servo
                                                AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                                                // Gets the Android activity through UnityPlayer and
                                                // passes it to a static Java helper to read the
                                                // device's Android ID.
                                                AndroidJavaObject currentActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
                                                AndroidJavaClass utilityClass = new AndroidJavaClass("com.brataren.utilitylibrary.Utilities");
                                                string androidID = utilityClass.CallStatic<string>("GetAndroidID", currentActivity);

                                                string accessToken = GGServices.GetFacebookAdapter().GetCurrentAccessToken();

                                                // A missing Facebook token is sent as an empty
                                                // string so the analytics call always gets a string.
                                                if(accessToken == null)
                                                {
                                                    accessToken = string.Empty;
                                                }

                                                GGAnalyticsHelper.SendCloudMigrateEvent(androidID, accessToken);
                                            }
                                            

                                            if (callback != null)
                                            {
                                                // The caller receives isActive, not dataSynced. For
                                                // example, dataSynced=true with isActive=false still
                                                // persists the flag but makes the manager deactivate
                                                // the device.
                                                callback((bool)_isActive);
                                            }
                                            return;
                                        }

                                    }
                                    else if (_type.Equals(RESPONSE_TYPE_WARNING_MAPPING_NOT_REQUIRED))
                                    {
                                        Debug.Log("[CloudSave_DeviceMapping] Mapping is not required");
                                        // Treated the same as a successful mapping: the flag is
                                        // persisted and the player counts as active.
                                        SetDidApplyFix(true);
                                        if (callback != null)
                                        {
                                            callback(true);
                                        }
                                        return;
                                    }
                                }

                                // Reached when status is not "ok", when type matches neither known
                                // value, or when type is "ok" but a data flag is missing.
                                Debug.Log("[CloudSave_DeviceMapping] Error with response");
                                if (callback != null)
                                {
                                    callback(false);
                                }

                            }
                            catch (Exception ex)
                            {
                                // Any exception during parsing or the analytics work ends here
                                // with false. An exception thrown by the callback itself also ends
                                // here.
                                Debug.LogError("[CloudSave_DeviceMapping] Exception while parsing response: " + ex);
                                if (callback != null)
                                {
                                    callback(false);
                                }
                            }

                        }
                        else {
                            // The backend flagged the response itself, so no script data is read.
                            Debug.Log("[CloudSave_DeviceMapping] Response has errors: " + response.JSONString);
                            if (callback != null)
                            {
                                callback(false);
                            }
                        }
                    }
                );
            }
            else
            {
                Debug.Log("[CloudSave_DeviceMapping] GS request is null");
                if (callback != null)
                {
                    callback(false);
                }
            }
        }

        private static void SetCanApplyFix(bool val)
        {
            PlayerPrefs.SetInt(KEY_SERVOGRAM_ID_MAPPED_ON_LAUNCH, val ? 1 : 0);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// PlayerPrefs.Save writes at once so the flag survives a crash before Unity's own write.
        /// </summary>
        private static void SetDidApplyFix(bool val)
        {
            PlayerPrefs.SetInt(KEY_CLOUD_SAVE_FIX_APPLIED, val ? 1 : 0);
            PlayerPrefs.Save();
        }


        private static bool IsUserDataNotFoundException(GameBackendServiceException ex)
        {
            if(ex.rawAsJSON != null && ex.rawAsJSON.Length > 0)
            {
                GGCloudHandler.BackendResponse backendResponse = GGJson.Deserialize<GGCloudHandler.BackendResponse>(ex.rawAsJSON);

                if(backendResponse != null && backendResponse.result != null && backendResponse.result.type != null && backendResponse.result.type.Length > 0) {
                    return backendResponse.result.type.Equals(RESPONSE_TYPE_USER_DATA_NOT_FOUND);
                }
            }

            return false;
        }
    }
}
