using BrataRen.Framework.Logger;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Database;
using BrataRen.Framework.Services.GameBackend;
using UnityEngine;

namespace BrataRen.Framework.PushNotification
{
	public class PushNotificationServicePlatformAndroid : PushNotificationServiceBase
	{
		public GameObject permissionListenerGo;
		public PushNotificationServicePlatformAndroid()
		{
		}

		public override void Register()
		{
		}

		public override bool IsAvailable()
		{
#if !UNITY_ANDROID || UNITY_EDITOR
			return false;
#endif
			try
			{
				AndroidJavaClass gooleService = new AndroidJavaClass("com.google.android.gms.common.GoogleApiAvailability");
				AndroidJavaObject instance = gooleService.CallStatic<AndroidJavaObject>("getInstance");
				AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				AndroidJavaObject context = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
				int status = instance.Call<int>("isGooglePlayServicesAvailable", new object[]{ context });
				switch (status)
				{
					case 0:
					case 2:
					case 18:
					case 90:
						return true;
					case 1:
					case 3:
					case 9:
					case 16:
							// Google play services not found, outdate or invalid
							return false;
					default:
						return true;
				}
			}
			catch (System.Exception e)
			{
				UnityEngine.Debug.Log("[PushService] Error occured while checking google play services availability: " + e.Message);
				return false;
			}
		}

		public override bool HasPermission()
		{
			return true;
		}

		public override void Awake ()
		{
		}

		public override void Start ()
		{
			base.Start ();
			InstantiateTokenListener<PushNotificationServicePlatformAndroidListener>("FirebaseInstanceIDService");
		}
	}

	public class PushNotificationServicePlatformAndroidListener : PushNotificationServiceListenerBase
	{
		public void onTokenRefresh( string refreshedToken )
		{
			OnTokenReceived(refreshedToken);
		}
	}

	public class PushNotificationServiceMock : IPushNotification
	{
		public PushNotificationServiceMock()
		{

		}
		public void Awake()
		{
			
		}
		public void Start()
		{

		}

		public void Destroy()
		{

		}

		public void Register()
		{
			Debug.Log("[PushService] [Mock] Registering for push notification");
		}

		public bool IsRegistered()
		{
			return false;
		}

		public bool IsAvailable()
		{
			return false;
		}

		public bool HasPermission()
		{
			return false;
		}

		public string GetToken()
		{
			return null;
		}
	}

	public static class PushNotificationService
	{
		public static IPushNotification GetPlatformService()
		{
#if UNITY_EDITOR
			return new PushNotificationServiceMock();
#elif UNITY_ANDROID
			return new PushNotificationServicePlatformAndroid();
#else
			return new PushNotificationServiceMock();
#endif
		}
	}

	public abstract class PushNotificationServiceBase : IPushNotification
	{
		const string KEY__DEVICE_TOKEN = "key_device_token";
		const string KEY__DEVICE_REGISTERED = "key_push_device_registered";

		protected IPersistencyService db;
		IGameBackendService backend;

		bool isRegisteringDevice = false;
		GameObject permissionListenerGo;

		protected void InstantiateTokenListener<T>(string name) where T : PushNotificationServiceListenerBase
		{
			if (permissionListenerGo != null) {
				//GameObject already exists
				Debug.Log("[PushService] Listener is already in scene");
				return;
			}

			permissionListenerGo = new GameObject(name);
			GameObject.DontDestroyOnLoad(permissionListenerGo);
			T listener = permissionListenerGo.AddComponent<T>();
			listener.Init(OnTokenReceived);
		}

		protected void OnTokenReceived( string token )
		{
			Debug.Log("[PushService] Received push token");
			db.SetString(KEY__DEVICE_TOKEN, token);
			RegisterTokenWithBackend(token);
		}

		public bool IsRegistered()
		{
			return db.GetBool(KEY__DEVICE_REGISTERED, false);
		}

		public string GetToken()
		{
			return db.GetString(KEY__DEVICE_TOKEN);
		}

		protected void RegisterTokenWithBackend( string token )
		{
			if (isRegisteringDevice) {
				return;
			}
			isRegisteringDevice = true;
			if (backend.IsAvailable && backend.IsAuthenticated) {
				PostToken(token);
			} else {
				Debug.Log("[PushService] Waiting for backend authentication");
                backend.AddListener(GameBackendServiceEvent.AUTHENTICATION_SUCCESS, OnBackendAuthSuccess);
                backend.AddListener(GameBackendServiceEvent.AUTHENTICATION_ERROR, OnBackendAuthError);
            }
        }

		private void OnBackendAuthError()
		{
            backend.RemoveListener(GameBackendServiceEvent.AUTHENTICATION_SUCCESS, OnBackendAuthSuccess);
            backend.RemoveListener(GameBackendServiceEvent.AUTHENTICATION_ERROR, OnBackendAuthError);
			isRegisteringDevice = false;
            Debug.LogWarning("[PushService] Backend failed to authenticate");
        }

        private void OnBackendAuthSuccess()
        {
            backend.RemoveListener(GameBackendServiceEvent.AUTHENTICATION_SUCCESS, OnBackendAuthSuccess);
            backend.RemoveListener(GameBackendServiceEvent.AUTHENTICATION_ERROR, OnBackendAuthError);
			PostToken(GetToken());
		}

		void PostToken(string token)
		{
			backend.GetPushNotificationService().RegisterClient(token, (response) => 
			{
				isRegisteringDevice = false;
				db.SetBool(KEY__DEVICE_REGISTERED, true);
				Debug.Log("[PushService] Successfully registered device");
			}, (exception) => 
			{
				isRegisteringDevice = false;
				Debug.LogError("[PushService] Error while registering device: " + exception);
			});
		}

        public abstract void Register();

        public abstract bool IsAvailable();

        public abstract bool HasPermission();

        public abstract void Awake();

        public virtual void Start()
        {
			db = ServiceLocator.Instance.GetService<IPersistencyService>();
			backend = ServiceLocator.Instance.GetService<IGameBackendService>();
		}

        public virtual void Destroy()
		{
			if (permissionListenerGo != null)
			{
				GameObject.Destroy(permissionListenerGo);
				permissionListenerGo = null;
			}
		}
	}

	public abstract class PushNotificationServiceListenerBase : MonoBehaviour
	{

		private TokenReceivedHandler callback;

		internal void Init(TokenReceivedHandler callback)
		{
			this.callback = callback;
		}

		protected void OnTokenReceived(string token)
		{
			if (callback != null) {
				callback(token);
			}
		}

		internal delegate void TokenReceivedHandler(string token);
	}
}
