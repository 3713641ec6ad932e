/*
 * Builds camera matrices: an orthographic projection and a view-times-projection transform for a
 * box centred at a position, plus bounds fitting that feeds it. FitBounds turns 2D points into a
 * 3D size and centre, with the 2D Y going into 3D Z, and ComputeTransform consumes those. Matrices
 * put the translation in row 4, so products apply the left factor first.
 */
using System;
using System.Collections.Generic;

public static class ProjectionMath
{
    public static CameraBuffer CreateOrthographic(float left, float right, float bottom, float top, float near, float far)
    {
        CameraBuffer result = CameraBuffer.Identity();
        // Maps left..right onto -1..1 in X and Y (left=-2, right=2 gives scale 0.5, offset 0),
        // while Z maps near to 0 and far to 1; equal bounds divide by zero.
        float scaleX = 2.0f / (right - left);
        float scaleY = 2.0f / (top - bottom);
        float scaleZ = 1.0f / (far - near);
        float offsetX = (left + right) / (left - right);
        float offsetY = (top + bottom) / (bottom - top);
        float offsetZ = (near) / (near - far);
        result.M11 = scaleX;
        result.M12 = 0.0f;
        result.M13 = 0.0f;
        result.M14 = 0.0f;
        result.M21 = 0.0f;
        result.M22 = scaleY;
        result.M23 = 0.0f;
        result.M24 = 0.0f;
        result.M31 = 0.0f;
        result.M32 = 0.0f;
        result.M33 = scaleZ;
        result.M34 = 0.0f;
        result.M41 = offsetX;
        result.M42 = offsetY;
        result.M43 = offsetZ;
        result.M44 = 1.0f;
        return result;
    }

    /// <summary>
    /// Rebuilds a perspective (depth 0..1) from the terms Commands.ChangeCamera reads off one:
    /// aspect M22/M11, focal length M22, far = M43/(M33+1) and near = M43/M33. Those give back the
    /// same M33 and M43 whichever way the depth runs.
    /// </summary>
    public static Matrix4x4 CreateProjection(double aspect, double focalLength, double far, double near)
    {
        return MatrixMath.CreatePerspective(aspect, focalLength, near, far);
    }

    public static CameraBuffer ComputeTransform(Vector34 size, Vector34 position)
    {
        float halfWidth = size.X * 0.5f;
        float halfHeight = size.Y2 * 0.5f;
        // Moves the position to the origin, then turns a quarter turn about X so the box's Z
        // extent lines up with the projection's Y.
        CameraBuffer view = CameraBuffer.CreateTranslation(-position.XYZ) * CameraBuffer.CreateRotationX((float)(Math.PI / 2.0));
        // Near is -size.Z and far is 0, so depth -size.Z maps to 0 and 0 maps to 1.
        CameraBuffer projection = CreateOrthographic(-halfWidth, halfWidth, -halfHeight, halfHeight, -size.Z, 0.0f);
        return view * projection;
    }

    public static void FitBounds(List<Vector2D> points, float height, out Vector34 size, out Vector34 center, float depth)
    {
        Float2 min = new Float2(float.MaxValue, float.MaxValue);
        Float2 extent;
        Float2 max = new Float2(float.MinValue, float.MinValue);
        // The min and max delegates are created once and kept in static fields for later calls.
        Func<Float2, Float2, Float2> @add = ProjectionMath.DelegateCache.MinFunc;
        if (@add == null)
        {
            @add = new Func<Float2, Float2, Float2>(ProjectionMath.DelegateCache.Instance.Min);
            var val = @add;
            ProjectionMath.DelegateCache.MinFunc = val;
        }
        Func<Float2, Float2, Float2> @and = @add;
        Func<Float2, Float2, Float2> box = ProjectionMath.DelegateCache.MaxFunc;
        if (box == null)
        {
            box = new Func<Float2, Float2, Float2>(ProjectionMath.DelegateCache.Instance.Max);
            var val2 = box;
            ProjectionMath.DelegateCache.MaxFunc = val2;
        }
        Func<Float2, Float2, Float2> dir = box;
        // Component-wise min and max: points (0,0) and (4,2) give extent (4,2), middle (2,1) and
        // centre (2, height, 1).
        for (int i = 0; i < points.Count; i++)
        {
            Float2 point = points[i].ToFloatPoint();
            min = @and(min, point);
            max = dir(max, point);
        }
        // With no points, min stays at MaxValue and max at MinValue, so the subtraction overflows
        // to negative infinity.
        extent = max - min;
        Float2 middle = min + extent * 0.5f;
        size = new Vector34(extent.X, extent.Y, depth);
        center = new Vector34(middle.X, height, middle.Y);
    }

    public static void FitBounds(BoundingBox2 bounds, float height, out Vector34 size, out Vector34 center, float depth)
    {
        // Only the Min and Max corners' X and Z are fitted, so their 2D Y becomes the centre's Z.
        FitBounds(new List<Vector2D>
        {
            bounds.Min.XZ,
            bounds.Max.XZ
        }, height, out size, out center, depth);
    }

    [Serializable]
    private sealed class DelegateCache
    {
        public static readonly DelegateCache Instance;
        public static Func<Float2, Float2, Float2> MinFunc;
        public static Func<Float2, Float2, Float2> MaxFunc;

        static DelegateCache()
        {
            Instance = new DelegateCache();
        }

        internal Float2 Min(Float2 left, Float2 right)
        {
            return new Float2(Math.Min(left.X, right.X), Math.Min(left.Y, right.Y));
        }

        internal Float2 Max(Float2 left, Float2 right)
        {
            return new Float2(Math.Max(left.X, right.X), Math.Max(left.Y, right.Y));
        }
    }
}
