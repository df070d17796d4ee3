//SAVE DATA
public class SaveData_Timer
{
    /// <summary>
    /// Written ahead of the fields. Read accepts any stored format of 1 or more.
    /// </summary>
    public const int Format = 1;
    public float m_timeLeft;
    public float m_originalTime;
    public bool m_exists_timeRange;
    public SaveData_RangeF m_timeRange;

    //default Ctor
    public SaveData_Timer() { }
    //Ctor
    public SaveData_Timer(GGBinaryReader r)
    {
        Read(r);
    }
    //Write Function
    public void Write(GGBinaryWriter w)
    {
        w.Write(Format);
        w.Write(m_timeLeft);
        w.Write(m_originalTime);
        // The flag guards the optional range. It is written first and the range follows only when
        // it is true.
        w.Write(m_exists_timeRange);
        if(m_exists_timeRange)
            m_timeRange.Write(w);
    }
    //Read Function
    public void Read(GGBinaryReader r)
    {
        int format = r.Read <int>();
		if( format >= 1 )
		{
            m_timeLeft              = r.Read<float>();
            m_originalTime          = r.Read<float>();
            m_exists_timeRange      = r.Read<bool>();
            // Read checks the same flag before building a SaveData_RangeF, so when it is false
            // m_timeRange stays unset.
            if (m_exists_timeRange)
                m_timeRange         = new SaveData_RangeF(r);
		}
		else
		{
			// On an unsupported format the fields keep their prior values.
			GuiManager.ErrorMessage("Unsupported save format (" + format + ") when loading: " + this);
		}
    }
}
// END OF FILE
