namespace BrataRen.Framework.Services.Database
{
	/// <summary>
	/// Key-value settings of the game, kept in a local cache and written through to the data stores.
	/// </summary>
	public interface IPersistencyService : IService
	{
		void SetInt (object key, int valueToSet, bool flush = false);

		void SetString (object key, string valueToSet, bool flush = false);

		void SetBool (object key, bool valueToSet, bool flush = false);

		int GetInt (object key, int def);

		long GetLong (object key, long def);

		string GetString (object key, string def = null);

		bool GetBool (object key, bool def = false);

		bool HasKey (object key);

		void Remove (object key);

		void PersistData ();
	}
}
