/*
 * Stores per-level counters for wins, losses, stars, score, best time, reward progress and exits
 * without an ending. SaveData_LevelStats reads older formats by skipping data it no longer keeps.
 * SaveData_LevelVersion only reads: it takes the format int, then one more int as the version when
 * the format is 5 or later.
 */
using System.Collections.Generic;


//------------------------------------//
//  CLASS: SaveData_LevelStats
// 
//  Use for saving and loading data
//  relating to stats on a level.
//------------------------------------//
public class SaveData_LevelStats : BrataRen.MergeDragons.IBinarySerialization
{
	public const int Format = 4;
	
	// Actual Data Below
	//------------------
	public int m_timesWon;
	public int m_timesLost;
	public int m_maxStarsAchieved;
	public int m_highScore;
	public float m_bestTime;
	public int m_timesWonSinceLastReward;
	public int m_numProgressRewardsCollected;
	public int m_timesExitedWithoutEnd;

	// Used when saving
	public SaveData_LevelStats()
	{
		
	}
    
    // Used when loading
    public SaveData_LevelStats( GGBinaryReader r ) { Read( r ); }

	
	public void Write( GGBinaryWriter w )
	{
		w.Write( Format );
		
		w.Write( m_timesWon );
		w.Write( m_timesLost );
		w.Write( m_maxStarsAchieved );
		w.Write( m_highScore );
		w.Write( m_bestTime );
		w.Write( m_timesWonSinceLastReward );
		w.Write( m_numProgressRewardsCollected );
		w.Write( m_timesExitedWithoutEnd );
	}
	

	public void Read( GGBinaryReader r )
	{
		int version = r.Read<int>();
		
		// for version 1 data
		if ( version >= 1 )
		{
			m_timesWon = 			r.Read< int >();
			m_timesLost = 			r.Read< int >();
			m_maxStarsAchieved = 	r.Read< int >();
			m_highScore = 			r.Read< int >();
			m_bestTime =			r.Read< float >();
			
			// Records below version 3 hold a string list and an int here. Both are read and
			// discarded so the later fields start at the right stream position.
			if ( version < 3 )
			{
				List< string > scores = r.ReadList< string >();
				r.Read< int >();
			}
		}
		// for version 2 data
		if ( version >= 2 )
		{
			m_timesWonSinceLastReward = 			r.Read< int >();
			m_numProgressRewardsCollected = 		r.Read< int >();
		}
		
		if ( version >= 4 )
		{
			m_timesExitedWithoutEnd = 		r.Read< int >();
		}
		else
		{
			// Records older than version 4 get 1 here rather than 0.
			m_timesExitedWithoutEnd = 1;
		}
    }
}


public class SaveData_LevelVersion : BrataRen.MergeDragons.IBinarySerialization
{
    public int version;
	
    public SaveData_LevelVersion()
    {

    }

    /// <summary>
    /// This writes nothing, so the type is only useful for reading.
    /// </summary>
    public void Write( GGBinaryWriter w )
	{
	}

    public void Read( GGBinaryReader r )
	{
        int _version = r.Read<int>();

        if ( _version >= 5 )
        {
            version = r.Read<int>();
        }
    }
}
