/*
 * Language data flag whose only value is DISABLED, equal to 1.
 */
using UnityEngine;

namespace I2.Loc
{ 
	public enum eLanguageDataFlags
	{
		DISABLED = 1
	}
}
