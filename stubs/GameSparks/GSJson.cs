// Stand-in for GameSparks: GSJson, handed on to Newtonsoft.Json (objects come back as Dictionary<string, object>, arrays as List<object>).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameSparks.Core
{
	public static class GSJson
	{
		public static string To(object data)
		{
			return JsonConvert.SerializeObject(data);
		}

		public static object From(string json)
		{
			if (json == null)
				return null;
			using (JsonTextReader reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
				return ToPlain(JToken.ReadFrom(reader));
		}

		static object ToPlain(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					Dictionary<string, object> dictionary = new Dictionary<string, object>();
					foreach (JProperty property in ((JObject)token).Properties())
						dictionary[property.Name] = ToPlain(property.Value);
					return dictionary;
				case JTokenType.Array:
					List<object> list = new List<object>();
					foreach (JToken item in (JArray)token)
						list.Add(ToPlain(item));
					return list;
				default:
					return ((JValue)token).Value;
			}
		}
	}
}
