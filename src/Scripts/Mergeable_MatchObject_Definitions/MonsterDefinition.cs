using UnityEngine;

/// <summary>
/// One instance is built per sheet row and registered through AddDefinitionToDictionary.
/// </summary>
public class MonsterDefinition : BeingDefinition {

	// DATA RESOURCE FILE LOCATION
	private const string k_DataResourceFileName = "_Data_Monster Definitions";

	// TAB NAMES
	private const string k_MonsterDataTabName = "Monster Definitions";


	// MONSTER SPECIFIC

	// this value is NOT multiplied by TIME_MULTIPLIER, it must be added to the actual amount of time as monster work progress is timed.
	public float HarvestSpeedMultiplier = 1.0f;
	public float BuildSpeedMultiplier = 1.0f;

	
	public static void LoadMonsterDefs()
	{
		LoadSheet( k_MonsterDataTabName );
	}

	private static void LoadSheet( string sheetName )
	{
		ExcelTextDatabase db = new ExcelTextDatabase( k_DataResourceFileName, sheetName );

		MonsterDefinition tmpMonsterData = null;
		foreach ( var row in db.Rows )
		{	
			// Rows with an empty Prefab cell are skipped.
			if (row["Prefab"] == string.Empty)
				continue;

			tmpMonsterData = new MonsterDefinition();
			// Base data must load first, because LoadRowMonsterData appends to
			// InfoPanelHeadlineText.
			tmpMonsterData.LoadRowBaseData( row );
			tmpMonsterData.LoadRowMonsterData( row );
			MatchObjectDefinition.AddDefinitionToDictionary(tmpMonsterData);
		}
	}

	public MonsterTypeID MonsterType;
	public int DragonPower;
	public bool Harvests;
	private int WorkCapacityLegacy;

	public int WorkCapacity {
		get {
			if (BrataRen.MergeDragons.MergeDragonsAppConfig.DRAGON_SLEEPING_VERSION == 0)
				return WorkCapacityLegacy;
			else
				return WorkCapacityLegacy;
		}
	}

	void LoadRowMonsterData( ExcelRow row )
	{
		Type = MatchObjectDefinitionTypeID.Monster;
		Harvests = row["Harvests"];
		HarvestSpeedMultiplier = row["Harvest Multiplier"];
		WalkSpeed = row["Walk Speed"];
		// Derived, not read from the sheet: a walk speed of 1.5 gives a fast speed of 3.
		FastSpeed = WalkSpeed * k_fastSpeedMultiplierOnWalkSpeed;
		CarrySpeed = row["Carry Speed"];
		MonsterType = row["Type"].Enum<MonsterTypeID>();
		DragonPower = row["Dragon Power"];
		WorkCapacityLegacy = row["Work Capacity"];
		// Optional column. When the cell is empty, BuildSpeedMultiplier keeps its default of 1.0.
		if (row["Build Multiplier"].HasValue)
			BuildSpeedMultiplier = row["Build Multiplier"];

		// Non-normal types get the type name appended to the headline after a space.
		if ( MonsterType != MonsterTypeID.Normal )
			InfoPanelHeadlineText = InfoPanelHeadlineText + " " + MonsterType;

		RequiresCellPlacement = false;
		ImmuneToDeathComponent = true;
		
	}

	// 1.5 for guard dragons so that they can keep up with patrolling paths. 2f is probably fine too.
	private const float k_fastSpeedMultiplierOnWalkSpeed = 2f;
}
