using System.Collections.Generic;

/// <summary>
/// A Dictionary that knows its own name and the file that declares it, so that a lookup of a key it doesn't hold
/// says which dictionary (and so which data) was missing it.
/// </summary>
public class UberDictionary<K, V> : Dictionary<K, V>
{
	string m_name;
	string m_fileName;

	public UberDictionary(string name, string fileName)
	{
		m_name = name;
		m_fileName = fileName;
	}

	public new V this[K key]
	{
		get
		{
			V value;
			if (!TryGetValue(key, out value))
			{
				throw new KeyNotFoundException("Key [" + key + "] is not in the dictionary " + m_name + " (" + m_fileName + ").");
			}
			return value;
		}
		set
		{
			base[key] = value;
		}
	}
}
