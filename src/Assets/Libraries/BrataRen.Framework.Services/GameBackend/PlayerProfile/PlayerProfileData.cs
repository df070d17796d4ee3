namespace BrataRen.Framework.Services.GameBackend.PlayerProfile
{
	/// <summary>
	/// The player's profile as the backend keeps it.
	/// </summary>
	public class PlayerProfileData
	{
	}
}
