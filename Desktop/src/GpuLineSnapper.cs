/*
 * Finds a snap target near a cursor by pairing GPU preparation with CPU geometry. SnapOnGpu runs
 * in a fixed order: a pre-task compute dispatch writes indirect dispatch arguments and instance
 * data, a task dispatch consumes them to fill bucket buffers, and three cutline passes hand
 * candidate segments to SnapState through a callback. Snap2DInternal1 then works in view space: it
 * takes the nearest segment, finds corners where non-parallel segment ends meet through
 * GetSnapTests, and lengthens the chosen segment over collinear neighbours with SnapLineToUnion.
 * Hits are mapped back to world space in a Snap2DResult.
 */
using Desktop.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Vortice.Direct3D11;
using Vortice.DXGI;
using Vortice.Mathematics;

public sealed partial class GpuLineSnapper
{
    /// <summary>
    /// Shader library holding the two compute shaders that SnapOnGpu selects by ComputeShaderKind.
    /// </summary>
    private readonly ShaderLibrary<WinDX.DXUtils.EmptyEnum, WinDX.DXUtils.EmptyEnum, ComputeShaderKind> m_EqpResourceStore1;
    public GpuLineSnapper()
    {
        m_EqpResourceStore1 = InitEqpResourceStore1();
    }
    private static ShaderLibrary<WinDX.DXUtils.EmptyEnum, WinDX.DXUtils.EmptyEnum, ComputeShaderKind> InitEqpResourceStore1()
    {
        // Built on the shared D3D11 device from three resolved resource strings, no second-to-last
        // argument, and two shader macros.
        return new ShaderLibrary<WinDX.DXUtils.EmptyEnum, WinDX.DXUtils.EmptyEnum, ComputeShaderKind>(
            GraphicsDevice.Device11,
            StringResolver.GetString(1490384591),
            StringResolver.GetString(1490384632),
            StringResolver.GetString(1490419578),
            null,
            new ShaderMacro2[] { CommonShaderMacros.tra, TokenSet.SecondaryToken });
    }

    /// <summary>
    /// Performs the same construction as each new instance, without storing the library it builds.
    /// </summary>
    public static void InitializeShaders()
    {
        InitEqpResourceStore1();
    }

    /// <summary>
    /// Yields segment endpoints that lie within a depth-scaled radius of an endpoint of a
    /// different, non-parallel segment. A point may be yielded once per such neighbour; the caller
    /// only keeps the nearest, so repeats do not change the result.
    /// </summary>
    private IEnumerable<Vector34> GetSnapTests(List<(Vector34, Vector34)> lineSegments, List<(Vector34, int)> pointsAndLineIndices)
    {
        // Sorting by X lets an X-only window bound the candidates before the exact distance test.
        pointsAndLineIndices = pointsAndLineIndices.OrderBy(x => x.Item1.X).ToList();
        int first = 0;
        int last = 0;
        foreach (var tup in pointsAndLineIndices)
        {
            Vector34 p = tup.Item1;
            // The radius grows with distance from the eye: a point at Z = -10 gets 0.01, and one
            // at Z = -50 gets 0.05.
            float radius = -p.Z * 0.001f;

            // Moves the window start past points whose X is left of p.X - radius.
            while (first < pointsAndLineIndices.Count && pointsAndLineIndices[first].Item1.X < p.X - radius)
                first++;
            // Moves the exclusive window end past points whose X is at or below p.X + radius.
            while (last < pointsAndLineIndices.Count && pointsAndLineIndices[last].Item1.X <= p.X + radius)
                last++;

            (Vector34 p1, Vector34 p2) = lineSegments[tup.Item2];
            Vector34 w = (p2 - p1).Normalize();

            for (int j = first; j < last; j++)
            {
                (Vector34 q, int qIndex) = pointsAndLineIndices[j];
                // Skips endpoints of the same segment and points outside the true circular radius,
                // comparing squared values to avoid a square root.
                if (qIndex == tup.Item2 || q.DistanceSquared(p) > radius * radius)
                    continue;

                (Vector34 q1, Vector34 q2) = lineSegments[qIndex];
                Vector34 v = (q2 - q1).Normalize();
                // With unit directions the dot product is the cosine of the angle between them, so
                // segments within about 26 degrees of parallel do not form a corner.
                if (Math.Abs(w.Dot(v)) > 0.9)
                    continue;

                yield return p;
            }
        }
    }

    /// <summary>
    /// For each segment lying along the line through p in direction dir (dir must be unit length),
    /// returns its span as an ordered pair of parameters along that line. Both endpoints must lie
    /// within lineThickness × 0.001 of the line, so crossing or merely nearby segments are left
    /// out.
    /// </summary>
    private static List<(float, float)> ClosestParamOnLines(List<(Vector34, Vector34)> lineSegments, Vector34 p, Vector34 dir, float lineThickness)
    {
        float lThickMeters = lineThickness * 0.001f;
        List<(float, float)> ret = new List<(float, float)>();

        foreach ((Vector34 e1, Vector34 e2) in lineSegments)
        {
            // Projects the endpoint onto the line; t1 is the signed distance from p along dir.
            float t1 = (e1 - p).Dot(dir);
            Vector34 q1 = p + t1 * dir;
            if (q1.DistanceSquared(e1) > lThickMeters * lThickMeters)
                continue;

            float t2 = (e2 - p).Dot(dir);
            Vector34 q2 = p + t2 * dir;
            if (q2.DistanceSquared(e2) > lThickMeters * lThickMeters)
                continue;

            // Ordering the pair lets the caller sort and merge spans no matter which way each
            // segment runs.
            ret.Add((Math.Min(t1, t2), Math.Max(t1, t2)));
        }
        return ret;
    }

    /// <summary>
    /// Lengthens userLine to cover the run of collinear segments that overlap it, treating gaps up
    /// to the thickness tolerance as joined.
    /// </summary>
    private static (Vector34, Vector34) SnapLineToUnion(List<(Vector34, Vector34)> lineSegments, (Vector34, Vector34) userLine, float lineThickness)
    {
        var (aa, bb) = userLine;
        float lineThicknessMeters = lineThickness * 0.001f;
        Vector34 ab = bb - aa;
        Vector34 dir = Vector34.Normalized(ab);
        // Because dir is unit length, this equals the length of userLine, which is the far end of
        // its own span.
        float lenUser = ab.Dot(dir);

        var intervals = ClosestParamOnLines(lineSegments, aa, dir, lineThickness);
        if (intervals.Count == 0)
            // No intersections, no snap.
            return userLine;
        // Tuple sort orders the spans by start, then by end, which the single merge pass depends
        // on.
        intervals.Sort();

        (float, float) current = intervals[0];
        // Example with tolerance 0.01 and lenUser 1: spans (-0.5,0.2), (0,1), (0.9,1.5), (2,3)
        // merge to (-0.5,1.5). The span (2,3) starts beyond both the gap and lenUser, so the loop
        // stops there.
        foreach (var next in intervals)
        {
            // A gap wider than the tolerance ends the current run.
            if (next.Item1 > current.Item2 + lineThicknessMeters)
            {
                // A new run that starts past the user segment cannot contain it, so the merged run
                // found so far is kept.
                if (next.Item1 > lenUser)
                    break;
                current = next;
            }
            else
                current.Item2 = Math.Max(current.Item2, next.Item2);
        }
        // Converts the merged span's parameters back into view-space points along dir from aa.
        return (aa + current.Item1 * dir, aa + current.Item2 * dir);
    }

    /// <summary>
    /// Picks, in view space, the closest snap point and the closest segment to userPoint, each
    /// accepted only within closestPointThickness.
    /// </summary>
    private Snap2DResult Snap2DInternal1(List<(Vector34, Vector34)> lineSegments, Vector34 userPoint, float closestPointThickness)
    {
        List<(Vector34, int)> pointsAndLineIndices = new List<(Vector34, int)>();

        float minLen = float.PositiveInfinity;

        (Vector34, Vector34) minLine = (Vector34.Zero(), Vector34.Zero());

        float closestPointlenSqr = float.PositiveInfinity;
        Vector34 closestPoint = Vector34.Zero();

        for (int i = 0; i < lineSegments.Count; i++)
        {
            (Vector34 startOfLine, Vector34 endOfLine) = lineSegments[i];
            Vector34 lineDif = endOfLine - startOfLine;
            float lineDifLenSqr = lineDif.Dot(lineDif);
            // Zero-length segments are treated as points, only compete for the point snap, and
            // never reach the segment or corner logic.
            if (lineDifLenSqr == 0)
            {
                // This is a point
                float distSqr = userPoint.DistanceSquared(startOfLine);

                if (distSqr < closestPointlenSqr)
                {
                    closestPointlenSqr = distSqr;
                    closestPoint = startOfLine;
                }

                continue;
            }

            // P = P1 + k(P2 - P1)

            float BB = Math.Max(0f, Math.Min(1f, (userPoint - startOfLine).Dot(lineDif) / lineDifLenSqr));
            // BB is the projection parameter clamped to [0,1], so the distance is to the segment
            // and not to its infinite line. A cursor beyond P2 gets BB = 1 and is measured to P2.
            float distUserToLineBetweenSqr = userPoint.DistanceSquared(startOfLine + BB * lineDif);

            // Each endpoint carries its segment index so GetSnapTests can find the owning
            // segment's direction.
            pointsAndLineIndices.Add((startOfLine, i));
            pointsAndLineIndices.Add((endOfLine, i));

            if (distUserToLineBetweenSqr < minLen)
            {
                minLen = distUserToLineBetweenSqr;
                minLine = (startOfLine, endOfLine);
            }
        }

        // Corner points compete with isolated points for the same nearest-point slot.
        foreach (Vector34 pt in GetSnapTests(lineSegments, pointsAndLineIndices))
        {
            float distSqr = userPoint.DistanceSquared(pt);

            if (distSqr < closestPointlenSqr)
            {
                closestPointlenSqr = distSqr;
                closestPoint = pt;
            }
        }
        Snap2DResult ret = new Snap2DResult() { ValidLine = false, ValidPoint = false };
        // Both tests compare squared distances against the squared threshold; with no candidates,
        // the infinite values fail both tests.
        if (closestPointlenSqr < closestPointThickness * closestPointThickness)
        {
            ret.ValidPoint = true;
            // Maps the view-space point back to world space in double precision.
            ret.Point = RenderSettings.GetInverseViewMatrix().TransformPoint(closestPoint.ToDouble());
        }
        if (minLen < closestPointThickness * closestPointThickness)
        {
            ret.ValidLine = true;
            // Passing the cursor's depth as the thickness gives a merge tolerance of 0.001 ×
            // depth, for example 0.02 for a cursor at Z = -20.
            minLine = SnapLineToUnion(lineSegments, minLine, -userPoint.Z);

            ret.LineA = RenderSettings.GetInverseViewMatrix().TransformPoint(minLine.Item1.ToDouble());
            ret.LineB = RenderSettings.GetInverseViewMatrix().TransformPoint(minLine.Item2.ToDouble());
        }

        return ret;
    }

    /// <summary>
    /// Runs the GPU passes that yield candidate segments near the cursor, then snaps on the CPU.
    /// snapDistMeters is used both as the shader radius and as the acceptance distance.
    /// </summary>
    public Snap2DResult SnapOnGpu(Containers containers, ItemStateBuilder.ItemStateBuffer points, ClipVolume clipVolume, Vector3 cursor, double snapDistMeters,
        IndirectDrawStage.InstanceDataBuffer input, TaskCuller.BucketBuffers buckets, CutlineGenerator cutlineGenerator)
    {
        SnapState state = new SnapState();
        state.Input = input;

        SnapConstants snapConstants = new SnapConstants()
        {
            ViewMatrix = new TaskCuller.IndexBlock(buckets.Offsets),
            Origin = cursor.ToFloatVector(),
            Radius = (float)snapDistMeters,
            PointCount = points.suc,
            SegmentCount = containers.GetItemCount()
        };

        // The using blocks release the constant buffer, cutline binding and dispatch-argument
        // buffer even if a pass throws.
        using (ID3D11Buffer cb = D3D11BufferExtensions.CreateBuffer(GraphicsDevice.Device11, snapConstants, BindFlags.ConstantBuffer))
        using (CutlineGenerator.CutlineBinding binding = cutlineGenerator.CreateBufferBinding(state.Input.GetBuffer(), Format.R32G32B32A32_Float))
        using (SnapBuffers snapBuffers = new SnapBuffers())
        {
            ID3D11DeviceContext context = GraphicsDevice.Context11;

            context.CSSetConstantBuffer(0, cb);

            context.CSSetShader(m_EqpResourceStore1.GetComputeShaderByKind(ComputeShaderKind.CS_PreTaskShader));
            context.CSSetShaderResources(0, new ID3D11ShaderResourceView[] { containers.GetBoundsView(), containers.GetPlacementView(), containers.GetIdView(), containers.GetSlotView(), points.sue });
            context.CSSetUnorderedAccessViews(0, new ID3D11UnorderedAccessView[] { snapBuffers.dispatchArgsView, state.Input.GetUnorderedView() });
            // Rounds the point count up to whole groups of 64: for example, 130 points need 3
            // groups.
            context.Dispatch((points.suc + 63) / 64, 1, 1);

            // D3D11 does not let a resource stay bound as a UAV while it is read as a shader
            // resource or as indirect arguments. The next dispatch does both with buffers written
            // here.
            context.CSUnsetUnorderedAccessViews(0, 2, -1);

            // Zeroes the bucket counts so the task shader does not start from an earlier call's
            // values.
            context.ClearUnorderedAccessView(buckets.CountUav, new Int4(0));

            context.CSSetShader(m_EqpResourceStore1.GetComputeShaderByKind(ComputeShaderKind.CS_TaskShader));
            context.CSSetShaderResource(4, state.Input.pzv());
            context.CSSetUnorderedAccessViews(0, new ID3D11UnorderedAccessView[] { buckets.CountUav, buckets.ItemUav });
            // The group count comes from the arguments the pre-task shader wrote, not from the
            // CPU.
            context.DispatchIndirect(snapBuffers.dispatchArgsBuffer, 0);

            context.CSUnsetUnorderedAccessViews(0, 2, -1);

            state.Candidates = new List<(Vector34, Vector34)>();

            // Builds a plane from the cutter normal and its offset less half the ray bias, then
            // stores it in clip-normal space before the cutline passes that call
            // state.CollectCandidates.
            Vector4D box = new Vector4D(clipVolume.Cutter.NormalPlane.Direction(), clipVolume.Cutter.NormalPlane.offset - clipVolume.Cutter.BiasAlongRayInWorldUnits / 2f);
            state.Grid = RenderSettings.GetClipNormalMatrix().Transform(box).ToVector4F();

            cutlineGenerator.PrepareDispatch(buckets.CountUav);
            cutlineGenerator.GenerateCutlines(buckets, TaskCuller.PassKind.Opaque, clipVolume, binding, new CutlineGenerator.ResultCallback(state.CollectCandidates), RenderSettings.GetView(), RenderSettings.GetClipNormalMatrix());
            cutlineGenerator.GenerateCutlines(buckets, TaskCuller.PassKind.Transparent, clipVolume, binding, new CutlineGenerator.ResultCallback(state.CollectCandidates), RenderSettings.GetView(), RenderSettings.GetClipNormalMatrix());
            cutlineGenerator.GenerateCutlines(buckets, TaskCuller.PassKind.Overlay, clipVolume, binding, new CutlineGenerator.ResultCallback(state.CollectCandidates), RenderSettings.GetView(), RenderSettings.GetClipNormalMatrix());

            // Clears all five compute shader resource slots (0 to 4) bound above.
            context.CSUnsetShaderResources(0, 5);

            // Candidates are in view space, so the cursor is moved there too.
            Vector34 localCursor = RenderSettings.GetView().TransformPoint(cursor).ToFloatVector();
            Snap2DResult ret = Snap2DInternal1(state.Candidates, localCursor, (float)snapDistMeters);

            return ret;
        }
    }

    /// <summary>
    /// Owns a three-element uint buffer used both as a UAV target and as indirect dispatch
    /// arguments.
    /// </summary>
    private sealed class SnapBuffers : IDisposable
    {
        public ID3D11Buffer dispatchArgsBuffer;
        public ID3D11UnorderedAccessView dispatchArgsView;
        public SnapBuffers()
        {
            // Starts with an X group count of 0 and Y and Z counts of 1.
            dispatchArgsBuffer = GraphicsDevice.Device11.CreateBuffer(new int[] { 0, 1, 1 }, BindFlags.UnorderedAccess, ResourceUsage.Default, CpuAccessFlags.None, ResourceOptionFlags.DrawIndirectArguments, 0, 0);
            dispatchArgsView = GraphicsDevice.Device11.CreateUnorderedAccessView(dispatchArgsBuffer, new UnorderedAccessViewDescription(dispatchArgsBuffer, Format.R32_UInt, 0, 3, BufferUnorderedAccessViewFlags.None));
        }

        public void Dispose()
        {
            dispatchArgsBuffer.Dispose();
            dispatchArgsView.Dispose();
        }
    }

    private sealed partial class SnapState
    {
        public IndirectDrawStage.InstanceDataBuffer Input;
        public Vector4 Grid;
        public List<(Vector34, Vector34)> Candidates;
    }

    /// <summary>
    /// Fixed at 112 bytes with 16-byte packing, a multiple of 16 as D3D11 constant buffers require.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 16, Size = 112)]
    private struct SnapConstants
    {
        public TaskCuller.IndexBlock ViewMatrix;
        public Vector34 Origin;
        public float Radius;
        public int PointCount;
        public int SegmentCount;
    }

    private enum ComputeShaderKind
    {
        CS_PreTaskShader,
        CS_TaskShader
    }
}
