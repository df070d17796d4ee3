/*
 * Saves and loads the set of monsters the player owns, kept in an UberDictionary keyed by each
 * monster's 64-bit GUID. Write stores a count and then each SaveData_DrawnObject. Read clears the
 * dictionary, reads that many records and adds only those that IsInvalidMonsterData accepts, then
 * reports how many were dropped.
 */
using System;


//------------------------------------//
//  CLASS: SaveData_OwnedMonsters_cs
//
//  Stores the monsters the player
//  currently owns.
//------------------------------------//
namespace BrataRen.MergeDragons
{
    public class SaveData_OwnedMonsters : IBinarySerialization
    {
        /// <summary>
        /// Written first by Write. Read accepts any stored value of 1 or more.
        /// </summary>
        private int SaveFormat = 1;
        
        public UberDictionary< UInt64, SaveData_DrawnObject > OwnedMonsters 
            = new UberDictionary< UInt64, SaveData_DrawnObject >( "Owned Monsters", "OwnedMonsterManager.cs" );

        public SaveData_OwnedMonsters()
        {

        }

        public void Write( GGBinaryWriter w )
        {
            w.Write( SaveFormat );

            w.Write( OwnedMonsters.Count );
            foreach ( var currEntry in OwnedMonsters.Values )
            {
                currEntry.Write( w );
            }
        }

        public void Read( GGBinaryReader r )
        {
            int versionNum = r.Read< int >();
            int errorCount = 0;

            if ( versionNum >= 1 )
            {
                // Clearing first makes a load replace the entries rather than merge with them. A
                // version below 1 leaves the existing entries untouched.
                OwnedMonsters.Clear();

                int numMonsters = r.Read< int >();
                for ( int i = 0; i < numMonsters; ++i )
                {
                    SaveData_DrawnObject loadedData = new SaveData_DrawnObject( r );

                    // A rejected record has still been read in full, so the stream stays aligned
                    // for the next monster.
                    if ( IsInvalidMonsterData( loadedData, i ) )
                    {
                        // error message handled in IsInvalidMonsterData
                        errorCount += 1;
                    }
                    else
                    {
                        OwnedMonsters.Add( loadedData.m_guid, loadedData );
                    }
                }
            }

            if ( errorCount > 0 )
            {
                GuiManager.ErrorMessage( "Total errors when loading saved monster data: " + errorCount );
            }
        }

        private static bool IsInvalidMonsterData( SaveData_DrawnObject loadedData, int monsterNumber )
        {
            // An empty prefab name is checked before missing monster data, so only the first
            // failing test is reported for a record.
            if ( loadedData.m_prefabName == string.Empty )
            {
                GuiManager.ErrorMessage( "Found invalid monster save data (empty prefab ID) when loading monster number " + monsterNumber + " Other parts of its data may be corrupted as well." );
                return true;
            }

            if ( loadedData.m_monsterData == null )
            {
                GuiManager.ErrorMessage( "Found invalid monster save data (null monster data in the DrawnObject definition) when loading monster number " + monsterNumber + " Other parts of its data may be corrupted as well." );
                return true;
            }

            return false;
        }
    }
}
