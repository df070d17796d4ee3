/// <summary>
/// Stores one board cell by its grid indices, with an optional death component and optional keyhole
/// data, each written only when its flag is set. Read takes one group of fields per format: format
/// 1 holds the indices and death data, and format 2 adds the keyhole fields. A format 1 cell
/// therefore keeps m_isKeyhole at its default false. Write always emits format 2, and its field
/// order must match Read.
/// </summary>
public class SaveData_Cell
{
    public const int Format = 2;

	public int m_xIndex;
	public int m_yIndex;
	public bool m_exists_deathComponent;
	public SaveData_DeathComponent m_deathSaveData;

    public bool m_isKeyhole;
    public bool m_isUnlocked;
    public string m_keyedFogGroupIdName;
    public string m_keyObjectPrefabName;

	public SaveData_Cell() {}
	
	public SaveData_Cell(GGBinaryReader r)
	{
		Read(r);
	}
	
	public void Write(GGBinaryWriter w)
	{
		w.Write(Format);
		w.Write(m_xIndex);
		w.Write(m_yIndex);
		w.Write(m_exists_deathComponent);
		if(m_exists_deathComponent)
		{
			m_deathSaveData.Write(w);
		}

        w.Write(m_isKeyhole);
        if (m_isKeyhole)
        {
            w.Write(m_isUnlocked);
            w.Write(m_keyedFogGroupIdName);
            w.Write(m_keyObjectPrefabName);
        }
	}
	
	public void Read(GGBinaryReader r)
	{
		int format = r.Read<int>();
        if (format >= 1)
        {
            m_xIndex = r.Read<int>();
            m_yIndex = r.Read<int>();
            m_exists_deathComponent = r.Read<bool>();
            if (m_exists_deathComponent)
            {
                m_deathSaveData = new SaveData_DeathComponent(r);
            }
        }

        if (format >= 2)
        {
            m_isKeyhole = r.Read<bool>();
            if (m_isKeyhole)
            {
                m_isUnlocked = r.Read<bool>();
                m_keyedFogGroupIdName = r.Read<string>();
                m_keyObjectPrefabName = r.Read<string>();
            }
        }
	}
}
