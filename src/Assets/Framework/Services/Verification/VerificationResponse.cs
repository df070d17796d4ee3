/*
 * Shape of the verification server's JSON reply. The status and type fields are decoded from
 * strings by the custom converters, and ParseResponse also builds one directly as an Unknown-error
 * fallback.
 */
namespace BrataRen.Framework.Services.Verification
{
    using Newtonsoft.Json;

    public sealed class VerificationResponse
    {
        [JsonConverter(typeof(VerificationStatusConverter))]
        public VerificationStatus status;
        
        [JsonConverter(typeof(VerificationErrorConverter))]
        public VerificationErrorType type;
        
        public string message;
        
        public VerificationResponse(VerificationStatus status, VerificationErrorType type, string message)
        {
            this.message = message;
            this.status = status;
            this.type = type;
        }
    }
}
