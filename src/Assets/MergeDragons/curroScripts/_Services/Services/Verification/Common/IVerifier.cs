/*
 * Receipt verification contract: Verify reports success and a VerificationError through
 * VerificationHandler, receipts can be built from string dictionaries, and GetApiUrl returns the
 * endpoint.
 */
using System.Collections.Generic;


namespace BrataRen.Framework.Services.Verification
{
    public enum VerificationStatus
    {
        Ok,
        Error
    }

    /// <summary>
    /// None is 0, the default value.
    /// </summary>
    public enum VerificationErrorType
    {
        None,
        Unknown,
        Http,
        Timeout,
        Server,
        Service,
        WrongBundleId,
        WrongProductId,
        InvalidReceipt
    }

    public delegate void VerificationHandler(bool isSuccessfull, VerificationError error);

    public interface IVerifier
    {
        void Verify(IReceipt i_receipt, VerificationHandler i_callback, string i_payload = null);

        IReceipt createReceiptFromDictionary(Dictionary<string, string> i_dict);

        string GetApiUrl();
    }
}
