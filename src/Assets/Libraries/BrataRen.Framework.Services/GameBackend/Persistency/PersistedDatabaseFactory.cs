using BrataRen.Framework.Services.GameBackend.Persistency.GameSparks;
using BrataRen.Framework.Services.GameBackend.Persistency.Mock;

namespace BrataRen.Framework.Services.GameBackend.Persistency
{
	public static class PersistedDatabaseFactory
	{
		public static IPersistedDatabase GetDatabaseAdapter (string type = null)
		{
			if ("Gamesparks" == type) {
				return new GameSparksPersistedDatabase ();
			}

			GameBackendService.LogMock ("[PersistedDatabaseFactory] Using the mock adapter for the persisted database.");
			return new MockPersistedDatabase ();
		}
	}
}
