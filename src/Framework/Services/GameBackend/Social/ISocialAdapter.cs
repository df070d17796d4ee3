namespace BrataRen.Framework.Services.GameBackend.Social
{
	/// <summary>
	/// Connects the player to a social network through the backend, for the SocialManager.
	/// </summary>
	public interface ISocialAdapter
	{
		bool IsConnected { get; }

		void Connect (System.Action<ISocialUser> onSuccess, System.Action<GameBackendServiceException> onError);

		void RequestGameFriendList (System.Action<ISocialUser[]> onSuccess, System.Action<GameBackendServiceException> onError);
	}
}
