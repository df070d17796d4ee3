//SAVE DATA
namespace BrataRen.MergeDragons.Saving
{
    /// <summary>
    /// A single purchase record in a timed shop. It is serialized as format, shop ID, prefab ID,
    /// sale limit, then times purchased.
    /// </summary>
    public class SaveData_TimedShopEntry
    {
        public const int Format = 1;
        //Shop ID of the timer this was purchased under
        public string m_timedShopId;
        //Prefab name of the object this entry refers to
        public string m_prefabId;
        //Maximum amount this item can be bought
        public int m_saleLimit;
        //Amount this was purchased
        public int m_timesPurchased;

        //default Ctor
        public SaveData_TimedShopEntry() { }
        //Ctor
        public SaveData_TimedShopEntry(GGBinaryReader r)
        {
            Read(r);
        }
        //Write Function
        public void Write(GGBinaryWriter w)
        {
            w.Write(Format);
            w.Write(m_timedShopId);
            w.Write(m_prefabId);
            w.Write(m_saleLimit);
            w.Write(m_timesPurchased);
        }
        //Read Function
        public void Read(GGBinaryReader r)
        {
            int format = r.Read <int>();
		    // Unknown formats are skipped without an error, leaving the strings null and both
		    // counts 0.
		    if( format >= 1 )
		    {
                m_timedShopId   = r.Read<string>();
                m_prefabId      = r.Read<string>();
                m_saleLimit     = r.Read<int>();
                m_timesPurchased = r.Read<int>();
		    }
        }
    }
}
// END OF FILE
