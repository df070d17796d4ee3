namespace BrataRen.Framework.Services
{
	/// <summary>
	/// Something whose value changes can be listened to through its broadcaster.
	/// </summary>
	public interface IListenable<T>
	{
		EventBroadcaster<T> Broadcaster { get; }
	}
}
