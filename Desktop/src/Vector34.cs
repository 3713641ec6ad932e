/// <summary>
/// A three-component float vector with value semantics. Components can be reached by field, by
/// index 0 to 2, or through two- and three-letter swizzle properties. It offers component-wise
/// arithmetic, exact equality, length, distance, dot and cross products, normalization,
/// interpolation and per-component min/max. Text conversion goes both ways, ToString writing and
/// Parse reading with invariant culture, so results do not depend on the current locale.
/// </summary>
public struct Vector34
{
	public float X;

	public float Y2;

	public float Z;

	/// <summary>
	/// Parse splits on these characters. Consecutive separators leave empty pieces, so "1, 2, 3"
	/// has an empty second piece and fails, while "1,2,3" and "1 2 3" parse.
	/// </summary>
	private static char[] Separators = " \t\n\r,".ToCharArray();

	public Vector34(float x, float y, float z)
	{
		X = x;
		Y2 = y;
		Z = z;
	}

	public Vector34(Float2 xy, float z)
	{
		// Both Float2 components are cast to float before being stored.
		X = (float)xy.X;
		Y2 = (float)xy.Y;
		Z = z;
	}

	public static Vector34 Zero()
	{
		return new Vector34(0f, 0f, 0f);
	}

	public override string ToString()
	{
		return string.Concat(new string[5]
		{
			X.ToString(InvariantFormats.InvariantCulture2),
			StringResolver.GetString(1490414976),
			Y2.ToString(InvariantFormats.InvariantCulture2),
			StringResolver.GetString(1490414976),
			Z.ToString(InvariantFormats.InvariantCulture2)
		});
	}

	public string ToFormattedString(string format)
	{
		// format applies to each component on its own, so "F2" gives every component two decimals.
		return string.Concat(new string[5]
		{
			X.ToString(format, InvariantFormats.InvariantCulture2),
			StringResolver.GetString(1490414976),
			Y2.ToString(format, InvariantFormats.InvariantCulture2),
			StringResolver.GetString(1490414976),
			Z.ToString(format, InvariantFormats.InvariantCulture2)
		});
	}

	public Vector3 ToDouble()
	{
		return new Vector3(X, Y2, Z);
	}

	[Swizzle]
	[System.Runtime.Serialization.IgnoreDataMember]
	public float this[int index]
	{
		get
		{
			// Index 0, 1 and 2 map to X, Y2 and Z, and any other index, negatives included, throws
			// ArgumentOutOfRangeException.
			return index switch
			{
				0 => X, 
				1 => Y2, 
				2 => Z, 
				_ => throw new System.ArgumentOutOfRangeException(StringResolver.GetString(1490408396)), 
			};
		}
		set
		{
			// Uses the same index mapping as the getter, so a write at index i is read back at
			// index i.
			switch (index)
			{
			case 0:
				X = value;
				break;
			case 1:
				Y2 = value;
				break;
			case 2:
				Z = value;
				break;
			default:
				throw new System.ArgumentOutOfRangeException(StringResolver.GetString(1490408385));
			}
		}
	}

	[Swizzle]
	public Float2 XY
	{
		get
		{
			return new Float2(X, Y2);
		}
		set
		{
			X = value.X;
			Y2 = value.Y;
		}
	}

	[Swizzle]
	public Float2 XZ
	{
		get
		{
			return new Float2(X, Z);
		}
		set
		{
			// value.Y goes into Z, and Y2 is left unchanged.
			X = value.X;
			Z = value.Y;
		}
	}

	[Swizzle]
	public Float2 YX
	{
		get
		{
			return new Float2(Y2, X);
		}
		set
		{
			// The order is reversed here: value.X goes into Y2 and value.Y into X.
			Y2 = value.X;
			X = value.Y;
		}
	}

	[Swizzle]
	public Float2 YZ
	{
		get
		{
			return new Float2(Y2, Z);
		}
		set
		{
			Y2 = value.X;
			Z = value.Y;
		}
	}

	[Swizzle]
	public Float2 ZX
	{
		get
		{
			return new Float2(Z, X);
		}
		set
		{
			Z = value.X;
			X = value.Y;
		}
	}

	[Swizzle]
	public Float2 ZY
	{
		get
		{
			return new Float2(Z, Y2);
		}
		set
		{
			Z = value.X;
			Y2 = value.Y;
		}
	}

	[Swizzle]
	public Float2 XX => new Float2(X, X);

	[Swizzle]
	public Float2 YY => new Float2(Y2, Y2);

	[Swizzle]
	public Float2 ZZ => new Float2(Z, Z);

	[Swizzle]
	public Vector34 XYZ => new Vector34(X, Y2, Z);

	[Swizzle]
	public Vector34 XZY => new Vector34(X, Z, Y2);

	[Swizzle]
	public Vector34 YZX => new Vector34(Y2, Z, X);

	[Swizzle]
	public Vector34 YXZ => new Vector34(Y2, X, Z);

	[Swizzle]
	public Vector34 ZXY => new Vector34(Z, X, Y2);

	[Swizzle]
	public Vector34 ZYX => new Vector34(Z, Y2, X);

	[Swizzle]
	public Vector34 XXY => new Vector34(X, X, Y2);

	[Swizzle]
	public Vector34 XYX => new Vector34(X, Y2, X);

	[Swizzle]
	public Vector34 YXX => new Vector34(Y2, X, X);

	[Swizzle]
	public Vector34 XXZ => new Vector34(X, X, Z);

	[Swizzle]
	public Vector34 XZX => new Vector34(X, Z, X);

	[Swizzle]
	public Vector34 ZXX => new Vector34(Z, X, X);

	[Swizzle]
	public Vector34 YYX => new Vector34(Y2, Y2, X);

	[Swizzle]
	public Vector34 YXY => new Vector34(Y2, X, Y2);

	[Swizzle]
	public Vector34 XYY => new Vector34(X, Y2, Y2);

	[Swizzle]
	public Vector34 YYZ => new Vector34(Y2, Y2, Z);

	[Swizzle]
	public Vector34 YZY => new Vector34(Y2, Z, Y2);

	[Swizzle]
	public Vector34 ZYY => new Vector34(Z, Y2, Y2);

	[Swizzle]
	public Vector34 ZZX => new Vector34(Z, Z, X);

	[Swizzle]
	public Vector34 ZXZ => new Vector34(Z, X, Z);

	[Swizzle]
	public Vector34 XZZ => new Vector34(X, Z, Z);

	[Swizzle]
	public Vector34 ZZY => new Vector34(Z, Z, Y2);

	[Swizzle]
	public Vector34 ZYZ => new Vector34(Z, Y2, Z);

	[Swizzle]
	public Vector34 YZZ => new Vector34(Y2, Z, Z);

	public static Vector34 operator +(Vector34 left, Vector34 right)
	{
		return new Vector34(left.X + right.X, left.Y2 + right.Y2, left.Z + right.Z);
	}

	public static Vector34 operator -(Vector34 left, Vector34 right)
	{
		return new Vector34(left.X - right.X, left.Y2 - right.Y2, left.Z - right.Z);
	}

	public static Vector34 operator -(Vector34 value)
	{
		return new Vector34(-value.X, -value.Y2, -value.Z);
	}

	public static Vector34 operator +(Vector34 left, float right)
	{
		// Adds the scalar to every component, for example (1,2,3) + 1 gives (2,3,4).
		return new Vector34(left.X + right, left.Y2 + right, left.Z + right);
	}

	public static Vector34 operator -(Vector34 left, float right)
	{
		return new Vector34(left.X - right, left.Y2 - right, left.Z - right);
	}

	public static Vector34 operator *(Vector34 left, float right)
	{
		return new Vector34(left.X * right, left.Y2 * right, left.Z * right);
	}

	public static Vector34 operator *(float left, Vector34 right)
	{
		return new Vector34(right.X * left, right.Y2 * left, right.Z * left);
	}

	public override bool Equals(object obj)
	{
		if (!(obj is Vector34))
		{
			return false;
		}
		// Delegates to ==, so the vectors are equal only when the boxed value is a Vector34 whose
		// three components compare equal.
		return this == (Vector34)obj;
	}

	public static bool operator ==(Vector34 left, Vector34 right)
	{
		// Floats are compared exactly, so a NaN component makes a vector unequal even to itself,
		// and 0 equals -0.
		if (left.X == right.X && left.Y2 == right.Y2)
		{
			return left.Z == right.Z;
		}
		return false;
	}

	public static bool operator !=(Vector34 left, Vector34 right)
	{
		// Mirrors ==: it returns true as soon as X or Y2 differ, and otherwise compares Z.
		if (left.X == right.X && left.Y2 == right.Y2)
		{
			return left.Z != right.Z;
		}
		return true;
	}

	public override int GetHashCode()
	{
		// Passes the three component hashes to IntArrayHasher in X, Y2, Z order.
		return IntArrayHasher.Hash(new int[3]
		{
			X.GetHashCode(),
			Y2.GetHashCode(),
			Z.GetHashCode()
		});
	}

	public float LengthSquared()
	{
		return X * X + Y2 * Y2 + Z * Z;
	}

	public float Length()
	{
		return (float)System.Math.Sqrt(X * X + Y2 * Y2 + Z * Z);
	}

	public float DistanceSquared(Vector34 other)
	{
		// For example, from (1,2,3) to (4,6,3) the difference is (3,4,0), giving a squared
		// distance of 25 and a Distance of 5.
		return (other - this).LengthSquared();
	}

	public float Distance(Vector34 other)
	{
		return (other - this).Length();
	}

	public float Dot(Vector34 other)
	{
		return X * other.X + Y2 * other.Y2 + Z * other.Z;
	}

	public static Vector34 Cross(Vector34 left, Vector34 right)
	{
		// Standard cross product, for example (1,0,0) x (0,1,0) gives (0,0,1); the order of the
		// arguments flips the sign.
		return new Vector34(0f - left.Z * right.Y2 + left.Y2 * right.Z, left.Z * right.X - left.X * right.Z, 0f - left.Y2 * right.X + left.X * right.Y2);
	}

	public static void Cross(Vector34 left, Vector34 right, ref Vector34 result)
	{
		// left and right arrive as copies, so passing one of their source variables as result
		// still gives the correct product.
		result.X = 0f - left.Z * right.Y2 + left.Y2 * right.Z;
		result.Y2 = left.Z * right.X - left.X * right.Z;
		result.Z = 0f - left.Y2 * right.X + left.X * right.Y2;
	}

	public static float Dot(Vector34 left, Vector34 right)
	{
		return left.Dot(right);
	}

	public static Vector34 Normalized(Vector34 value)
	{
		float num = value.Length();
		// A zero-length vector gets a scale of 0 and becomes (0,0,0) instead of NaN, while (3,0,4)
		// has length 5, scale 0.2, and becomes (0.6,0,0.8).
		float num2 = num == 0f ? 0f : 1f / num;
		return new Vector34(value.X * num2, value.Y2 * num2, value.Z * num2);
	}

	public Vector34 Normalize()
	{
		float num = Length();
		float num2 = num == 0f ? 0f : 1f / num;
		// Scales this instance in place and also returns a copy of the updated value.
		X *= num2;
		Y2 *= num2;
		Z *= num2;
		return this;
	}

	public static Vector34 Lerp(Vector34 from, Vector34 to, float amount)
	{
		// amount is not clamped. From (0,0,0) to (10,20,30), 0.25 gives (2.5,5,7.5), and values
		// outside 0 to 1 extrapolate.
		return from * (1f - amount) + to * amount;
	}

	public static Vector34 Min(Vector34 left, Vector34 right)
	{
		// Each axis is chosen on its own, so the result can mix components of both inputs.
		return new Vector34(System.Math.Min(left.X, right.X), System.Math.Min(left.Y2, right.Y2), System.Math.Min(left.Z, right.Z));
	}

	public static Vector34 Max(Vector34 left, Vector34 right)
	{
		return new Vector34(System.Math.Max(left.X, right.X), System.Math.Max(left.Y2, right.Y2), System.Math.Max(left.Z, right.Z));
	}

	public bool HasNaNOrInfinity()
	{
		// Returns true if any component is NaN or positive or negative infinity.
		if (!float.IsNaN(X) && !float.IsInfinity(X) && !float.IsNaN(Y2) && !float.IsInfinity(Y2) && !float.IsNaN(Z))
		{
			return float.IsInfinity(Z);
		}
		return true;
	}

	public static Vector34 Parse(string text)
	{
		try
		{
			Vector34 result = default(Vector34);
			// Pieces after the third are ignored.
			string[] array = text.Split(Separators);
			result.X = float.Parse(array[0], InvariantFormats.InvariantCulture2);
			result.Y2 = float.Parse(array[1], InvariantFormats.InvariantCulture2);
			result.Z = float.Parse(array[2], InvariantFormats.InvariantCulture2);
			return result;
		}
		catch
		{
		}
		// Any failure above, such as null text, fewer than three pieces or an unparsable number,
		// is reported as this ArgumentException containing the text.
		throw new System.ArgumentException(StringResolver.GetString(1490407662) + text + StringResolver.GetString(1490408406));
	}
}
