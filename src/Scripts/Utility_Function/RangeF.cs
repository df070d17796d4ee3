using UnityEngine;

/// <summary>
/// A range of floats from Min to Max (both included), as the data sheets give them ("min, max" or a single number).
/// </summary>
public class RangeF
{
    private float m_min;
    private float m_max;

    public float Min { get { return m_min; } }
    public float Max { get { return m_max; } }

    public RangeF(float min, float max)
    {
        m_min = min;
        m_max = max;
    }

    public RangeF(SaveData_RangeF data)
    {
        m_min = data.m_min;
        m_max = data.m_max;
    }

    /// <summary>
    /// A random value in the range.
    /// </summary>
    public float Random()
    {
        return UnityEngine.Random.Range(m_min, m_max);
    }

    public bool Contains(float value)
    {
        return value >= m_min && value <= m_max;
    }

    /// <summary>
    /// The value, moved into the range if it lies outside it.
    /// </summary>
    public float ClampF(float value)
    {
        return Mathf.Clamp(value, m_min, m_max);
    }

    /// <summary>
    /// Raises the range so that neither end lies below the given lowest value.
    /// </summary>
    public void ClampMinAt(float lowest)
    {
        m_min = Mathf.Max(m_min, lowest);
        m_max = Mathf.Max(m_max, lowest);
    }

    /// <summary>
    /// The value that lies the given fraction of the way from Min (0) to Max (1).
    /// </summary>
    public float GetValueAtPercentOfRange(float percent)
    {
        return m_min + (m_max - m_min) * percent;
    }

    public SaveData_RangeF GetSaveDataObject()
    {
        return new SaveData_RangeF()
        {
            m_min = m_min,
            m_max = m_max
        };
    }

    public override string ToString()
    {
        return "[" + m_min + ", " + m_max + "]";
    }
}
