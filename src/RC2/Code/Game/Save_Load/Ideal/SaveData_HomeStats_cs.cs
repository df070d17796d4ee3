//------------------------------------//
//  CLASS: SaveData_HomeStats
//
//  Stats that the player can
//  access at the end of each level
//------------------------------------//
public class SaveData_HomeStats : BrataRen.MergeDragons.IBinarySerialization
{
    /// <summary>
    /// Write always emits this value. Read takes the version 1 fields for a stored value of 1, and
    /// for 2 or later also reads m_homeSleepDiscount and m_bestHomeId.
    /// </summary>
    public const int Format = 2;

    public int      m_dragonPower = 0;
    public int      m_unhealedLand = 0;
    public int      m_healedLand = 0;
    public int      m_fogTilesLeft = 0;
    public int      m_runningScore = 0;
    public string   m_bestDragon1;
    public string   m_bestDragon2;
    public string   m_bestDragon3;

    public int      m_starsEarned = 0;
    /// <summary>
    /// This default and m_bestHomeId's survive loading a version 1 record, because Read only
    /// overwrites them in its version 2 block.
    /// </summary>
    public int      m_homeSleepDiscount = 1;
    public string   m_bestHomeId = "MonsterHouse_1";

    // Used when saving
    public SaveData_HomeStats()
    {

    }

    // Used when loading
    public SaveData_HomeStats( GGBinaryReader r )
    {
        Read( r );
    }


    /// <summary>
    /// Write order must mirror Read field for field. The last two fields belong to the version 2
    /// block, so they have to stay at the end.
    /// </summary>
    public void Write( GGBinaryWriter w )
    {
        w.Write( Format );

        w.Write( m_dragonPower );
        w.Write( m_unhealedLand );
        w.Write( m_healedLand );
        w.Write( m_fogTilesLeft );
        w.Write( m_runningScore );
        w.Write( m_bestDragon1 );
        w.Write( m_bestDragon2 );
        w.Write( m_bestDragon3 );
        w.Write( m_starsEarned );
        w.Write( m_homeSleepDiscount );
        w.Write( m_bestHomeId );
    }


    public void Read( GGBinaryReader r )
    {
        // A stored version below 1 reads nothing past this int, and every field keeps its
        // initializer.
        int version = r.Read< int >();

        if ( version >= 1 )
        {
            m_dragonPower   = r.Read< int >();
            m_unhealedLand  = r.Read< int >();
            m_healedLand    = r.Read< int >();
            m_fogTilesLeft  = r.Read< int >();
            m_runningScore  = r.Read< int >();
            m_bestDragon1   = r.Read< string >();
            m_bestDragon2   = r.Read< string >();
            m_bestDragon3   = r.Read< string >();
            m_starsEarned   = r.Read< int >();
        }

        if ( version >= 2 )
        {
            m_homeSleepDiscount     = r.Read< int >();
            m_bestHomeId            = r.Read< string >();
        }
    }
}
