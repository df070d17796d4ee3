//------------------------------------//
//  CLASS: SaveData_Event
//
//  A class containing the save data of a single event.
//  When a diff Event is loaded in, all its data is
//  within one SaveData_Event class.
//------------------------------------//
public class SaveData_Event
{
	/// <summary>
	/// Written as the first int of every record. Read compares the stored value against 1 and 2 to
	/// decide which blocks follow, so a new field needs this raised and a matching version block in
	/// Read.
	/// </summary>
	public const int Format = 2;
	
	// Actual Data Below
	//------------------
    public string           m_eventId;
    public string           m_eventName = string.Empty;
    public int              m_eventProgress = 0;
    public bool             m_hasUserStartedEvent = false;
    public long             m_timeOfLastFreeGacha;
    public long             m_timeOfEventEnd = 0;
    public bool             m_hasTeaserBeenShown = false;
    public bool             m_hasEventStartedBeenShown = false;
    /// <summary>
    /// These stay null after loading a version 1 record. A version 2 or later load always replaces
    /// them with arrays, which are empty when the saved count is zero.
    /// </summary>
    public string[]         m_rewardIds = null;
    public int[]            m_rewardProgressThresholds = null;
    public bool             m_hasUserSeenEventOverPopup = false;
    public bool             m_hasUserSeenDoubleOffer = false;


    // Used when saving
    public SaveData_Event()
	{
		
	}
    
    // Used when loading
    public SaveData_Event( GGBinaryReader r ) { Read( r ); }


    /// <summary>
    /// Field order must match Read exactly, because the stream has no field names. The version 1
    /// fields come first, then m_eventName and the rest of the version 2 block.
    /// </summary>
    public void Write( GGBinaryWriter w )
    {
        w.Write( Format );
        w.Write( m_eventId );
        w.Write( m_eventProgress );
        w.Write( m_hasUserStartedEvent );
        w.Write( m_timeOfLastFreeGacha );
        w.Write( m_timeOfEventEnd );
        w.Write( m_hasTeaserBeenShown );
        w.Write( m_hasEventStartedBeenShown );
        w.Write( m_eventName );

        // A null array is saved as a count of 0 with no entries, so after a save and load it comes
        // back as an empty array rather than null.
        if ( m_rewardIds == null )
        {
            w.Write( 0 );
        }
        else
        {
            w.Write( m_rewardIds.Length );

            foreach ( string s in m_rewardIds )
            {
                w.Write( s );
            }
        }
        
        if ( m_rewardProgressThresholds == null )
        {
            w.Write( 0 );
        }
        else
        {
            w.Write( m_rewardProgressThresholds.Length );

            foreach ( int i in m_rewardProgressThresholds )
            {
                w.Write( i );
            }
        }

        w.Write( m_hasUserSeenEventOverPopup );
        w.Write( m_hasUserSeenDoubleOffer );
    }
	

	public void Read( GGBinaryReader r )
	{
		int version = r.Read<int>();
		
        if ( version >= 1 )
        {
            m_eventId               = r.Read<string>();
            m_eventProgress         = r.Read<int>();
            m_hasUserStartedEvent   = r.Read<bool>();
            m_timeOfLastFreeGacha   = r.Read<long>();
            m_timeOfEventEnd        = r.Read<long>();
            m_hasTeaserBeenShown    = r.Read<bool>();
            m_hasEventStartedBeenShown = r.Read<bool>();
        }

        // A version 1 record stops here, so m_eventName stays empty, both arrays stay null and the
        // two popup flags keep false from their initializers.
        if ( version >= 2 )
        {
            m_eventName = r.Read<string>();

            // The length prefix written by Write sizes the array: a saved count of 3 reads the
            // next three strings into slots 0 to 2.
            int rewardIdsLength = r.Read<int>();
            m_rewardIds = new string[ rewardIdsLength ];

            for ( int i = 0; i < rewardIdsLength; i++ )
            {
                m_rewardIds[ i ] = r.Read<string>();
            }

            int rewardProgressValuesLength = r.Read<int>();
            m_rewardProgressThresholds = new int[ rewardProgressValuesLength ];

            for ( int i = 0; i < rewardProgressValuesLength; i++ )
            {
                m_rewardProgressThresholds[ i ] = r.Read<int>();
            }

            m_hasUserSeenEventOverPopup = r.Read<bool>();
            m_hasUserSeenDoubleOffer    = r.Read<bool>();
        }
    }
}
