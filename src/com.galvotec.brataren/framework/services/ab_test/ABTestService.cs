/*
 * Runs the A/B test boot flow: Awake loads the persisted register throttle data and the current
 * test instance, and Start then checks the status of a test the user is already in, calls register
 * once 43200 seconds have passed since the last call, or ends at once. Server calls go through an
 * IABTestAPIAdapter, and its success and error handlers move the flow forward, sometimes chaining
 * a notify-status call after register or get-test-status. Each finish method clears the loading
 * flag, sets the loaded flag and invokes the boot-flow-completed callback after any result
 * callback. The current instance and the released-test history are persisted under separate keys,
 * and test and variant keys are added to the analytics context while a test is active.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

using BrataRen.Framework.Core;
using BrataRen.Framework.Core.App;
using BrataRen.Framework.Logger;

namespace BrataRen.Framework.Services.ABTest
{
	/// <summary>
	/// The constructor's callbacks receive the flow's outcome, and Awake must run before Start
	/// because Start reads abTestServiceConfigData without a null check.
	/// </summary>
	public class ABTestService : AbstractService, IABTestService
	{
		/// <summary>
		/// Invoked by finishWithSuccess with the instance the user has just entered.
		/// </summary>
		public delegate void RegisterSuccessCallback (ABTestInstanceData i_testInstanceData);

		/// <summary>
		/// Invoked by finishWithError with either a server error code or one of the service's own
		/// codes, 904 or 905.
		/// </summary>
		public delegate void RegisterErrorCallback (int i_errorCode, string i_errorMessage);

		/// <summary>
		/// Invoked by finishWithExitTest with the key of the test the user was released from; the
		/// service always passes null as the payload.
		/// </summary>
		public delegate void ExitTestCallback (string i_testKey, string i_extraPayload = null);

		/// <summary>
		/// Invoked last by every finish method, whichever result callback came before it.
		/// </summary>
		public delegate void ABTestBootFlowCompletedCallback ();


		// dependencies
		[ServiceDependency(typeof(BrataRen.Framework.Services.Database.IPersistencyService))]
		private BrataRen.Framework.Services.Database.IPersistencyService persistenceService;
		[ServiceDependency(typeof(BrataRen.Framework.Services.User.IUserService))]
		private BrataRen.Framework.Services.User.IUserService userService;
		[ServiceDependency(typeof(BrataRen.Framework.Services.Analytics.IAnalyticsService))]
		private BrataRen.Framework.Services.Analytics.IAnalyticsService analyticsService;


		// members
		private ABTestUserData abTestUserData;
		/// <summary>
		/// Holds lastRegisterCalledTimestamp, which is -1 until a register call has been made.
		/// </summary>
		private ABTestConfigData abTestServiceConfigData;

		/// <summary>
		/// The constructor throws if any of the four callbacks is null, so the finish methods
		/// invoke them without checks.
		/// </summary>
		private RegisterSuccessCallback onRegisterSuccessExternalHandler;
		private RegisterErrorCallback onRegisterErrorExternalHandler;
		private ExitTestCallback onExitTestExternalHandler;
		private ABTestBootFlowCompletedCallback onABTestBootFlowCompletedExternalHandler;

		private IABTestAPIAdapter adapter;
		/// <summary>
		/// Set once the test_key and variant_key entries are in the analytics context, so they are
		/// added at most once until clearABTestDataFromAnalyticsPayload resets it.
		/// </summary>
		private bool analyticsPayloadSetFlag;
		/// <summary>
		/// True from Start until a finish method runs.
		/// </summary>
		private bool isABTestLoading;
		/// <summary>
		/// Set by every finish method; the notify handlers check it so a late response does not
		/// finish the flow a second time.
		/// </summary>
		private bool isABTestLoaded;

		private ABTestService ()
		{

		}

		public ABTestService (RegisterSuccessCallback i_onRegisterSuccessCallback, RegisterErrorCallback i_onRegisterErrorCallback, ExitTestCallback i_onExitTestCallback, ABTestBootFlowCompletedCallback i_onABTestBootFlowCompletedCallback)
		{
			this.onRegisterSuccessExternalHandler = i_onRegisterSuccessCallback;
			this.onRegisterErrorExternalHandler = i_onRegisterErrorCallback;
			this.onExitTestExternalHandler = i_onExitTestCallback;
			this.onABTestBootFlowCompletedExternalHandler = i_onABTestBootFlowCompletedCallback;

			// The exception's arguments are the code 10004, GGApp's type and this class's full
			// name.
			if (onRegisterSuccessExternalHandler == null || onRegisterErrorExternalHandler == null || onExitTestExternalHandler == null || onABTestBootFlowCompletedExternalHandler == null) {
				throw BrataRen.Framework.Core.GGExceptionHelper.CreateException (10004, typeof(GGApp), new string[] { typeof(ABTestService).FullName });
			}
		}

		public void Awake ()
		{
			isABTestLoading = false;
			isABTestLoaded = false;

			// The HTTP adapter is created here, so MockABTestAPIAdapter is never used by this
			// service as written.
			adapter = new BrataRenABTestAPIAdapter();

			// Config is read before instance data, and both must be loaded before Start runs.
			readLocalABTestServiceConfigData ();
			readLocalABTestInstanceData ();
		}

		public void Start ()
		{
			isABTestLoading = true;
			isABTestLoaded = false;

			// A stored instance means the user is already in a test, so register is skipped and
			// only the test's server status is checked.
			if (abTestUserData != null && abTestUserData.currentInstance != null) {
				logger.Info (string.Format ("User is already in an AB test, skipping AB Test service \"register\" API call. [TestKey:{0} | VariantKey:{1}]", abTestUserData.currentInstance.TestKey, abTestUserData.currentInstance.VariantKey));

				// An accepted instance is added to analytics at once, so events carry its keys
				// even before the status response arrives.
				if (abTestUserData.currentInstance.TestInstanceStatus == "ACCEPTED") {
					setABTestDataToAnalyticsPayload ();
				}

				callGetTestStatus (abTestUserData.currentInstance.TestKey);
			} else if (abTestServiceConfigData.lastRegisterCalledTimestamp == -1 || (TimeUtils.GetEpochTimestamp () - abTestServiceConfigData.lastRegisterCalledTimestamp >= 43200L)) {
				// Reached when register has never been called (-1) or at least 43200 seconds have
				// passed; e.g. last call at 1000 and now 50000 gives 49000, so register runs.
				logger.Info ("User is not in an AB test, calling AB Test service \"register\" API call!");

				callRegister ();
			}
			else {
				// Throttled case: e.g. last call at 1000 and now 31000 gives 43200 - 30000 = 13200
				// seconds left.
				long throttleSecondsLeft = 43200L;

				if (abTestServiceConfigData.lastRegisterCalledTimestamp != -1) {
					throttleSecondsLeft = 43200L - (TimeUtils.GetEpochTimestamp () - abTestServiceConfigData.lastRegisterCalledTimestamp);
				}

				logger.Info ("AB test register call is throttled (for another " + throttleSecondsLeft + " seconds)...");
				
				finishSilenly ();
			}
		}
		
		/// <summary>
		/// Releases the dependencies, three of the result callbacks and the adapter, and resets the
		/// flags so IsABTestLoaded and IsABTestLoading report false.
		/// </summary>
		public void Destroy ()
		{
			persistenceService = null;
			userService = null;
			onRegisterSuccessExternalHandler = null;
			onRegisterErrorExternalHandler = null;
			onExitTestExternalHandler = null;
			adapter = null;
			analyticsPayloadSetFlag = false;
			isABTestLoading = false;
			isABTestLoaded = false;
		}

		// API

		public ABTestInstanceData GetRegisteredTest ()
		{
			return (abTestUserData != null) ? abTestUserData.currentInstance : null;
		}

		/// <summary>
		/// Unlike GetRegisteredTest, this also requires a non-empty TestKey.
		/// </summary>
		public bool IsInABTest ()
		{
			return (abTestUserData != null && abTestUserData.currentInstance != null && !string.IsNullOrEmpty(abTestUserData.currentInstance.TestKey));
		}
		
		public bool IsABTestLoaded ()
		{
			return isABTestLoaded;
		}
		
		public bool IsABTestLoading ()
		{
			return isABTestLoading;
		}
		
		// private
		private void callRegister ()
		{
			// The user type is NEW_USER on a first install, otherwise EXISTING_USER.
			RegisterRequest request = new RegisterRequest (GGApp.AppID, GGApp.AppVersion, GGApp.PlatformStr, userService.GetUserID (), userService.IsFirstInstall () ? "NEW_USER" : "EXISTING_USER");
			
			adapter.Register (request, registerServiceSuccessHandler, registerServiceErrorHandler);

			// The timestamp is stored after the request is issued rather than on its response, so
			// a failed register still starts the 43200-second throttle.
			abTestServiceConfigData.lastRegisterCalledTimestamp = TimeUtils.GetEpochTimestamp ();

			// Persisting the timestamp makes the throttle hold across app restarts.
			persistLocalABTestServiceConfigData ();
		}

		private void callGetTestStatus (string i_testKey)
		{
			GetTestStatusRequest request = new GetTestStatusRequest (GGApp.AppID, GGApp.AppVersion, GGApp.PlatformStr, userService.GetUserID (), i_testKey);

			adapter.GetTestStatus (request, getTestStatusServiceSuccessHandler, getTestStatusServiceErrorHandler);
		}
		
		private void callNotifyStatus (string i_testKey, string i_testInstanceStatus, string i_rejectReason = null)
		{
			NotifyStatusRequest request = new NotifyStatusRequest (GGApp.AppID, GGApp.AppVersion, GGApp.PlatformStr, userService.GetUserID (), i_testKey, i_testInstanceStatus, i_rejectReason);

			adapter.NotifyStatus (request, notifyServiceSuccessHandler, notifyServiceErrorHandler);
		}

		/// <summary>
		/// A new test is only taken when the user has none. If the server already reports ACCEPTED
		/// the flow finishes here. Otherwise the instance is stored as ASSIGNED and a notify
		/// ACCEPTED call is sent, and notifyServiceSuccessHandler finishes the flow.
		/// </summary>
		private void registerServiceSuccessHandler (RegisterResponse i_resonse, string i_rawMessage)
		{
			logger.Info ("Register API call returned SUCCESS. [" + i_rawMessage + "]");

			if (abTestUserData.currentInstance == null) {
				if (i_resonse != null && i_resonse.ResponseStatus == "ok" && i_resonse.TestData != null) {
					if (i_resonse.TestData.VariantData != null) {
						// The response data is cloned and stamped with the local register time,
						// app version and build number before it is stored.
						abTestUserData.currentInstance = i_resonse.TestData.Clone ();
						abTestUserData.currentInstance.RegisterTimestamp = TimeUtils.GetEpochTimestamp ().ToString ();
						abTestUserData.currentInstance.RegisterAppVersion = GGApp.AppVersion;
						abTestUserData.currentInstance.RegisterBuildNumber = GGApp.AppBuildNumber.ToString ();

						// Only this branch finishes the flow directly; the ASSIGNED branch waits
						// for the notify response.
						if (i_resonse.TestData.TestInstanceStatus == "ACCEPTED") {
							abTestUserData.currentInstance.TestInstanceStatus = i_resonse.TestData.TestInstanceStatus;

							persistLocalCurrentABTestInstanceData ();

							setABTestDataToAnalyticsPayload ();

							finishWithSuccess ();
						}
						else {
							// The ASSIGNED status is persisted before the notify call, so if the
							// app closes first, the next Start can send ACCEPTED again from
							// getTestStatusServiceSuccessHandler.
							abTestUserData.currentInstance.TestInstanceStatus = "ASSIGNED";

							persistLocalCurrentABTestInstanceData ();
							
							callNotifyStatus (abTestUserData.currentInstance.TestKey, "ACCEPTED");
						}
					}
					else {
						// A test with no variant data is rejected on the server and ends the flow
						// with code 905.
						callNotifyStatus (i_resonse.TestData.TestKey, "REJECTED", "INVALID_VARIANT");
						
						finishWithError (905, "INVALID_VARIANT");
					}
				} else {
					// A rejection can only be sent when the response carries a test key; the flow
					// ends with code 904 either way.
					if (i_resonse != null && i_resonse.TestData != null && !string.IsNullOrEmpty (i_resonse.TestData.TestKey)) {
						callNotifyStatus (i_resonse.TestData.TestKey, "REJECTED", "INVALID_JSON");
					}
					
					finishWithError (904, "INVALID_JSON");
				}
			}
			else {
				// The offered test is rejected because the user already has a current instance.
				callNotifyStatus (i_resonse.TestData.TestKey, "REJECTED", "ALREADY_IN_TEST");

				// Only an accepted current instance is added to analytics and finishes the flow in
				// this branch.
				if (abTestUserData.currentInstance.TestInstanceStatus == "ACCEPTED") {
					setABTestDataToAnalyticsPayload ();

					finishSilenly ();
				}
			}
		}
		
		/// <summary>
		/// Passes the server's error code and message on to the external error callback.
		/// </summary>
		private void registerServiceErrorHandler (ErrorResponse i_response, string i_rawMessage)
		{
			logger.Info ("Register API call returned ERROR. [" + i_rawMessage + "]");
			
			finishWithError (i_response.ErrorCode, i_response.ErrorMessage);
		}
		
		/// <summary>
		/// Accepts the test only when the response status is ok, its key matches the current
		/// instance and the status is ACCEPTED; that status is then persisted and added to
		/// analytics.
		/// </summary>
		private void notifyServiceSuccessHandler (NotifyStatusResponse i_resonse, string i_rawMessage)
		{
			logger.Info ("NotifyStatus API call returned SUCCESS. [" + i_rawMessage + "]");

			if (i_resonse != null && abTestUserData.currentInstance != null) {
				if (i_resonse.ResponseStatus == "ok" && i_resonse.TestKey == abTestUserData.currentInstance.TestKey && i_resonse.TestInstanceStatus == "ACCEPTED") {
					abTestUserData.currentInstance.TestInstanceStatus = i_resonse.TestInstanceStatus;
					
					persistLocalCurrentABTestInstanceData ();

					setABTestDataToAnalyticsPayload ();

					finishWithSuccess ();
				}
				else if (!isABTestLoaded) {
					// The isABTestLoaded check keeps a late response, such as one to a rejection
					// sent just before finishWithError, from invoking the boot-flow callback a
					// second time.
					finishSilenly ();
				}
			}
			else if (!isABTestLoaded) {
				finishSilenly ();
			}
		}
		
		private void notifyServiceErrorHandler (ErrorResponse i_response, string i_rawMessage)
		{
			logger.Info ("NotifyStatus API call returned ERROR. [" + i_rawMessage + "]");

			// Notify failures never surface as errors; the flow ends silently if it has not
			// already finished.
			if (!isABTestLoaded) {
				finishSilenly ();
			}
		}
		
		private void getTestStatusServiceSuccessHandler (GetTestStatusResponse i_resonse, string i_rawMessage)
		{
			logger.Info ("GetTestStatus API call returned SUCCESS. [" + i_rawMessage + "]");

			// A missing or empty status keeps the user in the test, as the final else branch
			// shows.
			if (i_resonse != null && !string.IsNullOrEmpty (i_resonse.TestStatus)) {
				switch (i_resonse.TestStatus) {
				case "PUBLISHED":
					// A published test whose instance is still ASSIGNED gets ACCEPTED sent again,
					// and the notify handler finishes the flow; any other instance status finishes
					// here.
					if (abTestUserData.currentInstance.TestInstanceStatus == "ASSIGNED") {
						adapter.NotifyStatus (new NotifyStatusRequest (GGApp.AppID, GGApp.AppVersion, GGApp.PlatformStr, userService.GetUserID (), abTestUserData.currentInstance.TestKey, "ACCEPTED", null), notifyServiceSuccessHandler, notifyServiceErrorHandler);
					}
					else {
						finishSilenly ();
					}
					break;
				case "ABORTED":
				case "USERS_RELEASED":
					// An aborted test, or one that released its users, takes the user out of it:
					// analytics keys are removed and the instance moves to history.
					logger.Info ("Test this user currently in changed status to " + i_resonse.TestStatus + ". So releasing user \"" + userService.GetUserID () + "\" from test \"" + abTestUserData.currentInstance.TestKey + "\"");

					clearABTestDataFromAnalyticsPayload ();

					// The key is read before moveCurrentTestToHistory sets currentInstance to
					// null.
					String releaseTestKey = abTestUserData.currentInstance.TestKey;
					
					moveCurrentTestToHistory (i_resonse.TestStatus);

					finishWithExitTest (releaseTestKey);
					break;
				default:
					// Any other status keeps the user in the test and adds the keys to analytics,
					// whatever the instance status.
					setABTestDataToAnalyticsPayload ();

					finishSilenly ();
					break;
				}
			}
			else {
				setABTestDataToAnalyticsPayload ();

				finishSilenly ();
			}
		}
		
		private void getTestStatusServiceErrorHandler (ErrorResponse i_response, string i_rawMessage)
		{
			logger.Info ("GetTestStatus API call returned ERROR. [" + i_rawMessage + "]");

			// On error the stored test is kept, and only an accepted instance is added to
			// analytics.
			if (abTestUserData != null && abTestUserData.currentInstance != null) {
				if (abTestUserData.currentInstance.TestInstanceStatus == "ACCEPTED") {
					setABTestDataToAnalyticsPayload ();
				}
			}

			finishSilenly ();
		}
		
		private void readLocalABTestServiceConfigData ()
		{
			string abTestServiceConfigDataAsJsonString = persistenceService.GetString ("sttg/abservice/config", null);
			
			// -1 marks register as never called, so Start will call it unless persisted data
			// replaces this value.
			if (abTestServiceConfigData == null) {
				abTestServiceConfigData = new ABTestConfigData (-1);
			}
			
			if (!string.IsNullOrEmpty (abTestServiceConfigDataAsJsonString)) {
				// The persisted JSON replaces the default object entirely.
				abTestServiceConfigData = JsonConvert.DeserializeObject<ABTestConfigData>(abTestServiceConfigDataAsJsonString);
				logger.Info (string.Format ("Local persisted ab test service configuration data read [{0}]", abTestServiceConfigDataAsJsonString));
			}
		}
		
		private void readLocalABTestInstanceData ()
		{
			string abTestInstanceDataAsJsonString = persistenceService.GetString ("sttg/abservice/abconfig", null);
			
			if (abTestUserData == null) {
				abTestUserData = new ABTestUserData ();
			}
			
			if (!string.IsNullOrEmpty (abTestInstanceDataAsJsonString)) {
				// Newtonsoft reads a stored "null", written when the current test moved to
				// history, back as null, so the user is again not in a test.
				abTestUserData.currentInstance = JsonConvert.DeserializeObject<ABTestInstanceData>(abTestInstanceDataAsJsonString);
				logger.Info (string.Format ("Local persisted test instance data read [{0}]", abTestInstanceDataAsJsonString));
			} else {
				// No stored instance gives a fresh ABTestUserData, so history is only loaded
				// later, by moveCurrentTestToHistory.
				abTestUserData = new ABTestUserData ();
			}
		}
		
		private void readLocalABTestInstanceHistoryData ()
		{
			string abTestHistoryInstanceDataAsJsonString = persistenceService.GetString ("sttg/abservice/abtest_history", null);

			if (abTestUserData == null) {
				abTestUserData = new ABTestUserData ();
			}
			
			if (!string.IsNullOrEmpty (abTestHistoryInstanceDataAsJsonString)) {
				// Replaces the in-memory history list with the stored one.
				abTestUserData.historyData = JsonConvert.DeserializeObject<List<ABTestInstanceHistoryData>> (abTestHistoryInstanceDataAsJsonString);
				logger.Info (string.Format ("Local persisted test instance history data read [{0}]", abTestHistoryInstanceDataAsJsonString));
			}
		}
		
		private void persistLocalABTestServiceConfigData ()
		{
			if (abTestServiceConfigData != null) {
				string abTestServiceConfigDataAsJsonString = JsonConvert.SerializeObject (abTestServiceConfigData);
				
				persistenceService.SetString ("sttg/abservice/config", abTestServiceConfigDataAsJsonString, false);
				
				logger.Info (string.Format ("Local persisted ab test service configuration data updated [{0}]", abTestServiceConfigDataAsJsonString));
			}
		}
		
		private void persistLocalCurrentABTestInstanceData ()
		{
			if (abTestUserData != null) {
				// A null currentInstance is serialized as "null" and stored, which
				// readLocalABTestInstanceData later reads back as no test.
				string abTestInstanceDataAsJsonString = JsonConvert.SerializeObject (abTestUserData.currentInstance);
				
				persistenceService.SetString ("sttg/abservice/abconfig", abTestInstanceDataAsJsonString, false);
				
				logger.Info (string.Format ("Local persisted test instance data updated [{0}]", abTestInstanceDataAsJsonString));
			}
		}
		
		private void persistLocalCurrentABTestInstanceHistoryData ()
		{
			string abTestHistoryInstanceDataAsJsonString = JsonConvert.SerializeObject (abTestUserData.historyData);
			
			persistenceService.SetString ("sttg/abservice/abtest_history", abTestHistoryInstanceDataAsJsonString, false);

			logger.Info (string.Format ("Local persisted test instance history data updated [{0}]", abTestHistoryInstanceDataAsJsonString));
		}

		/// <summary>
		/// The two delegates read currentInstance each time analytics asks, so they return the keys
		/// of whatever instance is current at that moment.
		/// </summary>
		private void setABTestDataToAnalyticsPayload ()
		{
			if (abTestUserData != null && abTestUserData.currentInstance != null) {
				if (!analyticsPayloadSetFlag) {
					((BrataRen.Framework.Services.Analytics.AnalyticsService)analyticsService).AddConfigFromContext ("test_key", delegate() {
						return abTestUserData.currentInstance.TestKey;
					});
					
					((BrataRen.Framework.Services.Analytics.AnalyticsService)analyticsService).AddConfigFromContext ("variant_key", delegate() {
						return abTestUserData.currentInstance.VariantKey;
					});

					analyticsPayloadSetFlag = true;
				}
			}
		}

		/// <summary>
		/// Resetting the flag lets a later test add its own keys again.
		/// </summary>
		private void clearABTestDataFromAnalyticsPayload ()
		{
			((BrataRen.Framework.Services.Analytics.AnalyticsService)analyticsService).RemoveConfigFromContext ("test_key");
			((BrataRen.Framework.Services.Analytics.AnalyticsService)analyticsService).RemoveConfigFromContext ("variant_key");

			analyticsPayloadSetFlag = false;
		}

		/// <summary>
		/// The stored history is read again before appending, so earlier entries are kept when the
		/// list is saved.
		/// </summary>
		private void moveCurrentTestToHistory (string i_newTestStatus)
		{
			if (abTestUserData != null && abTestUserData.currentInstance != null) {
				readLocalABTestInstanceHistoryData ();
				
				if (abTestUserData.historyData == null) {
					abTestUserData.historyData = new List<ABTestInstanceHistoryData> ();
				}
				
				// The history entry takes a clone of the instance plus the release time, app
				// version and build number.
				ABTestInstanceHistoryData newHistoryTestData = new ABTestInstanceHistoryData (abTestUserData.currentInstance.Clone(), TimeUtils.GetEpochTimestamp ().ToString (), GGApp.AppVersion, GGApp.AppBuildNumber.ToString ());
				
				abTestUserData.currentInstance = null;
				abTestUserData.historyData.Add (newHistoryTestData);
				
				// Both keys are saved: the current instance as null and the history with the new
				// entry.
				persistLocalCurrentABTestInstanceData ();
				persistLocalCurrentABTestInstanceHistoryData ();
			}
		}

		/// <summary>
		/// Invokes the success callback with the current instance, then the boot-flow callback.
		/// </summary>
		private void finishWithSuccess ()
		{
			logger.Info ("Finishing AB Test flow with success");

			isABTestLoading = false;
			isABTestLoaded = true;

			onRegisterSuccessExternalHandler.Invoke (abTestUserData.currentInstance);

			onABTestBootFlowCompletedExternalHandler.Invoke ();
		}
		
		/// <summary>
		/// Marks the flow loaded even on error, so IsABTestLoaded means finished, not successful.
		/// </summary>
		private void finishWithError (int i_errorCode, string i_errorMessage)
		{
			logger.Info ("Finishing AB Test flow with error");

			isABTestLoading = false;
			isABTestLoaded = true;

			onRegisterErrorExternalHandler.Invoke (i_errorCode, i_errorMessage);

			onABTestBootFlowCompletedExternalHandler.Invoke ();
		}

		/// <summary>
		/// Called after the instance has moved to history, so only the saved key is passed on.
		/// </summary>
		private void finishWithExitTest (string i_testKey)
		{
			logger.Info ("Finishing AB Test flow with exit test");
			
			isABTestLoading = false;
			isABTestLoaded = true;

			onExitTestExternalHandler.Invoke (i_testKey, null);

			onABTestBootFlowCompletedExternalHandler.Invoke ();
		}
		
		/// <summary>
		/// Ends the flow with no result callback, only the boot-flow callback.
		/// </summary>
		private void finishSilenly ()
		{
			logger.Info ("Finishing AB Test flow with silently");

			isABTestLoading = false;
			isABTestLoaded = true;

			onABTestBootFlowCompletedExternalHandler.Invoke ();
		}
	}
}
