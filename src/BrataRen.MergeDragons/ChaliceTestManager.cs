/*
 * Holds chalice settings that arrive as an A/B test value and persists them as JSON under one
 * store key, so the game can read them back later. SetChaliceData validates and writes the value,
 * then clears the cache. GetChaliceData lazily reads and deserializes the stored JSON and keeps
 * the result in a static field. Each public getter returns the test value when the stored data has
 * it. Otherwise it falls back to a default: an energy storage amount, that amount plus 8, or the
 * caller's value.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace BrataRen.MergeDragons
{
    /// <summary>
    /// Each field is nullable or a reference, so a test can override only some settings; a missing
    /// field stays null and its getter uses the default.
    /// </summary>
    public class ChaliceTestData
    {
        public int? chaliceCap;
        public int? startingChaliceCount;
        public int? chaliceRefreshDurationSeconds;
        public Dictionary<string, int> chaliceCostByLevelId;
    }

    public class ChaliceTestManager
    {
        /// <summary>
        /// Shared by every getter; null means "not loaded yet" or "nothing stored".
        /// </summary>
        private static ChaliceTestData chaliceDataCached = null;

        public static ChaliceTestData GetChaliceData()
        {
            if(chaliceDataCached != null)
            {
                return chaliceDataCached;
            }

            var chaliceDataJson = GGServices.GetDB().GetString("sttg/chalicedata");
            // Nothing is cached on this path, so every later call reads the store again until data
            // is written.
            if(string.IsNullOrEmpty(chaliceDataJson))
            {
                return null;
            }

            // A parse failure yields null here, which leaves the cache empty.
            chaliceDataCached = Deserialize(chaliceDataJson);
            return chaliceDataCached;
        }

        public static void SetChaliceData(object abDatumValue)
        {
            // Only a JObject is accepted; any other runtime type is treated as invalid and nothing
            // is written.
            var abTestData = ParseData(abDatumValue);
            if (abTestData == null)
            {
                Debug.Log("[CHALICE] Invalid chalice data received from ab test");
                return;
            }

            GGServices.GetDB().SetString("sttg/chalicedata", Serialize(abTestData), true);
            // Clearing the cache forces the next GetChaliceData to reload the newly written JSON
            // instead of returning stale values.
            chaliceDataCached = null;
        }

        public static int GetChaliceCap()
        {
            if (HasChaliceData())
            {
                var chaliceCap = GetChaliceData().chaliceCap;
                if (chaliceCap != null)
                {
                    return (int)chaliceCap;
                }
            }

            return Globals.CurrencyBaseStorageAmounts[CurrencyID.Energy];
        }

        public static int GetChaliceStartingCount()
        {
            if (HasChaliceData())
            {
                var startingCount = GetChaliceData().startingChaliceCount;
                if (startingCount != null)
                {
                    return (int)startingCount;
                }
            }

            // The default start is 8 above the base energy cap, so a base of 100 gives 108.
            return Globals.CurrencyBaseStorageAmounts[CurrencyID.Energy] + 8;
        }

        public static int GetChaliceRefreshDurationInSeconds(int defaultDuration)
        {
            if(HasChaliceData())
            {
                var refreshDuration = GetChaliceData().chaliceRefreshDurationSeconds;
                if(refreshDuration != null)
                {
                    return (int)refreshDuration;
                }
            }

            return defaultDuration;
        }

        public static int GetChaliceCostForLevel(string levelId, int defaultCost)
        {
            if(HasChaliceData())
            {
                var data = GetChaliceData();
                // Levels not in the map, or a map missing from the JSON, fall through to the
                // caller's default cost.
                if(data.chaliceCostByLevelId != null && data.chaliceCostByLevelId.ContainsKey(levelId))
                {
                    return data.chaliceCostByLevelId[levelId];
                }
            }

            return defaultCost;
        }

        private static ChaliceTestData ParseData(object abTestData)
        {
            var jObject = abTestData as JObject;
            if(jObject == null)
            {
                return null;
            }

            return jObject.ToObject<ChaliceTestData>();
        }

        private static string Serialize(ChaliceTestData data)
        {
            try
            {
                return JsonConvert.SerializeObject(data);
            }
            catch(Exception e)
            {
                Debug.LogError("[CHALICE] Exception while serializing chalice data: " + e);
                return null;
            }
        }

        private static ChaliceTestData Deserialize(string chaliceDataString)
        {
            try
            {
                return JsonConvert.DeserializeObject<ChaliceTestData>(chaliceDataString);
            }
            catch(Exception e)
            {
                Debug.LogError("[CHALICE] Exception while deserialing chalice data: " + e);
                return null;
            }
        }

        private static bool HasChaliceData()
        {
            // This triggers the load, so the first getter call may deserialize from the store.
            return GetChaliceData() != null;
        }
    }
}
