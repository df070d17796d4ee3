using UnityEngine;

/// <summary>
/// Counts seconds down from a start time, the original time, which may be fixed or picked anew from a range on each
/// Reset. Update takes the seconds that went by (Time.deltaTime). Also serves as a stopwatch: from 0, AddTime counts up.
/// </summary>
public class Timer
{
    private float m_timeLeft;
    private float m_originalTime;
    private RangeF m_timeRange;

    #region Construction

    /// <summary>
    /// A timer of no time, done from the start.
    /// </summary>
    public Timer() : this(0f)
    {
    }

    public Timer(float seconds)
    {
        Set(seconds);
    }

    public Timer(float minutes, float seconds) : this(GetSeconds(0f, minutes, seconds))
    {
    }

    /// <summary>
    /// A timer whose original time is picked at random from the range, again on each Reset.
    /// </summary>
    public Timer(RangeF range)
    {
        Set(range);
    }

    public Timer(SaveData_Timer data)
    {
        InitFromSaveData(data);
    }

    #endregion

    #region State

    /// <summary>
    /// Seconds left (or, counting up, seconds so far).
    /// </summary>
    public float Time { get { return m_timeLeft; } }

    public float OriginalTime { get { return m_originalTime; } }

    public bool Done { get { return m_timeLeft <= 0f; } }

    public bool Going { get { return m_timeLeft > 0f; } }

    /// <summary>
    /// Fraction of the original time still left, from 1 (just reset) to 0 (done).
    /// </summary>
    public float PercentLeft { get { return m_originalTime > 0f ? Mathf.Clamp01(m_timeLeft / m_originalTime) : 0f; } }

    /// <summary>
    /// Fraction of the original time gone by, from 0 (just reset) to 1 (done).
    /// </summary>
    public float PercentElapsed { get { return 1f - PercentLeft; } }

    #endregion

    #region Counting

    public void Update(float deltaTime)
    {
        m_timeLeft -= deltaTime;
    }

    /// <summary>
    /// Counts down; with stopAtZero the time left goes no lower than 0.
    /// </summary>
    public void Update(float deltaTime, bool stopAtZero)
    {
        Update(deltaTime);
        if (stopAtZero && m_timeLeft < 0f)
        {
            m_timeLeft = 0f;
        }
    }

    public void AddTime(float seconds)
    {
        m_timeLeft += seconds;
    }

    /// <summary>
    /// Starts over with a new fixed original time.
    /// </summary>
    public void Set(float seconds)
    {
        m_timeRange = null;
        m_originalTime = seconds;
        m_timeLeft = seconds;
    }

    /// <summary>
    /// Starts over with a time picked from the range, as each later Reset does too.
    /// </summary>
    public void Set(RangeF range)
    {
        m_timeRange = range;
        Reset();
    }

    /// <summary>
    /// Starts over from the original time (a new pick, if the timer has a range).
    /// </summary>
    public void Reset()
    {
        if (m_timeRange != null)
        {
            m_originalTime = m_timeRange.Random();
        }
        m_timeLeft = m_originalTime;
    }

    /// <summary>
    /// Sets the time left to the given fraction of the original time.
    /// </summary>
    public void ResetToPercent(float percentLeft)
    {
        m_timeLeft = m_originalTime * percentLeft;
    }

    public void SetOriginalTime(float seconds)
    {
        m_originalTime = seconds;
    }

    /// <summary>
    /// Jumps to the given time left, keeping the original time.
    /// </summary>
    public void TimeTravelTo(float timeLeft)
    {
        m_timeLeft = timeLeft;
    }

    #endregion

    #region Save Data

    public SaveData_Timer GetSaveDataObject()
    {
        return new SaveData_Timer()
        {
            m_timeLeft = m_timeLeft,
            m_originalTime = m_originalTime,
            m_exists_timeRange = m_timeRange != null,
            m_timeRange = m_timeRange != null ? m_timeRange.GetSaveDataObject() : null
        };
    }

    public void InitFromSaveData(SaveData_Timer data)
    {
        m_timeLeft = data.m_timeLeft;
        m_originalTime = data.m_originalTime;
        m_timeRange = data.m_exists_timeRange ? new RangeF(data.m_timeRange) : null;
    }

    #endregion

    #region Display

    /// <summary>
    /// The time left as a clock, with tenths of a second.
    /// </summary>
    public string GetDisplayString()
    {
        return GetDisplayString(m_timeLeft);
    }

    /// <summary>
    /// The time left as a clock of the given number of fields (see the static GetDisplayString).
    /// </summary>
    public string GetDisplayString(int numFields)
    {
        return GetDisplayString(m_timeLeft, false, numFields);
    }

    public static string GetDisplayString(float seconds)
    {
        return GetDisplayString(seconds, true);
    }

    /// <summary>
    /// Seconds as a clock: "m:ss", or "h:mm:ss" from an hour on; ".t" tenths follow when showTenths is set.
    /// </summary>
    public static string GetDisplayString(float seconds, bool showTenths)
    {
        return GetDisplayString(seconds, showTenths, seconds >= 3600f ? 3 : 2);
    }

    /// <summary>
    /// Seconds as a clock of numFields fields: 3 is "h:mm:ss", 2 is "m:ss" (minutes taking in the hours), 1 is the
    /// seconds alone. The time is taken to the nearest tenth of a second, the fields show whole seconds, and below zero
    /// shows as zero.
    /// </summary>
    public static string GetDisplayString(float seconds, bool showTenths, int numFields)
    {
        int tenths = Mathf.Max(0, Mathf.RoundToInt(seconds * 10f));
        int wholeSeconds = tenths / 10;

        string display;
        if (numFields >= 3)
        {
            display = (wholeSeconds / 3600) + ":" + (wholeSeconds / 60 % 60).ToString("00") + ":" + (wholeSeconds % 60).ToString("00");
        }
        else if (numFields == 2)
        {
            display = (wholeSeconds / 60) + ":" + (wholeSeconds % 60).ToString("00");
        }
        else
        {
            display = wholeSeconds.ToString();
        }

        if (showTenths)
        {
            display += "." + (tenths % 10);
        }
        return display;
    }

    /// <summary>
    /// The number of seconds in the given hours, minutes and seconds.
    /// </summary>
    public static float GetSeconds(float hours, float minutes, float seconds)
    {
        return hours * 3600f + minutes * 60f + seconds;
    }

    #endregion
}
