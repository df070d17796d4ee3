/*
 * Returns the GameSparks common sub-service only for the exact string "Gamesparks". Any other
 * value, null included, logs through LogMock and returns the mock, whose methods throw
 * NotImplementedException.
 */
namespace BrataRen.Framework.Services.GameBackend.Common
{
	public static class CommonBackendSubServiceFactory
	{
		public static ICommonBackendSubService GetCommonServiceAdapter (string type = null)
		{
			if ("Gamesparks" == type) {
				return new CommonBackendSubServiceGameSparksImpl ();
			}
			
			GameBackendService.LogMock ("[CommonBackendSubServiceFactory] Using the mock adapter for the Common Sub-Service.");
			return new CommonBackendSubServiceMockImpl ();
		}
	}
}
