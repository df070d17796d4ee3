/*
 * Json.NET converters that turn the verification server's status and error strings into enum
 * values when a VerificationResponse is deserialized. Both are read-only: with CanWrite false,
 * Json.NET uses its default handling when serializing these enums and never calls WriteJson.
 */
namespace BrataRen.Framework.Services.Verification
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System;
    using System.Collections.Generic;

    class VerificationErrorConverter : JsonConverter
    {
        /// <summary>
        /// Server error codes matched by exact, case-sensitive string; the generic ERROR code maps
        /// to Unknown just like any unlisted code.
        /// </summary>
        private static Dictionary<string, VerificationErrorType> errorMap = new Dictionary<string, VerificationErrorType>()
        {
            {"ERROR",               VerificationErrorType.Unknown       },
            {"SERVER_ERROR",        VerificationErrorType.Server        },
            {"SERVICE_ERROR",       VerificationErrorType.Service       },
            {"INVALID_RECEIPT",     VerificationErrorType.InvalidReceipt},
            {"WRONG_BUNDLE_ID",     VerificationErrorType.WrongBundleId },
            {"WRONG_PRODUCT_ID",    VerificationErrorType.WrongProductId}
        };
        
        public override bool CanWrite
        {
            get
            {
                return false;
            }
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(VerificationErrorType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A non-string token yields null here through the as cast.
            string errorString = reader.Value as string;   

            VerificationErrorType type;
            // An unlisted code such as WRONG_USER falls through to Unknown, never to None.
            if (errorMap.TryGetValue(errorString, out type))
            {
                return type;
            }
            
            return VerificationErrorType.Unknown;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }
    }
    
    class VerificationStatusConverter : JsonConverter
    {
        private const string STATUS_OK = "OK";
		private const string STATUS_ERROR = "ERROR";

        public override bool CanWrite
        {
            get
            {
                return false;
            }
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(VerificationStatus);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            string statusString = reader.Value as string;

            // Only the exact string OK counts as success; ok, a number or any other value becomes
            // Error.
            if (statusString == STATUS_OK)
            {
                return VerificationStatus.Ok;
            }
			else
			{
            	return VerificationStatus.Error;
			}
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }
    }
}
