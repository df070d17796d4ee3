//SAVE DATA
public class SaveData_RangeI
{
    /// <summary>
    /// Written ahead of the two ints. Read accepts any stored format of 1 or more.
    /// </summary>
    public const int Format = 1;
    public int m_min;
    public int m_max;

    //default Ctor
    public SaveData_RangeI() { }
    //Ctor
    public SaveData_RangeI(GGBinaryReader r)
    {
        Read(r);
    }
    //Write Function
    public void Write(GGBinaryWriter w)
    {
        w.Write(Format);
        // Read must consume min and then max, in this order.
        w.Write(m_min);
        w.Write(m_max);
		
    }
    //Read Function
    public void Read(GGBinaryReader r)
    {
        int format = r.Read <int>();
        if( format >= 1 )
        {
            m_min = r.Read<int>();
            m_max = r.Read<int>();
        }
        else
        {
            // No exception is thrown here, so on an unsupported format both fields keep their
            // prior values.
            GuiManager.ErrorMessage("Unsupported save format (" + format + ") when loading: " + this);
        }
    }
}
// END OF FILE
