/*
 * Boots the app's service layer and gives typed shortcuts to services held by the ServiceLocator.
 * Init has to run before any getter: it sets up the context, starts GGApp with A/B test callbacks,
 * and registers the game's own services in one batch. It then runs the launch steps that depend on
 * them: cloud-save repair, loading the persisted A/B config, bundle refresh, Facebook setup and
 * the FPS counter. Persistence, user, analytics and A/B test services are not in that batch; the
 * getters reach them through the same locator.
 */
using UnityEngine;

using BrataRen.Framework.Core.App;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Analytics;
using BrataRen.Framework.Services.Database;
using BrataRen.Framework.Services.Advertising;
using BrataRen.Framework.Services.User;
using BrataRen.Framework.Services.SocialNetwork.Facebook;
using BrataRen.Framework.PushNotification;
using BrataRen.Framework.Services.GameBackend;
using BrataRen.Framework.Services.ABTest;
namespace BrataRen.MergeDragons
{
	public static class GGServices
	{

		public static void Init()
		{
			ContextInitializer.Initialize();
			
			GGAppConfig config = new GGAppConfig("mergedragonsa", OnABRegisterSuccess, OnABRegisterFail, OnABExitTest, OnABTestBootFlowCompleted);
			GGApp.Init(config);
			//	register analytics to ad since it need to log some events
			var androidAdAdapter = new DummyAndroidAdAdapter();
			// Analytics is fetched from the locator before the batch below is loaded, so it has to
			// be available already once GGApp.Init returns.
			androidAdAdapter.RegisterProvider(ServiceLocator.Instance.GetService<IAnalyticsService>());

			var services = new System.Collections.Generic.Dictionary<System.Type, IService>()
			{
				{ typeof(IFacebook), new FacebookAdapterService(
					new string[]{"public_profile", "user_friends"}
				)},
				{ typeof(IAdvertising), androidAdAdapter},
				{typeof(IGameBackendService), new GameBackendService() },
				{ typeof(IPushNotification), PushNotificationService.GetPlatformService() },
				{ typeof(IStatsManager), new StatsManager()},
				{ typeof(IBundleManager), new BundleManager()},
				{ typeof(ITimerManager), new TimerManager()}
			};

			// The steps after this read services back through the locator, so they have to stay
			// after LoadServices.
			ServiceLocator.Instance.LoadServices(services);

			//	open _TRY_mainData / .._TRY oldSaveData in HQ
			GGCloudSaveFix.OnLaunch(GetDB());
			//	MUST BE INITIALIZED BEFORE LANG MANAGER IS LOADED
			GGABTestUtils.ReadPersistedABTestConfigToContext();

			GetBundleManager().RefreshBundleData();
			GetFacebookAdapter().Initialize();

			GGUtils.CreateFPSCounter();
		}

		public static IPersistencyService GetDB()
		{
			return ServiceLocator.Instance.GetService<IPersistencyService>();
		}

		public static IUserService GetUserService()
		{
			return ServiceLocator.Instance.GetService<IUserService>();
		}

		public static IAnalyticsService GetAnalytics()
		{
			return ServiceLocator.Instance.GetService<IAnalyticsService>();
		}

		public static IFacebook GetFacebookAdapter()
		{
			return ServiceLocator.Instance.GetService<IFacebook>();
		}

		public static IPushNotification GetPushNotification()
		{
			return ServiceLocator.Instance.GetService<IPushNotification>();
		}
		public static IAdvertising GetAds()
		{
			return ServiceLocator.Instance.GetService<IAdvertising>();
		}

		public static IBundleManager GetBundleManager()
		{
			return ServiceLocator.Instance.GetService<IBundleManager>();
		}

		public static ITimerManager GetTimerManager()
		{
			return ServiceLocator.Instance.GetService<ITimerManager>();
		}

		public static IStatsManager GetStatsManager()
		{
			return ServiceLocator.Instance.GetService<IStatsManager>();
		}

		public static IGameBackendService GetGameBackendService()
		{
			return ServiceLocator.Instance.GetService<IGameBackendService>();
		}

		public static IABTestService GetABTestService()
		{
			return ServiceLocator.Instance.GetService<IABTestService>();
		}

		//	ABTest Delegate
		private static void OnABRegisterSuccess(ABTestInstanceData i_testInstanceData)
		{
			// A successful registration stores the test config and loads it into the context; the
			// failure, exit and boot-complete callbacks do nothing.
			GGABTestUtils.PersistAndLoadToContextABTestConfigOnRegisterSuccess();
		}

		private static void OnABRegisterFail(int i_errorCode, string i_errorMessage)
		{
		}

		private static void OnABExitTest(string i_testKey, string i_extraPayload = null)
		{
		}

		private static void OnABTestBootFlowCompleted()
		{
		}
	}
}
