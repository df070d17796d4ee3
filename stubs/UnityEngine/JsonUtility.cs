// Stand-in for Unity: JsonUtility, handed on to Newtonsoft.Json (public fields and [SerializeField] private ones).
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static T FromJson<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json);
		}
	}
}
