namespace BrataRen.Framework.Services
{
	public static class ListenableExtensions
	{
		/// <summary>
		/// Tells the listeners of the key that its value changed.
		/// </summary>
		public static void FireListeners<T> (this IListenable<T> i_listenable, object i_key, T i_value)
		{
			i_listenable.Broadcaster.Broadcast (i_key, i_value);
		}
	}
}
