/*
 * Saves and loads the full state of a level in play: points, board, drawn objects, camera, goals,
 * play timer, an optional enemy director, completion flags and time data. Each nested part is
 * delegated to its own SaveData type. Write emits the format int and map version, then every part
 * in one fixed order, and the private Read walks that order, gating each part on the stored
 * format. The static CurrentLoadedData holds one loaded instance for sharing, and
 * DisposeLoadedData releases it.
 */
using System;
using System.Collections.Generic;


//------------------------------------//
//  CLASS: SaveData_Level
//
//  Use for saving and loading data
//  about a level of play.
//------------------------------------//
public class SaveData_Level : BrataRen.MergeDragons.IBinarySerialization
{
	public const int Format = 7;

    public static SaveData_Level CurrentLoadedData;

    public static void DisposeLoadedData()
    {
        // Dropping the static reference lets the loaded level data be reclaimed by the
        // GarbageCollect call that follows.
        CurrentLoadedData = null;
        Globals.GarbageCollect();
    }
	
	// Actual Data Below
	//------------------
	public int								m_currentPoints;
	public SaveData_Board					m_boardData;
    public List< SaveData_DrawnObject >     m_drawnObjectsData;
    public SaveData_Camera					m_cameraData;
    public List< SaveData_Goal >			m_goals;
    public SaveData_Timer                   m_playTimeData;
    public bool                             m_enemyDirector_exists;
    public SaveData_EnemyDirector           m_enemyDirector;
    public bool                             m_rewardsSavedToFile;
    public bool                             m_levelComplete;
    public float                            m_timeRemaining;
    public int                              m_numTimePurchases;
    /// <summary>
    /// This stays -1 for records below format 5, which store no map version.
    /// </summary>
    public int                              m_mapVersion = -1;

    // Used when saving
    public SaveData_Level() {}

    // Used when loading
    public SaveData_Level( GGBinaryReader r ) { Read( r ); }


	// Can look at a save data and determine which level version it was last using
	public int ReadOnlyToMapVersion ( GGBinaryReader r )
	{
		// Reads only the format int and, for format 5 or later, the map version. The reader is
		// left just past those values, not at the end of the record.
		Read( r, true );
		
		return m_mapVersion;
	}
	
	public void Write( GGBinaryWriter w )
	{
		w.Write( Format );
		w.Write( m_mapVersion );
		
		w.Write( m_currentPoints );

		m_boardData.Write( w );

        w.Write( m_drawnObjectsData.Count );
        foreach ( SaveData_DrawnObject drawnObject in m_drawnObjectsData )
        {
            drawnObject.Write( w );
        }

        m_cameraData.Write( w );
        
		w.Write( m_goals.Count );
		foreach ( SaveData_Goal goalData in m_goals )
		{
			goalData.Write( w );
		}
		
		m_playTimeData.Write( w );
		w.Write( m_enemyDirector_exists );
        
        // The director is written only when the flag is true. Read reads the flag, then the
        // director under the same test, so the two must agree.
        if ( m_enemyDirector_exists )
        {
            m_enemyDirector.Write( w );
        }
        
        w.Write( m_rewardsSavedToFile );
        w.Write( m_levelComplete );
        
        // New in format 7
        w.Write( m_timeRemaining );
        w.Write( m_numTimePurchases );
	}

	public void Read( GGBinaryReader r )
	{
		Read( r, false );
	}

	private void Read( GGBinaryReader r, bool stopAfterMapVersionObtained )
	{		
		int version = r.Read<int>();
		
		if ( version >= 5 )
		{
			m_mapVersion = r.Read<int>();
		}
		
		if ( stopAfterMapVersionObtained )
			return;

		if ( version >= 1 )
		{
			m_currentPoints = r.Read< int >();
			m_boardData = new SaveData_Board( r );
            int numDrawnObjects = r.Read< int >();
            m_drawnObjectsData = new List< SaveData_DrawnObject >();
            for ( int i = 0; i < numDrawnObjects; ++i )
            {
                m_drawnObjectsData.Add( new SaveData_DrawnObject( r ) );
            }
        }
        if ( version >= 2 )
		{
			m_cameraData = new SaveData_Camera( r );
		}
		// Older saves have no goal data; start with an empty list
		// and continue loading the rest of the data.
		m_goals = new List< SaveData_Goal >();
		if ( version >= 3 )
		{
			int goalsCount = r.Read< int >();
		
			for ( int loop_goal=0; loop_goal<goalsCount; ++loop_goal )
			{
                // If a goal throws, the goals read so far are kept, the error is reported with
                // both counts and the loop stops.
                try
                {
                    m_goals.Add( new SaveData_Goal( r ) );
                }
                catch ( Exception )
                {
                    GuiManager.ErrorMessage( "Error loading goals for this level. Expected " + goalsCount + " goals, but only found " + loop_goal + ".\nWill let the rest of the goals reset to default data." );
                    break;
                }
			}
		}
        if ( version >= 4 )
        {
            TryLoadFormat_4_Data( r );
        }
        else
        {
            FailedToLoadFormat_4_Data_UseDefaults();
        }
        
        if ( version >= 6 )
        {
            TryLoadFormat_6_Data( r );
        }
        else
        {
            FailedToLoadFormat_6_Data_UseDefaults();
        }
        
        if ( version >= 7 )
		{
			m_timeRemaining = r.Read< float >();
			m_numTimePurchases = r.Read< int >();
		}
		else
		{
			// Records below format 7 get -1 for time remaining and zero purchases.
			m_timeRemaining = -1f;
			m_numTimePurchases = 0;
		}
	}


	
	

	
	private void TryLoadFormat_4_Data( GGBinaryReader r )
	{
        try
        {
            m_playTimeData = new SaveData_Timer( r );
            m_enemyDirector_exists = r.Read< bool >();
            if ( m_enemyDirector_exists )
            {
                m_enemyDirector = new SaveData_EnemyDirector( r );
            }

            m_rewardsSavedToFile = r.Read< bool >();
        }
        catch ( Exception )
        {
            GuiManager.ErrorMessage( "Failed to load Format 4 data for current level. Using default values." );
            // The fallback replaces only m_playTimeData with a fresh Timer's save data. Any fields
            // read before the exception keep their values.
            FailedToLoadFormat_4_Data_UseDefaults();
        }
	}
	
	private void FailedToLoadFormat_4_Data_UseDefaults()
	{
		Timer t = new Timer();
		m_playTimeData = t.GetSaveDataObject();
	}


    private void TryLoadFormat_6_Data( GGBinaryReader r )
    {
        try
        {
            m_levelComplete = r.Read< bool >();
        }
        catch ( Exception )
        {
            GuiManager.ErrorMessage( "Failed to load Format 6 data for current level. Using default values." );
            FailedToLoadFormat_6_Data_UseDefaults();
        }
    }

    private void FailedToLoadFormat_6_Data_UseDefaults()
    {
        m_levelComplete = false;
    }
}
