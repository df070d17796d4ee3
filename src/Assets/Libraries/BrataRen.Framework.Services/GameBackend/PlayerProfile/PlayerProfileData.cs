namespace BrataRen.Framework.Services.GameBackend.PlayerProfile
{
	/// <summary>
	/// The player's profile as the backend keeps it.
	/// </summary>
	public class PlayerProfileData
	{
		public string DisplayName;

		public PlayerProfileData (string i_displayName)
		{
			DisplayName = i_displayName;
		}
	}
}
