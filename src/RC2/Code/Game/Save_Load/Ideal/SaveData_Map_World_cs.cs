//------------------------------------//
//  CLASS: SaveData_Map_World
//
//  Use for saving and loading data
//  relating to the world map.
//------------------------------------//
public class SaveData_Map_World : BrataRen.MergeDragons.IBinarySerialization
{
	public const int Format = 1;
	
	// Actual Data Below
	//------------------
	public SaveData_Camera					m_cameraData;
	public string							m_mostRecentLevelID;
	
	// Used when saving
	public SaveData_Map_World() {}
    
    // Used when loading
    public SaveData_Map_World( GGBinaryReader r ) { Read( r ); }


    /// <summary>
    /// Requires m_cameraData to be set. Camera data is written before the level ID, matching Read.
    /// </summary>
    public void Write( GGBinaryWriter w )
	{
		w.Write( Format );
        m_cameraData.Write( w );
        w.Write( m_mostRecentLevelID );
    }
	

	public void Read( GGBinaryReader r )
	{
		int version = r.Read<int>();
		
		if ( version >= 1 )
		{
            m_cameraData = new SaveData_Camera( r );
            m_mostRecentLevelID = r.Read< string >();
        }
    }
}
