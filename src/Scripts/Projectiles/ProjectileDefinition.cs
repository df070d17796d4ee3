/*
 * Reads one projectile's stats and sound references from a spreadsheet row and keeps every loaded
 * definition in a static table keyed by its ID. LoadProjectileDefinitions must run before
 * TryGetDef can find anything; it builds one definition for each row with a non-empty ID.
 */
using UnityEngine;

public class ProjectileDefinition
{
	private const string k_DataResourceFileName = "_Data_Projectiles";
	private const string k_TabName = "Projectiles";

	//
	// INSTANCE MEMBERS
	//

	public string ID;
	public string PrefabName;
	public string HitParticleEffectPrefabName;
	public float MoveSpeed;
	public float SecondsToReload;
	public RangeF SecondsToFireRange;
	/// <summary>
	/// Defaults to 1, but the constructor always overwrites it from the Bullets per Shot column.
	/// </summary>
	public int BulletsPerShot = 1;
	/// <summary>
	/// Read only when BulletsPerShot is above 1; otherwise it stays 0.
	/// </summary>
	public float MultishotDelay;
	public bool HasMultishot { get { return BulletsPerShot > 1; } }
	public float DamagePerHit;

	public AudioClip SFX_Chamber;
	public AudioClip[] SFX_Bundle_Chamber;
	public AudioClip SFX_InChamberLoop;
	public AudioClip[] SFX_Bundle_InChamberLoop;
	public AudioClip SFX_Shoot;
	public AudioClip[] SFX_Bundle_Shoot;
	public AudioClip SFX_HitTarget;
	public AudioClip[] SFX_Bundle_HitTarget;

	public ProjectileDefinition( ExcelRow row )
	{
		ID = row["Projectile ID"];
		PrefabName = row["Prefab"];
		MoveSpeed = row["Move Speed"];
		SecondsToReload = row["Reload Seconds"];
		DamagePerHit = row["Damage per Hit"];
		HitParticleEffectPrefabName = row["Hit Effect Prefab"];

		// When we shoot a projectile, we get a random seconds to fire in the range defined by this region...
		float defSecondsToFire = row["Seconds to Fire"];
		float defSecondsToFireDeviation = row["Seconds to Fire Deviation"];
		// The range is centred on the base time: 2 seconds with a deviation of 0.5 gives 1.5 to
		// 2.5.
		SecondsToFireRange = new RangeF( defSecondsToFire - defSecondsToFireDeviation, defSecondsToFire + defSecondsToFireDeviation );

		BulletsPerShot = row["Bullets per Shot"];
		// A multishot row lacking Multishot Delay reports an error and keeps a delay of 0 rather
		// than stopping the load.
		if ( BulletsPerShot > 1 ) {
			if ( row["Multishot Delay"].HasValue )
				MultishotDelay = row["Multishot Delay"];
			else
				GuiManager.ErrorMessage( "Projectile Definition has multiple bullets per shot, but no multishot delay is defined: " + ID );
		}


		// For each sound column, a name containing Bundle is looked up as a clip array and fills
		// the SFX_Bundle field; any other name fills the single-clip field. At most one of each
		// pair is set, and an empty column leaves both null.
		if ( row["SFX - Chamber"].HasValue ) {
			string varName = row["SFX - Chamber"];
			if ( varName.Contains("Bundle") )
				SFX_Bundle_Chamber = Singleton<AudioManager>.Instance.GetBundleByVariableName( varName );
			else
				SFX_Chamber = Singleton<AudioManager>.Instance.GetClipByVariableName( varName );
		}
		if ( row["SFX - Loop"].HasValue ) {
			string varName = row["SFX - Loop"];
			if ( varName.Contains("Bundle") )
				SFX_Bundle_InChamberLoop = Singleton<AudioManager>.Instance.GetBundleByVariableName( varName );
			else
				SFX_InChamberLoop = Singleton<AudioManager>.Instance.GetClipByVariableName( varName );
		}
		if ( row["SFX - Shoot"].HasValue ) {
			string varName = row["SFX - Shoot"];
			if ( varName.Contains("Bundle") )
				SFX_Bundle_Shoot = Singleton<AudioManager>.Instance.GetBundleByVariableName( varName );
			else
				SFX_Shoot = Singleton<AudioManager>.Instance.GetClipByVariableName( varName );
		}
		if ( row["SFX - Hit"].HasValue ) {
			string varName = row["SFX - Hit"];
			if ( varName.Contains("Bundle") )
				SFX_Bundle_HitTarget = Singleton<AudioManager>.Instance.GetBundleByVariableName( varName );
			else
				SFX_HitTarget = Singleton<AudioManager>.Instance.GetClipByVariableName( varName );
		}
	}


	public static UberDictionary<string, ProjectileDefinition> Definitions = new UberDictionary<string, ProjectileDefinition>("Definitions", "ProjectileDefinition.cs");


	//
	// STATIC METHODS
	// 

	public static void LoadProjectileDefinitions()
	{
		ExcelTextDatabase db = new ExcelTextDatabase( k_DataResourceFileName, k_TabName );

		ProjectileDefinition tmpData = null;
		foreach ( var row in db.Rows ) {	
			// Rows with an empty ID are skipped, so blank spreadsheet lines create no definition.
			if (row["Projectile ID"].String() == string.Empty)
				continue;

			tmpData = new ProjectileDefinition(row);
			Definitions.Add( tmpData.ID, tmpData  );
		}
	}

	public static ProjectileDefinition TryGetDef( string id )
	{
		// An empty ID counts as no projectile and returns null without an error, unlike an unknown
		// ID below.
		if ( id == string.Empty )
			return null;

		if ( !Definitions.ContainsKey( id ) ) {
			GuiManager.ErrorMessage( "Could not find projectile definition with ID: " + id );
			return null;
		}

		return Definitions [ id ];
	}

}
