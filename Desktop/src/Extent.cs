/*
 * Holds two integers set from x and y, both zero by default or via Zero().
 */
using System.Runtime.CompilerServices;
public struct Extent
{
    public int czy;

    public int czz;

    public Extent(int x = 0, int y = 0)
    {
        this.czy = x;
        this.czz = y;
    }

    public static Extent Zero()
    {
        return new Extent(0, 0);
    }
}
