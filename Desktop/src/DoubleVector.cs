/*
 * Holds a 2D vector in doubles. It can copy another vector, convert from a LongPoint, or scale
 * either of these by a multiplier, and it offers tolerance-based equality and in-place negation.
 */
using System;

public struct DoubleVector
{
    public double X;
    public double Y;
    public DoubleVector(DoubleVector vector)
    {
        X = vector.X;
        Y = vector.Y;
    }
    public DoubleVector(LongPoint point)
    {
        X = point.X;
        Y = point.Y;
    }
    public DoubleVector(LongPoint point, double multiplier)
    {
        X = point.X * multiplier;
        Y = point.Y * multiplier;
    }
    public DoubleVector(DoubleVector vector, double multiplier)
    {
        X = vector.X * multiplier;
        Y = vector.Y * multiplier;
    }
    public DoubleVector(long x, long y)
    {
        this.X = x;
        this.Y = y;
    }
    public DoubleVector(double x, double y)
    {
        this.X = x;
        this.Y = y;
    }
    /// <summary>
    /// Boxed comparison defers to ==, so it uses the same tolerance; null or any other type
    /// compares unequal.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj != null && obj is DoubleVector)
        {
            DoubleVector @struct = (DoubleVector)obj;
            return this == @struct;
        }
        return false;
    }
    public string Describe(int n)
    {
        // The resolved template is formatted twice: first with n in both slots, then the resulting
        // string is formatted again with X and Y.
        string format = StringResolver.GetString(1490407887);
        return string.Format(string.Format(format, n, n), this.X, Y);
    }
    /// <summary>
    /// Two vectors are equal when both coordinate differences pass Approx.IsZero; exact equality is
    /// not required.
    /// </summary>
    public static bool operator ==(DoubleVector a, DoubleVector b)
    {
        if (Approx.IsZero(a.X - b.X) && Approx.IsZero(a.Y - b.Y))
        {
            return true;
        }
        return false;
    }
    public static bool operator !=(DoubleVector a, DoubleVector b)
    {
        if (Approx.IsZero(a.X - b.X) && Approx.IsZero(a.Y - b.Y))
        {
            return false;
        }
        return true;
    }
    public void Negate()
    {
        X = -X;
        Y = -Y;
    }
    public override int GetHashCode() => HashCode.Combine(this.X, Y);
}
