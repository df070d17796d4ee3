/*
 * Turns a spreadsheet exported as a text resource into rows of typed cells. ExcelTextDatabase
 * first reads a "Num Columns: N" line and N header lines. It then repeatedly reads a "ROW:" line
 * followed by token lines: "d:" holds a single-line value, "m:" gives a count of following lines
 * that form one value, and "e:" gives a count of consecutive empty cells. Each row becomes an
 * ExcelRow that maps header to ExcelCell, and ExcelCell converts its text to strings, numbers,
 * ranges, enums or bools, reporting bad data and returning a default. One parse index carries the
 * position from header parsing into row parsing, so ParseHeaders must run first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Holds one cell's raw text and the column header used in conversion error messages.
/// </summary>
public class ExcelCell
{
	string cellData;
	/// <summary>
	/// Stays "(unknown)" unless the two-argument constructor sets it. The parser uses that
	/// constructor for "d:" and "m:" cells but not for empty ones.
	/// </summary>
	public string ColumnHeader = "(unknown)";

	static char[] k_splitListChars = new char[] { ',' };

	public ExcelCell()
	{
		cellData = string.Empty;
	}

	public ExcelCell( string data )
	{
		cellData = data;
	}

	public ExcelCell( string data, string columnHeaderForThisCell )
	{
		cellData = data;
		ColumnHeader = columnHeaderForThisCell;
	}

	/// <summary>
	/// Only the exact empty string counts as no value, so a cell holding spaces has a value.
	/// </summary>
	public bool HasValue { get { return cellData != string.Empty; } }

	/// <summary>
	/// Each implicit conversion calls the matching method on the cell. Converting a null cell, such
	/// as the one ExcelRow returns for a missing column, throws.
	/// </summary>
	static public implicit operator string( ExcelCell cell )
	{ return cell.cellData; }

	public string String()
	{ return cellData; }

	static public implicit operator string[]( ExcelCell cell )
	{ return cell.StringArray(); }

	/// <summary>
	/// Empty text gives null, not an empty array. Otherwise the text is split on commas and each
	/// piece is trimmed: "a, b ,c" gives a, b and c, while "a,,b" keeps an empty middle entry.
	/// </summary>
	public string[] StringArray()
	{
		try
		{
			if (cellData == string.Empty)
			{
				return null;
			}
			else
			{
				string[] values = cellData.Split( new char[] { ',' } );
				for ( int i=0; i<values.Length; i++ )
				{
					values[i] = values[i].Trim();
				}
				return values;
			}
		}
		catch ( System.Exception e )
		{
			GuiManager.ErrorMessage( e, "Error in ExcelCell::StringList(). Trying to convert:\n\n   " + cellData + "\n\n...to a String List under row " + ColumnHeader + "." );
			return null;
		}
	}

	public T Enum<T>()
	{
		return Globals.GetEnumValue<T>( cellData );
	}

	/// <summary>
	///Removes whitespace
	/// </summary>
	public string StringNoSpaces()
	{
		// Only the space character is removed; tabs and other whitespace stay.
		return cellData.Replace( " ", "" );
	}

	static public implicit operator int( ExcelCell cell )
	{ return cell.Int32(); }

	/// <summary>
	/// Empty text gives 0. Text that fails to parse, such as "1.5" or "abc", is reported with the
	/// column header and also gives 0, so a zero can mean empty, bad or a real zero.
	/// </summary>
	public int Int32()
	{
		try
		{
			if (cellData == string.Empty)
			{
				return 0;
			}
			else
			{
				return System.Convert.ToInt32( cellData );
			}
		}
		catch ( System.Exception e )
		{
			GuiManager.ErrorMessage( e, "Error in ExcelCell::Int32(). Trying to convert:\n\n   " + cellData + "\n\n...to an Int32 under row " + ColumnHeader + "." );
			return 0;
		}
	}

	static public implicit operator float( ExcelCell cell )
	{ return cell.Float(); }

	public float Float()
	{
		try
		{
			if (cellData == string.Empty)
			{
				return 0;
			}
			else
			{
				// Invariant culture makes "1.5" parse the same whatever the device locale.
				return System.Convert.ToSingle( cellData, System.Globalization.CultureInfo.InvariantCulture );
			}
		}
		catch ( System.Exception e )
		{
			GuiManager.ErrorMessage( e, "Error in ExcelCell::Float(). Trying to convert:\n\n   " + cellData + "\n\n...to a float under row " + ColumnHeader + "." );
			return 0.0f;
		}
	}

	static public implicit operator RangeI( ExcelCell cell )
	{ return cell.RangeI(); }

	/// <summary>
	/// Accepts one number or two comma-separated numbers: "4" gives a range from 4 to 4, and "2,7"
	/// gives 2 to 7. "1,2,3" is reported and gives null, as do empty text and any parse failure.
	/// </summary>
	public RangeI RangeI()
	{
		try
		{
			if( cellData == string.Empty )
			{
				return null;
			}

			string[] values = cellData.Split( k_splitListChars );
			if( values.Length > 2 )
			{
				GuiManager.ErrorMessage( "Error in ExcelCell::RangeI(). Trying to convert:\n\n   " + cellData + "\n\n...to a RangeI. This expects 1 or 2 numbers, but it got " + values.Length + ".  Under row " + ColumnHeader + "." );
				return null;
			}
			else
			{
				// First number:
				int firstNum = System.Convert.ToInt32( values[0] );

				// Optional second number, if not there then range will start and end at same number:
				int secondNum = values.Length==1 ? firstNum : System.Convert.ToInt32( values[1] );

				// Pass it on!
				return new RangeI( firstNum, secondNum );
			}
		}
		catch( System.Exception e )
		{
			GuiManager.ErrorMessage( e, "Error in ExcelCell::RangeI(). Trying to convert:\n\n   " + cellData + "\n\n...to a RangeI under row " + ColumnHeader + "." );
			return null;
		}
	}

	static public implicit operator RangeF( ExcelCell cell )
	{ return cell.RangeF(); }

	/// <summary>
	/// Follows the same rules as RangeI, but parses floats in invariant culture, so "0.5,1.5" gives
	/// 0.5 to 1.5.
	/// </summary>
	public RangeF RangeF()
	{
		try
		{
			if( cellData == string.Empty )
			{
				return null;
			}

			string[] values = cellData.Split( k_splitListChars );
			if( values.Length > 2 )
			{
				GuiManager.ErrorMessage( "Error in ExcelCell::RangeF(). Trying to convert:\n\n   " + cellData + "\n\n...to a RangeF. This expects 1 or 2 numbers, but it got " + values.Length + ". Under row " + ColumnHeader + "." );
				return null;
			}
			else
			{
				// First number:
				float firstNum = System.Convert.ToSingle( values[0], System.Globalization.CultureInfo.InvariantCulture );

				// Optional second number, if not there then range will start and end at same number:
				float secondNum = values.Length==1 ? firstNum : System.Convert.ToSingle( values[1], System.Globalization.CultureInfo.InvariantCulture );

				// Pass it on!
				return new RangeF( firstNum, secondNum );
			}
		}
		catch( System.Exception e )
		{
			GuiManager.ErrorMessage( e, "Error in ExcelCell::RangeF(). Trying to convert:\n\n   " + cellData + "\n\n...to a RangeF under row " + ColumnHeader + "." );
			return null;
		}
	}

	public override string ToString()
	{
		return String();
	}

	static public implicit operator bool(ExcelCell cell)
	{
		return cell.Bool();
	}

	/// <summary>
	/// Empty text is false. "x" or "X" is true, and so are "true", "t" and "1" in any letter case.
	/// Any other text, such as "yes", is false without an error.
	/// </summary>
	public bool Bool()
	{
		if (cellData == string.Empty)
			return false;

		if (cellData == "x" || cellData == "X")
			return true;

		string temp = cellData.ToLower();
		if (temp == "true" || temp == "t" || temp == "1")
			return true;

		return false;
	}

}





/// <summary>
/// Wraps one parsed row keyed by column header. m_sheetName only feeds error messages.
/// </summary>
public class ExcelRow
{
	UberDictionary< string, ExcelCell > Data;
	string m_sheetName;

	public ExcelRow(UberDictionary< string, ExcelCell > rowData, string sheetName)
	{
		Data = rowData;
		m_sheetName = sheetName;
	}

	public bool HasColumn(string columnHeader)
	{
		return Data.ContainsKey(columnHeader);
	}

	/// <summary>
	/// A missing column is reported and returns null, so a member or conversion chained onto the
	/// result throws. Check HasColumn first for optional columns.
	/// </summary>
	public ExcelCell this[string indexer]
	{
		get
		{
			if (Data.ContainsKey(indexer))
			{
				return Data[indexer];
			}
			else
			{
				GuiManager.ErrorMessage("Trying to access cell data for a column [" + indexer + "] that wasn't in the sheet: " + m_sheetName);
				return null;
			}
		}
	}

	/// <summary>
	/// Builds a debug summary that starts with the count of non-empty cells, for example "(1 of 2
	/// filled)[NAME: Bob][AGE: ]".
	/// </summary>
	public override string ToString()
	{
		string attributesChanged = string.Empty;
		int numFilledIn = 0;
		foreach (string key in Data.Keys)
		{
			attributesChanged += "[";
			attributesChanged += key.ToUpper();
			attributesChanged += ": ";
			attributesChanged += (string) Data[key];
			attributesChanged += "]";

			if (Data[key].ToString() != string.Empty)
			{
				numFilledIn++;
			}
		}

		attributesChanged = "(" + numFilledIn + " of " + Data.Keys.Count + " filled)" + attributesChanged;

		return attributesChanged;
	}
}






public class ExcelTextDatabase
{
	#region " Bookeeping "

	const string K_TOKEN_NUM_COLUMNS = "Num Columns: ";
	string m_sheetName;
	public string SheetName { get { return m_sheetName; } }

	const string K_TOKEN_DATA = "d:";
	const string K_TOKEN_DATA_MULTILINE = "m:";
	const string K_TOKEN_EMPTY_CELL_COUNT = "e:";
	const string K_TOKEN_ROW_NUMBER = "ROW:";
	/// <summary>
	/// Index of the next line to read. ParseHeaders sets it to the first row line, and each parse
	/// step advances it.
	/// </summary>
	int m_parseLineIndex;

	public List< ExcelRow > Rows = new List<ExcelRow>();
	public List< string > Headers = new List<string>();
	/// <summary>
	/// Stays -1 until ParseHeaders reads the count from the first line.
	/// </summary>
	public int NumColumns = -1;

	#region " Loading Data And Parsing "

	string m_debug_mostRecentLine = string.Empty;

	/// <summary>
	/// Parsing happens inside the constructor. In a debug build with AllowCrashIntoDataLoading set,
	/// exceptions propagate. Otherwise they are caught and reported, with the most recent cell line
	/// in debug builds, and any rows read before the failure are kept.
	/// </summary>
	public ExcelTextDatabase( string excelFileSavedAsText_ResourceName, string sheetNameForDebugging )
	{
		m_sheetName = sheetNameForDebugging;

		if( Debug.isDebugBuild && DEBUG.AllowCrashIntoDataLoading )
		{
			LoadAndParseData( excelFileSavedAsText_ResourceName );
		}
		else
		{
			try
			{
				LoadAndParseData( excelFileSavedAsText_ResourceName );
			}
			catch( System.Exception e )
			{
				string debug = Debug.isDebugBuild ? ( "\nMost recent line: " + m_debug_mostRecentLine ) : string.Empty;
				GuiManager.ErrorMessage( e, "Error trying to load Excel-Text Data file: \n" + excelFileSavedAsText_ResourceName + debug );
			}
		}
	}

	void LoadAndParseData( string textUnityResourcePath )
	{
		// Open file text
		UnityEngine.Object excelFileSavedAsText = Resources.Load( textUnityResourcePath );
		TextAsset asTextAsset = excelFileSavedAsText as TextAsset;
		// A missing or non-text resource is reported and leaves the database with no headers or
		// rows.
		if( asTextAsset == null || asTextAsset.text == null )
		{
			GuiManager.ErrorMessage( "Could not find " + textUnityResourcePath + " or load it as a text resource." );
			return;
		}

		// Split by newlines
		string[] lines = asTextAsset.text.Split( new char[] { '\n' } );

		// Get headers (also sets m_parseLineIndex to first data row)
		ParseHeaders( lines );

		// Read each data row into a usable format
		while( m_parseLineIndex < lines.Length - 1 ) // Will contain an empty row at the end, I think due to the \n
		{
			// Each call consumes one row marker plus the cell lines of one row.
			ParseDataRow( lines );
		}
	}

	void ParseHeaders( string[] lines )
	{
		// The first line must start with the "Num Columns: " token, and the text after it is the
		// column count: "Num Columns: 3" gives 3.
		NumColumns = System.Convert.ToInt32( lines[0].Substring( K_TOKEN_NUM_COLUMNS.Length ) );

		m_parseLineIndex = 1;
		for( int col=0; col<NumColumns; col++ )
		{
			// Because the text is split on '\n' only, each line keeps one trailing character,
			// which is cut off here. Lines are therefore expected to end in \r\n.
			string header = lines[ m_parseLineIndex ];
			header = header.Substring( 0, header.Length-1 ); // Remove return char
			Headers.Add( header );
			m_parseLineIndex++;
		}
	}

	void ParseDataRow( string[] lines )
	{
		UberDictionary< string, ExcelCell > currentRowData = new UberDictionary< string, ExcelCell >( "currentRowData", "ExcelTextDatabase.cs::ParseDataRow()" );

		// The row marker is checked only when the slow error checks are on. Either way, the marker
		// line is skipped.
		if( DEBUG.CheckErrors_ThisIsASlowOperation && ( !lines[m_parseLineIndex].StartsWith( K_TOKEN_ROW_NUMBER ) ) )
		{
			GuiManager.ErrorMessage( "Was expecting a " + K_TOKEN_ROW_NUMBER + " token when parsing " + m_sheetName + " but instead got: " + lines[m_parseLineIndex] );
		}

		m_parseLineIndex++;

		for( int col=0; col<NumColumns; col++ )
		{
			string rawData = lines[ m_parseLineIndex ];
			rawData = rawData.Substring( 0, rawData.Length-1 ); // Remove return char

			// Every cell line starts with a two-character token, and the rest is its payload.
			string token = rawData.Substring( 0, 2 );
			string data = rawData.Substring( 2 );
			if( Debug.isDebugBuild ) { m_debug_mostRecentLine = rawData; } // For debugging

			if( token != K_TOKEN_EMPTY_CELL_COUNT )
			{
				string header = Headers[col];

				if( token != K_TOKEN_DATA_MULTILINE )
				{
					currentRowData.Add( header, new ExcelCell( data, header ) );
				}
				else
				{
					ReadMultilineData( col, header, token, data, lines, currentRowData );
				}
			}
			else // Empty cell(s)
			{
				// The payload is the number of consecutive empty columns, and col advances inside
				// the loop. For example, col 2 with "e:3" fills columns 2, 3 and 4 and leaves col
				// at 5. The col-- then lets the outer col++ land on 5, and the e: line itself uses
				// only one text line.
				int numEmptyCellsToAdd = System.Convert.ToInt32( data );
				for( int i=0; i<numEmptyCellsToAdd; i++ )
				{
					currentRowData.Add( Headers[col], new ExcelCell() );
					col++;
				}
				col--;
			}

			m_parseLineIndex++;
		}

		Rows.Add( new ExcelRow( currentRowData, m_sheetName ) );
	}

	/// <summary>
	/// Joins the next numMultilineRows lines with "\n" into one cell. The index moves onto the
	/// first content line and then advances only between lines, so it ends on the last content line
	/// and the caller's increment moves past it. Only the final line loses its return char, so
	/// "m:2" over "ab\r" and "cd\r" gives "ab\r\ncd".
	/// </summary>
	void ReadMultilineData( int columnIndex, string header, string token, string data, string[] lines, UberDictionary< string, ExcelCell > currentRowData )
	{
		int numMultilineRows = System.Convert.ToInt32( data );

		m_parseLineIndex++;
		string combinedRows = string.Empty;

		for( int i=0; i<numMultilineRows; i++ )
		{
			combinedRows += lines[ m_parseLineIndex ];
			if( i<numMultilineRows-1 )
			{
				combinedRows += "\n";
				m_parseLineIndex++;
			}
		}
		combinedRows = combinedRows.Substring( 0, combinedRows.Length-1 ); // Remove return char

		currentRowData.Add( header, new ExcelCell( combinedRows, header ) );
	}
	#endregion
	#endregion



	#region " Lookup Dictionaries "

	/// <summary>
	/// Builds a lookup from the text of column1 to the column2 cell for every row where both cells
	/// are filled. A row with only one side filled is reported, and a row with both sides empty is
	/// skipped silently.
	/// </summary>
	public UberDictionary< string, ExcelCell > GetTwoColumnDictionary( string column1, string column2 )
	{
		UberDictionary< string, ExcelCell > dictionary = new UberDictionary< string, ExcelCell >( "columnDictionary", "ExcelTextDatabase::GetTwoColumnDictionary()" );
		foreach( ExcelRow row in Rows )
		{
			// If a column is missing from a row, its indexer returns null and the HasValue call
			// then throws.
			if( row[column1].HasValue && row[column2].HasValue )
			{
				dictionary.Add( row[column1].String(), row[column2] );
			}
			else if( row[column1].HasValue && ( !row[column2].HasValue ) )
			{
				GuiManager.ErrorMessage( "Herpaderp loading Global Variable [" + (string) row[column1] + "]. The value cell in the data sheet is empty!" );
			}
			else if( ( !row[column1].HasValue ) && row[column2].HasValue )
			{
				GuiManager.ErrorMessage( "Herpaderp loading Global Variable. Variable name is empty, but value is set to [" + (string) row[column2] + "]!" );
			}
		}
		return dictionary;
	}

	#endregion
}
