/*
 * Integer grid point with long X and Y. It can be built from longs, doubles or a DoubleVector,
 * optionally scaled by a size factor, and every double path rounds half away from zero. Equality
 * compares both coordinates, + and - work per component, and the hash combines both coordinates so
 * it agrees with equality.
 */
using System;

public struct LongPoint
{
    /// <summary>
    /// X coordinate on the Grid.
    /// </summary>
    public long X;
    /// <summary>
    /// Y coordinate on the Grid.
    /// </summary>
    public long Y;

    public LongPoint(LongPoint value)
    {
        this.X = value.X;
        this.Y = value.Y;
    }

    public LongPoint(LongPoint value, double size)
    {
        // Scaling happens before rounding: X = 3 with size 0.5 gives 1.5, which becomes 2, and X =
        // -3 gives -1.5, which becomes -2.
        this.X = (long)Math.Round(value.X * size, MidpointRounding.AwayFromZero);
        this.Y = (long)Math.Round(value.Y * size, MidpointRounding.AwayFromZero);
    }

    public LongPoint(long gx, long gy)
    {
        this.X = gx;
        this.Y = gy;
    }

    public LongPoint(double gx, double gy)
    {
        this.X = (long)Math.Round(gx, MidpointRounding.AwayFromZero);
        this.Y = (long)Math.Round(gy, MidpointRounding.AwayFromZero);
    }

    public LongPoint(DoubleVector location)
    {
        this.X = (long)Math.Round(location.X, MidpointRounding.AwayFromZero);
        this.Y = (long)Math.Round(location.Y, MidpointRounding.AwayFromZero);
    }

    public LongPoint(DoubleVector location, double size)
    {
        this.X = (long)Math.Round(location.X * size, MidpointRounding.AwayFromZero);
        this.Y = (long)Math.Round(location.Y * size, MidpointRounding.AwayFromZero);
    }
    /// <summary>
    /// X is compared first and a mismatch returns at once, so Y is only checked when X matches.
    /// </summary>
    public static bool operator ==(LongPoint lhs, LongPoint rhs)
    {
        if (lhs.X != rhs.X) { return false; }

        return lhs.Y == rhs.Y;
    }
    public static bool operator !=(LongPoint lhs, LongPoint rhs)
    {
        if (lhs.X != rhs.X) { return true; }

        return !(lhs.Y == rhs.Y);
    }

    public static LongPoint operator +(LongPoint v1, LongPoint v2)
    {
        // Long addition and subtraction wrap on overflow in an unchecked context, so sums near
        // long.MaxValue turn negative without an exception.
        return new LongPoint(v1.X + v2.X, v1.Y + v2.Y);
    }
    public static LongPoint operator -(LongPoint v1, LongPoint v2)
    {
        return new LongPoint(v1.X - v2.X, v1.Y - v2.Y);
    }
    /// <summary> Display this vector as a string </summary>
    public override string ToString()
    {
        return string.Format("({0}, {1})", this.X, this.Y);
    }
    public override bool Equals(object obj)
    {
        // Only a boxed LongPoint can compare equal; any other type, including other point types
        // with the same coordinates, returns false.
        if ((obj == null) || !(obj is LongPoint)) return false;
        LongPoint v = (LongPoint)obj;
        return (this == v);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(this.X, this.Y);
    }
}
