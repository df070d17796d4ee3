// Stand-in for GameSparks: GSJson, MiniJSON by origin, so it hands on to MiniJSON's stand-in (objects come back as Dictionary<string, object>, arrays as List<object>).
using Facebook.MiniJSON;

namespace GameSparks.Core
{
	public static class GSJson
	{
		public static string To(object data)
		{
			return Json.Serialize(data);
		}

		public static object From(string json)
		{
			return Json.Deserialize(json);
		}
	}
}
