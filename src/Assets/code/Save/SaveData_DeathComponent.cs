/// <summary>
/// Saves a dead object's level, target and maximum HP, revival points and revival multiplier after
/// a format number. Read fills them only for format 1 or later and otherwise keeps the zero
/// defaults without showing an error.
/// </summary>
public class SaveData_DeathComponent
{
    public const int Format = 1;

	public int m_deadLevel = 0;
	public int m_HP_Target = 0;
	public int m_maxHP = 0;
	public int m_revivalPoints = 0;
	public float m_revivalPointsMultiplier = 0;
	
	public SaveData_DeathComponent() {}
	
	public SaveData_DeathComponent(GGBinaryReader r)
	{
		Read(r);
	}
	
	public void Write(GGBinaryWriter w)
	{
        w.Write(Format); // 0
		w.Write(m_deadLevel);
		w.Write(m_HP_Target);
		w.Write(m_maxHP);
		w.Write(m_revivalPoints);
		w.Write(m_revivalPointsMultiplier);
	}
	
	public void Read(GGBinaryReader r)
	{
		int format = r.Read<int>();
        if (format >= Format)
        {
			m_deadLevel = r.Read<int>();
			m_HP_Target = r.Read<int>();
			m_maxHP = r.Read<int>();
			m_revivalPoints = r.Read<int>();
			m_revivalPointsMultiplier = r.Read<float>();
		}
	}
}
