/*
 * Records which object definitions the player has discovered, which are just discovered, and which
 * have been tapped, each as a list of prefab names. GetSaveDataObject builds an instance from the
 * live state held on MatchObjectDefinition. Write and Read move the three lists through the binary
 * stream, and InitObjectDefStateFromSaveData pushes loaded lists back onto the definitions. A load
 * therefore runs Read first and then InitObjectDefStateFromSaveData.
 */
using System.Collections.Generic;


//------------------------------------//
//  CLASS: SaveData_ObjectDefState
//
//  Tracks whether an MatchObjectDefinition
//  has been discovered in the Welcome seq.
//------------------------------------//
public class SaveData_ObjectDefState : BrataRen.MergeDragons.IBinarySerialization
{
    public const int Format = 2;
    
    private const string k_saveFileName = "_ObjectDefState";
    
    /// <summary>
    /// With k_saveFileName these give "_ObjectDefState.txt", "_ObjectDefState_TEMP.txt" and
    /// "_ObjectDefState_BACKUP.txt".
    /// </summary>
    public static string SaveFileName       { get { return k_saveFileName + ".txt"; } }
    public static string TempSaveFileName   { get { return k_saveFileName + "_TEMP.txt"; } }
    public static string BackupSaveFileName { get { return k_saveFileName + "_BACKUP.txt"; } }
    
    // Actual Data Below
    //------------------
    public List< string >   m_discoveredItems = new List< string >();
    public List< string >   m_justDiscoveredItems = new List< string >();
    public List< string >   m_everTappedForTapArrows = new List< string >();
    
    // Used when saving
    public SaveData_ObjectDefState()
    {
        
    }

    // Used when loading
    public SaveData_ObjectDefState( GGBinaryReader r ) { Read( r ); }


    public void Write( GGBinaryWriter w )
    {
        w.Write( Format );

        w.Write( m_discoveredItems );
        w.Write( m_justDiscoveredItems );
        w.Write( m_everTappedForTapArrows );
    }
    

    public void Read( GGBinaryReader r )
    {
        int version = r.Read<int>();
        
        if ( version >= 1 )
        {
            m_discoveredItems       = r.ReadList<string>();
            m_justDiscoveredItems   = r.ReadList< string >();
        }

        if ( version >= 2 )
        {
            // Records below version 2 keep the empty list from the field initializer.
            m_everTappedForTapArrows = r.ReadList< string >();
        }
    }


    public static SaveData_ObjectDefState GetSaveDataObject()
    {
        SaveData_ObjectDefState saveData = new SaveData_ObjectDefState();

        // Check every monster def that can be discovered
        foreach ( MatchObjectDefinition currDef in MatchObjectDefinition.Definitions.Values )
        {
            // A definition in any other discovery state is not saved, and on load it keeps
            // whatever state it already has.
            if ( currDef.m_discoveryState == DiscoveryItemStateID.Discovered )
            {
                saveData.m_discoveredItems.Add( currDef.PrefabName );
            }
            else if ( currDef.m_discoveryState == DiscoveryItemStateID.JustDiscoveredAndUnlockable )
            {
                saveData.m_justDiscoveredItems.Add( currDef.PrefabName );
            }
        }

        // Tap state is taken as a whole list from MatchObjectDefinition rather than gathered from
        // each definition.
        saveData.m_everTappedForTapArrows = MatchObjectDefinition.TapArrow_EverTappedList;

        return saveData;
    }

    public void InitObjectDefStateFromSaveData()
    {
        // Saved names with no entry in Definitions are skipped without any message.
        foreach( string currItemKey in m_discoveredItems )
        {
            if ( MatchObjectDefinition.Definitions.ContainsKey( currItemKey ) )
            {
                MatchObjectDefinition.Definitions[ currItemKey ].m_discoveryState = DiscoveryItemStateID.Discovered;
            }
        }

        MatchObjectDefinition currItemDef = null;
        foreach( string currItemKey in m_justDiscoveredItems )
        {
            if ( MatchObjectDefinition.Definitions.ContainsKey( currItemKey ) )
            {
                currItemDef = MatchObjectDefinition.Definitions[ currItemKey ];

                currItemDef.m_discoveryState = DiscoveryItemStateID.JustDiscoveredAndUnlockable;
                // Each restored just-discovered definition is also queued in
                // Menu_ItemsDiscovered.NewDiscoveryList.
                Menu_ItemsDiscovered.NewDiscoveryList.Add( currItemDef );
            }
        }

        // The live tapped list is emptied before refilling, so afterwards it holds only saved
        // names that have a definition. Each of those also gets EverTapped set on its definition.
        if ( MatchObjectDefinition.TapArrow_EverTappedList.Count > 0 )
        {
            MatchObjectDefinition.TapArrow_EverTappedList.Clear();
        }

        foreach( string currItemKey in m_everTappedForTapArrows )
        {
            if ( MatchObjectDefinition.Definitions.ContainsKey( currItemKey ) )
            {
                currItemDef = MatchObjectDefinition.Definitions[ currItemKey ];
                
                currItemDef.EverTapped = true;
                MatchObjectDefinition.TapArrow_EverTappedList.Add( currItemKey );
            }
        }
    }
}
