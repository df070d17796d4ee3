namespace BrataRen.Framework.Services.Analytics
{
	/// <summary>
	/// Sends the application's own lifecycle events to the analytics service.
	/// </summary>
	public static class UnityCustomEventSender
	{
		private const string EVENT_NAME__APPLICATION_UNSUSPENDED = "application_unsuspended";

		/// <summary>
		/// Tells analytics that the application came back from the background.
		/// </summary>
		public static void Application_UnSuspended ()
		{
			if (ServiceLocator.Instance.HasService<IAnalyticsService> ()) {
				ServiceLocator.Instance.GetService<IAnalyticsService> ().TrackEvent (EVENT_NAME__APPLICATION_UNSUSPENDED, null);
			}
		}
	}
}
