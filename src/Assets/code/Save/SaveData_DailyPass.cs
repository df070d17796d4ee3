/*
 * Saves a daily gem pass: the gems per day, the pass's starting length, the days collected and
 * left, and three timestamps stored as tick counts. Read wraps the parsing so that any exception
 * is reported and replaced by default values rather than passed to the caller.
 */
using System;

public class SaveData_DailyPass
{
    public const int Format = 2;

    public int GemsPerDay;                  // how many gems the player will get daily
    public int TotalDaysStartedWith;         // how long the pass initially lasts
    public int DaysCollected;               // how many days have been collected
    public int DaysLeftToCollect;
    public DateTime CreationTime;
    public DateTime LastCollectedTime;
    public DateTime LastUpdatedTime;

    public SaveData_DailyPass() {}
    public SaveData_DailyPass(GGBinaryReader r)
    {
        Read(r);
    }

    /// <summary>
    /// Each DateTime is written as its Ticks and rebuilt with new DateTime(ticks) in TryRead, which
    /// keeps the value but not its Kind.
    /// </summary>
    public void Write(GGBinaryWriter w)
    {
        w.Write(Format); // 0
        w.Write(GemsPerDay); // 1
        w.Write(TotalDaysStartedWith); // 2
        w.Write(DaysCollected); // 3
        w.Write(DaysLeftToCollect); // 4
        w.Write(CreationTime.Ticks); // 5
        w.Write(LastCollectedTime.Ticks); // 6
        w.Write(LastUpdatedTime.Ticks); // 7
    }

    public void Read(GGBinaryReader r)
    {
        try
        {
            TryRead(r);
        }
        catch (Exception e)
        {
            GuiManager.ErrorMessage(e, "Failed to load Daily Pass data. Filling with defaults.");
            FailedRead();
        }
    }

    private void TryRead(GGBinaryReader r)
    {
        int format = r.Read<int>();
        if (format >= 1)
        {
            GemsPerDay = r.Read<int>();
            TotalDaysStartedWith = r.Read<int>();
            DaysCollected = r.Read<int>();
            DaysLeftToCollect = r.Read<int>();
            CreationTime = new DateTime(r.Read<long>());
            LastCollectedTime = new DateTime(r.Read<long>());
        }

        // Format 1 files have no update time, so it starts equal to the last collection time.
        if (format >= 2)
        {
            LastUpdatedTime = new DateTime(r.Read<long>());
        }
        else
        {
            LastUpdatedTime = new DateTime(LastCollectedTime.Ticks);
        }
    }
        
    /// <summary>
    /// Defaults after a failed read: a fresh 30-day pass paying 25 gems a day, with nothing
    /// collected and every timestamp set to now.
    /// </summary>
    private void FailedRead()
    {
        GemsPerDay = 25;
        TotalDaysStartedWith = 30;
        DaysCollected = 0;
        DaysLeftToCollect = TotalDaysStartedWith;
        CreationTime = DateTime.Now;
        LastCollectedTime = DateTime.Now;
        LastUpdatedTime = DateTime.Now;
    }
}
