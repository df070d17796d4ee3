using System;
using System.Collections.Generic;

using Newtonsoft.Json;

using BrataRen.Framework.Core;
using BrataRen.Framework.GGAnalytics.SDK;
using BrataRen.Framework.Services.User;

namespace BrataRen.Framework.Services.Analytics
{
	/// <summary>
	/// Builds the analytics events from the "AnalyticsService" context (application id, payload extras) and sends them to the log.
	/// </summary>
	public class AnalyticsService : AbstractService, IAnalyticsService
	{
		private const string CONTEXT_NAME = "AnalyticsService";
		private const string CONTEXT_KEY__APPLICATION_ID = "ApplicationId";
		private const string CONTEXT_KEY__PAYLOAD_EXTRAS = "PayloadExtras";
		private const string EVENT_NAME__REVENUE = "revenue";

		[ServiceDependency(typeof(IUserService))]
		private IUserService userService;

		private string applicationID;
		private Dictionary<string, Func<string>> payloadExtras;

		public void Awake ()
		{
			applicationID = Context.Context.GetInstance ().GetData (CONTEXT_NAME, CONTEXT_KEY__APPLICATION_ID) as string;
			payloadExtras = Context.Context.GetInstance ().GetData (CONTEXT_NAME, CONTEXT_KEY__PAYLOAD_EXTRAS) as Dictionary<string, Func<string>>;
			if (payloadExtras == null) {
				payloadExtras = new Dictionary<string, Func<string>> ();
				Context.Context.GetInstance ().PutData (CONTEXT_NAME, CONTEXT_KEY__PAYLOAD_EXTRAS, payloadExtras);
			}
		}

		public void Start ()
		{
		}

		public void Destroy ()
		{
		}

		public void TrackEvent (string i_eventName, Dictionary<string, string> i_eventData)
		{
			Send (CreateEvent (i_eventName, i_eventData));
		}

		public void TrackRevenue (int i_revenueUnits, Dictionary<string, string> i_eventData)
		{
			Event revenueEvent = CreateEvent (EVENT_NAME__REVENUE, i_eventData);
			revenueEvent.Revenue = i_revenueUnits;
			Send (revenueEvent);
		}

		public object CreateServerRevenueEvent (string i_sdkName, int i_revenueUnits, Dictionary<string, string> i_eventData)
		{
			Event revenueEvent = CreateEvent (EVENT_NAME__REVENUE, i_eventData);
			revenueEvent.Sdk = i_sdkName;
			revenueEvent.Revenue = i_revenueUnits;
			return revenueEvent;
		}

		/// <summary>
		/// Adds a value produced at each event to the payload of every event from now on.
		/// </summary>
		public void AddConfigFromContext (string i_key, Func<string> i_producer)
		{
			payloadExtras [i_key] = i_producer;
		}

		public void RemoveConfigFromContext (string i_key)
		{
			payloadExtras.Remove (i_key);
		}

		private Event CreateEvent (string i_eventName, Dictionary<string, string> i_eventData)
		{
			Dictionary<string, string> data = i_eventData != null ? new Dictionary<string, string> (i_eventData) : new Dictionary<string, string> ();
			foreach (KeyValuePair<string, Func<string>> extra in payloadExtras) {
				data [extra.Key] = extra.Value ();
			}

			return new Event {
				EventName = i_eventName,
				AppID = applicationID,
				UserID = userService.GetUserID (),
				Timestamp = TimeUtils.GetEpochTimestamp (),
				Data = data
			};
		}

		private void Send (Event i_event)
		{
			logger.Info (JsonConvert.SerializeObject (i_event));
		}
	}
}
