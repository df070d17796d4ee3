/// <summary>
/// Saves a construction in progress as its target prefab name, its remaining time and its speed-up
/// cost after a format number; Read expects that order and only shows an error for formats below 1.
/// </summary>
public class SaveData_Constructible
{
    public const int Format = 1;
    public string m_targetPrefabName;
	public SaveData_Timer m_timeLeft;
    public int m_speedUpCost;

	public SaveData_Constructible() {}
	
	public SaveData_Constructible(GGBinaryReader r)
	{
		Read(r);
	}
	
	public void Write(GGBinaryWriter w)
	{
        w.Write(Format); // 0
		w.Write(m_targetPrefabName);
		m_timeLeft.Write(w);
        w.Write(m_speedUpCost);
	}
	
	public void Read(GGBinaryReader r)
	{
		int format = r.Read<int>();
        if (format >= Format)
        {
            m_targetPrefabName = r.Read<string>();
            m_timeLeft = new SaveData_Timer(r);
            m_speedUpCost = r.Read<int>();
        }
        else
        {
            GuiManager.ErrorMessage("Unsupported save format (" + format + ") when loading: " + this);
        }
	}
}
