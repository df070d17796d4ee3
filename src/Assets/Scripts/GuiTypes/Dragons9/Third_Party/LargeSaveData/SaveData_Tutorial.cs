/*
 * Persists the tutorial tips already shown as a format number, a count and the tip strings, using
 * its own file names built from the Tutorial stem.
 */
using System;
using System.Collections.Generic;
using BrataRen.MergeDragons;

//SAVE DATA
public class SaveData_Tutorial : IBinarySerialization
{
    public const int Format = 1;
    /// <summary>
    /// The main, temp and backup file names differ only by suffix.
    /// </summary>
    private static string SaveFileNameStart = "Tutorial";
    public static string SaveFileName { get { return SaveFileNameStart + ".txt"; } }
    public static string TempSaveFileName { get { return SaveFileNameStart + "_TEMP.txt"; } }
    public static string BackupSaveFileName { get { return SaveFileNameStart + "_BACKUP.txt"; } }

    public List<string> m_tipsShownBefore;

    //default Ctor
    public SaveData_Tutorial() {}
    //Ctor
    public SaveData_Tutorial(GGBinaryReader r)
    {
        Read(r);
    }
    //Write Function
    public void Write(GGBinaryWriter w)
    {
        w.Write(Format);
        // The count lets Read know how many strings follow.
        w.Write(m_tipsShownBefore.Count);
        foreach (string tip in m_tipsShownBefore)
        {
            w.Write(tip);
        }
    }
    //Read Function
    public void Read(GGBinaryReader r)
    {
        int format = r.Read <int>();
		if (format >= 1)
		{
			int count = r.Read<int>();
            // The list is created only after a supported format is read, so on an unsupported
            // format it keeps its previous value.
            m_tipsShownBefore = new List<string>();
			for (int i = 0; i < count; i++)
			{
                m_tipsShownBefore.Add(r.Read<string>());
			}
		}
		else
		{
			GuiManager.ErrorMessage("Unsupported save format (" + format + ") when loading: " + this);
		}
    }
}
// END OF FILE
