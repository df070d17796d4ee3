using UnityEngine;
using System;
using System.Collections.Generic;

public class ExcelXMLDatabase
{
	string m_sheetName;
	public string SheetName { get { return m_sheetName; } }

	public List<ExcelRow> Rows = new List<ExcelRow>();
	
	public ExcelXMLDatabase ( string excelFileSavedAsXML_ResourceName, string sheetName ) 
	{		
		m_sheetName = sheetName;

		// With the debug flag set, load failures propagate. Otherwise they are only reported, and
		// Rows keeps whatever was parsed before the failure.
		if(DEBUG.AllowCrashIntoDataLoading)
		{
			// Read the whole Excel XML file into memory
			LoadedXmlData loadedXmlData = new LoadedXmlData( excelFileSavedAsXML_ResourceName );

			// Extract the rows of the requested sheet from the loaded data
			ParseDataFromXML( loadedXmlData, sheetName );
		}
		else
		{
			try
			{
				// Read the whole Excel XML file into memory
				LoadedXmlData loadedXmlData = new LoadedXmlData( excelFileSavedAsXML_ResourceName );
				
				// Extract the rows of the requested sheet from the loaded data
				ParseDataFromXML( loadedXmlData, sheetName );
			}
			catch( Exception ex )
			{
				GuiManager.ErrorMessage(ex, "Error trying to load xmlData file: \n" + excelFileSavedAsXML_ResourceName);
			}
		}
	}

	/// <summary>
	/// Keys come from column1 and values are the column2 cells. Rows with both cells empty are
	/// skipped silently. Rows with only one empty cell are reported and left out.
	/// </summary>
	public UberDictionary<string, ExcelCell> GetTwoColumnDictionary ( string column1, string column2 )
	{
		UberDictionary<string, ExcelCell> dic = new UberDictionary<string, ExcelCell>( "columnDictionary", "ExcelXMLDatabase::GetTwoColumnDictionary()" );

		foreach( ExcelRow r in Rows )
		{
			if( r[ column1 ].HasValue && r[ column2 ].HasValue ) 
			{	
				dic.Add( r[ column1 ].String(), r[column2] );
			}
			// Handle situations where cells are empty and empty cells are lost coming out of google spreadsheets
			else if (
				(!r[ column1 ].HasValue) && 
				(!r[ column2 ].HasValue) )
			{
				continue;
			}
			else if (r[ column1 ].HasValue )
			{
				GuiManager.ErrorMessage( "Herpaderp loading Global Variable [" + (string)r[ column1 ] + "]. The value cell in the data sheet is empty!");
			}
			else
			{
				GuiManager.ErrorMessage( "Herpaderp loading Global Variable. Variable name is empty, but value is set to [" + (string)r[ column2 ] + "]!");
			}
		}
		
		return dic;
	}
	
	/// <summary>
	/// Only the first worksheet whose ss:Name matches is read. If none matches, Rows stays empty.
	/// </summary>
	void ParseDataFromXML ( LoadedXmlData xmlData, string sheetName )
	{
		// Find the excel workbook data node. This seems to always be named "Workbook"
		List<XmlDataItem> worksheets = xmlData.Data.DataItems["Workbook"][0].DataItems["Worksheet"];
		
		// Loop through all the worksheets
		foreach( XmlDataItem ws in worksheets )
		{
			// Find the requested worksheet
			if( ws.Attributes["ss:Name"] == sheetName )
			{
				// Process the Table
				ExtractDataFromTable ( ws.DataItems["Table"][0] );

				// Don't bother continuing to search through further worksheets
				break;
			}
		}
	}
	
	/// <summary>
	/// Extracts all the row data from the raw xml loaded data.
	/// </summary>
	void ExtractDataFromTable ( XmlDataItem table ) 
	{
		// Find all the column names for the row data
		List<string> jsonValueNames = new List<string>();
		
		// The first row supplies the column names. Their order maps each later cell position to
		// its name.
		XmlDataItem headerRow = table.DataItems["Row"][0];
		
		foreach( XmlDataItem cell in headerRow.DataItems["Cell"] )
		{
			string cellText = cell.DataItems["Data"][0].Text;

			jsonValueNames.Add(cellText);

			if( cell.DataItems["Data"][0].Attributes["ss:Type"] != "String") 
			{
				GuiManager.ErrorMessage("Trouble parsing Excel XML sheet. Found non-string header:\n" + cellText);
			}
		}
		
		// Starts at 1 so the header row is not read as data.
		for( int i = 1, s = table.DataItems["Row"].Count; i < s; i++ )
		{
			if( !table.DataItems["Row"][i].DataItems.ContainsKey("Cell") ) { continue; }
			
			List<XmlDataItem> cells = table.DataItems["Row"][i].DataItems["Cell"];

			if( cells == null || cells.Count == 0 ) { continue; }

			UberDictionary<string, ExcelCell> currentRow = new UberDictionary<string, ExcelCell>("currentRowData", "ExcelXMLDatabase.cs::ExtractDataFromTable()");

			int valueIndex = 0;

			foreach( XmlDataItem cell in cells )
			{
				// ss:Index is 1-based and marks cells the file omitted before this one. For
				// example, after one cell, ss:Index 4 fills header slots 1 and 2 with empty cells
				// and puts this cell in slot 3.
				if( cell.Attributes.ContainsKey("ss:Index") )
				{
					int attributeIndex = Convert.ToInt32(cell.Attributes["ss:Index"]) - 1;
					
					for( ; valueIndex < attributeIndex; valueIndex++) 
					{ 
						currentRow.Add(jsonValueNames[valueIndex], new ExcelCell());
					}
				}

				// Handle empty cells
				if( !cell.DataItems.ContainsKey("Data") ) 
				{
					currentRow.Add(jsonValueNames[ valueIndex ], new ExcelCell());
					valueIndex++;
					continue; 
				}

				XmlDataItem cellData = cell.DataItems["Data"][0];

				// Every data cell needs a header. A row with more cells than headers runs past
				// jsonValueNames.
				ExcelCell excelCell = new ExcelCell( cellData.Text, jsonValueNames[ valueIndex ]);

				currentRow.Add(jsonValueNames[ valueIndex ], excelCell);
				valueIndex++;
			}
			
			// Fill in incase the cells are empty (the xml file doesn't tag empty cells).
			for( ; valueIndex < jsonValueNames.Count; valueIndex++ )
			{
				currentRow.Add(jsonValueNames[ valueIndex ], new ExcelCell());
			}

			// Add the new data to the collection
			Rows.Add (new ExcelRow( currentRow, m_sheetName ) );
		}
	}
}
