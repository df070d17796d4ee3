using System;
using System.Collections.Generic;
using BrataRen.Framework.Context;
using BrataRen.Framework.Core.App;
using BrataRen.Framework.GGAnalytics.SDK;
using BrataRen.Framework.Logger;
using BrataRen.Framework.Logger.Plugin;
using BrataRen.Framework.PushNotification;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.ABTest;
using BrataRen.Framework.Services.Advertising;
using BrataRen.Framework.Services.Analytics;
using BrataRen.Framework.Services.Database;
using BrataRen.Framework.Services.SocialNetwork.Facebook;
using BrataRen.Framework.Services.User;
using BrataRen.MergeDragons;
using Xunit;

namespace MergeDragons.Tests
{
	/// <summary>The framework as GGServices.Init joins it: ContextInitializer's context, GGApp's core services, the game's services on the locator.</summary>
	public class FrameworkServicesTests : PlayerLoopFixture
	{
		static void Launch()
		{
			ContextInitializer.Initialize();
			GGApp.Init(new GGAppConfig("mergedragonsa", test => { }, (code, message) => { }, (key, payload) => { }, () => { }));
		}

		[Fact]
		public void LocatorHandsOutTheServicesGGAppAndTheGameRegistered()
		{
			Launch();
			var ads = new DummyAndroidAdAdapter();
			ads.RegisterProvider(ServiceLocator.Instance.GetService<IAnalyticsService>());
			var facebook = new FacebookAdapterService(new[] { "public_profile", "user_friends" });
			IPushNotification push = PushNotificationService.GetPlatformService();
			ServiceLocator.Instance.LoadServices(new Dictionary<Type, IService> {
				{ typeof(IFacebook), facebook }, { typeof(IAdvertising), ads }, { typeof(IPushNotification), push }, { typeof(IStatsManager), new StatsManager() } });

			Assert.IsType<PersistencyService>(ServiceLocator.Instance.GetService<IPersistencyService>());
			Assert.IsType<UserService>(ServiceLocator.Instance.GetService<IUserService>());
			Assert.IsType<ABTestService>(ServiceLocator.Instance.GetService<IABTestService>());
			Assert.Same(facebook, ServiceLocator.Instance.GetService<IFacebook>());
			Assert.Same(ads, ServiceLocator.Instance.GetService<IAdvertising>());
			Assert.Same(push, ServiceLocator.Instance.GetService<IPushNotification>());
			Assert.False(ServiceLocator.Instance.HasService<ITimerManager>());
			Assert.Throws<InvalidOperationException>(() => ServiceLocator.Instance.GetService<ITimerManager>());

			// the analytics service got its user service through its [ServiceDependency] field
			var revenue = (Event)ServiceLocator.Instance.GetService<IAnalyticsService>().CreateServerRevenueEvent("GramAnalytics", 499, new Dictionary<string, string> { { "productId", "gems_1" } });
			Assert.Equal(ServiceLocator.Instance.GetService<IUserService>().GetUserID(), revenue.UserID);
			Assert.Equal(499, revenue.Revenue);
			Assert.Equal("gems_1", revenue.Data["productId"]);
		}

		[Fact]
		public void ContextHoldsTheDefaultsAndKeepsWhatWasPutWithoutOverwrite()
		{
			Launch();
			Assert.Equal("Gamesparks", Context.GetInstance().GetData("Context_GameBackend", "gameBackendAdapter"));
			Assert.Equal(2, Context.GetInstance().GetData("mdsettingsctx", "sttg/iapvpolicy"));
			Assert.Equal(BufferType.ASYNC, Context.GetInstance().GetData("AnalyticsService", "BufferType"));
			Assert.Null(Context.GetInstance().GetData("mdsettingsctx", "sttg/unknown"));

			Context.GetInstance().PutData("AnalyticsService", "ApplicationId", "changed", true);
			Context.GetInstance().PutData("mdsettingsctx", "sttg/iapvpolicy", 0, true);
			ContextInitializer.Initialize();

			Assert.Equal("changed", Context.GetInstance().GetData("AnalyticsService", "ApplicationId"));
			Assert.Equal(2, Context.GetInstance().GetData("mdsettingsctx", "sttg/iapvpolicy"));
			Context.GetInstance().PutData("AnalyticsService", "ApplicationId", "YOUR_APPLICATION_ID", true);
		}

		[Fact]
		public void PersistencyKeepsTypedValuesInItsStoreAcrossLaunches()
		{
			Launch();
			IPersistencyService db = ServiceLocator.Instance.GetService<IPersistencyService>();
			string userID = ServiceLocator.Instance.GetService<IUserService>().GetUserID();
			Assert.True(ServiceLocator.Instance.GetService<IUserService>().IsFirstInstall());
			db.SetInt("sttg/premiumland2state", 3, true);
			db.SetBool("sttg/questenabled", true, false);
			db.SetString("save/folder", "a", false);
			((PersistencyService)db).SetLong("time", 1L << 40, false);
			db.Remove("save/folder");
			db.PersistData();
			db.SetInt("unflushed", 1, false);

			Launch();
			db = ServiceLocator.Instance.GetService<IPersistencyService>();
			Assert.Equal(3, db.GetInt("sttg/premiumland2state", 0));
			Assert.True(db.GetBool("sttg/questenabled", false));
			Assert.Equal(1L << 40, db.GetLong("time", 0));
			Assert.False(db.HasKey("save/folder"));
			Assert.Equal(1, db.GetInt("unflushed", 0));		// the store keeps what it is given, as PlayerPrefs are kept
			Assert.Equal(-1, db.GetInt("sttg/questenabled", -1));
			Assert.Equal(userID, ServiceLocator.Instance.GetService<IUserService>().GetUserID());
			Assert.False(ServiceLocator.Instance.GetService<IUserService>().IsFirstInstall());
		}

		[Fact]
		public void LoggerRulesEnableAndDisableLevelsOfMatchingCategories()
		{
			Dictionary<LogLevel, bool> levels = LoggerRuleProcessor.GetAffectedLogLevelsByRule("Shop.debug|info=false", "Shop");
			Assert.Equal(new[] { LogLevel.Debug, LogLevel.Info }, levels.Keys);
			Assert.All(levels.Values, enabled => Assert.False(enabled));
			Assert.Equal(7, LoggerRuleProcessor.GetAffectedLogLevelsByRule("Game.*.=1", "Game.Shop").Count);
			Assert.Empty(LoggerRuleProcessor.GetAffectedLogLevelsByRule("Game.debug=0", "Shop"));
			Assert.Throws<Exception>(() => LoggerRuleProcessor.GetAffectedLogLevelsByRule("Shop.debug", "Shop"));
			Assert.Throws<Exception>(() => LoggerRuleProcessor.GetAffectedLogLevelsByRule("Shop.=true", "Shop"));

			if (!GGLogger.GetPluginContainer().HasPlugin<TestPlugin>())
				GGLogger.GetPluginContainer().AddPlugin(new TestPlugin());
			TestPlugin plugin = GGLogger.GetPluginContainer().GetPlugin<TestPlugin>();
			LogWriter writer = GGLogger.GetLogWriter("LoggerRulesTest");
			GGLogger.SetFilterRule("LoggerRulesTest.info=false");
			plugin.Clear();

			writer.Info("hidden");
			Assert.Null(plugin.Pop());
			writer.Verbose("hidden");
			Assert.Null(plugin.Pop());
			writer.Warning("shown");
			Assert.EndsWith("[Warning] [LoggerRulesTest] shown", plugin.Pop().BuildMessage());
		}
	}
}
