/*
 * Sends the three A/B test API calls over HTTP. Each call turns its request into JSON, builds an
 * endpoint from the environment's base address plus a path that may contain the test key, and
 * sends it through an HttpAdapterUnityImpl. Every response goes through checkIfErrorResponse
 * first. If that returns an ErrorResponse, the error handler receives it with the raw error
 * payload. Otherwise the success handler receives the parsed response with the raw response text.
 */
using System;
using System.Text;

using Newtonsoft.Json;

using BrataRen.Framework.CoroutineController;
using BrataRen.Framework.Http;
using BrataRen.Framework.Logger;
using BrataRen.Framework.Core;
using BrataRen.Framework.Core.App;


namespace BrataRen.Framework.Services.ABTest
{
	/// <summary>
	/// Its handlers run from the HTTP adapter's callback, not within the calling method.
	/// </summary>
	internal class BrataRenABTestAPIAdapter : IABTestAPIAdapter
	{
		private readonly IHttpAdapter httpAdapter;
		private readonly LogWriter logger = GGLogger.GetLogWriter(typeof(BrataRenABTestAPIAdapter), false);
		
		public BrataRenABTestAPIAdapter ()
		{
			ICoroutineController controller = new CoroutineContollerImpl();
			httpAdapter = new HttpAdapterUnityImpl(controller, 15f);
		}
		
		public void Register (RegisterRequest i_request, ABTestServiceConsts.InternalRegisterSuccessHandler i_successHandler, ABTestServiceConsts.InternalRegisterErrorHandler i_errorHandler)
		{
			FixRequestPlatform (i_request);

			string requestAsJsonString = JsonConvert.SerializeObject (i_request);
			// An empty JSON string gives a null body.
			byte[] requestAsByteArray = !string.IsNullOrEmpty (requestAsJsonString) ? System.Text.Encoding.UTF8.GetBytes(requestAsJsonString) : null;
			string registerURL = getRegisterURL ();
			
			logger.Info ("Calling ABTest service <POST> \"register\" \n\t-Endpoint: " + registerURL + "\n\t-Data: " + requestAsJsonString);
			
			httpAdapter.Post(registerURL, requestAsByteArray,
			                      delegate(String i_responseAsText, HttpError i_httpError, byte[] i_responseAsBytes, String i_errorPayload) 
			                      {
				logger.Info ("Response to ABTest service \"register\" " +
				             "\n\t-Endpoint: " + registerURL + 
				             "\n\t-ResponseText: " + i_responseAsText +
				             "\n\t-HttpError: " + i_httpError +
				             "\n\t-ErrorPayload: " + i_errorPayload);

				ErrorResponse errorResponse = checkIfErrorResponse (i_responseAsText, i_httpError, i_errorPayload);

				if (errorResponse != null) {
					// The error payload, not the response text, is passed as the raw message.
					i_errorHandler.Invoke (errorResponse, i_errorPayload);
				}
				else {
					// The register body is the test instance itself, so the RegisterResponse and
					// its ok status are built here.
					ABTestInstanceData testData = JsonConvert.DeserializeObject<ABTestInstanceData> (i_responseAsText);
					RegisterResponse response = new RegisterResponse ();
					response.ResponseStatus = "ok";
					response.TestData = testData;
					
					i_successHandler.Invoke (response, i_responseAsText);
				}
			});
		}
		
		public void NotifyStatus (NotifyStatusRequest i_request, ABTestServiceConsts.InternalNotifyStatusSuccessHandler i_successHandler, ABTestServiceConsts.InternalNotifyStatusErrorHandler i_errorHandler)
		{
			FixRequestPlatform (i_request);

			// The test key goes into the URL path; NotifyStatusRequest excludes it from the JSON
			// body.
			string notifyStatusURL = getNotifyStatusURL (i_request.TestKey);
			string requestAsJsonString = JsonConvert.SerializeObject (i_request);
			byte[] requestAsByteArray = !string.IsNullOrEmpty (requestAsJsonString) ? System.Text.Encoding.UTF8.GetBytes(requestAsJsonString) : null;

			logger.Info ("Calling ABTest service <POST> \"notify-status\" \n\t-Endpoint: " + notifyStatusURL + "\n\t-Data: " + requestAsJsonString);
			
			httpAdapter.Post(notifyStatusURL, requestAsByteArray,
			                      delegate(String i_responseAsText, HttpError i_httpError, byte[] i_responseAsBytes, String i_errorPayload) 
			                      {
				logger.Info ("Response to ABTest service \"notify-status\" " +
				             "\n\t-Endpoint: " + notifyStatusURL + 
				             "\n\t-ResponseText: " + i_responseAsText +
				             "\n\t-HttpError: " + i_httpError +
				             "\n\t-ErrorPayload: " + i_errorPayload);

				ErrorResponse errorResponse = checkIfErrorResponse (i_responseAsText, i_httpError, i_errorPayload);
				
				if (errorResponse != null) {
					i_errorHandler.Invoke (errorResponse, i_errorPayload);
				}
				else {
					NotifyStatusResponse response = JsonConvert.DeserializeObject<NotifyStatusResponse> (i_responseAsText);
					
					i_successHandler.Invoke (response, i_responseAsText);
				}
			});
		}
		
		public void GetTestStatus (GetTestStatusRequest i_request, ABTestServiceConsts.InternalGetTestStatusSuccessHandler i_successHandler, ABTestServiceConsts.InternalGetTestStatusErrorHandler i_errorHandler)
		{
			FixRequestPlatform (i_request);

			string getTestStatusURL = getGetTestStatusURL (i_request.TestKey);
			string requestAsJsonString = JsonConvert.SerializeObject (i_request);

			logger.Info ("Calling ABTest service <GET> \"get-test-status\" \n\t-Endpoint: " + getTestStatusURL);
			
			// A GET carries no body, so the request is only turned into a URL.
			httpAdapter.Get(getTestStatusURL,
			                     delegate(String i_responseAsText, HttpError i_httpError, byte[] i_responseAsBytes, String i_errorPayload) 
			                     {
				logger.Info ("Response to ABTest service \"get-test-status\" " +
				             "\n\t-Endpoint: " + getTestStatusURL + 
				             "\n\t-ResponseText: " + i_responseAsText +
				             "\n\t-HttpError: " + i_httpError +
				             "\n\t-ErrorPayload: " + i_errorPayload);

				ErrorResponse errorResponse = checkIfErrorResponse (i_responseAsText, i_httpError, i_errorPayload);
				
				if (errorResponse != null) {
					i_errorHandler.Invoke (errorResponse, i_errorPayload);
				}
				else {
					// The response is parsed as GetTestStatusResponse only after
					// checkIfErrorResponse has accepted the same text as an ABTestInstanceData.
					GetTestStatusResponse response = JsonConvert.DeserializeObject<GetTestStatusResponse> (i_responseAsText);
					
					i_successHandler.Invoke (response, i_responseAsText);
				}
			}, false);
		}
		
		// private
		private static string getAPIEndpoint ()
		{
			// Only STAGING and PRODUCTION get a base address; any other environment gives null,
			// and concatenating null leaves just the path, e.g. "/v2/register".
			string ret;
			
			switch (GGApp.Environment) {
				case GGEnvironment.UNKNWON:
					ret = null;
				break;
				case GGEnvironment.STAGING:
				case GGEnvironment.PRODUCTION:
					ret = "https://ab.abtest-service.example";
				break;
				default:
					ret = null;
				break;
			}
			
			return ret;
		}
		
		private static string getRegisterURL ()
		{
			return getAPIEndpoint () + "/v2/register";
		}
		
		private static string getNotifyStatusURL (string i_testKey)
		{
			// E.g. test key "t1" gives the base address followed by "/v2/test/t1/notify-status".
			return string.Format(getAPIEndpoint () + "/v2/test/{0}/notify-status", i_testKey);
		}
		
		private static string getGetTestStatusURL (string i_testKey)
		{
			return string.Format(getAPIEndpoint () + "/v2/test/{0}", i_testKey);
		}

		private static void FixRequestPlatform (BaseRequest i_request)
		{
		}

		/// <summary>
		/// Returns null only when there is no HTTP error and the body parses to a non-null
		/// ABTestInstanceData. Every other case yields an ErrorResponse, with ErrorCode -1 unless
		/// it is parsed from the error payload.
		/// </summary>
		private static ErrorResponse checkIfErrorResponse (string i_responseText, HttpError i_httpError, string i_errorPayload)
		{
			ErrorResponse response = null;
			
			if (i_httpError != HttpError.NoError) {
				if (!String.IsNullOrEmpty (i_errorPayload)) {
					try {
						response = JsonConvert.DeserializeObject<ErrorResponse> (i_errorPayload);
					}
					catch (Exception) {
						response = new ErrorResponse ();
						response.ResponseStatus = "error";
						response.ErrorCode = -1;
						// When the error payload is not valid JSON, the message is the response
						// text, not the payload.
						response.ErrorMessage = i_responseText;
					}
				}
				else {
					response = new ErrorResponse ();
					response.ResponseStatus = "error";
					response.ErrorCode = -1;
					response.ErrorMessage = "UNKNOWN";
				}
			}
			else if (!String.IsNullOrEmpty (i_responseText)) {
				ABTestInstanceData testData = null;
				try {
					// The check uses ABTestInstanceData for every endpoint, including
					// notify-status and get-test-status.
					testData = JsonConvert.DeserializeObject<ABTestInstanceData> (i_responseText);
				}
				catch (Exception) {
					testData = null;
				}
				
				if (testData == null) {
					response = new ErrorResponse ();
					response.ResponseStatus = "error";
					response.ErrorCode = -1;
					response.ErrorMessage = "INVALID_JSON";
				}
				else {
					response = null;
				}
			}
			else {
				// A successful HTTP status with an empty body counts as INVALID_JSON.
				response = new ErrorResponse ();
				response.ResponseStatus = "error";
				response.ErrorCode = -1;
				response.ErrorMessage = "INVALID_JSON";
			}
			
			return response;
		}
	}
}
