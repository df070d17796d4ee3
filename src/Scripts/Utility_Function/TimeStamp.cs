using System;

/// <summary>
/// A moment in real (wall-clock) time, in whole seconds since 1970 (UTC), so that it outlasts the session and is saved
/// with SaveData_TimeStamp. Made for now, or as an appointment some seconds from now. Converts to its seconds, so the
/// difference of two time stamps is the seconds between them.
/// </summary>
public class TimeStamp
{
    private ulong m_timestamp;

    #region Construction

    /// <summary>
    /// Now.
    /// </summary>
    public TimeStamp()
    {
        m_timestamp = NowInSeconds;
    }

    /// <summary>
    /// An appointment the given number of seconds from now.
    /// </summary>
    public TimeStamp(int secondsFromNow)
    {
        ResetTo(secondsFromNow);
    }

    public TimeStamp(SaveData_TimeStamp data)
    {
        m_timestamp = data.m_timestamp;
    }

    public TimeStamp(GGBinaryReader r) : this(new SaveData_TimeStamp(r))
    {
    }

    public static TimeStamp Current { get { return new TimeStamp(); } }

    static ulong NowInSeconds { get { return (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

    public static implicit operator ulong(TimeStamp timeStamp)
    {
        return timeStamp.m_timestamp;
    }

    #endregion

    #region Appointment

    /// <summary>
    /// Seconds from now until this time stamp; below zero once it has passed.
    /// </summary>
    public int Appointment_SecondsUntil()
    {
        return (int)((long)m_timestamp - (long)NowInSeconds);
    }

    /// <summary>
    /// Seconds from now until this time stamp, 0 once it has passed.
    /// </summary>
    public int SecondsLeft { get { return Math.Max(0, Appointment_SecondsUntil()); } }

    public bool Done { get { return Appointment_SecondsUntil() <= 0; } }

    public bool Going { get { return !Done; } }

    /// <summary>
    /// Makes this an appointment the given number of seconds from now.
    /// </summary>
    public void ResetTo(int secondsFromNow)
    {
        m_timestamp = (ulong)((long)NowInSeconds + secondsFromNow);
    }

    /// <summary>
    /// For a repeating appointment of cycleSeconds: how many cycles have come due (the appointment itself, then one
    /// more each cycleSeconds after it). With moveToNextAppointment, the appointment moves on past those cycles, to the
    /// next one still to come.
    /// </summary>
    public int Appointment_GetElapsedCycles(int cycleSeconds, bool moveToNextAppointment)
    {
        int secondsUntil = Appointment_SecondsUntil();
        if (secondsUntil > 0)
        {
            return 0;
        }

        int cycles = 1 + (-secondsUntil / cycleSeconds);
        if (moveToNextAppointment)
        {
            m_timestamp += (ulong)cycles * (ulong)cycleSeconds;
        }
        return cycles;
    }

    /// <summary>
    /// The seconds left as a clock, as Timer.GetDisplayString shows them.
    /// </summary>
    public string GetDisplayStringOfCountdown(bool showTenths, int numFields)
    {
        return Timer.GetDisplayString(SecondsLeft, showTenths, numFields);
    }

    #endregion

    #region Save Data

    public SaveData_TimeStamp GetSaveDataObject()
    {
        return new SaveData_TimeStamp()
        {
            m_timestamp = m_timestamp
        };
    }

    public void Write(GGBinaryWriter w)
    {
        GetSaveDataObject().Write(w);
    }

    #endregion
}
