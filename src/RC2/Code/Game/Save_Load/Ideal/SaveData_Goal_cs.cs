//------------------------------------//
//  CLASS: SaveData_Goal
// 
//  Use for saving and loading data
//  relating only to goals established
//  in the default file.
//------------------------------------//
public class SaveData_Goal
{
    /// <summary>
    /// Format 2 added m_everViewed.
    /// </summary>
    public const int Format = 2;
    
    // Actual Data Below
    //------------------
    public string m_localID;
    public int m_timesDoneSoFar;
    public bool m_completed;

    public bool m_everViewed;

    // Used when saving
    public SaveData_Goal()
    {
        
    }

    // Used when loading
    public SaveData_Goal( GGBinaryReader r ) { Read( r ); }


    /// <summary>
    /// Order must match Read. New fields go last.
    /// </summary>
    public void Write( GGBinaryWriter w )
    {
        w.Write( Format );
        w.Write( m_localID );
        w.Write( m_timesDoneSoFar );
        w.Write( m_completed );
        w.Write( m_everViewed );
    }
    

    public void Read( GGBinaryReader r )
    {
        int version = r.Read< int >();

        if ( version >= 1 )
        {
            m_localID       = r.Read< string >();
            m_timesDoneSoFar = r.Read< int >();
            m_completed     = r.Read< bool >();
        }

        if ( version >= 2 )
        {
            m_everViewed = r.Read< bool >();
        }
        else
        {
            // Format 1 saves had no viewed flag, so goals loaded from them count as never viewed.
            m_everViewed = false;
        }

    }

}
