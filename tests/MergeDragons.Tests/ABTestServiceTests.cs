using BrataRen.Framework.Core.App;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.ABTest;
using BrataRen.Framework.Services.Database;
using BrataRen.MergeDragons;
using Xunit;

namespace MergeDragons.Tests
{
	/// <summary>The A/B test service GGApp.Init starts, registering the user through the AB test API (a mock of it on this machine).</summary>
	public class ABTestServiceTests : PlayerLoopFixture
	{
		ABTestInstanceData m_Registered;
		int m_ErrorCode;
		bool m_BootFlowCompleted;

		/// <summary>Persists what the last launch kept (as the game's settings are written when it stops) and launches again.</summary>
		IABTestService Relaunch()
		{
			ServiceLocator.Instance.GetService<IPersistencyService>().PersistData();
			return Launch();
		}

		IABTestService Launch()
		{
			m_BootFlowCompleted = false;
			ContextInitializer.Initialize();
			GGApp.Init(new GGAppConfig("mergedragonsa", test => m_Registered = test, (code, message) => m_ErrorCode = code, (key, payload) => { }, () => m_BootFlowCompleted = true));
			MockHttpApi.StepUntil(() => m_BootFlowCompleted);
			return ServiceLocator.Instance.GetService<IABTestService>();
		}

		[Fact]
		public void AssignedTestIsAcceptedThenPersistedAndKeptOnTheNextLaunch()
		{
			using (MockHttpApi api = new MockHttpApi())
			{
				api.Answer("/v2/register", 200, "{\"testKey\":\"starter\",\"variantKey\":\"b\",\"variantData\":{\"sp_enabled\":\"true\"},\"testInstanceStatus\":\"ASSIGNED\"}");
				api.Answer("/v2/test/starter/notify-status", 200, "{\"status\":\"ok\",\"testKey\":\"starter\",\"testInstanceStatus\":\"ACCEPTED\"}");
				api.Answer("/v2/test/starter", 200, "{\"status\":\"ok\",\"testStatus\":\"PUBLISHED\"}");

				IABTestService abTests = Launch();

				Assert.True(abTests.IsABTestLoaded());
				Assert.Equal("b", m_Registered.VariantKey);
				Assert.Equal("ACCEPTED", abTests.GetRegisteredTest().TestInstanceStatus);
				Assert.StartsWith("POST /v2/register ", api.Requests[0]);
				Assert.Contains("\"appId\":\"mergedragonsa\"", api.Requests[0]);
				Assert.Contains("\"type\":\"NEW_USER\"", api.Requests[0]);
				Assert.Contains("\"testInstanceStatus\":\"ACCEPTED\"", api.Requests[1]);
				Assert.Contains("\"variantKey\":\"b\"", ServiceLocator.Instance.GetService<IPersistencyService>().GetString("sttg/abservice/abconfig", null));

				m_Registered = null;
				abTests = Relaunch();

				Assert.Equal("GET /v2/test/starter ", api.Requests[2]);
				Assert.Equal(3, api.Requests.Count);
				Assert.Null(m_Registered);
				Assert.Equal("b", abTests.GetRegisteredTest().VariantKey);
			}
		}

		[Fact]
		public void UnreachableServiceFailsTheRegisterWhichIsThenThrottled()
		{
			IABTestService abTests = Launch();

			Assert.True(m_BootFlowCompleted);
			Assert.Equal(-1, m_ErrorCode);
			Assert.Null(abTests.GetRegisteredTest());

			using (MockHttpApi api = new MockHttpApi())
			{
				m_ErrorCode = 0;
				Relaunch();
				Assert.True(m_BootFlowCompleted);
				Assert.Equal(new string[0], api.Requests);
				Assert.Equal(0, m_ErrorCode);
			}
		}
	}
}
