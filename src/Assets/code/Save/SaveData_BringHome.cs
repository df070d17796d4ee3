/*
 * Holds the list of drawn objects for the bring-home file and writes it as a format number, a
 * count and each object in order. Read follows the same order, and a format below 1 shows an error
 * and leaves the list null. The static properties give the main, temporary and backup file names,
 * all built from one base name.
 */
using System;
using System.Collections.Generic;
using BrataRen.MergeDragons;

public class SaveData_BringHome : IBinarySerialization
{
    public const int Format = 1;

    private const string k_saveFileName = "_BringHome";
    public List<SaveData_DrawnObject> m_drawnObjectsData;

    public SaveData_BringHome() {}
	
	public SaveData_BringHome(GGBinaryReader r)
	{
		Read(r);
	}

    public static string SaveFileName
    {
        get { return k_saveFileName + ".txt"; }
    }

    public static string TempSaveFileName
    {
        get { return k_saveFileName + "_TEMP.txt"; }
    }
    
    public static string BackupSaveFileName
    {
        get { return k_saveFileName + "_BACKUP.txt"; }
    }

	/// <summary>
	/// The count comes before the items so Read knows how many SaveData_DrawnObject entries to
	/// construct.
	/// </summary>
	public void Write(GGBinaryWriter w)
    {
		w.Write(Format); // 0
		w.Write(m_drawnObjectsData.Count);
        foreach (SaveData_DrawnObject data in m_drawnObjectsData)
		{
			data.Write(w);
		}
	}
	
	public void Read(GGBinaryReader r)
	{
		int format = r.Read<int>();
        if (format >= Format)
        {
            int count = r.Read<int>();
            m_drawnObjectsData = new List<SaveData_DrawnObject>();
            for (int i = 0; i < count; i++)
            {
                m_drawnObjectsData.Add(new SaveData_DrawnObject(r));
            }
        }
        else
        {
            GuiManager.ErrorMessage("Unsupported save format (" + format + ") when loading: " + this);
        }
	}
}
