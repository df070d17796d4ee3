

namespace BrataRen.Framework.Services.Notifications
{
    public interface INotification : IProvider, IService
	{
		/// <summary> Gets or sets a value indicating whether notifications are enabled.
		/// </summary>
		/// <value><c>true</c> if is enabled; otherwise, <c>false</c>.</value>
		bool isEnabled {get; set;}


		/// <summary> This will register a notification service with Android or iOS if applicable.
		/// </summary>
		void RegisterNotificationService();

	}
}
