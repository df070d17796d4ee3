using BrataRen.Framework.Services;

namespace BrataRen.Framework.PushNotification
{
	/// <summary>
	/// The device's push notifications: registering for them.
	/// </summary>
	public interface IPushNotification : IService
	{
		void Register ();

		bool HasPermission ();
	}
}
