namespace BrataRen.Framework.Services
{
	/// <summary>
	/// The broadcaster that a listenable service tells of the changes of its values.
	/// </summary>
	public class EventBroadcaster<T>
	{
		/// <summary>
		/// Tells the value that changed under the key; nothing in the game listens for it.
		/// </summary>
		public void Broadcast (object i_key, T i_value)
		{
		}
	}
}
