// Stand-in for GameSparks: GSData and GSRequestData, key/value data as the server sends and receives it.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GameSparks.Core
{
	public class GSData
	{
		readonly IDictionary<string, object> m_Data;

		public GSData() : this(new Dictionary<string, object>())
		{
		}

		public GSData(IDictionary<string, object> data)
		{
			m_Data = data;
		}

		public string JSON
		{
			get { return JsonConvert.SerializeObject(m_Data); }
		}

		public bool ContainsKey(string key)
		{
			return m_Data.ContainsKey(key);
		}

		public string GetString(string key)
		{
			object value;
			return m_Data.TryGetValue(key, out value) && value != null ? Convert.ToString(value) : null;
		}

		public bool? GetBoolean(string key)
		{
			object value;
			return m_Data.TryGetValue(key, out value) && value is bool ? (bool?)value : null;
		}

		public int? GetInt(string key)
		{
			object value;
			return m_Data.TryGetValue(key, out value) && IsNumber(value) ? (int?)Convert.ToInt32(value) : null;
		}

		public double? GetDouble(string key)
		{
			object value;
			return m_Data.TryGetValue(key, out value) && IsNumber(value) ? (double?)Convert.ToDouble(value) : null;
		}

		public GSData GetGSData(string key)
		{
			object value;
			if (m_Data.TryGetValue(key, out value) && value is IDictionary<string, object>)
				return new GSData((IDictionary<string, object>)value);
			return null;
		}

		public List<GSData> GetGSDataList(string key)
		{
			object value;
			if (!m_Data.TryGetValue(key, out value) || !(value is IList<object>))
				return null;
			List<GSData> list = new List<GSData>();
			foreach (object item in (IList<object>)value)
				if (item is IDictionary<string, object>)
					list.Add(new GSData((IDictionary<string, object>)item));
			return list;
		}

		static bool IsNumber(object value)
		{
			return value is long || value is int || value is double || value is float || value is decimal;
		}
	}

	/// <summary>Data that the game sends with a request.</summary>
	public class GSRequestData : GSData
	{
	}
}
