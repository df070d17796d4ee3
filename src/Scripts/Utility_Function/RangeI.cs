/// <summary>
/// A range of whole numbers from min to max (both included), as the data sheets give them ("min, max" or a single number).
/// </summary>
public class RangeI
{
    private int m_min;
    private int m_max;

    public int Max { get { return m_max; } }

    public RangeI(int min, int max)
    {
        m_min = min;
        m_max = max;
    }

    /// <summary>
    /// The number halfway between min and max.
    /// </summary>
    public float Midpoint { get { return (m_min + m_max) / 2f; } }

    /// <summary>
    /// A random number in the range, min and max included.
    /// </summary>
    public int Random()
    {
        return UnityEngine.Random.Range(m_min, m_max + 1);
    }

    public bool Contains(int value)
    {
        return value >= m_min && value <= m_max;
    }

    public override string ToString()
    {
        return "[" + m_min + ", " + m_max + "]";
    }
}
