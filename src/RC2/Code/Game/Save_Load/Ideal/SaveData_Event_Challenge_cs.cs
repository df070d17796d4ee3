//------------------------------------//
//  CLASS: SaveData_Event_Challenge_cs
//
//  A class containing the save data of an Event_Challenge.
//  When an Event_Challenge is loaded in, all its data is
//  within one SaveData_Event_Challenge_cs class.
//------------------------------------//
public class SaveData_Event_Challenge
{
	/// <summary>
	/// Raise this when appending fields. Read guards each addition with a version check, so older
	/// saves still load.
	/// </summary>
	public const int Format = 2;
	
	// Actual Data Below
	//------------------
    public string               m_leaderboardKey;
    public bool                 m_hasPlayerEnteredEvent;
    public long                 m_timeOfEventEnd;
    public bool                 m_hasPlayerReceivedFinalReward;
    public string               m_rawJson;
    /// <summary>
    /// This stays -1 when a format 1 save is loaded, since that format stores no score.
    /// </summary>
    public int                  m_cumulativeScore = -1;


    // Used when saving
    public SaveData_Event_Challenge()
	{
		
	}
    
    // Used when loading
    public SaveData_Event_Challenge( GGBinaryReader r ) { Read( r ); }


    /// <summary>
    /// Order must mirror Read. The score goes last because format 2 added it.
    /// </summary>
    public void Write( GGBinaryWriter w )
    {
        w.Write( Format );
        w.Write( m_leaderboardKey );
        w.Write( m_hasPlayerEnteredEvent );
        w.Write( m_timeOfEventEnd );
        w.Write( m_hasPlayerReceivedFinalReward );
        w.Write( m_rawJson );
        w.Write( m_cumulativeScore );
    }
	

	public void Read( GGBinaryReader r )
	{
		int version = r.Read<int>();
		
        if ( version >= 1 )
        {
            m_leaderboardKey                = r.Read<string>();
            m_hasPlayerEnteredEvent         = r.Read<bool>();
            m_timeOfEventEnd                = r.Read<long>();
            m_hasPlayerReceivedFinalReward  = r.Read<bool>();
            m_rawJson                       = r.Read<string>();
        }

        if ( version >= 2 )
        {
            m_cumulativeScore = r.Read<int>();
        }
    }
}
