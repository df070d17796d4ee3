/*
 * Loads localization keys for short speech lines from a spreadsheet, grouped by category, and
 * shows a random one as quoted floating text above a drawn object. LoadShouts must run first;
 * until then every category is missing.
 */
using UnityEngine;
using I2.Loc;

public static class Shouts
{
	private const string k_DataResourceFileName = "_Data_Shouts";
	private const string k_DataTabName = "Shouts";

	public static UberDictionary<ShoutCategoryID, System.Collections.Generic.List<string>> ShoutSets = new UberDictionary<ShoutCategoryID, System.Collections.Generic.List<string>>("ShoutSets", "Shouts.cs");


	public static void LoadShouts()
	{
		LoadSheet( k_DataTabName );
	}

	private static void AddShout( ExcelRow row )
	{
		var cat = row["Category"].Enum<ShoutCategoryID >();
		string shout = row["Loc Key"];

		// A category's list is created on its first row, so only categories present in the sheet
		// get an entry.
		if ( !ShoutSets.ContainsKey( cat ) )
			ShoutSets.Add( cat, new System.Collections.Generic.List<string>() );
	
		ShoutSets[ cat ].Add( shout );
	}

	public static string GetShout( ShoutCategoryID category )
	{
		if ( !ShoutSets.ContainsKey( category ) ) {
			GuiManager.ErrorMessage( "No shout exists of category: " + category );
			return string.Empty;
		}

		string shoutKey = Globals.RandomElement( ShoutSets[ category ] );
		string shout = ScriptLocalization.Get( shoutKey );
		// The localized text is wrapped in double quotes before display.
		shout = "\"" + shout + "\"";

		return shout;
	}

	public static void Shout( ShoutCategoryID category, ShoutPrefabID prefabID, DrawnObject aboveObject )
	{
		string shout = GetShout( category );

		// GetShout returns an empty string for a missing category, which ends the call without
		// showing anything.
		if ( shout == string.Empty )
			return;

		Shout( shout, prefabID, aboveObject );
	}

	public static void Shout( string shoutText, ShoutPrefabID prefabID, DrawnObject aboveObject  )
	{
		FloatingText.CreateOverheadSpeech( shoutText, PrefabDB.GetPrefab( prefabID.ToString() ), aboveObject.PositionTopCenter, aboveObject.LocalPositionAnimTarget );
	}




	private static void LoadSheet( string tabName )
	{
		ExcelTextDatabase db = new ExcelTextDatabase( k_DataResourceFileName, tabName );
		foreach ( var row in db.Rows ) {	
			if (row["Category"] == string.Empty)
				continue;

			AddShout( row );
		}
	}
}
