/*
 * Saves a string-to-int map of permanent cost increments and loads it back. The data is written as
 * a format number, an entry count, then alternating key and value pairs. Read must consume exactly
 * what Write produces, because the player data stream reads this record inline, directly ahead of
 * the shop data.
 */
using System;

//SAVE DATA
public class SaveData_PermaCostIncs
{
    public const int Format = 1;
    public UberDictionary<string, int> PermaIncrements;

    //default Ctor
    public SaveData_PermaCostIncs() {}
    //Ctor
    public SaveData_PermaCostIncs(GGBinaryReader r)
    {
        Read(r);
    }
    //Write Function
    public void Write(GGBinaryWriter w)
    {
        w.Write(Format);
        w.Write(PermaIncrements.Count);
        // The count goes out before the pairs so Read knows how many to consume. For example, a
        // map of two entries writes 2, then key1, value1, key2, value2.
        foreach (string key in PermaIncrements.Keys) {
				w.Write(key);
				w.Write(PermaIncrements[key]);
			}
        
    }
    //Read Function
    public void Read(GGBinaryReader r)
    {
        int format = r.Read<int>();
        if (format >= 1)
        {
		    // Read builds a new map, so loading replaces any map already held rather than adding
		    // to it.
		    PermaIncrements = new UberDictionary<string, int>("PermaIncrements for SaveData", "SaveData_PermaCostIncs.cs");
		    {
		    	int count = r.Read<int>();
		    	for (int i = 0; i < count; ++i)
		    	{
		    		string k = r.Read<string>();
		    		int v = r.Read<int>();
		    		PermaIncrements.Add(k, v);
		    	}
		    }       
        }
        else
        { 
            GuiManager.ErrorMessage("Unsupported save format (" + format + ") when loading: " + this);
        }  
    }
}
// END OF FILE
