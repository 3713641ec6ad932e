using System.Runtime.InteropServices;

/// <summary>
/// The float 4x4 matrix as it goes into constant buffers: exactly sixteen floats (64 bytes) in
/// row order, with the same row-vector convention as Matrix4x4, which does its arithmetic.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct CameraBuffer
{
    public float M11, M12, M13, M14;
    public float M21, M22, M23, M24;
    public float M31, M32, M33, M34;
    public float M41, M42, M43, M44;

    /// <summary>
    /// Narrows each entry to float.
    /// </summary>
    public CameraBuffer(Matrix4x4 m)
    {
        M11 = (float)m.M11; M12 = (float)m.M12; M13 = (float)m.M13; M14 = (float)m.M14;
        M21 = (float)m.M21; M22 = (float)m.M22; M23 = (float)m.M23; M24 = (float)m.M24;
        M31 = (float)m.M31; M32 = (float)m.M32; M33 = (float)m.M33; M34 = (float)m.M34;
        M41 = (float)m.M41; M42 = (float)m.M42; M43 = (float)m.M43; M44 = (float)m.M44;
    }

    private Matrix4x4 ToDouble()
    {
        return new Matrix4x4(M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44);
    }

    public static CameraBuffer Identity() => new CameraBuffer(Matrix4x4.Identity());

    public static CameraBuffer CreateIdentity() => Identity();

    public static CameraBuffer CreateTranslation(Vector34 offset) => new CameraBuffer(Matrix4x4.Translation(offset.ToDouble()));

    public static CameraBuffer CreateScale(Vector34 scale) => new CameraBuffer(Matrix4x4.Scale(scale.ToDouble()));

    public static CameraBuffer CreateRotationX(float angle) => new CameraBuffer(Matrix4x4.RotationX(angle));

    /// <summary>
    /// Turn about the Y axis (the vertical), like Matrix4x4.RotationY.
    /// </summary>
    public static CameraBuffer CreateRotation(float angle) => new CameraBuffer(Matrix4x4.RotationY(angle));

    public static CameraBuffer CreateFromAxisAngle(float angle, Vector34 axis) => new CameraBuffer(Matrix4x4.RotationAxis(angle, axis.ToDouble()));

    public static CameraBuffer operator *(CameraBuffer a, CameraBuffer b) => new CameraBuffer(a.ToDouble() * b.ToDouble());

    /// <summary>
    /// Transforms the point with w = 1 and divides by the resulting w.
    /// </summary>
    public Vector34 TransformPoint(Vector34 point) => ToDouble().TransformPoint(point.ToDouble()).ToFloatVector();

    public Vector34 TransformCoordinate(Vector34 point) => TransformPoint(point);

    public Vector4 TransformVector(Vector4 v) => ToDouble().Transform(new Vector4D(v.X, v.Y, v.Z, v.W)).ToVector4F();
}
