/*
 * A two-component single-precision vector value type with arithmetic and component-wise operators,
 * swizzle views into Float2 and Vector34, length, dot, cross and rotation helpers, and
 * invariant-culture formatting and parsing. Methods that return a Float2 leave the receiver
 * untouched. Rotate and Normalize change X and Y in place, which on a struct affects only the
 * variable they are called on. Equality compares components exactly.
 */
using System;
using System.Buffers;
using System.Text;

using print = System.Diagnostics.Debug;
using static System.Math;
using System.Buffers.Text;

public struct Float2
{
    public float X, Y;

    public Float2(float x, float y)
    {
        X = x;
        Y = y;
    }

    [Obsolete("Use Double2.ToFloat2 instead to be more explicit")]
    public Float2(Vector2D v){
        // Each double component is narrowed to float, so any precision beyond single precision is
        // lost.
        X = (float)v.X;
        Y = (float)v.Y;
    }
    public static Float2 Zero() => new Float2(0, 0);
    public Vector2D ToDouble2() => new Vector2D(X, Y);
    
    /// <summary>
    /// X and Y are joined by a resolved separator string, and each is written with the invariant
    /// culture so the decimal point does not depend on the machine's locale.
    /// </summary>
    public override string ToString() => X.ToString(InvariantFormats.InvariantCulture2) + StringResolver.GetString(1490414976) + Y.ToString(InvariantFormats.InvariantCulture2);
    public string Format(string format) => X.ToString(format, InvariantFormats.InvariantCulture2) + StringResolver.GetString(1490414976) + Y.ToString(format, InvariantFormats.InvariantCulture2);

    /// <summary>
    /// Setting XY replaces the whole struct, and setting YX stores the given X into Y and the given
    /// Y into X. The three-component swizzles have no setters.
    /// </summary>
    [Swizzle] public Float2 XY { get => this; set => this = value; }
    [Swizzle] public Float2 YX { get => new Float2(Y, X); set { Y = value.X; X = value.Y; } }
    [Swizzle] public Float2 XX { get => new Float2(X, X); }
    [Swizzle] public Float2 YY { get => new Float2(Y, Y); }
    [Swizzle] public Vector34 XXX { get => new Vector34(X, X, X); }
    [Swizzle] public Vector34 YYY { get => new Vector34(Y, Y, Y); }
    [Swizzle] public Vector34 XXY { get => new Vector34(X, X, Y); }
    [Swizzle] public Vector34 XYX { get => new Vector34(X, Y, X); }
    [Swizzle] public Vector34 XYY { get => new Vector34(X, Y, Y); }
    [Swizzle] public Vector34 YXX { get => new Vector34(Y, X, X); }
    [Swizzle] public Vector34 YXY { get => new Vector34(Y, X, Y); }
    [Swizzle] public Vector34 YYX { get => new Vector34(Y, Y, X); }
    
    public static Float2 operator+ (Float2 a, Float2 b)
    {
        return new Float2(a.X + b.X, a.Y + b.Y);
    }

    public static Float2 operator- (Float2 a, Float2 b)
    {
        return new Float2(a.X - b.X, a.Y - b.Y);
    }

    public static Float2 operator- (Float2 a)
    {
        return new Float2(-a.X, -a.Y);
    }

    public static Float2 operator* (Float2 a, float b)
    {
        return new Float2(a.X * b, a.Y * b);
    }

    /// <summary>
    /// This is a component-wise product, not a dot product: (2,3)*(4,5) gives (8,15).
    /// </summary>
    public static Float2 operator* (Float2 a, Float2 b)
    {
        return new Float2(a.X * b.X, a.Y * b.Y);
    }

    public static Float2 operator/ (Float2 a, Float2 b)
    {
        // Division follows IEEE rules, so a zero divisor component gives infinity, or NaN when the
        // numerator is also zero, rather than throwing.
        return new Float2(a.X / b.X, a.Y / b.Y);
    }

    public static Float2 operator/ (Float2 a, float b)
    {
        return new Float2(a.X / b, a.Y / b);
    }

    public override bool Equals(object obj) => obj is Float2 && this == (Float2)obj;

    public static bool operator== (Float2 a, Float2 b)
    {
        // Comparison is exact, and NaN never compares equal, so a vector holding NaN is not equal
        // to itself. Equals shares this rule through ==.
        return (a.X == b.X && a.Y == b.Y);
    }

    public static bool operator!= (Float2 a, Float2 b)
    {
        return (a.X != b.X || a.Y != b.Y);
    }

    public override int GetHashCode() => IntArrayHasher.Hash(new int[2] { X.GetHashCode(), Y.GetHashCode() });

    public bool IsFinite()
    {
        bool x = float.IsNaN(X) || float.IsInfinity(X);
        bool y = float.IsNaN(Y) || float.IsInfinity(Y);
        return !(x || y);
    }

    public float LengthSquared()
    {
        return X * X + Y * Y;
    }
    
    public float Length()
    {
        return (float) Sqrt(X * X + Y * Y);
    }

    public float DistanceTo(Float2 a)
    {
        return (a - this).Length();
    }

    public float DistanceSquaredTo(Float2 a)
    {
        return (a - this).LengthSquared();
    }

    public float Dot(Float2 a)
    {
        return X * a.X + Y * a.Y;
    }

    public static float Cross(Float2 a, Float2 b)
    {
        // Returns the z part of the 3D cross product: (1,0) with (0,1) gives 1. A positive sign
        // means b lies counter-clockwise from a, and a negative sign means clockwise.
        return a.X * b.Y - a.Y * b.X;
    }

    public static float Dot(Float2 a, Float2 b)
    {
        return a.Dot(b);
    }

    public static Float2 Lerp(Float2 a, Float2 b, float t)
    {
        // t is not clamped: t=0 gives a, t=1 gives b, and with a=(0,0), b=(1,0), t=2 extrapolates
        // to (2,0).
        return a * (1f - t) + b * t;
    }
    
    public void Rotate(float angle){
        // Rotate point about 0,0 by angle (in radians)
        var _x = X;
        // X is overwritten first, so the original value is kept in _x for the Y formula. For angle
        // pi/2, (1,0) becomes about (0,1), since Cos does not return an exact zero.
        X = (float)Cos(angle) * _x - (float)Sin(angle) * Y;
        Y = (float)Sin(angle) * _x + (float)Cos(angle) * Y;
    }
    
    public static Float2 Normalized(Float2 v)
    {
        var l = v.Length();
        // A zero-length vector yields (0,0) instead of a division by zero that would give NaN.
        // Normalize below follows the same rule.
        var m = l == 0 ? 0 : 1f / l;
        return new Float2(v.X * m, v.Y * m);
    }

    public static float DistanceSquared(Float2 a, Float2 b)
    {
        var v = b - a;
        return v.X * v.X + v.Y * v.Y;
    }
    
    public void Normalize()
    {
        var l = Length();
        var m = l == 0 ? 0 : 1f / l;
        X *= m;
        Y *= m;
    }

    /// <summary>
    /// Signed turn at b from segment ab to segment bc, in radians within [-pi, pi]. Positive means
    /// a left turn, for example a=(0,0), b=(1,0), c=(1,1) gives +pi/2. The dot product is clamped
    /// to [-1, 1] so rounding cannot make Acos return NaN, and a zero-length segment gives pi/2.
    /// </summary>
    public static float AngleBetween(Float2 a, Float2 b, Float2 c) {
        var ab = Normalized(b - a);
        var bc = Normalized(c - b);
        var a1 = (float)Acos(Max(-1.0, Min(1.0, (double)ab.Dot(bc))));
        return Cross(ab, bc) >= 0 ? a1 : -a1;
    }

    // For parsing only
    public static Float2 Parse(string s)
    {
        try
        {
            // Only the first space splits the text, so "1.5 2" gives (1.5, 2), while "1 2 3" fails
            // because "2 3" is not a float.
            var i = s.IndexOf(' ');
            if (i != -1)
            {
                var x = float.Parse(s.Substring(0, i), InvariantFormats.InvariantCulture2);
                var y = float.Parse(s.Substring(i + 1, s.Length - (i + 1)), InvariantFormats.InvariantCulture2);
                return new Float2(x, y);
            }
        }
        catch
        {
        
        }
        // Text with no space, or any parse failure caught above, ends here with an
        // ArgumentException whose message contains the input.
        throw new ArgumentException(string.Concat(StringResolver.GetString(1490407662), s, StringResolver.GetString(1490407582)));
    }
}
