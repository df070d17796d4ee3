/*
 * Immutable error type and message handed to the verification callback, built from either an HTTP
 * failure or the server's response.
 */
namespace BrataRen.Framework.Services.Verification
{
    public sealed class VerificationError
    {
        public readonly VerificationErrorType type;
        public readonly string message;
		
        public VerificationError(VerificationErrorType type, string message)
        {
            this.type = type;
            this.message = message;
        }
    }
}
