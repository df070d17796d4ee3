using UnityEngine;


/// <summary>
/// Maps egg names to their chest and vault set, read from the EggNestChestMap tab.
/// </summary>
public class EggNestChestMap
{
	private const string k_resourceFileName = "_Data_EggNestChestMap";
	private const string k_TabName = "EggNestChestMap";

	/// <summary>
	/// Keyed by the Egg column and filled only by Load. Before Load, both Try methods return null.
	/// </summary>
	public static UberDictionary<string, EggNestChestSet>	Map							= new UberDictionary<string, EggNestChestSet>("Map", "EggNestChestMap.cs");
	
	
	public EggNestChestMap()
	{
	}
	
	
	// -------------------------------
	
	
	public static void Load()
	{
		ExcelTextDatabase data = new ExcelTextDatabase(k_resourceFileName, k_TabName);
		
		foreach (ExcelRow row in data.Rows)
		{	// For each row in the table
			
			string eggFieldName = (string)row["Egg"];
			if(eggFieldName == string.Empty)
			{	// If EXCEL led us to empty rows down at the bottom, just keep going...
				continue;
			}
			
			EggNestChestSet eggDef = new EggNestChestSet(eggFieldName, row);
			
			Map.Add(eggFieldName, eggDef);
		}
	}

	
	public static MatchObjectDefinition TryGetChestDefinition(string forEgg)
	{	// Returns null if the Egg is not in the EggNestChestMap.Map or has no chest
		if( Map.ContainsKey(forEgg) == false )
		{
			return null;
		}
		
		if(Map[forEgg].NullChest)
		{
			return null;
		}else{
			return MatchObjectDefinition.Definitions[ Map[forEgg].EggChestPrefabName ];
		}
	}
	public static MatchObjectDefinition TryGetVaultDefinition(string forEgg)
	{	// Returns null if the Egg is not in the EggNestChestMap.Map or has no vault
		if( Map.ContainsKey(forEgg) == false )
		{
			return null;
		}
		
		if(Map[forEgg].NullVault)
		{
			return null;
		}else{
			return MatchObjectDefinition.Definitions[ Map[forEgg].NestVaultPrefabName ];
		}
	}	
}
