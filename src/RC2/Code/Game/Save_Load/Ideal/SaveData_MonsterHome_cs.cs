/*
 * Saves and loads a monster home: two lists of 64-bit monster GUIDs, one for sleepers and one for
 * relaxers, plus an optional sleep appointment time stamp. Each list is stored as an int count
 * followed by that many GUIDs. The appointment is stored only when the flag before it is true.
 */
using System;
using System.Collections.Generic;


//------------------------------------//
//  CLASS: SaveData_MonsterHome
// 
//  Use for saving and loading data
//  relating to a monster home
//------------------------------------//
public class SaveData_MonsterHome
{
    public const int Format = 1;
    
    // Actual Data Below
    //------------------
    public List< UInt64 > m_sleeperGuids;
    public List< UInt64 > m_relaxerGuids;

    public bool m_existsSleepAppt;
    public SaveData_TimeStamp m_sleepTimeAppointment;
    
    // Used when saving
    public SaveData_MonsterHome()
    {
        
    }

    // Used when loading
    public SaveData_MonsterHome( GGBinaryReader r ) { Read( r ); }



    public void Write( GGBinaryWriter w )
    {
        w.Write( Format );

        // A null list is saved as count 0, so it loads back as an empty list rather than null.
        int sleeperCount = ( m_sleeperGuids == null ) ? 0 : m_sleeperGuids.Count;
        w.Write( sleeperCount );

        if ( m_sleeperGuids != null )
        {
            foreach ( UInt64 guid in m_sleeperGuids )
            {
                w.Write( guid );
            }
        }

        int relaxerCount = ( m_relaxerGuids == null ) ? 0 : m_relaxerGuids.Count;
        w.Write( relaxerCount );

        if ( m_relaxerGuids != null )
        {
            foreach ( UInt64 guid in m_relaxerGuids )
            {
                w.Write( guid );
            }
        }

        w.Write( m_existsSleepAppt );
        // The flag gates the appointment in both Write and Read, so m_sleepTimeAppointment must be
        // set whenever m_existsSleepAppt is true, or this call fails on null.
        if ( m_existsSleepAppt )
        {            
            m_sleepTimeAppointment.Write( w );
        }
    }
    

    public void Read( GGBinaryReader r )
    {
        int version = r.Read<int>();
        
        if ( version >= 1 )
        {
            m_sleeperGuids = new List<ulong>();

            int numSleepers = r.Read< int >();
            for ( int i=0; i<numSleepers; ++i )
            {
                UInt64 guid = r.Read< UInt64 >();
                m_sleeperGuids.Add( guid );
            }
            
            m_relaxerGuids = new List<ulong>();

            int numRelaxers = r.Read< int >();
            for ( int i=0; i<numRelaxers; ++i )
            {
                UInt64 guid = r.Read< UInt64 >();
                m_relaxerGuids.Add( guid );
            }

            m_existsSleepAppt = r.Read< bool >();

            if ( m_existsSleepAppt )
            {            
                m_sleepTimeAppointment = new SaveData_TimeStamp( r );
            }
        }
        else
        {
            // A version below 1 reads nothing further and leaves both lists null. The problem is
            // only reported, not raised.
            GuiManager.ErrorMessage( "Unsupported save format (" + version + ") when loading: " + this.ToString() );
        }
}

}
