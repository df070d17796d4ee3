/*
 * Always succeeds: Authenticate marks the instance authenticated and calls onSuccess
 * synchronously, IsPlayerActive reports active with no reason, and onError is never called.
 */
using System;

namespace BrataRen.Framework.Services.GameBackend.Authentication.Mock
{
	public class MockAuthentication : IAuthentication
	{
		/// <summary>
		/// False until Authenticate runs.
		/// </summary>
		private bool _isAuthenticated;
		
		public MockAuthentication ()
		{
		}
		
		#region implemented abstract members of BrataRen.Framework.Services.GameBackend.IAuthentication
		
		public bool IsAuthenticated {
			get {
				return _isAuthenticated;
			} 
		}

		public void Authenticate (Action onSuccess, Action<GameBackendServiceException> onError)
		{
			_isAuthenticated = true;
			onSuccess ();
		}

		public void IsPlayerActive (Action<bool, String> onSuccess, Action<GameBackendServiceException> onError) {
			onSuccess(true, null);
		}
		#endregion
	}
}
