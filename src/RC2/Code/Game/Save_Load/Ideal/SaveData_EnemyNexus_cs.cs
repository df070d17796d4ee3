//------------------------------------//
//  CLASS: SaveData_EnemyNexus
// 
//  Use for saving and loading data
//  relating to dragon nexuses
//  such as the Ice Nexus
//------------------------------------//
public class SaveData_EnemyNexus
{
    /// <summary>
    /// Read ignores every field for a stored version below 1.
    /// </summary>
    public const int Format = 1;
    
    // Actual Data Below
    //------------------
    public string m_enemyPrefabName;
    public bool m_spawned;
    
    // Used when saving
    public SaveData_EnemyNexus()
    {
        
    }

    // Used when loading
    public SaveData_EnemyNexus( GGBinaryReader r ) { Read( r ); }


    /// <summary>
    /// Field order must match Read exactly, because the stream carries no field names.
    /// </summary>
    public void Write( GGBinaryWriter w )
    {
        w.Write( Format );
        w.Write( m_enemyPrefabName );
        w.Write( m_spawned );
    }
    

    public void Read( GGBinaryReader r )
    {
        int version = r.Read<int>();
        
        if ( version >= 1 )
        {
            m_enemyPrefabName   = r.Read<string>();
            m_spawned           = r.Read<bool>();
        }
    }

}
