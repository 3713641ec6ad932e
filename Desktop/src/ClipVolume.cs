/*
 * Holds a set of clipping planes keyed by index, plus an optional cutter plane and an optional
 * reverse-cut box. It turns them into the forms other code consumes: plane lists, wrapped shape
 * lists, Router and PathBuilder objects, clipped segments and clipped 2D bounds. When the cutter
 * is set, its plane comes first in every list built here, ahead of the keyed planes. When a
 * reverse-cut box is present and requested, ComputeMesh and ComputeClip replace the keyed planes
 * with seven entries: a cutter slot followed by the six box faces.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Commands;

public sealed partial class ClipVolume
{
    public ClipPlane Cutter;
    public ReverseCutBox? ReverseCut;
    public List<ShapeInstance> Planes = new List<ShapeInstance>();

    public bool RemoveByKey(int key) {
        // Removes every plane whose key matches, so duplicate keys all go at once; returns true
        // only when at least one was removed.
        return Planes.RemoveAll(plane => plane.GetIndex() == key) > 0;
    }

    /// <summary>
    /// Returns whether the list changed: false when a plane with the same key already matches
    /// within 1e-05, true for an append or a replacement.
    /// </summary>
    public bool AddOrReplace(ShapeInstance shape) {
        int index = Planes.FindIndex(plane => plane.GetIndex() == shape.GetIndex());
        if (index == -1) {
            Planes.Add(shape);
            return true;
        }
        if (Planes[index].IsNearlyEqual(shape, 1e-05)) {
            return false;
        }
        Planes[index] = shape;
        return true;
    }

    public int PlaneCount() {
        // The cutter counts as one extra plane; the reverse-cut box is not counted.
        return Planes.Count + (Cutter != null ? 1 : 0);
    }

    public List<Line3> ToPlanes() {
        var planes = new List<Line3>(PlaneCount());
        if (Cutter != null) {
            planes.Add(Cutter.NormalPlane);
        }
        planes.AddRange(Planes.Select(plane => plane.GetShape()));
        return planes;
    }

    public List<ShapeInstance> ToWrappedPlanes() {
        var planes = new List<ShapeInstance>(PlaneCount());
        if (Cutter != null) {
            // Wraps the cutter's plane in a new ShapeInstance on each call; the keyed instances
            // are added as they are.
            planes.Add(ShapeInstance.Create(Cutter.NormalPlane));
        }
        planes.AddRange(Planes);
        return planes;
    }

    public IEnumerable<ShapeInstance> PlanesWithoutCutter() {
        // Returns the stored list itself, not a copy, so later changes to Planes show through.
        return Planes;
    }

    /// <summary>
    /// Builds the six faces of the box rotated about Y by -Rotation, each pair sharing an axis with
    /// opposite normals. Offsets come from the center's projection on that axis: with no rotation,
    /// center X 2 and extent X 1, the X pair gets offsets -3 and 1, which under n·p + d = 0 puts
    /// the faces at x = 3 and x = 1.
    /// </summary>
    private static List<Line3> GetBoxPlanes(ReverseCutBox box) {
        Matrix4x4 rotation = Matrix4x4.RotationY(-box.Rotation);
        Vector3 xAxis = rotation.TransformDirection(new Vector3(1, 0, 0));
        // Y stays unrotated because the rotation is about Y.
        Vector3 yAxis = new Vector3(0, 1, 0);
        Vector3 zAxis = rotation.TransformDirection(new Vector3(0, 0, 1));
        double x = box.Center.Dot(xAxis);
        double y = box.Center.Dot(yAxis);
        double z = box.Center.Dot(zAxis);
        return new List<Line3> {
            new Line3(xAxis, -x - box.Extent.X),
            new Line3(-xAxis, x - box.Extent.X),
            new Line3(yAxis, -y - box.Extent.Y),
            new Line3(-yAxis, y - box.Extent.Y),
            new Line3(zAxis, -z - box.Extent.Z),
            new Line3(-zAxis, z - box.Extent.Z)
        };
    }

    public (Router, ClipMode) ComputeMesh(bool includeReverseCut, Matrix4x4 transform) {
        if (!ReverseCut.HasValue || !includeReverseCut) {
            return (Router.Create(ToPlanes(), transform), ClipMode.Normal);
        }
        // In reverse-box mode the keyed planes are not used. Slot 0 always holds either the cutter
        // shape or a +X plane with offset float.MaxValue, so the six box faces sit at indices 1 to
        // 6 in both cases.
        List<Line3> planes = GetBoxPlanes(ReverseCut.Value);
        planes.Insert(0, GetCutterShape()?.GetShape() ?? new Line3(new Vector3(1, 0, 0), float.MaxValue));
        return (Router.Create(planes, transform), ClipMode.ReverseBox);
    }

    public (PathBuilder, ClipMode) ComputeClip(bool includeReverseCut, Matrix4x4 transform) {
        if (!ReverseCut.HasValue || !includeReverseCut) {
            return (PathBuilder.BuildRoute(ToWrappedPlanes(), transform), ClipMode.Normal);
        }
        // Same layout as ComputeMesh, with every plane wrapped as a ShapeInstance.
        List<ShapeInstance> planes = GetBoxPlanes(ReverseCut.Value).Select(ShapeInstance.Create).ToList();
        planes.Insert(0, GetCutterShape() ?? ShapeInstance.Create(new Line3(new Vector3(1, 0, 0), float.MaxValue)));
        return (PathBuilder.BuildRoute(planes, transform), ClipMode.ReverseBox);
    }

    public List<ClipSegment> ApplyClip(List<(Vector3, Vector3)> lines, bool includeReverseCut) {
        // Segments are numbered 0, 1, 2 and so on in input order; the lambda captures the counter,
        // which advances as ToList enumerates once.
        int index = 0;
        List<ClipSegment> segments = lines
            .Select(line => ClipSegment.Create(index++, line.Item1.ToFloatVector(), line.Item2.ToFloatVector()))
            .ToList();
        return ApplyClip(segments, includeReverseCut);
    }

    public List<ClipSegment> ApplyClip(List<ClipSegment> segments, bool includeReverseCut) {
        // Unlike ComputeMesh, this still applies the cutter and keyed planes when the reverse cut
        // is active; the box clip then runs on what the planes kept.
        segments = ClipSegment.ClipByPlanes(segments, ToPlanes());
        if (ReverseCut.HasValue && includeReverseCut) {
            segments = ClipSegment.ClipOutsideBox(segments, GetBoxPlanes(ReverseCut.Value));
        }
        return segments;
    }

    public BoundingBox2 ClipGeometry(BoundingBox2 geometry) {
        // With no cutter and no keyed planes the input is returned unchanged; the reverse-cut box
        // is never applied here.
        if (PlaneCount() == 0) {
            return geometry;
        }
        var clipper = new SegmentClipper(geometry);
        // Planes are applied one after another in ToPlanes order, cutter first.
        foreach (Line3 plane in ToPlanes()) {
            clipper.Clip(plane);
        }
        return clipper.BuildLines();
    }
}
