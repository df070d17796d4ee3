// Stand-in for Unity: UnityEngine.SocialPlatforms.IAchievementDescription, an achievement the game defines.
namespace UnityEngine.SocialPlatforms
{
	public interface IAchievementDescription
	{
	}
}
