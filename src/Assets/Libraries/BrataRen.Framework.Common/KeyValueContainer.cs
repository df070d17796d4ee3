using System.Collections.Generic;

namespace BrataRen.Framework.Common
{
	/// <summary>
	/// Values by key.
	/// </summary>
	public class KeyValueContainer<TKey, TValue> : Dictionary<TKey, TValue>
	{
	}
}
