using UnityEngine;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using System;

/// <summary>
/// A single element of loaded XML data.
/// </summary>
public class XmlDataItem 
{
	// Keep track of the current parent
	public XmlDataItem Parent;

	// Children
	public UberDictionary<string, List<XmlDataItem>> DataItems = new UberDictionary<string, List<XmlDataItem>>("DataItems", "XmlDataItem.cs");
	/// <summary>
	/// Attribute names are stored with their prefix, e.g. "ss:Name".
	/// </summary>
	public UberDictionary<string, string> Attributes = new UberDictionary<string, string>("Attributes", "XmlDataItem.cs");

	/// Name of this XML element, (e.g. "Row")
	public string Name = string.Empty;
		
	/// Text value of this XML element
	public string Text = string.Empty;

	public XmlDataItem() {}
		
	/// <summary>
	/// Get element with given name, or null if not found. Only returns the first instance.
	/// </summary>
	internal XmlDataItem GetFirstElementWithName ( string elementName )
	{
		// Return nothing if element not found.
		if( !DataItems.ContainsKey(elementName) ) { return null; }
		
		// Return first element with specified name.
		return DataItems[elementName][0];
	}
		
	/// <summary>
	/// A missing element yields an empty string rather than null.
	/// </summary>
	internal string GetTextFromFirstElementWithName( string elementName )
	{
		// Return nothing if element not found.
		if( !DataItems.ContainsKey(elementName) ) { return string.Empty; }
		
		// Return first element with specified name.
		return this.DataItems[elementName][0].Text;
	}

	/// <summary>
	/// Convert.ToInt32 rejects the empty string returned for a missing element with a
	/// FormatException.
	/// </summary>
	internal int GetTextAsIntFromFirstElementWithName( string elementName )
	{
		return Convert.ToInt32( GetTextFromFirstElementWithName( elementName ) );
	}

	public int AttributeInt32 ( string attribute )
	{
		return Convert.ToInt32 ( Attributes[ attribute ] );
	}

	public string Attribute ( string attribute )
	{
		return Attributes[ attribute ];
	}
}

/// <summary>
/// Builds a tree of XmlDataItem from a text resource. If the resource is missing, HadLoadError is
/// set and Data stays an empty root.
/// </summary>
public class LoadedXmlData 
{
	// Note: the xmlUnityResourcePath is NOT THE FILE NAME. 
	// Unity will exclude the file extension or additional path elements.
	public LoadedXmlData ( string xmlUnityResourcePath ) 
	{
		UnityEngine.Object xmlResource = Resources.Load( xmlUnityResourcePath ); // no extension needed for Resources.Load() !
		if ( xmlResource == null) 
		{
			GuiManager.ErrorMessage( "Could not find resource with name: " + xmlUnityResourcePath );
			HadLoadError = true;
			return;
		}

		// The resource must be a TextAsset, because the as-cast yields null otherwise.
		TextAsset xmlTextAsset = xmlResource as TextAsset;
		StringReader strReader = new StringReader ( xmlTextAsset.text ); // essentially pretend that the data is already in a file already (in a way, it is)
		
		// Read standard XML text.
		XmlTextReader reader = new XmlTextReader ( strReader );
		// External DTDs and entities are not fetched while parsing.
		reader.XmlResolver = null;

		buildLoadedXmlData ( reader );
	}
	
	/// <summary>
	/// Basic read-only access to the data.
	/// </summary>
	public XmlDataItem Data { get { return mData; } }
	XmlDataItem mData = new XmlDataItem();

	public bool HadLoadError = false;

	/// <summary>
	/// mData is a synthetic root, so the document element becomes its child. This is why callers
	/// index Data.DataItems by the top-level element name.
	/// </summary>
	void buildLoadedXmlData ( XmlTextReader reader )
	{
		// Keep track of current parent as we build the data.
		XmlDataItem parent = mData;

		// Read all child elements.
		while ( reader.Read() )
		{
			switch ( reader.NodeType ) 
			{
			
			case XmlNodeType.Element:
				XmlDataItem child = new XmlDataItem();
				child.Parent = parent;
				child.Name = reader.Name;
				
				// Remember whether reader.Element BEFORE adding the grandchildren
				// Fix bug where elements with children are erroneously added as empty elements.
				bool reader_IsEmptyElement = reader.IsEmptyElement;

				if ( parent.DataItems.ContainsKey ( reader.Name ) ) 
				{
					parent.DataItems[reader.Name].Add(child);
				} else {
					List<XmlDataItem> lst = new List<XmlDataItem> ();
					lst.Add (child);
					parent.DataItems.Add (reader.Name , lst);
				}
			
				if ( reader.HasAttributes )
				{
					while (reader.MoveToNextAttribute())
					{
						child.Attributes.Add (reader.Name, reader.Value);
					}
				}

				// Self-closing elements produce no EndElement. Making one the parent would leave
				// every later sibling nested under it.
				if ( reader_IsEmptyElement )
				{
					// Child is empty, don't make it the parent.
				}
				else
				{
					// Child has children, make it the parent.
					parent = child;
				}
				break;
				
			// Each Text node overwrites the previous one, so only the last text of an element is
			// kept.
			case XmlNodeType.Text:
				// Add text to current element. For now, assumes only one Text node
				// per element.
				parent.Text = reader.Value;
				break;
			
			// Every non-empty element pushed as parent is popped here by its matching end tag.
			case XmlNodeType.EndElement:
				// Make the parent the current node's parent.
				parent = parent.Parent;
				break;
			}	
		}
		reader.Close();
	}
}
