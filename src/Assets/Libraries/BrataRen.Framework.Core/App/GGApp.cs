using System;
using System.Collections.Generic;

using UnityEngine;

using BrataRen.Framework.Services;
using BrataRen.Framework.Services.ABTest;
using BrataRen.Framework.Services.Analytics;
using BrataRen.Framework.Services.Database;
using BrataRen.Framework.Services.User;

namespace BrataRen.Framework.Core.App
{
	/// <summary>
	/// The application's identity and its core services (persistency, user, analytics, A/B test), which Init registers to the ServiceLocator.
	/// </summary>
	public static class GGApp
	{
		/// <summary>
		/// The file in the persistent data folder that holds the persistency service's values.
		/// </summary>
		private const string PERSISTENCY_FILE_NAME = "ggpersistency.json";

		public static string AppID { get; private set; }

		public static GGEnvironment Environment { get; private set; } = GGEnvironment.PRODUCTION;

		public static string AppVersion {
			get { return Application.version; }
		}

		/// <summary>
		/// The build number as the store build derives it from the version: major * 10000 + minor * 100 + patch.
		/// </summary>
		public static int AppBuildNumber {
			get {
				int buildNumber = 0;
				string[] parts = AppVersion.Split ('.');
				for (int i = 0; i < 3; i++) {
					int part = 0;
					if (i < parts.Length) {
						int.TryParse (parts [i], out part);
					}
					buildNumber = buildNumber * 100 + part;
				}
				return buildNumber;
			}
		}

		public static string PlatformStr {
			get { return "android"; }
		}

		public static void Init (GGAppConfig i_config)
		{
			AppID = i_config.AppID;

			ServiceLocator.Instance.LoadServices (new Dictionary<Type, IService> {
				{ typeof(IPersistencyService), new PersistencyService (new IDataStoreAdapter[] { new FileDataStoreAdapter (PERSISTENCY_FILE_NAME) }) },
				{ typeof(IUserService), new UserService () },
				{ typeof(IAnalyticsService), new AnalyticsService () },
				{ typeof(IABTestService), new ABTestService (i_config.OnABTestRegisterSuccess, i_config.OnABTestRegisterError, i_config.OnABTestExitTest, i_config.OnABTestBootFlowCompleted) }
			});
		}
	}
}
