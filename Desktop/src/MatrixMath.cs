/*
 * Camera helpers that build view matrices from an eye and a target, build a symmetric perspective
 * projection, and convert between focal length and field of view.
 */
using System;

internal sealed class MatrixMath
{
    public static Matrix4x4 LookAt(Vector3 eye, Vector3 target)
    {
        Vector3 offset = eye - target;
        Vector3 direction = offset.Normalize();
        // When the view direction is within about 18 degrees of vertical (|Y| ≥ 0.95), the X axis
        // replaces Y as up, so the cross product does not collapse.
        return LookAt(eye, target, (direction.Y > -0.95 && direction.Y < 0.95) ? new Vector3(0.0, 1.0, 0.0) : new Vector3(1.0, 0.0, 0.0));
    }

    public static Matrix4x4 LookAt(Vector3 eye, Vector3 target, Vector3 up)
    {
        Matrix4x4 result = Matrix4x4.Zero();
        Vector3 offset = eye - target;
        // forward points from the target to the eye, so the camera looks along -forward; right,
        // upward and forward fill the columns of the rotation part.
        Vector3 forward = offset.Normalize();
        Vector3 side = Vector3.Cross(up, forward);
        Vector3 right = side.Normalize();
        Vector3 upward = Vector3.Cross(forward, right);
        result.M11 = right.X;
        result.M12 = upward.X;
        result.M13 = forward.X;
        result.M14 = 0.0;
        result.M21 = right.Y;
        result.M22 = upward.Y;
        result.M23 = forward.Y;
        result.M24 = 0.0;
        result.M31 = right.Z;
        result.M32 = upward.Z;
        result.M33 = forward.Z;
        result.M34 = 0.0;
        // The fourth row moves the eye to the origin, each entry being minus the eye's projection
        // on one axis.
        result.M41 = 0.0 - right.Dot(eye);
        result.M42 = 0.0 - upward.Dot(eye);
        result.M43 = 0.0 - forward.Dot(eye);
        result.M44 = 1.0;
        return result;
    }

    public static double ComputeFieldOfView(double focalLength)
    {
        // This is the inverse of ComputeFocalLength: a focal length of 1 gives π/2, which is 90
        // degrees.
        return 2.0 * Math.Atan(1.0 / focalLength);
    }

    public static double ComputeFocalLength(double fieldOfView)
    {
        return 1.0 / Math.Tan(fieldOfView * 0.5);
    }

    public static Matrix4x4 CreatePerspective(double aspect, double focalLength, double near, double far)
    {
        Matrix4x4 result = Matrix4x4.Zero();
        // The frustum is symmetric, so M13 and M23 come out zero and M11 reduces to focalLength /
        // aspect; aspect 2 with focal length 1 gives 0.5.
        double top = near * (1.0 / focalLength);
        double bottom = 0.0 - top;
        double left = bottom * aspect;
        double right = top * aspect;
        result.M11 = 2.0 * near / (right - left);
        result.M12 = 0.0;
        result.M13 = (right + left) / (right - left);
        result.M14 = 0.0;
        result.M21 = 0.0;
        result.M22 = 2.0 * near / (top - bottom);
        result.M23 = (top + bottom) / (top - bottom);
        result.M24 = 0.0;
        result.M31 = 0.0;
        result.M32 = 0.0;
        result.M33 = (0.0 - far) / (far - near);
        // M34 = -1 copies -z into w for the perspective divide, while M33 and M43 map depth using
        // near and far.
        result.M34 = -1.0;
        result.M41 = 0.0;
        result.M42 = 0.0;
        result.M43 = (0.0 - far) * near / (far - near);
        result.M44 = 0.0;
        return result;
    }
}
