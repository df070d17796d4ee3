using System;
using System.Collections.Generic;


//------------------------------------//
//  CLASS: SaveData_LootBundle
// 
//  Use for saving and loading data
//  relating only to an existing
//  LootBundle in the default file.
//------------------------------------//
public class SaveData_LootBundle
{
	public const int Format = 2;
	
	// Actual Data Below
	//------------------
    public List< string > m_lootPrefabNames;
    public List< SaveData_DrawnObject > m_instanceLoot;

    // Used when saving
    public SaveData_LootBundle()
	{
		
	}
    
    // Used when loading
    public SaveData_LootBundle( GGBinaryReader r ) { Read( r ); }


    /// <summary>
    /// Requires m_instanceLoot to be non-null. The prefab names come first, then a count and each
    /// loot entry.
    /// </summary>
    public void Write( GGBinaryWriter w )
	{
		w.Write( Format );
        w.Write( m_lootPrefabNames );
        w.Write( m_instanceLoot.Count );
        foreach ( SaveData_DrawnObject s in m_instanceLoot )
        {
            s.Write( w );
        }
    }
	

	public void Read( GGBinaryReader r )
	{
		int version = r.Read<int>();
		
		if ( version >= 1 )
		{
            m_lootPrefabNames = r.ReadList< string >();
        }
        if ( version >= 2 )
        {
            int numLootToLoad = r.Read< int >();
            m_instanceLoot = new List< SaveData_DrawnObject >();
            for ( int i = 0; i < numLootToLoad; ++i )
            {
                m_instanceLoot.Add( new SaveData_DrawnObject( r ) );
            }
        }
        else
        {
            // Format 1 saves hold no instance loot. An empty list keeps the Count call in Write
            // working.
            m_instanceLoot = new List< SaveData_DrawnObject >();
        }
    }
}
