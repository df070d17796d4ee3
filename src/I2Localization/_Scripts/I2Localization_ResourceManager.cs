/*
 * Resolves a localization parameter's value from its name.
 */
using UnityEngine;

namespace I2.Loc
{
	public interface ILocalizationParamsManager
	{
		string			GetParameterValue( string Param );
	}
}
