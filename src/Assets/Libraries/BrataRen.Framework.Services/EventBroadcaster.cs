using System;
using System.Collections.Generic;

namespace BrataRen.Framework.Services
{
	/// <summary>
	/// Calls the listeners registered for a key when a value is broadcast under it.
	/// </summary>
	public class EventBroadcaster<T>
	{
		private readonly Dictionary<object, List<Action<object, T>>> listeners = new Dictionary<object, List<Action<object, T>>> ();

		public void AddListener (object i_key, Action<object, T> i_listener)
		{
			List<Action<object, T>> keyListeners;
			if (!listeners.TryGetValue (i_key, out keyListeners)) {
				keyListeners = new List<Action<object, T>> ();
				listeners.Add (i_key, keyListeners);
			}
			keyListeners.Add (i_listener);
		}

		public void RemoveListener (object i_key, Action<object, T> i_listener)
		{
			List<Action<object, T>> keyListeners;
			if (listeners.TryGetValue (i_key, out keyListeners)) {
				keyListeners.Remove (i_listener);
			}
		}

		public void Broadcast (object i_key, T i_value)
		{
			List<Action<object, T>> keyListeners;
			if (listeners.TryGetValue (i_key, out keyListeners)) {
				foreach (Action<object, T> listener in keyListeners.ToArray ()) {
					listener (i_key, i_value);
				}
			}
		}
	}
}
