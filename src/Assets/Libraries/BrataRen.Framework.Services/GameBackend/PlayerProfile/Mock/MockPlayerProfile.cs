using System;

namespace BrataRen.Framework.Services.GameBackend.PlayerProfile.Mock
{
	/// <summary>
	/// Keeps the profile on this device.
	/// </summary>
	public class MockPlayerProfile : IPlayerProfile
	{
		private string _displayName;

		public void SetDisplayName (string displayName, Action onSuccess, Action<GameBackendServiceException> onError)
		{
			_displayName = displayName;
			onSuccess ();
		}

		public void SetDisplayName (string displayName, bool shouldBeUnique, Action onSuccess, Action<GameBackendServiceException> onError)
		{
			SetDisplayName (displayName, onSuccess, onError);
		}

		public void GetPlayerProfileData (Action<PlayerProfileData> onSuccess, Action<GameBackendServiceException> onError)
		{
			onSuccess (new PlayerProfileData ());
		}
	}
}
