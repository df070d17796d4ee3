using System.Collections.Generic;

namespace BrataRen.Framework.Context
{
	/// <summary>
	/// The application's settings, by context name and key, shared by the framework's services and the game.
	/// </summary>
	public class Context
	{
		private static Context instance;

		private readonly Dictionary<string, Dictionary<string, object>> contexts = new Dictionary<string, Dictionary<string, object>> ();

		private Context ()
		{
		}

		public static Context GetInstance ()
		{
			if (instance == null) {
				instance = new Context ();
			}
			return instance;
		}

		/// <summary>
		/// The value put under the key in the named context, or null.
		/// </summary>
		public object GetData (string i_contextName, string i_key)
		{
			Dictionary<string, object> data;
			object value;
			if (contexts.TryGetValue (i_contextName, out data) && data.TryGetValue (i_key, out value)) {
				return value;
			}
			return null;
		}

		/// <summary>
		/// Puts the value under the key in the named context; a value already there is replaced only when i_overwrite is set.
		/// </summary>
		public void PutData (string i_contextName, string i_key, object i_value, bool i_overwrite = true)
		{
			Dictionary<string, object> data;
			if (!contexts.TryGetValue (i_contextName, out data)) {
				data = new Dictionary<string, object> ();
				contexts.Add (i_contextName, data);
			}
			if (i_overwrite || !data.ContainsKey (i_key)) {
				data [i_key] = i_value;
			}
		}
	}
}
