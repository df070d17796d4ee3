/*
 * Validates a purchase receipt, posts it as UTF-8 JSON to the subclass's endpoint and reports the
 * outcome through one callback. Verify rejects incomplete receipts synchronously by throwing.
 * Otherwise the HTTP adapter's callback maps transport failures to client errors, parses the body,
 * and reports success only for an OK status. Subclasses supply the URL and the
 * dictionary-to-receipt mapping, and can override validation and the payload.
 */
namespace BrataRen.Framework.Services.Verification
{
    using BrataRen.Framework.CoroutineController;
    using BrataRen.Framework.Http;
	using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Text;
    using UnityEngine;
    
    public abstract class VerifierAbstract : IVerifier
    {
        /// <summary>
        /// This is an instance field initializer, so it already holds 15 when the coroutine
        /// constructor body reads it. Callers passing their own adapter choose their own timeout,
        /// as VerifierFactory does with 5 seconds.
        /// </summary>
        private float VERIFIER_HTTP_TIMEOUT = 15f;

        private delegate void RequestHandler(bool isSuccessfull, string responseText, VerificationErrorType clientError);

        private readonly IHttpAdapter httpAdapter;
        
        public VerifierAbstract(IHttpAdapter httpAdapter)
        {
            this.httpAdapter = httpAdapter;
        }
        
        /// <summary>
        /// Builds a Unity HTTP adapter driven by the given coroutine controller.
        /// </summary>
        public VerifierAbstract(ICoroutineController coroutineController)
        {
			httpAdapter = new HttpAdapterUnityImpl(coroutineController, VERIFIER_HTTP_TIMEOUT);
        }

        /// <summary>
        /// An invalid receipt throws ArgumentException before any request, so callers must catch it
        /// rather than wait for the callback. A null callback means results are only logged, and
        /// the revenue event is sent only when non-empty.
        /// </summary>
        public void Verify(IReceipt i_receipt, VerificationHandler i_callback, string i_serverRevenueEvent=null)
        {
            if (!IsReceiptValid(i_receipt))
            {
                throw new ArgumentException("[IappVerifier] Receipt is not valid");
            }

            var payload = GeneratePayload(i_receipt);
			
			// Added after GeneratePayload, so an override that already put this key in would make
			// Dictionary.Add throw.
			payload.Add("sdkVersion", "2.0.1");

            if (!string.IsNullOrEmpty(i_serverRevenueEvent))
            {
                payload.Add("serverRevenueEvent", i_serverRevenueEvent);
            }

            var data = EncodePayload(payload);

            // Any HttpError other than None counts as a transport failure; in that case the body
            // is ignored and never parsed.
            httpAdapter.Post(GetApiUrl(), data, (i_responseAsText, i_httpError, i_responseAsBytes, i_errorPayload) =>
            {
                if (i_httpError != HttpError.None)
                {
                    VerificationError error = GenerateClientError(i_httpError);

                    Debug.Log("[IappVerifier] Verification got communication error: " + error.message);

                    if (i_callback != null)
                    {
                        i_callback(isSuccessfull: false, error: error);
                    }
                }
                else
                {
                    // ParseResponse neither returns null nor throws; a malformed body comes back
                    // as status Error with type Unknown.
                    VerificationResponse response = ParseResponse(i_responseAsText);

                    if (response.status == VerificationStatus.Ok)
                    {
                        Debug.Log("[IappVerifier] Verification successfull.");

                        if (i_callback != null)
                        {
                            i_callback(isSuccessfull: true, error: null);
                        }
                    }
                    else
                    {
                        VerificationError error = GenerateServerError(response);

                        Debug.Log("[IappVerifier] Verification got server error: " + error.message);

                        if (i_callback != null)
                        {
                            i_callback(isSuccessfull: false, error: error);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// All six base fields must be non-null and non-empty; the signature is not checked. An
        /// empty string that GetReceiptValue returned for a missing key fails here.
        /// </summary>
        protected virtual bool IsReceiptValid(IReceipt receipt)
        {
            return !string.IsNullOrEmpty(receipt.appId) 
                && !string.IsNullOrEmpty(receipt.appVersion) 
                && !string.IsNullOrEmpty(receipt.bundleId)
                && !string.IsNullOrEmpty(receipt.productId)
                && !string.IsNullOrEmpty(receipt.receipt)
                && !string.IsNullOrEmpty(receipt.userId);
        }

        /// <summary>
        /// Sends these six fields; Verify then adds the SDK version and the optional revenue event.
        /// </summary>
        protected virtual Dictionary<string, string> GeneratePayload(IReceipt receipt)
        {
            return new Dictionary<string, string>()
            {
                {"appId", receipt.appId},
                {"userId", receipt.userId},
                {"receipt", receipt.receipt},
                {"bundleId", receipt.bundleId},
                {"productId", receipt.productId},
                {"appVersion", receipt.appVersion}
            };

        }

        public abstract string GetApiUrl();
        
        /// <summary>
        /// Serializes the dictionary as a flat JSON object of string pairs and returns its UTF-8
        /// bytes as the POST body.
        /// </summary>
        private byte[] EncodePayload(Dictionary<string, string> payloadDictionary)
        {
            var data = JsonConvert.SerializeObject(payloadDictionary);
            return Encoding.UTF8.GetBytes(data);
        }
        
        /// <summary>
        /// Timeout maps to Timeout, Client to Http, and every other HttpError to Unknown.
        /// </summary>
        private VerificationError GenerateClientError(HttpError httpError)
        {
            if (httpError == HttpError.Timeout)
            {
                return new VerificationError(type: VerificationErrorType.Timeout, message: "[IappVerifier] The request has timed out");
            }
            else if (httpError == HttpError.Client)
            {
                return new VerificationError(type: VerificationErrorType.Http, message: "[IappVerifier] There was an error in WWW");
            }
            
            return new VerificationError(type: VerificationErrorType.Unknown, message: "[IappVerifier] An unknown happened in client sdk");
        }

        private VerificationError GenerateServerError(VerificationResponse response)
        {
            return new VerificationError(type: response.type, message: response.message);
        }

        /// <summary>
        /// Deserializes the reply and treats status Error with type None as malformed. That case, a
        /// deserialization exception, or a null result (which throws on the status check) all
        /// become an Error response of type Unknown whose message contains the raw text.
        /// </summary>
        protected VerificationResponse ParseResponse(string responseText)
        {
            VerificationResponse response = null;

            try
            {
                response = JsonConvert.DeserializeObject<VerificationResponse>(responseText);

                if (response.status == VerificationStatus.Error && response.type == VerificationErrorType.None)
                {
                    throw new ArgumentException("Status is error, but error type is invalid");
                }
            }
            catch (Exception e)
            {
                response = new VerificationResponse(
                    status: VerificationStatus.Error,
                    type: VerificationErrorType.Unknown,
                    message: "[IappVerifier] Invalid json: " + responseText + ", inner ex: " + e.Message
                );
            }

            return response;
        }

		/// <summary>
		/// Returns the stored value, or string.Empty when the key is absent. Only a required key
		/// logs its absence, and neither case throws.
		/// </summary>
		protected string GetReceiptValue(Dictionary<string, string> dict, string receiptKey, bool optional = false)
		{
			string valueToSet = string.Empty;

			if (!dict.ContainsKey(receiptKey))
			{
				if(!optional)
				{
					Debug.Log("[IappVerifier] '" + receiptKey + "' key does not exists in dictionary.");
				}
			}
			else
			{
				valueToSet = dict[receiptKey];
			}

			return valueToSet;
		}

        public abstract IReceipt createReceiptFromDictionary(Dictionary<string, string> dict);
    }
}
