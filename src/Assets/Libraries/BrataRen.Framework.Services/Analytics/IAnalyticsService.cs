using System.Collections.Generic;

namespace BrataRen.Framework.Services.Analytics
{
	/// <summary>
	/// Tracks the game's analytics events.
	/// </summary>
	public interface IAnalyticsService : IService
	{
		void TrackEvent (string i_eventName, Dictionary<string, string> i_eventData);

		/// <summary>
		/// Tracks a purchase worth i_revenueUnits (hundredths of the price).
		/// </summary>
		void TrackRevenue (int i_revenueUnits, Dictionary<string, string> i_eventData);

		/// <summary>
		/// Creates, without tracking it, the revenue event that the given SDK's server sends once the purchase is verified.
		/// </summary>
		object CreateServerRevenueEvent (string i_sdkName, int i_revenueUnits, Dictionary<string, string> i_eventData);
	}
}
