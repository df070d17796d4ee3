/*
 * Offers the same three adapter calls with no network traffic. Each call turns its request into
 * JSON and builds a mock URL only to log it at a custom level. It then calls the error handler at
 * once, synchronously, with a new ErrorResponse and a null raw message, so the service always
 * takes its error paths.
 */
using Newtonsoft.Json;

using BrataRen.Framework.Logger;
using BrataRen.Framework.Core;
using BrataRen.Framework.Core.App;

namespace BrataRen.Framework.Services.ABTest
{
	internal class MockABTestAPIAdapter : IABTestAPIAdapter
	{
		LogWriter logger = GGLogger.GetLogWriter(typeof(MockABTestAPIAdapter), false);

		public MockABTestAPIAdapter ()
		{
		}
		
		public void Register (RegisterRequest i_request, ABTestServiceConsts.InternalRegisterSuccessHandler i_successHandler, ABTestServiceConsts.InternalRegisterErrorHandler i_errorHandler)
		{
			string requestAsJsonString = JsonConvert.SerializeObject (i_request);
			byte[] requestAsByteArray = !string.IsNullOrEmpty (requestAsJsonString) ? System.Text.Encoding.UTF8.GetBytes(requestAsJsonString) : null;
			string registerURL = getRegisterURL ();
			
			logger.Log (LogLevel.Custom, "[MOCK] Calling ABTest service <POST> \"register\" \n\t-Endpoint: " + registerURL + "\n\t-Data: " + requestAsJsonString, "#ff00ffff");
			
			// The handler runs before Register returns, so in ABTestService the flow finishes with
			// an error before callRegister stores the register timestamp.
			i_errorHandler.Invoke (new ErrorResponse (), null);
		}
		
		public void NotifyStatus (NotifyStatusRequest i_request, ABTestServiceConsts.InternalNotifyStatusSuccessHandler i_successHandler, ABTestServiceConsts.InternalNotifyStatusErrorHandler i_errorHandler)
		{
			string requestAsJsonString = JsonConvert.SerializeObject (i_request);
			byte[] requestAsByteArray = !string.IsNullOrEmpty (requestAsJsonString) ? System.Text.Encoding.UTF8.GetBytes(requestAsJsonString) : null;
			string notifyStatusURL = getNotifyStatusURL (i_request.TestKey);
			
			logger.Log (LogLevel.Custom, "[MOCK] Calling ABTest service <POST> \"notify-status\" \n\t-Endpoint: " + notifyStatusURL + "\n\t-Data: " + requestAsJsonString, "#ff00ffff");
			
			// In ABTestService this leads to notifyServiceErrorHandler, which ends the flow
			// silently unless it is already loaded.
			i_errorHandler.Invoke (new ErrorResponse (), null);
		}
		
		public void GetTestStatus (GetTestStatusRequest i_request, ABTestServiceConsts.InternalGetTestStatusSuccessHandler i_successHandler, ABTestServiceConsts.InternalGetTestStatusErrorHandler i_errorHandler)
		{
			string getTestStatusURL = getGetTestStatusURL (i_request.TestKey);
			string requestAsJsonString = JsonConvert.SerializeObject (i_request);

			logger.Log (LogLevel.Custom, "[MOCK] Calling ABTest service <GET> \"get-test-status\" \n\t-Endpoint: " + getTestStatusURL, "#ff00ffff");
			
			// In ABTestService this leads to getTestStatusServiceErrorHandler, which keeps the
			// stored test.
			i_errorHandler.Invoke (new ErrorResponse (), null);
		}
		
		// private
		private static string getAPIEndpoint ()
		{
			// Used only to build the URLs that are logged.
			return "mock://ab_mock";
		}
		
		private static string getRegisterURL ()
		{
			return getAPIEndpoint () + "/v2/register";
		}
		
		private static string getNotifyStatusURL (string i_testKey)
		{
			return string.Format(getAPIEndpoint () + "/v2/test/{0}/notify-status", i_testKey);
		}
		
		private static string getGetTestStatusURL (string i_testKey)
		{
			return string.Format(getAPIEndpoint () + "/v2/test/{0}", i_testKey);
		}
	}
}
