/// <summary>
/// A cell's place on the board grid: column x, row y.
/// </summary>
public struct IntCoordinate2D {
    public int x;
    public int y;

    public IntCoordinate2D(int x, int y) {
        this.x = x;
        this.y = y;
    }
}
