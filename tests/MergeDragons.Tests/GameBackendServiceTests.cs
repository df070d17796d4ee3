using BrataRen.Framework.Context;
using BrataRen.Framework.Services.GameBackend;
using BrataRen.Framework.Services.GameBackend.Persistency;
using BrataRen.Framework.Services.GameBackend.Persistency.GameSparks;
using BrataRen.Framework.Services.GameBackend.Persistency.Mock;
using BrataRen.Framework.Services.GameBackend.PlayerProfile;
using BrataRen.Framework.Services.GameBackend.PlayerProfile.GameSparks;
using BrataRen.Framework.Services.GameBackend.PlayerProfile.Mock;
using BrataRen.Framework.Services.GameBackend.PushNotification.GameSparks;
using BrataRen.Framework.Services.GameBackend.PushNotification.Mock;
using BrataRen.MergeDragons;
using Xunit;

namespace MergeDragons.Tests
{
	/// <summary>The game backend service picks its adapters by the context's "gameBackendAdapter" when it starts.</summary>
	public class GameBackendServiceTests : PlayerLoopFixture
	{
		static GameBackendService Start(string adapter)
		{
			ContextInitializer.Initialize();
			Context.GetInstance().PutData("Context_GameBackend", "gameBackendAdapter", adapter);
			GameBackendService backend = new GameBackendService();
			backend.Awake();
			backend.Start();
			return backend;
		}

		public override void Dispose()
		{
			ContextInitializer.Initialize();
			base.Dispose();
		}

		[Fact]
		public void MockBackendAuthenticatesAndKeepsDataOnThisDevice()
		{
			GameBackendService backend = Start("Mock");
			string value = null;

			backend.SetData("save_data", "{\"gems\":5,\"coins\":1}", () => { }, ex => Assert.Fail(ex.Message));
			backend.SetDataPartially("save_data", "{\"coins\":7}", () => { }, ex => Assert.Fail(ex.Message));
			backend.GetData("save_data", (key, data) => value = data, ex => Assert.Fail(ex.Message));

			Assert.True(backend.IsAuthenticated);
			Assert.True(backend.IsAvailable);
			Assert.Equal("{\"gems\":5,\"coins\":7}", value);
			Assert.IsType<MockPushNotification>(backend.GetPushNotificationService());
			backend.GetPushNotificationService().RegisterClient("token", id => value = id, ex => Assert.Fail(ex.Message));
			Assert.Equal("token", value);
		}

		[Fact]
		public void GameSparksBackendCannotAuthenticateSoRefusesData()
		{
			GameBackendService backend = Start("Gamesparks");
			string error = null;

			backend.SetData("save_data", "{}", () => Assert.Fail("set without a server"), ex => error = ex.Message);

			Assert.False(backend.IsAuthenticated);
			Assert.False(backend.IsAvailable);
			Assert.Equal("You must authenticate to the backend service first", error);
			Assert.IsType<GameSparksPushNotification>(backend.GetPushNotificationService());
		}

		[Fact]
		public void FactoriesGiveTheGameSparksAdaptersOnlyForGamesparks()
		{
			Assert.IsType<GameSparksPersistedDatabase>(PersistedDatabaseFactory.GetDatabaseAdapter("Gamesparks"));
			Assert.IsType<MockPersistedDatabase>(PersistedDatabaseFactory.GetDatabaseAdapter("Mock"));
			Assert.IsType<MockPersistedDatabase>(PersistedDatabaseFactory.GetDatabaseAdapter(null));
			Assert.IsType<GameSparksPlayerProfile>(PlayerProfileFactory.GetPlayerProfileAdapter("Gamesparks"));
			Assert.IsType<MockPlayerProfile>(PlayerProfileFactory.GetPlayerProfileAdapter("gamesparks"));
		}
	}
}
