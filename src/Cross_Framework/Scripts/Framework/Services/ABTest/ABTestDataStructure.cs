/*
 * Keeps a user's A/B test record: the test instance they are in now and a list of instances they
 * have left. Each history entry holds the test and variant keys, plus the timestamp, app version
 * and build number for both joining and leaving. A history entry can be built field by field, or
 * from a live ABTestInstanceData plus the leave details. Clone copies every field into a new
 * entry.
 */
using BrataRen.Framework.Core;
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace BrataRen.Framework.Services.ABTest
{
    /// <summary>
    /// Neither field is initialized here, so both start as null until something assigns them.
    /// </summary>
    internal class ABTestUserData
    {
        public ABTestInstanceData currentInstance;
        public List<ABTestInstanceHistoryData> historyData;
    }

    internal class ABTestInstanceHistoryData
    {
        public string TestKey;
        public string VariantKey;
        public string RegisterTimestamp;
        public string RegisterAppVersion;
        public string RegisterBuildNumber;
        public string LeaveTimestamp;
        public string LeaveAppVersion;
        public string LeaveBuildNumber;

        /// <summary>
        /// A parameterless constructor lets a serializer such as Newtonsoft.Json create an empty
        /// entry and fill its fields afterwards.
        /// </summary>
        public ABTestInstanceHistoryData() { }

        public ABTestInstanceHistoryData(string i_testKey, string i_variantKey, string i_registerTimestamp, string i_registerAppVersion, string i_registerBuildNumber, string i_leaveTimestamp, string i_leaveAppVersion, string i_leaveBuildNumber)
        {
            TestKey = i_testKey;
            VariantKey = i_variantKey;
            RegisterTimestamp = i_registerTimestamp;
            RegisterAppVersion = i_registerAppVersion;
            RegisterBuildNumber = i_registerBuildNumber;
            LeaveTimestamp = i_leaveTimestamp;
            LeaveAppVersion = i_leaveAppVersion;
            LeaveBuildNumber = i_leaveBuildNumber;
        }

        /// <summary>
        /// Copies the register-side fields from the instance and takes the leave-side fields from
        /// the arguments. When i_testInstance is null nothing is assigned, so every field stays
        /// null, including the leave values that were passed in.
        /// </summary>
        public ABTestInstanceHistoryData(ABTestInstanceData i_testInstance, string i_leaveTimstamp, string i_leaveAppVersion, string i_leaveBuildNumber)
        {
            if (i_testInstance != null)
            {
                this.TestKey = i_testInstance.TestKey;
                this.VariantKey = i_testInstance.VariantKey;
                this.RegisterTimestamp = i_testInstance.RegisterTimestamp;
                this.RegisterAppVersion = i_testInstance.RegisterAppVersion;
                this.RegisterBuildNumber = i_testInstance.RegisterBuildNumber;
                this.LeaveTimestamp = i_leaveTimstamp;
                this.LeaveAppVersion = i_leaveAppVersion;
                this.LeaveBuildNumber = i_leaveBuildNumber;
            }
        }

        /// <summary>
        /// Every field is a string, which is immutable, so the copy shares no mutable state with
        /// the original.
        /// </summary>
        public ABTestInstanceHistoryData Clone()
        {
            return new ABTestInstanceHistoryData(TestKey, VariantKey, RegisterTimestamp, RegisterAppVersion, RegisterBuildNumber, LeaveTimestamp, LeaveAppVersion, LeaveBuildNumber);
        }
    }

}
