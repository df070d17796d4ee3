//------------------------------------//
//  CLASS: SaveData_Monster
// 
//  Use for saving and loading data
//  relating to a single monster's state
//------------------------------------//
public class SaveData_Monster
{
    public const int Format = 2;
    
    // Actual Data Below
    //------------------
    
    public bool     m_exists_carryObject;
    /// <summary>
    /// This is set only when m_exists_carryObject is true. Otherwise it stays null after a load.
    /// </summary>
    public SaveData_DrawnObject m_carryObject;

    public int      m_workCapacityLeft;

    public string   m_homeLevelID = string.Empty;
    public string   m_currentLevelID = string.Empty;
    
    public string   m_name = string.Empty;

    // Used when saving
    public SaveData_Monster()
    {
        
    }

    // Used when loading
    public SaveData_Monster( GGBinaryReader r ) { Read( r ); }



    public bool IsAtHome
    {
        get
        {
            // An empty home ID means not at home even when the current ID is also empty, which is
            // the default for a new instance. After SetHomeAndCurrentIDsToBaseCamp both IDs are
            // "Level_Home", so this returns true.
            return ( m_homeLevelID != string.Empty && m_homeLevelID == m_currentLevelID );
        }
    }

    public void SetHomeAndCurrentIDsToBaseCamp()
    {
        m_homeLevelID = "Level_Home";
        m_currentLevelID = "Level_Home";
    }


    public void Write( GGBinaryWriter w )
    {
        w.Write( Format );
       
        // Write puts the level IDs before the carry object and m_name last, matching Read. Read
        // takes m_name only from version 2 records, so older ones keep the empty-string default.
        w.Write( m_homeLevelID );
        w.Write( m_currentLevelID );
        
        w.Write( m_exists_carryObject );
        if ( m_exists_carryObject )
        {
            m_carryObject.Write( w );
        }

        w.Write( m_workCapacityLeft );

        w.Write( m_name );
    }
    

    public void Read( GGBinaryReader r )
    {
        int version = r.Read<int>();
        
        if ( version >= 1 )
        {
            m_homeLevelID = r.Read< string >();
            m_currentLevelID = r.Read< string >();
            
            m_exists_carryObject    = r.Read< bool >();
            if ( m_exists_carryObject )
            {
                m_carryObject           = new SaveData_DrawnObject( r );
            }

            m_workCapacityLeft      = r.Read< int >();
        }

        if ( version >= 2 )
        {
            m_name = r.Read< string >();
        }
    }

}
