/*
 * Loads a UnityEngine.Object of type T from a bundle path.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace I2.Loc
{
    public interface IResourceManager_Bundles
	{
		T LoadFromBundle <T> ( string path ) where T : UnityEngine.Object;
	}
}
