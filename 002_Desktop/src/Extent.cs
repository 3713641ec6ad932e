using System.Runtime.CompilerServices;
public struct Extent
{
    public int x;

    public int y;

    /// <summary>
    /// Both coordinates default to zero, so new Extent() and Zero() are equal.
    /// </summary>
    public Extent(int x = 0, int y = 0)
    {
        this.x = x;
        this.y = y;
    }

    public static Extent Zero()
    {
        return new Extent(0, 0);
    }
}
