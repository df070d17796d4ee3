/*
 * Keeps a running total per tag of increments from purchases, saved and restored through
 * SaveData_PermaCostIncs.
 */
using UnityEngine;

public static class PermaCostIncManager
{
	public static UberDictionary<string, int> PermaIncrements = new UberDictionary<string, int>("PermaIncrements", "PermaCostIncManager.cs");


	public static int GetIncrementValue( string tag )
	{
		if ( !PermaIncrements.ContainsKey( tag ) )
			return 0;

		return PermaIncrements[tag];
	}

	public static void ItemPurchasedWithIncrementTag( string tag, int incrementAmount )
	{
		if ( !PermaIncrements.ContainsKey( tag ) )
			PermaIncrements.Add( tag, 0 );

		// A new tag starts at zero, so two purchases of 5 give 10; tags never purchased read back
		// as 0.
		PermaIncrements [ tag ] += incrementAmount;
	}



	public static SaveData_PermaCostIncs GetSaveDataObject()
	{
		SaveData_PermaCostIncs ret = new SaveData_PermaCostIncs();
		ret.PermaIncrements = PermaIncrements;

		return ret;
	}

	public static void InitFromSaveData( SaveData_PermaCostIncs data )
	{
		// Replaces the whole table with the loaded one.
		PermaIncrements = data.PermaIncrements;
	}
	

	

}
