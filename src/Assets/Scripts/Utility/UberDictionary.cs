using System.Collections.Generic;

/// <summary>
/// A Dictionary that knows its own name and the file that declares it, so that a lookup of a key it doesn't hold
/// says which dictionary (and so which data) was missing it.
/// </summary>
public class UberDictionary<K, V> : Dictionary<K, V>
{
	public string m_nameForDebugging;
	string m_fileNameForDebugging;

	public UberDictionary(string nameForDebugging, string fileNameForDebugging)
	{
		m_nameForDebugging = nameForDebugging;
		m_fileNameForDebugging = fileNameForDebugging;
	}

	public new V this[K key]
	{
		get
		{
			V value;
			if (!TryGetValue(key, out value))
			{
				throw new KeyNotFoundException("Key [" + key + "] is not in the dictionary " + m_nameForDebugging + " (" + m_fileNameForDebugging + ").");
			}
			return value;
		}
		set
		{
			base[key] = value;
		}
	}
}
