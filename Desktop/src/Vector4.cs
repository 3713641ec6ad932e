using System;
using System.Linq;
using System.Runtime.CompilerServices;

//
// 摘要:
//     Represents a four-dimensional vector (x, y, z, w) and provides basic operations
//     and methods.
public struct Vector4
{
    //
    // 摘要:
    //     Gets or sets the first element of the vector.
    //
    // 返回结果:
    //     The first element of the vector.
    public float X;
    //
    // 摘要:
    //     Gets or sets the second element of the vector.
    //
    // 返回结果:
    //     The second element of the vector.
    public float Y;
    //
    // 摘要:
    //     Gets or sets the third element of the vector.
    //
    // 返回结果:
    //     The third element of the vector.
    public float Z;
    //
    // 摘要:
    //     Gets or sets the fourth element of the vector.
    //
    // 返回结果:
    //     The fourth element of the vector.
    public float W;

    /// <summary>
    /// This array is shared by every Parse call and only read there, so nothing mutates it.
    /// </summary>
    private static char[] spilitChars = new char[] { ',' };

    //
    // 摘要:
    //     Initializes a new instance of the Vector4 structure.
    //
    // 参数:
    //   value:
    //     A vector with three-dimensional coordinates.
    //
    //   w:
    //     The fourth element.
    public Vector4(Vector34 value, float w)
    {
        //指示 X、Y 和 Z 成员坐标。
        this.X = value.X;
        // The second component is read from Y2, not Y, on this vector type.
        this.Y = value.Y2;
        this.Z = value.Z;
        this.W = w;
    }

    //
    // 摘要:
    //     Initializes a new instance of the Vector4 structure.
    //
    // 参数:
    //   value:
    //     The vector to use for the X, Y, and Z components.
    //
    //   w:
    //     The fourth element.
    public Vector4(Vector3 value, float w)
    {
        // Each component is cast to float, which may lose precision if the source stores wider
        // values.
        this.X = (float)value.X;
        this.Y = (float)value.Y;
        this.Z = (float)value.Z;
        this.W = w;
    }
    //
    // 摘要:
    //     Initializes a new instance of the Vector4 structure.
    //
    // 参数:
    //   x:
    //     The x value of the vector.
    //
    //   y:
    //     The y value of the vector.
    //
    //   z:
    //     The z value of the vector.
    //
    //   w:
    //     The w value of the vector.
    public Vector4(float x, float y, float z, float w)
    {
        this.X = x;
        this.Y = y;
        this.Z = z;
        this.W = w;
    }

    //
    // 摘要:
    //     Creates a vector whose components are all zero.
    //
    // 返回结果:
    //     A vector whose components are all zero.
    public static Vector4 Zero()
    {
        // Returns a fresh value each call. It is equal to default(Vector4), whose fields are also
        // zero.
        return new Vector4(.0f, .0f, .0f, .0f);
    }

    //
    // 摘要:
    //     Returns a string that represents this instance.
    //
    // 返回结果:
    //     The string representation of this instance.
    public override string ToString()
    {
        // Components are joined with ',' and formatted with the invariant culture so Parse can
        // split the text again. A culture-specific decimal comma would add separators and shift
        // every later component.
        return X.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," +
             Y.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," +
             Z.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," +
             W.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    //
    // 摘要:
    //     Returns a string that represents this instance, using the specified format to
    //     format individual elements.
    //
    // 参数:
    //   format:
    //     The format of individual elements.
    //
    // 返回结果:
    //     The string representation of this instance.
    public string ToFormattedString(string format)
    {
        // The format applies to every component. A format that writes commas, such as "N" for
        // values of 1000 or more, gives text that Parse cannot read back as four components.
        return X.ToString(format, System.Globalization.CultureInfo.InvariantCulture) + "," +
             Y.ToString(format, System.Globalization.CultureInfo.InvariantCulture) + "," +
             Z.ToString(format, System.Globalization.CultureInfo.InvariantCulture) + "," +
             W.ToString(format, System.Globalization.CultureInfo.InvariantCulture);
    }

    [Swizzle]
    public Float2 XY
    {
        get
        {
            return new Float2(this.X, this.Y);
        }
        set
        {
            // Writable two-component views assign component by component, so XZ = (a, b) sets X =
            // a and Z = b and leaves the other fields unchanged.
            this.X = value.X;
            this.Y = value.Y;
        }
    }

    [Swizzle]
    public Float2 XZ
    {
        get
        {
            return new Float2(this.X, this.Z);
        }
        set
        {
            this.X = value.X;
            this.Z = value.Y;
        }
    }

    [Swizzle]
    public Float2 YX
    {
        get
        {
            return new Float2(this.Y, this.X);
        }
        // Reversed views store value.X into the first named field. Setting YX = (a, b) gives Y = a
        // and X = b.
        set
        {
            this.Y = value.X;
            this.X = value.Y;
        }
    }

    [Swizzle]
    public Float2 YZ
    {
        get
        {
            return new Float2(this.Y, this.Z);
        }
        set
        {
            this.Y = value.X;
            this.Z = value.Y;
        }
    }

    [Swizzle]
    public Float2 ZX
    {
        get
        {
            return new Float2(this.Z, this.X);
        }
        set
        {
            this.Z = value.X;
            this.X = value.Y;
        }
    }

    [Swizzle]
    public Float2 ZY
    {
        get
        {
            return new Float2(this.Z, this.Y);
        }
        set
        {
            this.Z = value.X;
            this.Y = value.Y;
        }
    }

    /// <summary>
    /// Views that repeat a component have no setter, since both slots would write the same field.
    /// </summary>
    [Swizzle]
    public Float2 XX
    {
        get
        {
            return new Float2(this.X, this.X);
        }
    }

    [Swizzle]
    public Float2 YY
    {
        get
        {
            return new Float2(this.Y, this.Y);
        }
    }

    [Swizzle]
    public Float2 ZZ
    {
        get
        {
            return new Float2(this.Z, this.Z);
        }
    }

    /// <summary>
    /// The three-component views are read-only and never include W.
    /// </summary>
    [Swizzle]
    public Vector34 XYZ
    {
        get
        {
            return new Vector34(this.X, this.Y, this.Z);
        }
    }

    [Swizzle]
    public Vector34 XZY
    {
        get
        {
            return new Vector34(this.X, this.Z, this.Y);
        }
    }

    [Swizzle]
    public Vector34 YZX
    {
        get
        {
            return new Vector34(this.Y, this.Z, this.X);
        }
    }

    [Swizzle]
    public Vector34 YXZ
    {
        get
        {
            return new Vector34(this.Y, this.X, this.Z);
        }
    }

    [Swizzle]
    public Vector34 ZXY
    {
        get
        {
            return new Vector34(this.Z, this.X, this.Y);
        }
    }

    [Swizzle]
    public Vector34 ZYX
    {
        get
        {
            return new Vector34(this.Z, this.Y, this.X);
        }
    }

    [Swizzle]
    public Vector34 XXY
    {
        get
        {
            return new Vector34(this.X, this.X, this.Y);
        }
    }

    [Swizzle]
    public Vector34 XYX
    {
        get
        {
            return new Vector34(this.X, this.Y, this.X);
        }
    }

    [Swizzle]
    public Vector34 YXX
    {
        get
        {
            return new Vector34(this.Y, this.X, this.X);
        }
    }

    [Swizzle]
    public Vector34 XXZ
    {
        get
        {
            return new Vector34(this.X, this.X, this.Z);
        }
    }

    [Swizzle]
    public Vector34 XZX
    {
        get
        {
            return new Vector34(this.X, this.Z, this.X);
        }
    }

    [Swizzle]
    public Vector34 ZXX
    {
        get
        {
            return new Vector34(this.Z, this.X, this.X);
        }
    }

    [Swizzle]
    public Vector34 YYX
    {
        get
        {
            return new Vector34(this.Y, this.Y, this.X);
        }
    }

    [Swizzle]
    public Vector34 YXY
    {
        get
        {
            return new Vector34(this.Y, this.X, this.Y);
        }
    }

    [Swizzle]
    public Vector34 XYY
    {
        get
        {
            return new Vector34(this.X, this.Y, this.Y);
        }
    }

    [Swizzle]
    public Vector34 YYZ
    {
        get
        {
            return new Vector34(this.Y, this.Y, this.Z);
        }
    }

    [Swizzle]
    public Vector34 YZY
    {
        get
        {
            return new Vector34(this.Y, this.Z, this.Y);
        }
    }

    [Swizzle]
    public Vector34 ZYY
    {
        get
        {
            return new Vector34(this.Z, this.Y, this.Y);
        }
    }

    [Swizzle]
    public Vector34 ZZX
    {
        get
        {
            return new Vector34(this.Z, this.Z, this.X);
        }
    }

    [Swizzle]
    public Vector34 ZXZ
    {
        get
        {
            return new Vector34(this.Z, this.X, this.Z);
        }
    }

    [Swizzle]
    public Vector34 XZZ
    {
        get
        {
            return new Vector34(this.X, this.Z, this.Z);
        }
    }

    [Swizzle]
    public Vector34 ZZY
    {
        get
        {
            return new Vector34(this.Z, this.Z, this.Y);
        }
    }

    [Swizzle]
    public Vector34 ZYZ
    {
        get
        {
            return new Vector34(this.Z, this.Y, this.Z);
        }
    }

    [Swizzle]
    public Vector34 YZZ
    {
        get
        {
            return new Vector34(this.Y, this.Z, this.Z);
        }
    }

    //
    // 摘要:
    //     Performs a linear interpolation between two values based on the given weighting.
    //
    // 参数:
    //   value1:
    //     The first value.
    //
    //   value2:
    //     The second value.
    //
    //   amount:
    //     A value between 0.0 and 1.0 that indicates the weight of value2.
    //
    // 返回结果:
    //     The interpolated value.
    public static Vector4 Lerp(Vector4 value1, Vector4 value2, float amount)
    {
        // With amount 0 this gives value1 and with amount 1 it gives value2. Amount is not
        // clamped, so values outside 0..1 extrapolate. Example: value1 = (0,0,0,0), value2 =
        // (10,10,10,10) and amount 1.5 give (15,15,15,15).
        return value1 * (1 - amount) + value2 * amount;


    }

    public static Vector4 operator +(Vector4 left, Vector4 right)
    {
        return new Vector4(left.X + right.X, left.Y + right.Y, left.Z + right.Z, left.W + right.W); 
    }

    public static Vector4 operator -(Vector4 left, Vector4 right)
    {
        return new Vector4(left.X - right.X, left.Y - right.Y, left.Z - right.Z, left.W - right.W);

    }
    public static Vector4 operator -(Vector4 a)
    {
        return new Vector4(-a.X, -a.Y, -a.Z, -a.W);
    }
    public static Vector4 operator *(Vector4 left, float right)
    {
        return new Vector4(left.X*right, left.Y * right, left.Z * right, left.W * right);

    }

    public static Vector4 operator *(float left, Vector4 right)
    {
        return new Vector4(left * right.X, left * right.Y, left * right.Z, left * right.W);
    }
    public override bool Equals(object obj)
    {
        // A boxed Vector4 is unboxed and compared with ==, so Equals and == always agree. Any
        // other type, or null, gives false.
        if (obj is Vector4)
        {
            return this == (Vector4)obj;
        }
        return false;
    }

    /// <summary>
    /// The comparison is exact float equality per component. Values that differ only by rounding
    /// compare unequal, and a NaN component makes a vector unequal to itself.
    /// </summary>
    public static bool operator == (Vector4 left, Vector4 right)
    {
        if (left.X == right.X)
        {
            if (left.Y == right.Y)
            {
                if (left.Z == right.Z)
                {
                    if (left.W == right.W)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// This is kept as the exact negation of ==, so any change to equality must be made in both
    /// operators.
    /// </summary>
    public static bool operator !=(Vector4 left, Vector4 right)
    {
        if (left.X == right.X)
        {
            if (left.Y == right.Y)
            {
                if (left.Z == right.Z)
                {
                    return !(left.W == right.W);
                }
            }
        }
        return true;
    }
    public override int GetHashCode()
    {
        // The hash is built from each component's own hash, so vectors that are equal under == get
        // the same hash. One exception is 0.0f against -0.0f, which compare equal but whose float
        // hashes can differ.
        return IntArrayHasher.Hash(new int[4] { X.GetHashCode(), Y.GetHashCode(), Z.GetHashCode(), W.GetHashCode() });
    }

    //
    // 摘要:
    //     Returns the dot product of this vector and another vector.
    //
    // 参数:
    //   vector2:
    //     The other vector.
    //
    // 返回结果:
    //     The dot product.
    public float Dot(Vector4 vector2)
    {
        // The dot product uses all four components, including W. Example: (1,2,3,4)·(1,1,1,1) =
        // 10.
        return this.X * vector2.X + this.Y * vector2.Y + this.Z * vector2.Z + this.W * vector2.W;
    }

    public static Vector4 Parse(string value)
    {
        string[] strs = null;
        try
        {
            Vector4 vector4 = new Vector4();
            // Splitting only on ',' means extra parts after the fourth are ignored, so "1,2,3,4,5"
            // parses without error. Surrounding spaces are accepted by float.Parse, so "1, 2, 3,
            // 4" also parses.
            strs = value.Split(spilitChars);
            // The invariant culture matches ToString, so a value written by ToString reads back on
            // machines whose culture uses ',' as the decimal mark. Example: 1.5 round-trips as
            // "1.5", never "1,5", which would split into extra parts.
            vector4.X = float.Parse(strs[0], System.Globalization.CultureInfo.InvariantCulture);
            vector4.Y = float.Parse(strs[1], System.Globalization.CultureInfo.InvariantCulture);
            vector4.Z = float.Parse(strs[2], System.Globalization.CultureInfo.InvariantCulture);
            vector4.W = float.Parse(strs[3], System.Globalization.CultureInfo.InvariantCulture);
            return vector4;
        }
        catch { }
        // Any failure in the try block ends here, including a null value, fewer than four parts,
        // or a part that is not a number in invariant format. The original exception is dropped,
        // and the message carries the input text.
        throw new System.ArgumentException("Can't parse vector4 from :" + value + ".");

    }
}
