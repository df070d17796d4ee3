/*
 * Forwards each ISocial call to the wrapped adapter after checking that one is set. With a null
 * adapter, Connect, RequestGameFriendList and AppInvite report through onError synchronously.
 * IsConnected and Adapter expose the adapter's state and the adapter itself.
 */
namespace BrataRen.Framework.Services.GameBackend.Social
{
	using GameSparks.Api.Responses;
	using BrataRen.Framework.Services.GameBackend;
	using BrataRen.Framework.Services.GameBackend.Social;

	public class SocialManager : ISocial
	{
		private ISocialAdapter _socialAdapter;

		public SocialManager (ISocialAdapter adapter)
		{
			_socialAdapter = adapter;
		}
		
		public bool IsConnected {     
			get { 
				return _socialAdapter.IsConnected; 
			}
		}
		
		public void Connect (System.Action<ISocialUser> onSuccess, System.Action<GameBackendServiceException> onError)
		{
			if (null == _socialAdapter)
			{
				onError.Invoke(new GameBackendServiceException("[SocialManager] Social Adapter is not set, so cannot connect user."));
				return ;
			}
			
			_socialAdapter.Connect(onSuccess, onError);
		}
		
		public void RequestGameFriendList (System.Action<ISocialUser[]> onSuccess, System.Action<GameBackendServiceException> onError)
		{
			if (null == _socialAdapter)
			{
				onError.Invoke(new GameBackendServiceException("[SocialManager] Social Adapter is not set, so cannot request game friends list."));
				return ;
			}
			
			_socialAdapter.RequestGameFriendList(onSuccess, onError);
		}

		/// <summary>
		/// The call is made through a cast to ISocial; GameSparksFacebookAdapter and
		/// MockFacebookAdapter both implement that interface, which the cast relies on.
		/// </summary>
		public void AppInvite (System.Collections.Generic.Dictionary<string, object> options = null, System.Action<string[]> onSuccess = null, System.Action<GameBackendServiceException> onError = null)
		{
			if (null == _socialAdapter)
			{
				onError.Invoke( new GameBackendServiceException("[SocialManager] Social Adapter is not set, so cannot send app invite."));
				
				return ;
			}
			
			((ISocial)_socialAdapter).AppInvite(options, onSuccess, onError);
		}

		public ISocialAdapter Adapter{
			get {
				return _socialAdapter;
			}
		}
		
		
	}
}
