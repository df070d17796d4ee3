namespace BrataRen.Framework.Services.Database
{
	/// <summary>
	/// A store the PersistencyService writes its values through to and reads them back from.
	/// </summary>
	public interface IDataStoreAdapter
	{
		void SetInt (object key, int valueToSet, bool flush);

		void SetLong (object key, long valueToSet, bool flush);

		void SetFloat (object key, float valueToSet, bool flush);

		void SetString (object key, string valueToSet, bool flush);

		void SetBool (object key, bool valueToSet, bool flush);

		/// <summary>Sets a value of any type.</summary>
		object this [object key] { set; }

		/// <summary>Gets the stored value, or defaultValue when the key is not stored.</summary>
		object this [object key, object defaultValue] { get; }

		object[] GetKeys ();

		void Remove (object key);

		void DeleteAll ();

		/// <summary>Writes what was set to the store's medium.</summary>
		void PersistData ();
	}
}
