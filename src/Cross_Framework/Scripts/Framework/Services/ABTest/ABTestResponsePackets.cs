/*
 * Response objects for A/B test requests, with their fields mapped to JSON names. The shared base
 * reads "status" from the payload. It also gives each object a new GUID key and a TimeUtils epoch
 * timestamp, and JsonIgnore keeps both out of the JSON. Subclasses add a registered test instance,
 * an error code and message, a test status, or a test key with its instance status.
 */
using BrataRen.Framework.Core;
using System;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace BrataRen.Framework.Services.ABTest
{

    internal abstract class BaseResponse
    {
        [JsonProperty(PropertyName = "status")]
        public string ResponseStatus;

        [JsonIgnore]
        public string ResponseKey;

        [JsonIgnore]
        public long ResponseTimestamp;

        /// <summary>
        /// This runs for every subclass, including when Newtonsoft.Json builds one from a payload.
        /// The key and timestamp therefore describe the local object's creation, not anything sent
        /// by the server.
        /// </summary>
        protected BaseResponse()
        {
            ResponseKey = Guid.NewGuid().ToString();
            ResponseTimestamp = TimeUtils.GetEpochTimestamp();
        }
    }

    internal class RegisterResponse : BaseResponse
    {
        /// <summary>
        /// There is no JsonProperty attribute here, so Newtonsoft.Json maps this field under its
        /// own name, "TestData".
        /// </summary>
        public ABTestInstanceData TestData;

        public RegisterResponse() { }
        public RegisterResponse(ABTestInstanceData i_testData)
        {
            TestData = i_testData;
        }
    }

    internal class ErrorResponse : BaseResponse
    {
        [JsonProperty(PropertyName = "errorCode")]
        public int ErrorCode;

        [JsonProperty(PropertyName = "errorMessage")]
        public string ErrorMessage;
    }

    internal class GetTestStatusResponse : BaseResponse
    {
        [JsonProperty(PropertyName = "testStatus")]
        public string TestStatus;
    }

    internal class NotifyStatusResponse : BaseResponse
    {
        [JsonProperty(PropertyName = "testKey")]
        public string TestKey;

        [JsonProperty(PropertyName = "testInstanceStatus")]
        public string TestInstanceStatus;
    }
}
