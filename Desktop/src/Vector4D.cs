/*
 * Holds a four-component double-precision vector with arithmetic, exact equality, interpolation,
 * text round-trip and conversion to a single-precision Vector4. ToString writes the four
 * components space-separated in the invariant culture, which is the layout Parse reads back.
 * Swizzle properties build Vector2D or Vector3 values from X, Y and Z in any order; W is reachable
 * only through the fields. Lerp is built from the scalar multiply and addition operators, so it
 * follows their component-wise rules.
 */
using System;
using System.Text;

/// <summary>
/// As a struct with public fields, copies are independent, so a swizzle setter changes only the
/// instance it is called on.
/// </summary>
public struct Vector4D
{
	public double X;
	public double Y;
	public double Z;
	public double W;

	public Vector4D(double x, double y, double z, double w)
	{
		X = x;
		Y = y;
		Z = z;
		W = w;
	}

	/// <summary>
	/// Takes X, Y and Z from a Vector3 and W separately, the reverse of the XYZ swizzle, which
	/// drops W.
	/// </summary>
	public Vector4D(Vector3 v, double w)
	{
		X = v.X;
		Y = v.Y;
		Z = v.Z;
		W = w;
	}

	public static Vector4D Zero()
	{
		return new Vector4D(0, 0, 0, 0);
	}

	public override string ToString()
	{
		return X.ToString(InvariantFormats.InvariantCulture2) +
			" " + Y.ToString(InvariantFormats.InvariantCulture2) +
			" " + Z.ToString(InvariantFormats.InvariantCulture2) +
			" " + W.ToString(InvariantFormats.InvariantCulture2)
			;
	}

	/// <summary>
	/// Applies the same numeric format to every component, e.g. "F2" on (1, 2.5, 0, -3) gives "1.00
	/// 2.50 0.00 -3.00".
	/// </summary>
	public string ToFormattedString(string format)
	{
		return X.ToString(format, InvariantFormats.InvariantCulture2) +
			" " + Y.ToString(format, InvariantFormats.InvariantCulture2) +
			" " + Z.ToString(format, InvariantFormats.InvariantCulture2) +
			" " + W.ToString(format, InvariantFormats.InvariantCulture2)
			;
	}

	/// <summary>
	/// Each component is narrowed to float, so precision beyond single precision is lost and
	/// magnitudes past float's range become infinity.
	/// </summary>
	public Vector4 ToVector4F()
	{
		return new Vector4(
			(float)X,
			(float)Y,
			(float)Z,
			(float)W);
	}

	[Swizzle]
	public Vector2D XY
	{
		get
		{
			return new Vector2D(X, Y);
		}

		// Writes value.X into X and value.Y into Y, leaving Z and W unchanged.
		set
		{
			X = value.X;
			Y = value.Y;
		}
	}

	[Swizzle]
	public Vector2D XZ
	{
		get
		{
			return new Vector2D(X, Z);
		}
		// The second slot maps to Z here, so setting (5, 7) gives X = 5 and Z = 7.
		set
		{
			X = value.X;
			Z = value.Y;
		}
	}

	[Swizzle]
	public Vector2D YX
	{
		get
		{
			return new Vector2D(Y, X);
		}
		// Order is swapped on write as on read: setting (5, 7) stores Y = 5 and X = 7.
		set
		{
			Y = value.X;
			X = value.Y;
		}
	}

	[Swizzle]
	public Vector2D YZ
	{
		get
		{
			return new Vector2D(Y, Z);
		}
		set
		{
			Y = value.X;
			Z = value.Y;
		}
	}

	[Swizzle]
	public Vector2D ZX
	{
		get
		{
			return new Vector2D(Z, X);
		}
		set
		{
			Z = value.X;
			X = value.Y;
		}
	}

	[Swizzle]
	public Vector2D ZY
	{
		get
		{
			return new Vector2D(Z, Y);
		}
		set
		{
			Z = value.X;
			Y = value.Y;
		}
	}

	/// <summary>
	/// Repeated-component swizzles are read-only because both slots would map to the same field.
	/// </summary>
	[Swizzle]
	public Vector2D XX
	{
		get
		{
			return new Vector2D(X, X);
		}
	}

	[Swizzle]
	public Vector2D YY
	{
		get
		{
			return new Vector2D(Y, Y);
		}
	}

	[Swizzle]
	public Vector2D ZZ
	{
		get
		{
			return new Vector2D(Z, Z);
		}
	}

	/// <summary>
	/// Three-component swizzles have no setters.
	/// </summary>
	[Swizzle]
	public Vector3 XYZ
	{
		get
		{
			return new Vector3(
				X,
				Y,
				Z);
		}
	}

	[Swizzle]
	public Vector3 XZY
	{
		get
		{
			return new Vector3(
				X,
				Z,
				Y);
		}
	}

	[Swizzle]
	public Vector3 YZX
	{
		get
		{
			return new Vector3(
				Y,
				Z,
				X);
		}
	}

	[Swizzle]
	public Vector3 YXZ
	{
		get
		{
			return new Vector3(
				Y,
				X,
				Z);
		}
	}

	[Swizzle]
	public Vector3 ZXY
	{
		get
		{
			return new Vector3(
				Z,
				X,
				Y);
		}
	}

	[Swizzle]
	public Vector3 ZYX
	{
		get
		{
			return new Vector3(
				Z,
				Y,
				X);
		}
	}

	[Swizzle]
	public Vector3 XXY
	{
		get
		{
			return new Vector3(
				X,
				X,
				Y);
		}
	}

	[Swizzle]
	public Vector3 XYX
	{
		get
		{
			return new Vector3(
				X,
				Y,
				X);
		}
	}

	[Swizzle]
	public Vector3 YXX
	{
		get
		{
			return new Vector3(
				Y,
				X,
				X);
		}
	}

	[Swizzle]
	public Vector3 XXZ
	{
		get
		{
			return new Vector3(
				X,
				X,
				Z);
		}
	}

	[Swizzle]
	public Vector3 XZX
	{
		get
		{
			return new Vector3(
				X,
				Z,
				X);
		}
	}

	[Swizzle]
	public Vector3 ZXX
	{
		get
		{
			return new Vector3(
				Z,
				X,
				X);
		}
	}

	[Swizzle]
	public Vector3 YYX
	{
		get
		{
			return new Vector3(
				Y,
				Y,
				X);
		}
	}

	[Swizzle]
	public Vector3 YXY
	{
		get
		{
			return new Vector3(
				Y,
				X,
				Y);
		}
	}

	[Swizzle]
	public Vector3 XYY
	{
		get
		{
			return new Vector3(
				X,
				Y,
				Y);
		}
	}

	[Swizzle]
	public Vector3 YYZ
	{
		get
		{
			return new Vector3(
				Y,
				Y,
				Z);
		}
	}

	[Swizzle]
	public Vector3 YZY
	{
		get
		{
			return new Vector3(
				Y,
				Z,
				Y);
		}
	}

	[Swizzle]
	public Vector3 ZYY
	{
		get
		{
			return new Vector3(
				Z,
				Y,
				Y);
		}
	}

	[Swizzle]
	public Vector3 ZZX
	{
		get
		{
			return new Vector3(
				Z,
				Z,
				X);
		}
	}

	[Swizzle]
	public Vector3 ZXZ
	{
		get
		{
			return new Vector3(
				Z,
				X,
				Z);
		}
	}

	[Swizzle]
	public Vector3 XZZ
	{
		get
		{
			return new Vector3(
				X,
				Z,
				Z);
		}
	}

	[Swizzle]
	public Vector3 ZZY
	{
		get
		{
			return new Vector3(
				Z,
				Z,
				Y);
		}
	}

	[Swizzle]
	public Vector3 ZYZ
	{
		get
		{
			return new Vector3(
				Z,
				Y,
				Z);
		}
	}

	[Swizzle]
	public Vector3 YZZ
	{
		get
		{
			return new Vector3(
				Y,
				Z,
				Z);
		}
	}

	public static Vector4D operator +(Vector4D v, Vector4D v2)
	{
		Vector4D ret = v;
		return new Vector4D(ret.X + v2.X,
			v.Y + v2.Y,
			v.Z + v2.Z,
			v.W + v2.W);
	}

	public static Vector4D operator -(Vector4D v, Vector4D v2)
	{
		Vector4D ret = v;
		return new Vector4D(ret.X - v2.X,
			v.Y - v2.Y,
			v.Z - v2.Z,
			v.W - v2.W);
	}

	public static Vector4D operator -(Vector4D v)
	{
		Vector4D ret = v;
		return new Vector4D(-ret.X,
			-v.Y,
			-v.Z,
			-v.W);
	}

	public static Vector4D operator *(Vector4D v, double scale)
	{
		Vector4D ret = v;
		return new Vector4D(ret.X * scale,
			v.Y * scale,
			v.Z * scale,
			v.W * scale);
	}

	public static Vector4D operator *(double scale, Vector4D v)
	{
		Vector4D ret = v;
		return new Vector4D(ret.X * scale,
			v.Y * scale,
			v.Z * scale,
			v.W * scale);
	}

	/// <summary>
	/// Only a boxed Vector4D can compare equal; any other type, or null, returns false.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (obj is Vector4D)
			return this == (Vector4D)obj;
		return false;
	}

	/// <summary>
	/// Compares components exactly with no tolerance and stops at the first mismatch, so values
	/// reached by different arithmetic can differ in the last bit and compare unequal.
	/// </summary>
	public static bool operator ==(Vector4D v, Vector4D v2)
	{
		Vector4D ret = v;
		if (ret.X != v2.X)
			return false;
		if (v.Y != v2.Y)
			return false;
		if (v.Z != v2.Z)
			return false;
		if (v.W != v2.W)
			return false;
		return true;
	}

	/// <summary>
	/// Mirrors == with the results inverted, so for the same operands != is the negation of ==.
	/// </summary>
	public static bool operator !=(Vector4D v, Vector4D v2)
	{
		Vector4D ret = v;
		if (ret.X != v2.X)
			return true;
		if (v.Y != v2.Y)
			return true;
		if (v.Z != v2.Z)
			return true;
		if (v.W != v2.W)
			return true;
		return false;
	}

	/// <summary>
	/// The four component hashes are combined in X, Y, Z, W order, so vectors with equal components
	/// give equal hashes.
	/// </summary>
	public override int GetHashCode()
	{
		return IntArrayHasher.Hash(new int[] {
			X.GetHashCode(),
			Y.GetHashCode(),
			Z.GetHashCode(),
			W.GetHashCode()
			});
	}

	/// <summary>
	/// Example: a = (0, 0, 0, 0), b = (10, 20, 30, 40), t = 0.25 gives (2.5, 5, 7.5, 10); t outside
	/// 0..1 extrapolates beyond a or b.
	/// </summary>
	public static Vector4D Lerp(Vector4D a, Vector4D b, double t)
	{
		return a * (1 - t) + b * t;
	}

	/// <summary>
	/// Split without options keeps empty entries, so two separators in a row yield an empty part
	/// that fails to parse.
	/// </summary>
	static char[] seps = new char[] { ' ', '\t' };

	/// <summary>
	/// Needs at least four parts; text after the fourth is ignored. Null input, too few parts or a
	/// non-numeric part all end in the same ArgumentException carrying the input text.
	/// </summary>
	public static Vector4D Parse(string s)
	{
		try
		{
			Vector4D ret = Vector4D.Zero();
			string[] parts = s.Split(seps);
			ret.X = double.Parse(parts[0], InvariantFormats.InvariantCulture2);
			ret.Y = double.Parse(parts[1], InvariantFormats.InvariantCulture2);
			ret.Z = double.Parse(parts[2], InvariantFormats.InvariantCulture2);
			ret.W = double.Parse(parts[3], InvariantFormats.InvariantCulture2);
			return ret;
		}
		catch
		{
		}
		// Reached only when the try block threw; the original exception is not passed on.
		throw new ArgumentException("Bad string for vector4d: " + s + StringResolver.GetString(1490407428));
	}

}
