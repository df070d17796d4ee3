/*
 * Serializes a board as a format number, the cell count, each cell in order and then the fog map,
 * and reads them back in the same order. Any format of at least 1 is read the same way; a lower
 * one only shows an error and leaves the fields unset.
 */
using System;
using System.Collections.Generic;

public class SaveData_Board
{
    public const int Format = 1;

	public List<SaveData_Cell> m_cellsData;
	public SaveData_FogMap m_fogMapData;
	
	public SaveData_Board() {}
	
	public SaveData_Board(GGBinaryReader r)
	{
		Read(r);
	}
	
	public void Write(GGBinaryWriter w)
	{
        w.Write(Format); // 0
		w.Write(m_cellsData.Count);
		foreach(SaveData_Cell cellData in m_cellsData)
		{
			cellData.Write(w);
		}
		m_fogMapData.Write(w);
	}

	public void Read(GGBinaryReader r)
	{
		int format = r.Read<int>();
        if (format >= Format)
        {
			int cellNum = r.Read<int>();
			m_cellsData = new List<SaveData_Cell>();
			for(int i = 0; i < cellNum; i++)
			{
				m_cellsData.Add(new SaveData_Cell(r));
			}
			m_fogMapData = new SaveData_FogMap(r);
        }
        else
        {
            GuiManager.ErrorMessage("Unsupported save format (" + format + ") when loading: " + this);
        }
	}
	
}
