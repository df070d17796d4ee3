/*
 * Saves and restores a two-dimensional grid of FogGroupID values. Write stores the outer and inner
 * array lengths, then every cell as its enum name in one flat string list, walking the inner index
 * fastest. Read takes the two lengths and the list, and CreateFogMapFromIDList rebuilds the grid
 * in the same order, turning each name back into a value with Globals.GetEnumValue.
 */
using System.Collections.Generic;


//------------------------------------//
//  CLASS: SaveData_FogMap
// 
//  A class containing the save data of a FogMap.
//  When a diff FogMap is loaded in, all its data is
//  within one SaveData_FogMap class.
//------------------------------------//
public class SaveData_FogMap
{
    public const int Format = 1;
    
    // Actual Data Below
    //------------------
    public FogGroupID[][] m_fogGroupIDMap;

    // Used when saving
    public SaveData_FogMap()
    {
        
    }

    // Used when loading
    public SaveData_FogMap( GGBinaryReader r ) { Read( r ); }


    public void Write( GGBinaryWriter w )
    {
        w.Write( Format );

        w.Write( m_fogGroupIDMap.Length );
        // Only the first sub-array's length is stored, so the map must be non-empty and every
        // sub-array must have that length for Read to rebuild it.
        w.Write( m_fogGroupIDMap[ 0 ].Length );

        List<string> l_fogIDs = GetStringListOfFogMapIDs();
        w.Write( l_fogIDs );
    }
    

    private List<string> GetStringListOfFogMapIDs()
    {
        List<string> l_fogIDs = new List<string>();

        for ( int i = 0; i < m_fogGroupIDMap.Length; i++ )
        {
            for ( int j = 0; j < m_fogGroupIDMap[ i ].Length; j++ )
            {
                l_fogIDs.Add( m_fogGroupIDMap[ i ][ j ].ToString() );
            }
        }

        return l_fogIDs;
    }


    private void CreateFogMapFromIDList( List<string> p_fogIDs, int p_mapWidth, int p_mapHeight )
    {
        string currentID;
        
        int currentListEntry = 0;

        m_fogGroupIDMap = new FogGroupID[ p_mapWidth ][];

        for ( int xWidthCounter = 0; xWidthCounter < p_mapWidth; xWidthCounter++ )
        {
            m_fogGroupIDMap[ xWidthCounter ] = new FogGroupID[ p_mapHeight ];

            for ( int yWidthCounter = 0; yWidthCounter < p_mapHeight; yWidthCounter++ )
            {
                // currentListEntry advances once per cell in the same order
                // GetStringListOfFogMapIDs used. In a map with inner length 3, cell [1][0] takes
                // list entry 3.
                currentID = p_fogIDs[ currentListEntry ];

                m_fogGroupIDMap[ xWidthCounter ][ yWidthCounter ] = Globals.GetEnumValue< FogGroupID >( currentID );

                ++currentListEntry;
            }
        }
    }
    

    public void Read( GGBinaryReader r )
    {
        int version = r.Read<int>();
        
        if ( version >= 1 )
        {
            int mapWidth = r.Read<int>();
            int mapHeight = r.Read<int>();
            
            List<string> l_fogIDs = r.ReadList<string>();
            CreateFogMapFromIDList( l_fogIDs, mapWidth, mapHeight );
        }
    }
}
