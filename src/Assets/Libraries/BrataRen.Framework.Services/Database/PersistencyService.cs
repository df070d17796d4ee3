/*
 * Keeps an in-memory cache of key/value settings, grouped by each value's runtime type, and copies
 * every write to a list of IDataStoreAdapter back ends. Writes go through the typed setters or the
 * object indexer, and each one does three things in order: it updates the cache, forwards the
 * value to every adapter, then passes the key and value to FireListeners. SyncDatabases first
 * pushes the cache out to each adapter and flushes it, then pulls each adapter's non-null values
 * back in through the indexer. Awake, Destroy, and AddDatabase or RemoveDatabase (when the list
 * actually changes) all run it. Reads come only from the cache.
 */
using System;
using System.Collections.Generic;


namespace BrataRen.Framework.Services.Database
{
	public class PersistencyService : AbstractService, IListenable<object>, IService, IPersistencyService
	{
		/// <summary>
		/// The outer key is a value's runtime type and the inner map goes from key to value. The
		/// int, long, float, string and bool buckets are created up front, so the typed setters and
		/// getters can index them directly.
		/// </summary>
		private readonly Dictionary<Type, Dictionary<object, object>> localCache;
		
		private readonly List<IDataStoreAdapter> adapters;

		private EventBroadcaster<object> _broadcaster = new EventBroadcaster<object>();

		/// <summary>
		/// The array is copied into the adapter list; AddRange throws on a null array. No sync
		/// happens here, since Awake does that.
		/// </summary>
		public PersistencyService (IDataStoreAdapter[] backEndDBs)
		{
			localCache = new Dictionary<Type, Dictionary<object, object>> ();
			
			localCache [typeof(int)] = new Dictionary<object, object> ();
			localCache [typeof(long)] = new Dictionary<object, object> ();
			localCache [typeof(float)] = new Dictionary<object, object> ();
			localCache [typeof(string)] = new Dictionary<object, object> ();
			localCache [typeof(bool)] = new Dictionary<object, object> ();
			
			adapters = new List<IDataStoreAdapter> ();
			
			adapters.AddRange (backEndDBs);
		}
		
		#region implemented abstract members of IService
		
		public void Awake ()
		{
			// The cache holds no keys yet, so this sync writes nothing out but still flushes each
			// adapter, then seeds the cache from what the adapters already hold.
			SyncDatabases ();
		}
		
		public void Start ()
		{
			logger.Info ("Databases set up and ready!");
		}
		
		public void Destroy ()
		{
			SyncDatabases ();
		}
		
		#endregion

		
		
		public void AddDatabase (IDataStoreAdapter toAdd)
		{
			// Adding an adapter that is already in the list is a no-op and triggers no sync.
			if (!adapters.Contains (toAdd)) {
				adapters.Add (toAdd);
				// Syncing right away writes the whole cache into the new adapter and pulls its own
				// keys back in.
				SyncDatabases ();
			}
		}
		
		public void RemoveDatabase (IDataStoreAdapter toRemove)
		{
			if (adapters.Contains (toRemove)) {
				adapters.Remove (toRemove);
				// Values already pulled from the removed adapter stay in the cache, and this sync
				// pushes them to the remaining adapters.
				SyncDatabases ();
			}
		}
		
		public void SyncDatabases ()
		{
			logger.Info("Syncing databases!");
			// Local-to-foreign runs first, so cached values are written out before the adapters
			// are read back in.
			LocalToForeignSync (true);
			ForeignToLocalSync ();
		}
		
		private void LocalToForeignSync (bool flush = false)
		{
			if (localCache.Count > 0) {
				foreach (IDataStoreAdapter adapter in adapters) {
					
					foreach (Type typeKey in localCache.Keys) {
						foreach (object dataKey in localCache[typeKey].Keys) {
							// The five primitive buckets use typed adapter setters with flush
							// false, and each value is read back through the matching typed getter
							// (0, false or empty when parsing fails). Any other type goes through
							// the adapter's object indexer.
							if (typeKey == typeof(int))
								adapter.SetInt (dataKey, GetInt (dataKey, 0), false);
							else if (typeKey == typeof(float))
								adapter.SetFloat (dataKey, GetFloat (dataKey, 0), false);
							else if (typeKey == typeof(long))
								adapter.SetLong (dataKey, GetLong (dataKey, 0), false);
							else if (typeKey == typeof(bool))
								adapter.SetBool (dataKey, GetBool (dataKey, false), false);
							else if (typeKey == typeof(string))
								adapter.SetString (dataKey, GetString (dataKey, string.Empty), false);
							else
								adapter [dataKey] = localCache [typeKey] [dataKey];
						}
					}
					// flush is true only from SyncDatabases, so each adapter persists once after
					// all of its keys are written rather than once per key.
					if (flush)
						adapter.PersistData ();
				}
			}
		}
		
		private void ForeignToLocalSync ()
		{			
			foreach (IDataStoreAdapter adapter in adapters) {
				foreach (object key in adapter.GetKeys()) {
					// Null values are skipped because the indexer setter calls value.GetType() and
					// would throw on null. The setter also echoes each value back to every adapter
					// and fires listeners.
					if (adapter [key, null] != null)
						this [key] = adapter [key, null];
				}
			}
		}
		
		#region helpers

		/// <summary>
		/// Adds a bucket the first time a type is seen, so the indexer can store any type; for
		/// example, a double gets a new typeof(double) bucket.
		/// </summary>
		private void CheckType (Type typeToCheck)
		{
			if (!localCache.ContainsKey (typeToCheck))
				localCache.Add (typeToCheck, new Dictionary<object, object> ());
		}
		
		/// <summary>
		/// Returns the first type, in dictionary enumeration order, whose bucket holds the key, or
		/// null if none does. A key written by both SetInt and SetString sits in two buckets, and
		/// only one of them is reported here.
		/// </summary>
		private Type GetTypeForKey (object key)
		{
			foreach (Type t in localCache.Keys) {
				if (localCache [t].ContainsKey (key))
					return t;
			}
			return null;
		}
		
		#endregion

		
		#region value setters

		/// <summary>
		/// Each typed setter writes into its fixed bucket without touching other buckets, and
		/// passes flush on to every adapter.
		/// </summary>
		public void SetFloat (object key, float valueToSet, bool flush = false)
		{
			localCache [typeof(float)] [key] = valueToSet;
			
			foreach (IDataStoreAdapter adapter in adapters) {
				adapter.SetFloat (key, valueToSet, flush);
			}
			
			this.FireListeners (key, valueToSet);
		}
		
		public void SetLong (object key, long valueToSet, bool flush = false)
		{
			localCache [typeof(long)] [key] = valueToSet;
			
			foreach (IDataStoreAdapter adapter in adapters) {
				adapter.SetLong (key, valueToSet, flush);
			}
			
			this.FireListeners (key, valueToSet);
		}
		
		public void SetInt (object key, int valueToSet, bool flush = false)
		{
			localCache [typeof(int)] [key] = valueToSet;
			
			foreach (IDataStoreAdapter adapter in adapters) {
				adapter.SetInt (key, valueToSet, flush);
			}
			
			this.FireListeners (key, valueToSet);
		}
		
		public void SetString (object key, string valueToSet, bool flush = false)
		{
			localCache [typeof(string)] [key] = valueToSet;
			
			foreach (IDataStoreAdapter adapter in adapters) {
				adapter.SetString (key, valueToSet, flush);
			}
			
			this.FireListeners (key, valueToSet);
		}
		
		public void SetBool (object key, bool valueToSet, bool flush = false)
		{
			localCache [typeof(bool)] [key] = valueToSet;
			
			foreach (IDataStoreAdapter adapter in adapters) {
				adapter.SetBool (key, valueToSet, flush);
			}
			
			this.FireListeners (key, valueToSet);
		}
		
		/// <summary>
		/// Removes the key from the bucket GetTypeForKey reports and from every adapter; no
		/// listeners are fired.
		/// </summary>
		public void Remove (object key)
		{
			Type t = GetTypeForKey (key);
			if (t != null)
				localCache [t].Remove (key);
			
			foreach (IDataStoreAdapter adapter in adapters) {
				adapter.Remove (key);
			}
		}
		
		/// <summary>
		/// Joins the keys of every bucket into one array; a key held in two buckets appears twice.
		/// </summary>
		public object[] GetKeys ()
		{
			int c = 0;
			List<object> listOfKeys = new List<object>();
			foreach (Type t in localCache.Keys) {
				c += localCache [t].Keys.Count;
				listOfKeys.AddRange(localCache[t].Keys);
			}
			object[] keys = new object[c];
			listOfKeys.CopyTo(keys, 0);
			return keys;
		}
		
		/// <summary>
		/// Only flushes the adapters; the cache is not synced first.
		/// </summary>
		public void PersistData ()
		{
			foreach (IDataStoreAdapter adapter in adapters) {
				adapter.PersistData ();
			}
		}
		
		public void DeleteAll ()
		{
			// Clearing drops every bucket, including those made by CheckType, so the five
			// primitive buckets must be recreated or the typed setters would throw
			// KeyNotFoundException.
			localCache.Clear ();
			
			localCache [typeof(int)] = new Dictionary<object, object> ();
			localCache [typeof(long)] = new Dictionary<object, object> ();
			localCache [typeof(float)] = new Dictionary<object, object> ();
			localCache [typeof(string)] = new Dictionary<object, object> ();
			localCache [typeof(bool)] = new Dictionary<object, object> ();

			foreach (IDataStoreAdapter adapter in adapters) {
				adapter.DeleteAll ();
			}
		}
		
		public object this [object key] {
			set {
				// The value's runtime type picks the bucket, so an int passed as object lands
				// where SetInt stores it.
				Type typeToCheck = value.GetType ();
				CheckType (typeToCheck);
				
				localCache [typeToCheck] [key] = value;
				
				foreach (IDataStoreAdapter adapter in adapters) {
					adapter [key] = value;
				}
				
				this.FireListeners (key, value);
			}
		}
		
		public object this [object key, object defaultValue] {
			get {
				Type typeToCheck = GetTypeForKey (key);
				// Returns the raw cached object, or defaultValue when no bucket holds the key.
				return (typeToCheck != null) ? localCache [typeToCheck] [key] : defaultValue;
			}
		}
		
		public bool HasKey (object key)
		{
			Type typeToCheck = GetTypeForKey (key);
			return (typeToCheck != null && localCache [typeToCheck].ContainsKey (key));
		}
		
		/// <summary>
		/// Each typed getter reads only its own bucket and round-trips the value through ToString
		/// and Parse; a missing key or a parse failure returns def. Example: a key stored only by
		/// SetInt is absent from the float bucket, so GetFloat(key, 1.5f) returns 1.5f.
		/// </summary>
		public float GetFloat (object key, float def)
		{
			try {
				return float.Parse (localCache [typeof(float)] [key].ToString ());
			} catch {
				return def;
			}
		}
		
		public long GetLong (object key, long def)
		{
			try {
				return long.Parse (localCache [typeof(long)] [key].ToString ());
			} catch {
				return def;
			}
		}
		
		public int GetInt (object key, int def)
		{
			try {
				return int.Parse (localCache [typeof(int)] [key].ToString ());
			} catch {
				return def;
			}
		}
		
		public string GetString (object key, string def)
		{
			try {
				// A null stored by SetString makes ToString throw, so def is returned.
				return localCache [typeof(string)] [key].ToString ();
			} catch {
				return def;
			}
		}
		
		public bool GetBool (object key, bool def)
		{
			try {
				return bool.Parse (localCache [typeof(bool)] [key].ToString ());
			} catch {
				return def;
			}
		}
		
		#endregion

		/// <summary>
		/// Returns the broadcaster created at field initialisation, the same instance on every
		/// call.
		/// </summary>
		public EventBroadcaster<object> Broadcaster
		{
			get { return _broadcaster; }
		}
	}
}
