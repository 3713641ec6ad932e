/*
 * Mutable three-float vector with component indexing and static helpers that work through ref and
 * out parameters; Negate and Normalize change the passed vector in place.
 */
using System;

internal struct Vector33
{
    public static readonly Vector33 Zero = new Vector33(0.0f, 0.0f, 0.0f);

    public float X;
    public float Y;
    public float Z;

    /// <summary>
    /// Index 0, 1 or 2 maps to X, Y or Z; any other index throws IndexOutOfRangeException, on both
    /// get and set.
    /// </summary>
    public float this[int n]
    {
        get
        {
            switch (n)
            {
                case 0:
                    return X;
                case 1:
                    return Y;
                case 2:
                    return Z;
                default:
                    throw new IndexOutOfRangeException();
            }
        }

        set
        {
            switch (n)
            {
                case 0:
                    this.X = value;
                    break;
                case 1:
                    this.Y = value;
                    break;
                case 2:
                    this.Z = value;
                    break;
                default:
                    throw new IndexOutOfRangeException();
            }
        }
    }


    public Vector33(float x, float y, float z)
    {
        this.X = x;
        this.Y = y;
        this.Z = z;
    }


    static public void Subtract(ref Vector33 a, ref Vector33 b, out Vector33 result)
    {
        result.X = a.X - b.X;
        result.Y = a.Y - b.Y;
        result.Z = a.Z - b.Z;
    }

    public static void Negate(ref Vector33 a)
    {
        a.X = -a.X;
        a.Y = -a.Y;
        a.Z = -a.Z;
    }

    static public void Dot(ref Vector33 v1, ref Vector33 v2, out float r)
    {
        r = v1.X * v2.X + v1.Y * v2.Y + v1.Z * v2.Z;
    }

    /// <summary>
    /// Scales to unit length by the reciprocal square root of the squared length; a zero vector
    /// yields an infinite reciprocal and NaN components.
    /// </summary>
    public static void Normalize(ref Vector33 v)
    {
        float lengthSqrd = v.X * v.X + v.Y * v.Y + v.Z * v.Z;
        float rcpLength = 1 / (float)System.Math.Sqrt(lengthSqrd);
        v.X = v.X * rcpLength;
        v.Y = v.Y * rcpLength;
        v.Z = v.Z * rcpLength;
    }

    /// <summary>
    /// Returns the axis with the largest absolute component; the comparisons are strict, so ties
    /// keep the lower axis. Example: (1, -3, 3) gives 1.
    /// </summary>
    public static int DominantAxis(ref Vector33 v)
    {
        int k = 0;
        if (System.Math.Abs(v.Y) > System.Math.Abs(v.X))
            k = 1;
        if (System.Math.Abs(v.Z) > System.Math.Abs(k == 0 ? v.X : v.Y))
            k = 2;

        return k;
    }

    public override string ToString()
    {
        return string.Format("{0}, {1}, {2}", X, Y, Z);
    }
}
