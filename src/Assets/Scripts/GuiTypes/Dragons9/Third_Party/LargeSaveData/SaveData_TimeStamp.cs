//SAVE DATA
public class SaveData_TimeStamp
{
    public const int Format = 1;
    public ulong m_timestamp;

    //default Ctor
    public SaveData_TimeStamp() { }
    //Ctor
    public SaveData_TimeStamp(GGBinaryReader r)
    {
        Read(r);
    }
    //Write Function
    public void Write(GGBinaryWriter w)
    {
        // Layout is format, then the ulong value.
        w.Write(Format);
        w.Write(m_timestamp);
    }
    //Read Function
    public void Read(GGBinaryReader r)
    {
        int format = r.Read <int>();
        // Any other format is skipped silently, leaving the timestamp at 0.
        if( format >= 1 )
        {
            m_timestamp = r.Read<ulong>();
        }
    }
}
// END OF FILE
