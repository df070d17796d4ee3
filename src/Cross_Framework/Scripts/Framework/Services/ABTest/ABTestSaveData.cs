/*
 * Persisted A/B test state. ABTestConfigData records when register was last called.
 * ABTestInstanceData describes the test and variant a user is in, with JSON names on every field.
 * The variant payload is kept as a JObject and can be read back as a JSON string or as a
 * dictionary. Both classes offer Clone to copy their values into a new object.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;


namespace BrataRen.Framework.Services.ABTest
{
    public class ABTestConfigData
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "lastRegisterCalledTimestamp")]
        public long lastRegisterCalledTimestamp;

        /// <summary>
        /// This is the only constructor, so each ABTestConfigData is created with an explicit
        /// timestamp.
        /// </summary>
        public ABTestConfigData(long i_lastRegisterCalledTimestamp)
        {
            this.lastRegisterCalledTimestamp = i_lastRegisterCalledTimestamp;
        }

        public ABTestConfigData Clone()
        {
            return new ABTestConfigData(this.lastRegisterCalledTimestamp);
        }
    }

    public class ABTestInstanceData
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "testKey")]
        public string TestKey;
        [Newtonsoft.Json.JsonProperty(PropertyName = "variantKey")]
        public string VariantKey;
        [Newtonsoft.Json.JsonProperty(PropertyName = "variantData")]
        public JObject VariantData;
        [Newtonsoft.Json.JsonProperty(PropertyName = "testStatus")]
        public string TestStatus;
        [Newtonsoft.Json.JsonProperty(PropertyName = "registerTimestamp")]
        public string RegisterTimestamp;
        [Newtonsoft.Json.JsonProperty(PropertyName = "leaveTimestamp")]
        public string LeaveTimestamp;
        /// <summary>
        /// Note the naming mismatch: the start and end timestamps are stored under the JSON names
        /// "startDate" and "endDate", not names ending in "Timestamp".
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "startDate")]
        public string TestStartTimestamp;
        [Newtonsoft.Json.JsonProperty(PropertyName = "endDate")]
        public string TestEndTimestamp;
        [Newtonsoft.Json.JsonProperty(PropertyName = "testInstanceStatus")]
        public string TestInstanceStatus;
        [Newtonsoft.Json.JsonProperty(PropertyName = "registerAppVersion")]
        public string RegisterAppVersion;
        [Newtonsoft.Json.JsonProperty(PropertyName = "registerBuildNumber")]
        public string RegisterBuildNumber;

        public ABTestInstanceData(string i_testKey, string i_variantKey, JObject i_variantData, string i_testStatus,
            string i_registerTimestamp, string i_leaveTimestamp, string i_testStartTimestamp, string i_testEndTimestamp, string i_testInstanceStatus,
            string i_registerAppVersion, string i_registerBuildNumber)
        {
            TestKey = i_testKey;
            VariantKey = i_variantKey;
            VariantData = i_variantData;
            TestStatus = i_testStatus;
            RegisterTimestamp = i_registerTimestamp;
            LeaveTimestamp = i_leaveTimestamp;
            TestEndTimestamp = i_testEndTimestamp;
            TestStartTimestamp = i_testStartTimestamp;
            TestInstanceStatus = i_testInstanceStatus;
            RegisterAppVersion = i_registerAppVersion;
            RegisterBuildNumber = i_registerBuildNumber;
        }

        [JsonIgnore]
        public string VariandDataAsStr
        {
            get
            {
                // JObject.ToString uses indented formatting by default, so the string spans
                // several lines.
                return (VariantData == null) ? null : VariantData.ToString();
            }
        }

        [JsonIgnore]
        public Dictionary<string, object> VariandDataAsDict
        {
            get
            {
                // The JObject is serialized and parsed again on every read, so each access returns
                // a new dictionary and editing it does not change VariantData. Nested objects and
                // arrays come back as Newtonsoft JObject and JArray values, not as nested
                // dictionaries.
                return (VariantData == null) ? null : JsonConvert.DeserializeObject<Dictionary<string, object>>(VariantData.ToString());
            }
        }

        /// <summary>
        /// VariantData is passed by reference, so the clone and the original share one JObject.
        /// Changing variant data through either one shows in both.
        /// </summary>
        public ABTestInstanceData Clone()
        {
            return new ABTestInstanceData(TestKey, VariantKey, VariantData, TestStatus,
                RegisterTimestamp, LeaveTimestamp, TestStartTimestamp, TestEndTimestamp, TestInstanceStatus,
                RegisterAppVersion, RegisterBuildNumber);
        }
    }

}
