using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class MathTests
{
    static void Near(double expected, double actual) => Assert.Equal(expected, actual, 5);
    static void Near(Vector3 expected, Vector3 actual) { Near(expected.X, actual.X); Near(expected.Y, actual.Y); Near(expected.Z, actual.Z); }
    static void Near(Vector34 expected, Vector34 actual) => Near(expected.ToDouble(), actual.ToDouble());
    static void Near(Matrix4x4 e, Matrix4x4 a) => Assert.All(new[] { e.M11 - a.M11, e.M22 - a.M22, e.M33 - a.M33, e.M34 - a.M34, e.M43 - a.M43, e.M44 - a.M44, e.M41 - a.M41 }, d => Near(0, d));

    // Camera at (0, 0, 10) looking at the origin; 90° field of view, aspect 1, near 1, far 100.
    static Matrix4x4 View() => MatrixMath.LookAt(new Vector3(0, 0, 10), Vector3.Zero());
    static Matrix4x4 Projection() => MatrixMath.CreatePerspective(1.0, MatrixMath.ComputeFocalLength(Math.PI / 2), 1.0, 100.0);

    [Fact]
    public void RowVectorsApplyTheLeftFactorFirst()
    {
        Matrix4x4 m = Matrix4x4.RotationZ(Math.PI / 2) * Matrix4x4.Translation(new Vector3(5, 0, 0));
        Near(new Vector3(5, 1, 0), m.TransformPoint(new Vector3(1, 0, 0)));
        Near(new Vector3(0, 1, 0), m.TransformDirection(new Vector3(1, 0, 0)));
        Near(new Vector3(1, 0, 0), Matrix4x4.Inverse(m).TransformPoint(new Vector3(5, 1, 0)));
        // The view puts the eye at the origin and the target 10 along -Z; its inverse gives the eye back.
        Near(new Vector3(0, 0, -10), View().TransformPoint(Vector3.Zero()));
        Near(new Vector3(0, 0, 10), Matrix4x4.Inverse(View()).TransformPoint(Vector3.Zero()));
    }

    [Fact]
    public void GlProjectionConvertedAsChangeCameraDoesIsRebuiltByProjectionMath()
    {
        double n = 1.0, f = 100.0;
        Matrix4x4 gl = new Matrix4x4(1, 0, 0, 0, 0, 1, 0, 0, 0, 0, -(f + n) / (f - n), -1, 0, 0, -2 * f * n / (f - n), 0);
        Matrix4x4 dx = gl * Matrix4x4.Scale(new Vector3(1, 1, 0.5)) * Matrix4x4.Translation(new Vector3(0, 0, 0.5));
        Near(Projection(), dx);
        Near(0.0, dx.TransformPoint(new Vector3(0, 0, -n)).Z);
        Near(1.0, dx.TransformPoint(new Vector3(0, 0, -f)).Z);
        Near(1.0, dx.TransformPoint(new Vector3(5, 0, -5)).X);
        Near(dx, ProjectionMath.CreateProjection(dx.M22 / dx.M11, dx.M22, dx.M43 / (dx.M33 + 1), dx.M43 / dx.M33));
    }

    [Fact]
    public void FloorViewMapsTheFittedBoundsOntoClipSpace()
    {
        ProjectionMath.FitBounds(new BoundingBox2(new Vector3(0, 0, 0), new Vector3(4, 0, 2)), 3f, out Vector34 size, out Vector34 center, 10f);
        CameraBuffer view = ProjectionMath.ComputeTransform(size, center);
        Near(new Vector34(-1, 1, 1), view.TransformPoint(new Vector34(0, 3, 0)));
        Near(new Vector34(1, -1, 0), view.TransformPoint(new Vector34(4, -7, 2)));
    }

    [Fact]
    public void FrustumFromTheCameraMatricesHoldsWhatTheCameraSees()
    {
        var frustum = new Frustum();
        frustum.SetFrustum(Projection());
        frustum.LookAt(View());
        Near(1.0, frustum.GetNearDistance());
        Near(100.0, frustum.GetFarDistance());
        Assert.True(frustum.ContainsPoint(new Vector3(9, 0, 0)));
        Assert.False(frustum.ContainsPoint(new Vector3(11, 0, 0)));
        Assert.False(frustum.ContainsPoint(new Vector3(0, 0, 9.5)));
        Assert.True(frustum.IntersectsSphere(new Vector3(11, 0, 0), 2));
        Assert.False(frustum.IntersectsSphere(new Vector3(20, 0, 0), 2));
        Assert.Equal(Frustum.Containment.Inside, frustum.ClassifyBox(new BoundingBox2(new Vector3(-1, -1, -1), new Vector3(1, 1, 1))));
        Assert.Equal(Frustum.Containment.Intersecting, frustum.ClassifyBox(new Vector3(5, -1, -1), new Vector3(15, 1, 1)));
        Assert.False(frustum.IsVisible(new BoundingBox2(new Vector3(-1, -1, 11), new Vector3(1, 1, 12))));
        // A square larger than the view at distance 10 is cut down to the view's cross-section there.
        var square = new List<Vector3> { new Vector3(-20, -20, 0), new Vector3(20, -20, 0), new Vector3(20, 20, 0), new Vector3(-20, 20, 0) };
        Near(10.0, frustum.ClipPolygon(square).Max(p => Math.Max(Math.Abs(p.X), Math.Abs(p.Y))));
    }

    [Fact]
    public void PlanesAndTrianglesMeasureFromTheNearestPoint()
    {
        var plane = new Line3(new Vector3(0, 0, 2), new Vector3(1, 0, 2), new Vector3(0, 1, 2));
        Near(3.0, plane.Distance(new Vector3(5, 5, 5)));
        Near(new Vector3(5, 5, 2), plane.Project(new Vector3(5, 5, 5)));
        Assert.ThrowsAny<Exception>(() => new Line3(Vector3.Zero(), new Vector3(1, 1, 1), new Vector3(2, 2, 2)));
        var triangle = new Triangle(new Vector34(0, 0, 0), new Vector34(4, 0, 0), new Vector34(0, 4, 0));
        Assert.Equal(new Vector34(1, 1, 0), triangle.ClosestPoint(new Vector34(1, 1, 3)));
        Assert.Equal(new Vector34(2, 2, 0), triangle.ClosestPoint(new Vector34(3, 3, 0)));
        Assert.Equal(new Vector34(0, 0, 0), triangle.ClosestPoint(new Vector34(-1, -1, 0)));
        Near(3.0, triangle.DistanceTo(new Vector34(1, 1, 3)));
        Near(1.8, GeometryMath.SegmentSegmentDistance(new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(2, 1, 0), new Vector3(3, -1, 0)));
    }

    [Fact]
    public void BoxesGrowToCoverWhatTheyAreExtendedBy()
    {
        var box = new BoundingBox2();
        Assert.False(box.IsValid());
        box.Extend(new List<Vector3> { new Vector3(1, 2, 3), new Vector3(-1, 0, 5) });
        box.Extend(new BoundingBox2(Vector3.Zero(), new Vector3(0.5, 4, 4)));
        Near(new Vector3(-1, 0, 0), box.Min);
        Near(new Vector3(1, 4, 5), box.Max);
        Near(40.0, box.Volume());
        // Corner 0 is Min and corners 4, 2 and 1 step along X, Y and Z (the frame RegionTree builds).
        Vector3[] corners = box.GetCorners();
        Near(box.Max, corners[7]);
        Near(new Vector3(1, 0, 0), corners[4]);
        Near(new Vector3(-1, 4, 0), corners[2]);
        Near(new Vector3(-1, 0, 5), corners[1]);
        // A quarter turn about Y swaps the footprint of a 2 x 1 x 4 box.
        BoundingBox2 turned = new RotatedBox { Size = new Vector34(2, 1, 4), Angle = (float)(Math.PI / 2) }.GetBounds();
        Near(new Vector3(-2, -0.5, -1), turned.Min);
        // In 2-D, containment includes the edge and overlap does not.
        var flat = new BoundingBox3(new Vector2D(0, 0), new Vector2D(2, 2));
        Assert.True(flat.ContainsBox(new BoundingBox3(new Vector2D(0, 0), new Vector2D(1, 2))));
        Assert.False(flat.Overlaps(new BoundingBox3(new Vector2D(2, 0), new Vector2D(3, 1))));
        Assert.False(BoundingBox3.Intersection(flat, new BoundingBox3(new Vector2D(3, 3), new Vector2D(4, 4))).IsValid());
    }
}
