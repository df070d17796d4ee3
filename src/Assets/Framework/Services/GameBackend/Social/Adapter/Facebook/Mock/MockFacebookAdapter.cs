/*
 * Stands in for the Facebook adapter without any network calls. Connect marks the adapter
 * connected and returns a fixed user, the friend list returns three fixed users, and AppInvite
 * only logs. Every callback runs synchronously, and onError is never called.
 */
namespace BrataRen.Framework.Services.GameBackend.Social.Adapter.Facebook.Mock
{
	using BrataRen.Framework.Services.GameBackend;

	public class MockFacebookAdapter : ISocial, ISocialAdapter
	{
		
		public MockFacebookAdapter () {}
		
		public bool IsConnected {     
			get;      
			private set;
		}
		
		public void Connect (System.Action<ISocialUser> onSuccess, System.Action<GameBackendServiceException> onError)
		{
			IsConnected = true;
			
			var user = new SocialUser("1", "Player 1", true, "http://lorempixel.com/120/120/people/?1", false);
			
			onSuccess.Invoke(user);
		}
		
		public void RequestGameFriendList (System.Action<ISocialUser[]> onSuccess, System.Action<GameBackendServiceException> onError)
		{
			// Only the first friend is marked invited; all three are online.
			onSuccess.Invoke(
				new ISocialUser[] {
					new SocialUser("2", "Player 2", true, "http://lorempixel.com/120/120/people/?2", true),
					new SocialUser("3", "Player 4", true, "http://lorempixel.com/120/120/people/?3", false),
					new SocialUser("4", "Player 4", true, "http://lorempixel.com/120/120/people/?4", false),
				}
				); 
		}

		public void AppInvite (System.Collections.Generic.Dictionary<string, object> options = null, System.Action<string[]> onSuccess = null, System.Action<GameBackendServiceException> onError = null)
		{
			GameBackendService.Log("Social Mock Adapter AppInvite() invoked.");
		}
		
	}
}
