/*
 * Stores and reads values in Unity PlayerPrefs, keeping objects as JSON strings through GGJson.
 * SetObject saves PlayerPrefs to disk right after each write.
 */
using System;
using UnityEngine;

namespace BrataRen.MergeDragons
{
    public static class GGPersistance
    {
        public static void Delete(string key)
        {
            PlayerPrefs.DeleteKey(key);
        }

        public static bool Has(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        public static T GetObject<T>(string key)
        {
            try
            {
                // A missing key yields null here, and GGJson turns null or unreadable JSON into
                // default(T).
                string obj = PlayerPrefs.GetString(key, null);

                return GGJson.Deserialize<T>(obj);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                return default(T);
            }
        }

        public static void SetObject(string key, object obj)
        {
            string jsonString = GGJson.Serialize(obj);

            PlayerPrefs.SetString(key, jsonString);
            PlayerPrefs.Save();
        }
    }
}
