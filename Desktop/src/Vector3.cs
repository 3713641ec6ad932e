/*
 * Holds a three-component double vector as a mutable struct with public fields. It provides
 * arithmetic, dot and cross products, length, normalization, component-wise min/max and swizzle
 * properties that repackage the components as Vector2D or Vector3. ToString writes three
 * space-separated invariant-culture numbers, and Parse splits on whitespace, so Parse can read
 * that layout back. Operators and swizzles return new values, while Normalize, the indexer setter
 * and the two-component swizzle setters change the instance they are called on.
 */
using System;
using System.Runtime.Serialization;

public struct Vector3
{
    /// <summary>
    /// Token delimiters for Parse: tab, newline, carriage return and space. Each single character
    /// ends a token, so two delimiters in a row produce an empty token.
    /// </summary>
    private static char[] Separators = new char[] {
        '\t',
        '\n',
        '\r',
        ' '
    };

    public double X;

    public double Y;

    public double Z;

    public Vector3(double xIn, double yIn, double zIn)
    {
        this.X = xIn;
        this.Y = yIn;
        this.Z = zIn;
    }

    public Vector3(Vector3 vector2)
    {
        this.X = vector2.X;
        this.Y = vector2.Y;
        this.Z = vector2.Z;
    }

    /// <summary>
    /// Copies only X, Y and Z from the Vector4; any other component it has is dropped.
    /// </summary>
    public Vector3(Vector4 pt3)
    {
        this.X = pt3.X;
        this.Y = pt3.Y;
        this.Z = pt3.Z;
    }

    public static Vector3 Zero()
    {
        return new Vector3(0.0, 0.0, 0.0);
    }

    /// <summary>
    /// All three components are negative infinity, so Max with any finite vector returns that
    /// vector. IsInvalid reports true for this value.
    /// </summary>
    public static Vector3 NegativeInfinity()
    {
        return new Vector3(double.NegativeInfinity, double.NegativeInfinity, double.NegativeInfinity);
    }

    /// <summary>
    /// All three components are positive infinity, so Min with any finite vector returns that
    /// vector. IsInvalid reports true for this value.
    /// </summary>
    public static Vector3 PositiveInfinity()
    {
        return new Vector3(double.PositiveInfinity, double.PositiveInfinity, double.PositiveInfinity);
    }

    public static Vector3 NaN()
    {
        return new Vector3(double.NaN, double.NaN, double.NaN);
    }

    /// <summary>
    /// Uses a single space between components, which is one of the Separators, so Parse accepts
    /// this output.
    /// </summary>
    public override string ToString()
    {
        return this.X.ToString(InvariantFormats.InvariantCulture2) + " " + this.Y.ToString(InvariantFormats.InvariantCulture2) + " " + this.Z.ToString(InvariantFormats.InvariantCulture2);
    }

    /// <summary>
    /// Applies the same numeric format string to each component; for example, "F2" on (1, 2, 3)
    /// gives "1.00 2.00 3.00".
    /// </summary>
    public string ToString2(string fStr)
    {
        return this.X.ToString(fStr, InvariantFormats.InvariantCulture2) + " " + this.Y.ToString(fStr, InvariantFormats.InvariantCulture2) + " " + this.Z.ToString(fStr, InvariantFormats.InvariantCulture2);
    }

    /// <summary>
    /// Each explicit double-to-float cast rounds to single precision, and a magnitude beyond the
    /// float range becomes infinity.
    /// </summary>
    public Vector34 ToFloatVector()
    {
        return new Vector34((float)this.X, (float)this.Y, (float)this.Z);
    }

    [IgnoreDataMember]
    [Swizzle]
    public double this[int index]
    {
        get
        {
            // Index 0, 1 and 2 map to X, Y and Z; any other index, including a negative one,
            // throws ArgumentOutOfRangeException.
            switch(index)
            {
                case 0:
                    return this.X;
                case 1:
                    return this.Y;
                case 2:
                    return this.Z;
                default:
                    throw new ArgumentOutOfRangeException("index");
            }
        }
        set
        {
            switch(index)
            {
                case 0:
                    this.X = value;
                    return;
                case 1:
                    this.Y = value;
                    return;
                case 2:
                    this.Z = value;
                    return;
                default:
                    throw new ArgumentOutOfRangeException("index");
            }
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector2D XY
    {
        get
        {
            return new Vector2D(this.X, this.Y);
        }
        set
        {
            this.X = value.X;
            this.Y = value.Y;
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector2D XZ
    {
        get
        {
            return new Vector2D(this.X, this.Z);
        }
        // The pair's first component goes to X and its second to Z, so setting XZ to (5, 7) leaves
        // Y untouched.
        set
        {
            this.X = value.X;
            this.Z = value.Y;
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector2D YX
    {
        get
        {
            return new Vector2D(this.Y, this.X);
        }
        // Writes in swapped order: setting YX to (5, 7) stores Y = 5 and X = 7.
        set
        {
            this.Y = value.X;
            this.X = value.Y;
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector2D YZ
    {
        get
        {
            return new Vector2D(this.Y, this.Z);
        }
        set
        {
            this.Y = value.X;
            this.Z = value.Y;
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector2D ZX
    {
        get
        {
            return new Vector2D(this.Z, this.X);
        }
        set
        {
            this.Z = value.X;
            this.X = value.Y;
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector2D ZY
    {
        get
        {
            return new Vector2D(this.Z, this.Y);
        }
        set
        {
            this.Z = value.X;
            this.Y = value.Y;
        }
    }

    /// <summary>
    /// The repeated-component swizzles are get-only, because assigning one would have to write the
    /// same field twice.
    /// </summary>
    [IgnoreDataMember]
    [Swizzle]
    public Vector2D XX
    {
        get
        {
            return new Vector2D(this.X, this.X);
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector2D YY
    {
        get
        {
            return new Vector2D(this.Y, this.Y);
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector2D ZZ
    {
        get
        {
            return new Vector2D(this.Z, this.Z);
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector3 XYX
    {
        get
        {
            return new Vector3(this.X, this.Y, this.X);
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector3 YXZ
    {
        get
        {
            return new Vector3(this.Y, this.X, this.Z);
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector3 YZX
    {
        get
        {
            return new Vector3(this.Y, this.Z, this.X);
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector3 ZXY
    {
        get
        {
            return new Vector3(this.Z, this.X, this.Y);
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector3 ZYX
    {
        get
        {
            return new Vector3(this.Z, this.Y, this.X);
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector3 XYZ
    {
        get
        {
            return new Vector3(this.X, this.Y, this.Z);
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector3 XZY
    {
        get
        {
            return new Vector3(this.X, this.Z, this.Y);
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector3 XXY
    {
        get
        {
            return new Vector3(this.X, this.X, this.Y);
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector3 XYY
    {
        get
        {
            return new Vector3(this.X, this.Y, this.Y);
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector3 XXZ
    {
        get
        {
            return new Vector3(this.X, this.X, this.Z);
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector3 XZZ
    {
        get
        {
            return new Vector3(this.X, this.Z, this.Z);
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector3 YYZ
    {
        get
        {
            return new Vector3(this.Y, this.Y, this.Z);
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector3 YZZ
    {
        get
        {
            return new Vector3(this.Y, this.Z, this.Z);
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector3 YYX
    {
        get
        {
            return new Vector3(this.Y, this.Y, this.X);
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector3 YXX
    {
        get
        {
            return new Vector3(this.Y, this.X, this.X);
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector3 ZZX
    {
        get
        {
            return new Vector3(this.Z, this.Z, this.X);
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector3 ZXX
    {
        get
        {
            return new Vector3(this.Z, this.X, this.X);
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector3 ZZY
    {
        get
        {
            return new Vector3(this.Z, this.Z, this.Y);
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector3 ZYY
    {
        get
        {
            return new Vector3(this.Z, this.Y, this.Y);
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector3 XZX
    {
        get
        {
            return new Vector3(this.X, this.Z, this.X);
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector3 YXY
    {
        get
        {
            return new Vector3(this.Y, this.X, this.Y);
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector3 YZY
    {
        get
        {
            return new Vector3(this.Y, this.Z, this.Y);
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector3 ZXZ
    {
        get
        {
            return new Vector3(this.Z, this.X, this.Z);
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector3 ZYZ
    {
        get
        {
            return new Vector3(this.Z, this.Y, this.Z);
        }
    }

    public static Vector3 operator +(Vector3 a, Vector3 b)
    {
        return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
    }

    public static Vector3 operator -(Vector3 a, Vector3 b)
    {
        return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
    }

    public static Vector3 operator -(Vector3 a)
    {
        return new Vector3(-a.X, -a.Y, -a.Z);
    }

    /// <summary>
    /// Adds the scalar to every component: (1, 2, 3) + 1 gives (2, 3, 4).
    /// </summary>
    public static Vector3 operator +(Vector3 a, double b)
    {
        return new Vector3(a.X + b, a.Y + b, a.Z + b);
    }

    public static Vector3 operator -(Vector3 a, double b)
    {
        return new Vector3(a.X - b, a.Y - b, a.Z - b);
    }

    public static Vector3 operator *(Vector3 a, double b)
    {
        return new Vector3(a.X * b, a.Y * b, a.Z * b);
    }

    public static Vector3 operator *(double a, Vector3 b)
    {
        return new Vector3(b.X * a, b.Y * a, b.Z * a);
    }

    /// <summary>
    /// Returns false for null and for boxed values of any other type; otherwise it uses the
    /// component-wise == below.
    /// </summary>
    public override bool Equals(object obj)
    {
        return obj is Vector3 && this == (Vector3)obj;
    }

    /// <summary>
    /// Exact double comparison with no tolerance. A vector containing NaN is unequal even to
    /// itself, because double == is false for NaN.
    /// </summary>
    public static bool operator ==(Vector3 a, Vector3 b)
    {
        return a.X == b.X && a.Y == b.Y && a.Z == b.Z;
    }

    public static bool operator !=(Vector3 a, Vector3 b)
    {
        return a.X != b.X || a.Y != b.Y || a.Z != b.Z;
    }

    /// <summary>
    /// Combines the three component hash codes through IntArrayHasher in X, Y, Z order, so vectors
    /// with the same components in a different order can hash differently.
    /// </summary>
    public override int GetHashCode()
    {
        return IntArrayHasher.Hash(new int[] {
            this.X.GetHashCode(),
            this.Y.GetHashCode(),
            this.Z.GetHashCode()
        });
    }

    public double SquaredLength()
    {
        return this.X * this.X + this.Y * this.Y + this.Z * this.Z;
    }

    public double Length()
    {
        return Math.Sqrt(this.X * this.X + this.Y * this.Y + this.Z * this.Z);
    }

    /// <summary>
    /// Builds the difference vector and takes its length; DistanceSquared skips the square root
    /// when only comparisons are needed.
    /// </summary>
    public double Distance(Vector3 p1)
    {
        return (p1 - this).Length();
    }

    public double DistanceSquared(Vector3 p1)
    {
        return (p1 - this).SquaredLength();
    }

    public double Dot(Vector3 p1)
    {
        return this.X * p1.X + this.Y * p1.Y + this.Z * p1.Z;
    }

    public static Vector3 Cross(Vector3 p0, Vector3 p1)
    {
        // Expands to (Y0*Z1 - Z0*Y1, Z0*X1 - X0*Z1, X0*Y1 - Y0*X1). For example, (1, 0, 0) × (0,
        // 1, 0) gives (0, 0, 1), and swapping the arguments negates the result.
        return new Vector3(-p0.Z * p1.Y + p0.Y * p1.Z, p0.Z * p1.X - p0.X * p1.Z, -p0.Y * p1.X + p0.X * p1.Y);
    }

    /// <summary>
    /// Writes the cross product into an existing variable instead of returning one. p0 and p1 are
    /// copies, so the target may be the same variable passed as p0 or p1.
    /// </summary>
    public static void CrossInto(Vector3 p0, Vector3 p1, ref Vector3 p2)
    {
        p2.X = -p0.Z * p1.Y + p0.Y * p1.Z;
        p2.Y = p0.Z * p1.X - p0.X * p1.Z;
        p2.Z = -p0.Y * p1.X + p0.X * p1.Y;
    }

    public static double Dot(Vector3 left, Vector3 right)
    {
        return left.Dot(right);
    }

    public static Vector3 Normalized(Vector3 value)
    {
        // A zero-length input gives a scale of 0 rather than a division by zero, so the zero
        // vector comes back unchanged. For example, (3, 4, 0) has length 5 and becomes (0.6, 0.8,
        // 0).
        double t1i = value.Length();
        double t2 = t1i == 0.0 ? 0.0 : 1.0 / t1i;
        Vector3 t3i = new Vector3(value.X * t2, value.Y * t2, value.Z * t2);
        return t3i;
    }

    /// <summary>
    /// Scales this instance in place by the same rule as Normalized, then returns a copy of the
    /// updated value.
    /// </summary>
    public Vector3 Normalize()
    {
        double t1i = this.Length();
        double t2 = t1i == 0.0 ? 0.0 : 1.0 / t1i;
        this.X *= t2;
        this.Y *= t2;
        this.Z *= t2;
        return this;
    }

    /// <summary>
    /// The || chain short-circuits, so the predicate stops being called after the first component
    /// that satisfies it.
    /// </summary>
    public bool Any(Func<double, bool> predicate)
    {
        return predicate(this.X) || predicate(this.Y) || predicate(this.Z);
    }

    /// <summary>
    /// The &amp;&amp; chain short-circuits, so the predicate stops being called after the first
    /// component that fails it.
    /// </summary>
    public bool All(Func<double, bool> predicate)
    {
        return predicate(this.X) && predicate(this.Y) && predicate(this.Z);
    }

    public static Vector3 Lerp(Vector3 value1, Vector3 value2, double amount)
    {
        // The amount is not clamped: 0 returns value1, 1 returns value2, and 2 with (0,0,0) to
        // (1,1,1) extrapolates to (2,2,2).
        return value1 * (1.0 - amount) + value2 * amount;
    }

    public static Vector3 Min(Vector3 value1, Vector3 value2)
    {
        // Each axis is chosen independently, so Min((1,5,0),(2,3,0)) gives (1,3,0). Math.Min
        // returns NaN if either input on an axis is NaN.
        return new Vector3(Math.Min(value1.X, value2.X), Math.Min(value1.Y, value2.Y), Math.Min(value1.Z, value2.Z));
    }

    public static Vector3 Max(Vector3 value1, Vector3 value2)
    {
        return new Vector3(Math.Max(value1.X, value2.X), Math.Max(value1.Y, value2.Y), Math.Max(value1.Z, value2.Z));
    }

    /// <summary>
    /// True when any component is NaN or positive or negative infinity, so the NaN and infinity
    /// factory values all count as invalid.
    /// </summary>
    public bool IsInvalid()
    {
        return double.IsNaN(this.X) || double.IsInfinity(this.X) || double.IsNaN(this.Y) || double.IsInfinity(this.Y) || double.IsNaN(this.Z) || double.IsInfinity(this.Z);
    }

    public static Vector3 Parse(string input)
    {
        string[] input_p0;
        try
        {
            Vector3 result = default(Vector3);
            // Extra tokens after the third are ignored. Leading or doubled separators create empty
            // tokens, so "1  2 3" splits into "1", "", "2", "3", and parsing "" fails.
            input_p0 = input.Split(Separators);
            // The invariant culture means the decimal separator is a period whatever the machine
            // locale.
            result.X = double.Parse(input_p0[0], InvariantFormats.InvariantCulture2);
            result.Y = double.Parse(input_p0[1], InvariantFormats.InvariantCulture2);
            result.Z = double.Parse(input_p0[2], InvariantFormats.InvariantCulture2);
            return result;
        }
        catch
        {
        }
        throw new ArgumentException("Couldn't parse " + input + " and indexEnd_p1(ASqlDataReader_23) to a Vector3.");
    }
}
