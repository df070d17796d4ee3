/// <summary>
/// A rectangle of local space, by its four edges: where a tweened object is allowed to move.
/// </summary>
public class UberBounds
{
    public float Left;
    public float Right;
    public float Bottom;
    public float Top;

    public UberBounds(float left, float right, float bottom, float top)
    {
        Left = left;
        Right = right;
        Bottom = bottom;
        Top = top;
    }
}
