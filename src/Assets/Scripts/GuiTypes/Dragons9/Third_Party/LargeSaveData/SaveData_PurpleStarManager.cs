/*
 * Stores a remaining purple-star count and an appointment timestamp, written after a format
 * number. Read wraps parsing in a try/catch. On any exception it reports the error and fills
 * default values instead of letting the exception propagate.
 */
using System;

//SAVE DATA
public class SaveData_PurpleStarManager
{
    public const int Format = 1;
    public SaveData_TimeStamp m_purpleStarAppt;
    public int m_purpleStarsLeft;

    //default Ctor
    public SaveData_PurpleStarManager() { }
    //Ctor
    public SaveData_PurpleStarManager(GGBinaryReader r)
    {
        Read(r);
    }
    //Write Function
    public void Write(GGBinaryWriter w)
    {
        w.Write(Format);
        w.Write(m_purpleStarsLeft);
        m_purpleStarAppt.Write(w);
    }
    //Read Function
    public void Read(GGBinaryReader r)
    {
        try
        {
            TryRead(r);
        }
        catch (Exception e)
        {
            GuiManager.ErrorMessage(e, "Failed to load Purple Star Manager data. Filling with defaults.");
            FailedRead();
        }
    }

    private void TryRead(GGBinaryReader r)
    {
        int format = r.Read<int>();

        // An unsupported format shows an error and leaves both fields unassigned.
        if(format >= 1)
        {
            m_purpleStarsLeft = r.Read<int>();
            m_purpleStarAppt = new SaveData_TimeStamp(r);
        }
        else
        {
            GuiManager.ErrorMessage("Unsupported save format (" + format + ") when loading: " + this);
        }
    }

    private void FailedRead()
    {
        m_purpleStarsLeft = 0;
        // The fallback is zero stars and an appointment built from a new TimeStamp of 60 * 60 * 8
        // = 28800, converted back to its save form.
        m_purpleStarAppt = new TimeStamp(60 * 60 * 8).GetSaveDataObject();
    }
}
// END OF FILE
