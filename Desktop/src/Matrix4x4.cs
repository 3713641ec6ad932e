using System;

/// <summary>
/// Double 4x4 matrix for row vectors (v' = v * M): the translation sits in M41..M43, and A * B
/// applies A first, so Scale * Rotation * Translation scales, then turns, then moves. A class:
/// callers pass null for "no transform".
/// </summary>
public sealed class Matrix4x4
{
    public double M11, M12, M13, M14;
    public double M21, M22, M23, M24;
    public double M31, M32, M33, M34;
    public double M41, M42, M43, M44;

    public Matrix4x4()
    {
    }

    public Matrix4x4(double m11, double m12, double m13, double m14, double m21, double m22, double m23, double m24,
        double m31, double m32, double m33, double m34, double m41, double m42, double m43, double m44)
    {
        M11 = m11; M12 = m12; M13 = m13; M14 = m14;
        M21 = m21; M22 = m22; M23 = m23; M24 = m24;
        M31 = m31; M32 = m32; M33 = m33; M34 = m34;
        M41 = m41; M42 = m42; M43 = m43; M44 = m44;
    }

    public static Matrix4x4 Zero()
    {
        return new Matrix4x4();
    }

    public static Matrix4x4 Identity()
    {
        return Scale(1.0, 1.0, 1.0);
    }

    public static Matrix4x4 Translation(Vector3 offset)
    {
        Matrix4x4 result = Identity();
        result.M41 = offset.X;
        result.M42 = offset.Y;
        result.M43 = offset.Z;
        return result;
    }

    public static Matrix4x4 Scale(Vector3 scale)
    {
        return Scale(scale.X, scale.Y, scale.Z);
    }

    public static Matrix4x4 Scale(double x, double y, double z)
    {
        return new Matrix4x4(x, 0.0, 0.0, 0.0, 0.0, y, 0.0, 0.0, 0.0, 0.0, z, 0.0, 0.0, 0.0, 0.0, 1.0);
    }

    public static Matrix4x4 RotationX(double angle)
    {
        return RotationAxis(angle, new Vector3(1.0, 0.0, 0.0));
    }

    public static Matrix4x4 RotationY(double angle)
    {
        return RotationAxis(angle, new Vector3(0.0, 1.0, 0.0));
    }

    public static Matrix4x4 RotationZ(double angle)
    {
        return RotationAxis(angle, new Vector3(0.0, 0.0, 1.0));
    }

    /// <summary>
    /// Right-handed turn by angle (radians) about the axis, which need not have unit length. For
    /// example, a quarter turn about +Z takes (1, 0, 0) to (0, 1, 0).
    /// </summary>
    public static Matrix4x4 RotationAxis(double angle, Vector3 axis)
    {
        Vector3 a = Vector3.Normalized(axis);
        double c = Math.Cos(angle);
        double s = Math.Sin(angle);
        double t = 1.0 - c;
        return new Matrix4x4(
            a.X * a.X * t + c, a.X * a.Y * t + a.Z * s, a.X * a.Z * t - a.Y * s, 0.0,
            a.X * a.Y * t - a.Z * s, a.Y * a.Y * t + c, a.Y * a.Z * t + a.X * s, 0.0,
            a.X * a.Z * t + a.Y * s, a.Y * a.Z * t - a.X * s, a.Z * a.Z * t + c, 0.0,
            0.0, 0.0, 0.0, 1.0);
    }

    public static Matrix4x4 Transpose(Matrix4x4 m)
    {
        return new Matrix4x4(m.M11, m.M21, m.M31, m.M41, m.M12, m.M22, m.M32, m.M42, m.M13, m.M23, m.M33, m.M43, m.M14, m.M24, m.M34, m.M44);
    }

    /// <summary>
    /// Inverse by cofactors. A singular matrix divides by a zero determinant and gives infinite or
    /// NaN entries.
    /// </summary>
    public static Matrix4x4 Inverse(Matrix4x4 m)
    {
        double s0 = m.M11 * m.M22 - m.M21 * m.M12;
        double s1 = m.M11 * m.M23 - m.M21 * m.M13;
        double s2 = m.M11 * m.M24 - m.M21 * m.M14;
        double s3 = m.M12 * m.M23 - m.M22 * m.M13;
        double s4 = m.M12 * m.M24 - m.M22 * m.M14;
        double s5 = m.M13 * m.M24 - m.M23 * m.M14;
        double c5 = m.M33 * m.M44 - m.M43 * m.M34;
        double c4 = m.M32 * m.M44 - m.M42 * m.M34;
        double c3 = m.M32 * m.M43 - m.M42 * m.M33;
        double c2 = m.M31 * m.M44 - m.M41 * m.M34;
        double c1 = m.M31 * m.M43 - m.M41 * m.M33;
        double c0 = m.M31 * m.M42 - m.M41 * m.M32;
        double d = 1.0 / (s0 * c5 - s1 * c4 + s2 * c3 + s3 * c2 - s4 * c1 + s5 * c0);
        return new Matrix4x4(
            (m.M22 * c5 - m.M23 * c4 + m.M24 * c3) * d, (-m.M12 * c5 + m.M13 * c4 - m.M14 * c3) * d,
            (m.M42 * s5 - m.M43 * s4 + m.M44 * s3) * d, (-m.M32 * s5 + m.M33 * s4 - m.M34 * s3) * d,
            (-m.M21 * c5 + m.M23 * c2 - m.M24 * c1) * d, (m.M11 * c5 - m.M13 * c2 + m.M14 * c1) * d,
            (-m.M41 * s5 + m.M43 * s2 - m.M44 * s1) * d, (m.M31 * s5 - m.M33 * s2 + m.M34 * s1) * d,
            (m.M21 * c4 - m.M22 * c2 + m.M24 * c0) * d, (-m.M11 * c4 + m.M12 * c2 - m.M14 * c0) * d,
            (m.M41 * s4 - m.M42 * s2 + m.M44 * s0) * d, (-m.M31 * s4 + m.M32 * s2 - m.M34 * s0) * d,
            (-m.M21 * c3 + m.M22 * c1 - m.M23 * c0) * d, (m.M11 * c3 - m.M12 * c1 + m.M13 * c0) * d,
            (-m.M41 * s3 + m.M42 * s1 - m.M43 * s0) * d, (m.M31 * s3 - m.M32 * s1 + m.M33 * s0) * d);
    }

    public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
    {
        return new Matrix4x4(
            a.M11 * b.M11 + a.M12 * b.M21 + a.M13 * b.M31 + a.M14 * b.M41, a.M11 * b.M12 + a.M12 * b.M22 + a.M13 * b.M32 + a.M14 * b.M42,
            a.M11 * b.M13 + a.M12 * b.M23 + a.M13 * b.M33 + a.M14 * b.M43, a.M11 * b.M14 + a.M12 * b.M24 + a.M13 * b.M34 + a.M14 * b.M44,
            a.M21 * b.M11 + a.M22 * b.M21 + a.M23 * b.M31 + a.M24 * b.M41, a.M21 * b.M12 + a.M22 * b.M22 + a.M23 * b.M32 + a.M24 * b.M42,
            a.M21 * b.M13 + a.M22 * b.M23 + a.M23 * b.M33 + a.M24 * b.M43, a.M21 * b.M14 + a.M22 * b.M24 + a.M23 * b.M34 + a.M24 * b.M44,
            a.M31 * b.M11 + a.M32 * b.M21 + a.M33 * b.M31 + a.M34 * b.M41, a.M31 * b.M12 + a.M32 * b.M22 + a.M33 * b.M32 + a.M34 * b.M42,
            a.M31 * b.M13 + a.M32 * b.M23 + a.M33 * b.M33 + a.M34 * b.M43, a.M31 * b.M14 + a.M32 * b.M24 + a.M33 * b.M34 + a.M34 * b.M44,
            a.M41 * b.M11 + a.M42 * b.M21 + a.M43 * b.M31 + a.M44 * b.M41, a.M41 * b.M12 + a.M42 * b.M22 + a.M43 * b.M32 + a.M44 * b.M42,
            a.M41 * b.M13 + a.M42 * b.M23 + a.M43 * b.M33 + a.M44 * b.M43, a.M41 * b.M14 + a.M42 * b.M24 + a.M43 * b.M34 + a.M44 * b.M44);
    }

    /// <summary>
    /// Exact comparison of all sixteen entries, like the vector types. Null equals only null.
    /// </summary>
    public static bool operator ==(Matrix4x4 a, Matrix4x4 b)
    {
        if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
        {
            return ReferenceEquals(a, b);
        }
        return a.M11 == b.M11 && a.M12 == b.M12 && a.M13 == b.M13 && a.M14 == b.M14
            && a.M21 == b.M21 && a.M22 == b.M22 && a.M23 == b.M23 && a.M24 == b.M24
            && a.M31 == b.M31 && a.M32 == b.M32 && a.M33 == b.M33 && a.M34 == b.M34
            && a.M41 == b.M41 && a.M42 == b.M42 && a.M43 == b.M43 && a.M44 == b.M44;
    }

    public static bool operator !=(Matrix4x4 a, Matrix4x4 b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        return obj is Matrix4x4 m && this == m;
    }

    public override int GetHashCode()
    {
        return IntArrayHasher.Hash(new int[] { M11.GetHashCode(), M22.GetHashCode(), M33.GetHashCode(), M41.GetHashCode(), M42.GetHashCode(), M43.GetHashCode() });
    }

    /// <summary>
    /// Full product of the four components.
    /// </summary>
    public Vector4D Transform(Vector4D v)
    {
        return new Vector4D(
            v.X * M11 + v.Y * M21 + v.Z * M31 + v.W * M41,
            v.X * M12 + v.Y * M22 + v.Z * M32 + v.W * M42,
            v.X * M13 + v.Y * M23 + v.Z * M33 + v.W * M43,
            v.X * M14 + v.Y * M24 + v.Z * M34 + v.W * M44);
    }

    /// <summary>
    /// Transforms the point with w = 1 and divides by the resulting w, so a projection gives its
    /// normalized device coordinates and the inverse of one unprojects them.
    /// </summary>
    public Vector3 TransformPoint(Vector3 point)
    {
        Vector4D r = Transform(new Vector4D(point, 1.0));
        return new Vector3(r.X / r.W, r.Y / r.W, r.Z / r.W);
    }

    /// <summary>
    /// Uses only the 3x3 part: no translation and no division.
    /// </summary>
    public Vector3 TransformDirection(Vector3 direction)
    {
        return Transform(new Vector4D(direction, 0.0)).XYZ;
    }
}
