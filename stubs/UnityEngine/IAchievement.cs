// Stand-in for Unity: UnityEngine.SocialPlatforms.IAchievement, an achievement of the signed-in player (no platform signs anyone in here).
namespace UnityEngine.SocialPlatforms
{
	public interface IAchievement
	{
	}
}
