/*
 * Tracks looping particle-effect objects in one static table keyed by string, so each effect can
 * be created once and later destroyed by the same key. The AddLoopedParticlesTo overloads build
 * the key from an object ID plus the prefab name through GetKey, while AddLoopedParticlesAt stores
 * the caller's key as given. Removal must use the matching form: the DrawnObject or GameObject
 * remove overloads for the first kind, the plain-key overload for the second. Adding under a key
 * already present reports an error and returns the existing object instead of creating a second
 * one.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticleManager : Singleton<ParticleManager>
{

	/// <summary>
	/// Maps each key to its live particle object; an entry lasts from Add until a remove call or
	/// SceneChangeCleanup.
	/// </summary>
	static UberDictionary<string, GameObject> AttachedParticles = new UberDictionary<string, GameObject>("AttachedParticles", "ParticleManager.cs");



	/// <summary>
	/// Uses the DrawnObject's GUID string as the unique ID, so each drawn object can hold at most
	/// one effect per prefab.
	/// </summary>
	public static GameObject AddLoopedParticlesTo( string particlePrefab, DrawnObject target ) { return AddLoopedParticlesTo( particlePrefab, target.LocalPositionAnimTarget, target.DrawnObjectPosition, target.GUID_String ); }
	public static GameObject AddLoopedParticlesTo( string particlePrefab, GameObject target, string uniqueObjectID ) { return AddLoopedParticlesTo( particlePrefab, target, target.transform.position, uniqueObjectID ); }


	/// <summary>
	/// For cases where the object to attach the particles to is not visible (a bullet, for example)
	/// </summary>
	public static GameObject AddLoopedParticlesTo( string particlePrefab, GameObject target, Vector3 position, string uniqueObjectID )
	{
		string particleKey = GetKey( particlePrefab, uniqueObjectID );

		if ( AttachedParticles.ContainsKey( particleKey ) ) {
			GuiManager.ErrorMessage( "Trying to add duplicate particle system " + particlePrefab + " to " + target );
			return AttachedParticles[ particleKey ];
		}

		// Create
		GameObject particles = Globals.CreateFromPrefabAt( particlePrefab, position );
		// The effect becomes a sibling of the target under the target's parent, not a child of the
		// target itself.
		particles.transform.parent = target.transform.parent;
		AttachedParticles.Add( particleKey, particles );
		return particles;
	}


	public static GameObject AddLoopedParticlesAt( string particlePrefab, Vector3 position, string key )
	{
		if ( AttachedParticles.ContainsKey( key ) ) {
			GuiManager.ErrorMessage( "Trying to add duplicate particle system " + particlePrefab + " with key " + key );
			return AttachedParticles[ key ];
		}

		// Create
		GameObject particles = Globals.CreateFromPrefabAt( particlePrefab, position );
		AttachedParticles.Add( key, particles );
		return particles;
	}

	// Kills the particles with the given key. If none, reports an error when asked to.
	public static void RemoveLoopedParticlesFrom( string particlePrefab, string key, bool showErrorsIfParticlesNotThere )
	{
		if ( !AttachedParticles.ContainsKey( key ) ) {
			if ( showErrorsIfParticlesNotThere )
				GuiManager.ErrorMessage( "Trying to remove particle system " + particlePrefab + " with key: " + key + ", but none was found." );
			return;
		}

		// Kill
		GameObject particles = AttachedParticles[ key ];
		AttachedParticles.Remove( key );
		// The entry is removed before Destroy, so a later call with the same key takes the
		// not-found branch.
		Object.Destroy( particles.gameObject );
	}

	public static void RemoveLoopedParticlesFrom( string particlePrefab, DrawnObject fromTarget, bool showErrorsIfParticlesNotThere ) { RemoveLoopedParticlesFrom( particlePrefab, fromTarget.LocalPositionAnimTarget, fromTarget.GUID_String, showErrorsIfParticlesNotThere ); }
	public static void RemoveLoopedParticlesFrom( string particlePrefab, GameObject fromTarget, string uniqueObjectID, bool showErrorsIfParticlesNotThere )
	{
		string particleKey = GetKey( particlePrefab, uniqueObjectID );

		if ( !AttachedParticles.ContainsKey( particleKey ) ) {
			if ( showErrorsIfParticlesNotThere )
				GuiManager.ErrorMessage( "Trying to remove particle system " + particlePrefab + " from " + fromTarget + ", but none was found." );
			return;
		}

		// Kill
		GameObject particles = AttachedParticles[ particleKey ];
		AttachedParticles.Remove( particleKey );
		Object.Destroy( particles.gameObject );
	}


	private static string GetKey( string particlePrefabName, string uniqueObjectID )
	{
		// Object ID comes first: ID "42" with prefab "Sparkle" gives the key "42Sparkle".
		string uniqueKey = uniqueObjectID + particlePrefabName;
		return uniqueKey;
	}



	public static void SceneChangeCleanup()
	{
		// Only empties the table; it destroys no particle objects itself.
		AttachedParticles.Clear();
	}

}
