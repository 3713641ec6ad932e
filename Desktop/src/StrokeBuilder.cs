/*
 * Offsets groups of integer paths by a distance and merges the results with a union. AddPath and
 * AddPaths store each group as a SubPath holding its cleaned points and styles. Generate picks the
 * output target and calls ExecuteInternal, which sets a signed distance per group in
 * DoGroupOffset. For each path, BuildNormals fills the shared normals list. OffsetPolygon,
 * OffsetOpenJoined or OffsetOpenPath then walk the vertices through OffsetPoint, which appends
 * corner points to currentPath via DoMiter, DoSquare, DoRound or DoBevel. groupDelta, normals,
 * currentPath and the arc step values are rewritten for every path, so one Generate call must
 * finish before another begins.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
internal sealed class StrokeBuilder
{
    /// <summary>
    /// Receives the path, its normals and the current and previous vertex indexes, equal at open
    /// ends, and returns the distance that replaces groupDelta at that vertex.
    /// </summary>
    public delegate double WidthProvider(WxList path, Line2 normals, int currentIndex, int previousIndex);

    /// <summary>
    /// One group of paths sharing styles. The CapStyle decides corner shapes in OffsetPoint. The
    /// JoinStyle decides whether each path is offset as a polygon, doubled back as Joined, or given
    /// end caps.
    /// </summary>
    private sealed class SubPath
    {
        internal LineList points;

        internal CapStyle cap;

        internal JoinStyle join;

        internal bool reversedFlag;

        internal int orientation;

        public SubPath(LineList paths, CapStyle capStyle, JoinStyle joinStyle = JoinStyle.Polygon)
        {
            cap = capStyle;
            join = joinStyle;
            // Polygon and Joined groups pass true to Metrics.gqq when each path is cleaned.
            bool flag = joinStyle == JoinStyle.Polygon || joinStyle == JoinStyle.Joined;
            points = new LineList(paths.Count);
            foreach (WxList path in paths)
            {
                points.Add(Metrics.gqq(path, flag));
            }

            if (joinStyle == JoinStyle.Polygon)
            {
                // orientation receives the index of the path holding the extreme point, or -1 if
                // none was found. reversedFlag is that path's negative-area result, kept only when
                // an index was found.
                FindLowestPoint(points, out orientation, out reversedFlag);
                reversedFlag = orientation >= 0 && reversedFlag;
            }
            else
            {
                orientation = -1;
                reversedFlag = false;
            }
        }
    }

    /// <summary>
    /// When set, the union writes here instead of into output.
    /// </summary>
    private PathSource pathOutput;

    /// <summary>
    /// Signed distance for the group being offset; a WidthFunction overwrites it at each vertex.
    /// </summary>
    private double groupDelta;

    private double requestedDelta;

    private double miterThreshold;

    /// <summary>
    /// Arc step count per radian and the sine and cosine of one step, set per group in
    /// DoGroupOffset and recomputed in DoRound when a WidthFunction is set.
    /// </summary>
    private double stepsPerRadian;

    private double stepSin;

    private double stepCos;

    private CapStyle currentCap;

    private JoinStyle currentJoin;

    readonly List<SubPath> subPaths = new List<SubPath>();

    private WxList currentPath = new WxList();

    /// <summary>
    /// One normal per vertex of the path being offset, rebuilt by BuildNormals for every path.
    /// </summary>
    private readonly Line2 normals = new Line2();

    private LineList output = new LineList();

    private double tolerance;

    private bool closed;

    private double scale;

    private bool smooth;

    private bool reversed;

    private WidthProvider widthFunction;

    /// <summary>
    /// The first argument becomes the scale that sets the miter threshold, and the second the arc
    /// tolerance; the other two set the smooth and reversed flags passed to the union session.
    /// </summary>
    public StrokeBuilder(double miterLimit = 2.0, double arcSegments = 0.0, bool preserveInputs = false, bool addExtraVertices = false)
    {
        SetScale(miterLimit);
        SetTolerance(arcSegments);
        SetClosed(true);
        SetSmooth(preserveInputs);
        SetReversed(addExtraVertices);
    }

    public double GetTolerance()
    {
        return tolerance;
    }

    public void SetTolerance(double value)
    {
        tolerance = value;
    }

    public bool IsClosed()
    {
        return closed;
    }

    public void SetClosed(bool value)
    {
        closed = value;
    }

    public double GetScale()
    {
        return scale;
    }

    public void SetScale(double value)
    {
        scale = value;
    }

    public bool IsSmooth()
    {
        return smooth;
    }

    public void SetSmooth(bool value)
    {
        smooth = value;
    }

    public bool IsReversed()
    {
        return reversed;
    }

    public void SetReversed(bool value)
    {
        reversed = value;
    }

    public WidthProvider WidthFunction
    {
        get
        {
            return widthFunction;
        }

        set
        {
            widthFunction = value;
        }
    }

    public void ClearSubPaths()
    {
        subPaths.Clear();
    }

    /// <summary>
    /// An empty path adds no group at all.
    /// </summary>
    public void AddPath(WxList path, CapStyle cap, JoinStyle join)
    {
        if (path.Count == 0)
        {
            return;
        }

        LineList paths = new LineList(1) { path };
        AddPaths(paths, cap, join);
    }

    public void AddPaths(LineList paths, CapStyle cap, JoinStyle join)
    {
        if (paths.Count == 0)
        {
            return;
        }

        subPaths.Add(new SubPath(paths, cap, join));
    }

    /// <summary>
    /// Joined groups count twice because OffsetOpenJoined emits two outlines per path.
    /// </summary>
    private int CalcSolutionCapacity()
    {
        int num = 0;
        foreach (SubPath group in subPaths)
        {
            num += group.join == JoinStyle.Joined ? group.points.Count * 2 : group.points.Count;
        }

        return num;
    }

    /// <summary>
    /// Returns reversedFlag of the first Polygon group, or false when there is none.
    /// </summary>
    internal bool IsClockwise()
    {
        foreach (SubPath group in subPaths)
        {
            if (group.join != JoinStyle.Polygon)
            {
                continue;
            }

            return group.reversedFlag;
        }

        return false;
    }

    private void ExecuteInternal(double delta)
    {
        if (subPaths.Count == 0)
        {
            return;
        }

        EdgeClassifier.EnsureCapacity(output, CalcSolutionCapacity());
        // Distances under 0.5 in magnitude skip offsetting entirely; the cleaned points are copied
        // into output unchanged.
        if (Math.Abs(delta) >= 0.5)
        {
            requestedDelta = delta;
            // Scale at or below 1 gives a threshold of 2; above 1 it is 2 divided by Metrics.gqk
            // of the scale. OffsetPoint compares num2 with this value minus 1 to choose a miter
            // over a square corner.
            miterThreshold = ((!(GetScale() <= 1.0)) ? (2.0 / Metrics.gqk(GetScale())) : 2.0);
            foreach (SubPath item in subPaths)
            {
                DoGroupOffset(item);
            }

            if (subPaths.Count == 0)
            {
                return;
            }

            // The first polygon group's winding picks the fill rule, Negative when it is reversed
            // and Positive otherwise.
            bool flag = IsClockwise();
            OperationType fillRule = flag ? OperationType.Negative : OperationType.Positive;
            ProcessingSession session = new ProcessingSession();
            session.sez(IsSmooth());
            // The reversed setting is the builder's flag exclusive-or that winding, so a reversed
            // first group flips it.
            session.sfb(IsReversed() != flag);
            session.Reset(output);
            if (pathOutput != null)
            {
                session.TryExecute(OperationKind2.Union, fillRule, pathOutput);
            }
            else
            {
                session.TryExecute(OperationKind2.Union, fillRule, output);
            }

            return;
        }

        // Reached only for small distances, with the groups' cleaned paths as the result.
        foreach (SubPath group in subPaths)
        {
            foreach (WxList path in group.points)
            {
                output.Add(path);
            }
        }
    }

    public void Generate(double delta, LineList solution)
    {
        solution.Clear();
        // The caller's list becomes output itself, so results are written straight into it.
        output = solution;
        pathOutput = null;
        ExecuteInternal(delta);
    }

    public void Generate(double delta, PathSource solution)
    {
        // The internal list is cleared because it still holds the previous run's paths and becomes
        // the union input.
        solution.eyc();
        pathOutput = solution;
        output.Clear();
        ExecuteInternal(delta);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static DoubleVector GetNormal(LongPoint first, LongPoint second)
    {
        double num = second.X - first.X;
        double num2 = second.Y - first.Y;
        if (num == 0.0)
        {
            if (num2 == 0.0)
            {
                return default(DoubleVector);
            }
        }

        double num4 = 1.0 / Math.Sqrt(num * num + num2 * num2);
        num *= num4;
        num2 *= num4;
        return new DoubleVector(num2, 0.0 - num);
    }

    public void Generate(WidthProvider provider, LineList solution)
    {
        // The provider stays set for later Generate calls. The fixed distance 1.0 passes the 0.5
        // check, after which the provider supplies every width.
        WidthFunction = provider;
        Generate(1.0, solution);
    }

    /// <summary>
    /// Finds the point with the greatest Y, breaking ties by the smallest X, over paths of nonzero
    /// area. For (3,5), (1,5), (2,4): (3,5) is taken, (1,5) replaces it with an equal Y and smaller
    /// X, and (2,4) is skipped. A path's area from Metrics.gpk is computed once, at its first
    /// candidate point. If that area is zero, the rest of that path is skipped.
    /// </summary>
    internal static void FindLowestPoint(LineList paths, out int index, out bool isNegative)
    {
        index = -1;
        isNegative = false;
        LongPoint lowest = new LongPoint(long.MaxValue, long.MinValue);
        for (int i = 0; i < paths.Count; i++)
        {
            double num = double.MaxValue;
            foreach (LongPoint item in paths[i])
            {
                if (item.Y < lowest.Y)
                {
                    continue;
                }

                if (item.Y == lowest.Y && item.X >= lowest.X)
                {
                    continue;
                }

                if (num == double.MaxValue)
                {
                    num = Metrics.gpk(paths[i]);
                    if (num == 0.0)
                    {
                        break;
                    }

                    isNegative = num < 0.0;
                }

                index = i;
                lowest.X = item.X;
                lowest.Y = item.Y;
            }
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static DoubleVector Translate(DoubleVector point, double dx, double dy)
    {
        return new DoubleVector(point.X + dx, point.Y + dy);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static DoubleVector Reflect(DoubleVector point, DoubleVector pivot)
    {
        // Mirrors point through pivot, giving 2 * pivot - point.
        return new DoubleVector(pivot.X + (pivot.X - point.X), pivot.Y + (pivot.Y - point.Y));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static bool AlmostZero(double value, double epsilon)
    {
        return Math.Abs(value) < epsilon;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static double Hypotenuse(double x, double y)
    {
        return Math.Sqrt(Math.Pow(x, 2.0) + Math.Pow(y, 2.0));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static DoubleVector NormalizeVector(DoubleVector vector)
    {
        double num = Hypotenuse(vector.X, vector.Y);
        // Vectors shorter than 0.001 become zero rather than being scaled up.
        if (AlmostZero(num, 0.001))
        {
            return new DoubleVector(0.0, 0.0);
        }

        double num2 = 1.0 / num;
        return new DoubleVector(vector.X * num2, vector.Y * num2);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static DoubleVector GetAverageUnitVector(DoubleVector first, DoubleVector second)
    {
        // Opposite inputs sum to near zero and so yield the zero vector.
        return NormalizeVector(new DoubleVector(first.X + second.X, first.Y + second.Y));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private LongPoint GetPerpendicular(LongPoint point, DoubleVector normal)
    {
        return new LongPoint(point.X + normal.X * groupDelta, point.Y + normal.Y * groupDelta);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private DoubleVector GetPerpendicularD(LongPoint point, DoubleVector normal)
    {
        return new DoubleVector(point.X + normal.X * groupDelta, point.Y + normal.Y * groupDelta);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void DoBevel(WxList path, int current, int previous)
    {
        // At an open end both normals are the same, so the two points sit at |groupDelta| on
        // either side of the vertex, the negative side first.
        if (current == previous)
        {
            double num = Math.Abs(groupDelta);
            currentPath.Add(new LongPoint(path[current].X - num * normals[current].X, path[current].Y - num * normals[current].Y));
            currentPath.Add(new LongPoint(path[current].X + num * normals[current].X, path[current].Y + num * normals[current].Y));
            return;
        }

        // At a corner, the vertex is offset along each edge's normal, leaving a straight cut
        // between them.
        currentPath.Add(new LongPoint(path[current].X + groupDelta * normals[previous].X, path[current].Y + groupDelta * normals[previous].Y));
        currentPath.Add(new LongPoint(path[current].X + groupDelta * normals[current].X, path[current].Y + groupDelta * normals[current].Y));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void DoSquare(WxList path, int current, int previous)
    {
        DoubleVector direction;
        // The direction points outward from the end or corner: the edge normal turned at an end,
        // or the normalized sum of the incoming edge direction and the reversed outgoing one at a
        // corner.
        if (current == previous)
        {
            direction = new DoubleVector(normals[current].Y, 0.0 - normals[current].X);
        }
        else
        {
            direction = GetAverageUnitVector(new DoubleVector(0.0 - normals[previous].Y, normals[previous].X), new DoubleVector(normals[current].Y, 0.0 - normals[current].X));
        }

        DoubleVector origin = new DoubleVector(path[current]);
        double num = Math.Abs(groupDelta);
        // origin is pushed |groupDelta| outward. edgeStart and edgeEnd span the cross line through
        // it at right angles to direction, and the square's corners lie on that line.
        origin = Translate(origin, num * direction.X, num * direction.Y);
        DoubleVector edgeStart = Translate(origin, groupDelta * direction.Y, 0.0 - groupDelta * direction.X);
        DoubleVector edgeEnd = Translate(origin, 0.0 - groupDelta * direction.Y, groupDelta * direction.X);
        DoubleVector lineStart = GetPerpendicularD(path[previous], normals[previous]);
        // At an end the previous edge's offset line runs along direction from lineStart. At a
        // corner it runs between the two vertices offset by the previous normal. The corner points
        // are its intersection with the cross line and that point reflected through origin.
        if (current == previous)
        {
            DoubleVector lineEnd = new DoubleVector(lineStart.X + direction.X * groupDelta, lineStart.Y + direction.Y * groupDelta);
            DoubleVector intersection;
            Approx.jag(edgeStart, edgeEnd, lineStart, lineEnd, out intersection);
            currentPath.Add(new LongPoint(Reflect(intersection, origin)));
            currentPath.Add(new LongPoint(intersection));
        }
        else
        {
            DoubleVector lineEnd = GetPerpendicularD(path[current], normals[previous]);
            DoubleVector intersection;
            Approx.jag(edgeStart, edgeEnd, lineStart, lineEnd, out intersection);
            currentPath.Add(new LongPoint(intersection));
            currentPath.Add(new LongPoint(Reflect(intersection, origin)));
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void DoMiter(WxList path, int current, int previous, double cosAngle)
    {
        // Scales the summed normals so the point lies groupDelta from both offset edges. With
        // cosAngle 0, normals (0,-1) and (1,0) and groupDelta 10, num is 10 and the point is the
        // vertex plus (10,-10).
        double num = groupDelta / (cosAngle + 1.0);
        currentPath.Add(new LongPoint(path[current].X + (normals[previous].X + normals[current].X) * num, path[current].Y + (normals[previous].Y + normals[current].Y) * num));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void DoRound(WxList path, int current, int previous, double angle)
    {
        // With varying widths, the step values depend on this vertex's distance and are recomputed
        // here.
        if (WidthFunction != null)
        {
            double num = Math.Abs(groupDelta);
            double num2 = ((!(GetTolerance() > 0.01)) ? (num * 0.002) : GetTolerance());
            // Steps per full circle keep each chord's sag within the tolerance, which defaults to
            // 0.002 * radius. For radius 100 the tolerance is 0.2 and acos(0.998) ≈ 0.0632, so
            // num3 ≈ 49.7. stepsPerRadian is then ≈ 7.91, and a π/2 corner needs ceil(12.4) = 13
            // steps.
            double num3 = Math.PI / Math.Acos(1.0 - num2 / num);
            stepSin = Math.Sin(Math.PI * 2.0 / num3);
            stepCos = Math.Cos(Math.PI * 2.0 / num3);
            if (groupDelta < 0.0)
            {
                stepSin = 0.0 - stepSin;
            }

            stepsPerRadian = num3 / (Math.PI * 2.0);
        }

        LongPoint point = path[current];
        DoubleVector offset = new DoubleVector(normals[previous].X * groupDelta, normals[previous].Y * groupDelta);
        if (current == previous)
        {
            // At an open end the arc starts on the opposite side and sweeps π to the other side.
            offset.Negate();
        }

        currentPath.Add(new LongPoint(point.X + offset.X, point.Y + offset.Y));
        // The loop adds num4 - 1 rotated points; the exact end point is added after it, so 13
        // steps give 14 points in all.
        int num4 = (int)Math.Ceiling(stepsPerRadian * Math.Abs(angle));
        int num5 = 1;
        while (num5 < num4)
        {
            offset = new DoubleVector(offset.X * stepCos - stepSin * offset.Y, offset.X * stepSin + offset.Y * stepCos);
            currentPath.Add(new LongPoint(point.X + offset.X, point.Y + offset.Y));
            num5++;
        }

        currentPath.Add(GetPerpendicular(point, normals[current]));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void BuildNormals(WxList path)
    {
        // Normal i belongs to the edge from vertex i to i + 1, and the last one closes the path
        // back to vertex 0.
        int count = path.Count;
        normals.Clear();
        if (count == 0)
        {
            return;
        }

        EdgeClassifier.EnsureCapacity(normals, count);
        for (int i = 0; i < count - 1; i++)
        {
            normals.Add(GetNormal(path[i], path[i + 1]));
        }

        normals.Add(GetNormal(path[count - 1], path[0]));
    }

    private void OffsetPoint(SubPath group, WxList path, int current, ref int previous)
    {
        // A vertex equal to the previous one adds nothing and simply becomes the new previous.
        if (path[current] == path[previous])
        {
            previous = current;
            return;
        }

        double num = Approx.izw(normals[current], normals[previous]);
        double num2 = Approx.jae(normals[current], normals[previous]);
        // Clamping keeps num within [-1, 1] before it feeds Atan2 and the sign test below.
        if (num > 1.0)
        {
            num = 1.0;
        }
        else if (num < -1.0)
        {
            num = -1.0;
        }

        if (WidthFunction != null)
        {
            // Reversed groups negate the returned width, as DoGroupOffset does for a fixed
            // distance.
            groupDelta = WidthFunction(path, normals, current, previous);
            if (group.reversedFlag)
            {
                groupDelta = 0.0 - groupDelta;
            }
        }

        // A near-zero width keeps the vertex itself.
        if (Math.Abs(groupDelta) < 1E-12)
        {
            currentPath.Add(path[current]);
            return;
        }

        // When num and groupDelta differ in sign and num2 is above -0.999, no corner shape is
        // built. Instead the two offset points are joined through the vertex itself.
        if (num2 > -0.999 && num * groupDelta < 0.0)
        {
            currentPath.Add(GetPerpendicular(path[current], normals[previous]));
            currentPath.Add(path[current]);
            currentPath.Add(GetPerpendicular(path[current], normals[current]));
        }
        else if (num2 > 0.999 && currentCap != CapStyle.Round)
        {
            // Nearly straight corners take a single miter point unless corners are Round.
            DoMiter(path, current, previous, num2);
        }
        else
        {
            switch (currentCap)
            {
                case CapStyle.Miter:
                    // With scale at or below 1 the threshold is 2, so only num2 above 1 gives a
                    // miter here; otherwise the corner is squared.
                    if (num2 > miterThreshold - 1.0)
                    {
                        DoMiter(path, current, previous, num2);
                    }
                    else
                    {
                        DoSquare(path, current, previous);
                    }

                    break;
                case CapStyle.Round:
                    DoRound(path, current, previous, Math.Atan2(num, num2));
                    break;
                case CapStyle.Bevel:
                    DoBevel(path, current, previous);
                    break;
                default:
                    DoSquare(path, current, previous);
                    break;
            }
        }

        previous = current;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void OffsetPolygon(SubPath group, WxList path)
    {
        currentPath = new WxList();
        int count = path.Count;
        // Starting previous at the last vertex makes the first corner use the closing edge.
        int previous = count - 1;
        for (int i = 0; i < count; i++)
        {
            OffsetPoint(group, path, i, ref previous);
        }

        output.Add(currentPath);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void OffsetOpenJoined(SubPath group, WxList path)
    {
        // Offsets the path as a closed shape, then offsets the path returned by Metrics.gqg with
        // normals rebuilt for it, giving two outlines per path.
        OffsetPolygon(group, path);
        path = Metrics.gqg(path);
        BuildNormals(path);
        OffsetPolygon(group, path);
    }

    private void OffsetOpenPath(SubPath group, WxList path)
    {
        currentPath = new WxList();
        int num = path.Count - 1;
        // The start cap takes its width with both indexes at 0.
        if (WidthFunction != null)
        {
            groupDelta = WidthFunction(path, normals, 0, 0);
        }

        if (Math.Abs(groupDelta) < 1E-12)
        {
            currentPath.Add(path[0]);
        }
        else
        {
            // Butt ends are beveled, Round ends get a half circle, and any other style is squared.
            switch (currentJoin)
            {
                case JoinStyle.Butt:
                    DoBevel(path, 0, 0);
                    break;
                case JoinStyle.Round:
                    DoRound(path, 0, 0, Math.PI);
                    break;
                default:
                    DoSquare(path, 0, 0);
                    break;
            }
        }

        int forwardPrevious = 0;
        for (int i = 1; i < num; i++)
        {
            OffsetPoint(group, path, i, ref forwardPrevious);
        }

        // Shifts normals so the backward walk sees reversed edges. For A, B, C with normals n0,
        // n1, n2, this gives normals[2] = -n1 and normals[1] = -n0, and normals[0] is then -n1.
        // The end cap at C uses -n1, and the corner at B pairs -n1 with -n0.
        for (int num2 = num; num2 > 0; num2--)
        {
            normals[num2] = new DoubleVector(0.0 - normals[num2 - 1].X, 0.0 - normals[num2 - 1].Y);
        }

        normals[0] = normals[num];
        if (WidthFunction != null)
        {
            groupDelta = WidthFunction(path, normals, num, num);
        }

        if (Math.Abs(groupDelta) < 1E-12)
        {
            currentPath.Add(path[num]);
        }
        else
        {
            switch (currentJoin)
            {
                case JoinStyle.Butt:
                    DoBevel(path, num, num);
                    break;
                case JoinStyle.Round:
                    DoRound(path, num, num, Math.PI);
                    break;
                default:
                    DoSquare(path, num, num);
                    break;
            }
        }

        // The backward walk from the last vertex closes the single outline around the line.
        int backwardPrevious = num;
        for (int num3 = num - 1; num3 > 0; num3--)
        {
            OffsetPoint(group, path, num3, ref backwardPrevious);
        }

        output.Add(currentPath);
    }

    private void DoGroupOffset(SubPath group)
    {
        if (group.join == JoinStyle.Polygon)
        {
            // With no nonzero-area path found, requestedDelta itself becomes positive and keeps
            // that value for the groups offset after this one.
            if (group.orientation < 0)
            {
                requestedDelta = Math.Abs(requestedDelta);
            }

            // Reversed groups negate the distance, so the offset side follows the winding found.
            groupDelta = ((!group.reversedFlag) ? requestedDelta : (-requestedDelta));
        }
        else
        {
            // Open paths always use a positive distance.
            groupDelta = Math.Abs(requestedDelta);
        }

        double num = Math.Abs(groupDelta);
        currentCap = group.cap;
        currentJoin = group.join;
        // Step values are set once per group, from its base distance.
        if (group.cap == CapStyle.Round || group.join == JoinStyle.Round)
        {
            double num2 = ((!(GetTolerance() > 0.01)) ? (num * 0.002) : GetTolerance());
            double num3 = Math.PI / Math.Acos(1.0 - num2 / num);
            stepSin = Math.Sin(Math.PI * 2.0 / num3);
            stepCos = Math.Cos(Math.PI * 2.0 / num3);
            if (groupDelta < 0.0)
            {
                stepSin = 0.0 - stepSin;
            }

            stepsPerRadian = num3 / (Math.PI * 2.0);
        }

        foreach (WxList item in group.points)
        {
            currentPath = new WxList();
            switch (item.Count)
            {
                case 1:
                {
                    LongPoint point = item[0];
                    if (WidthFunction != null)
                    {
                        groupDelta = WidthFunction(item, normals, 0, 0);
                        if (group.reversedFlag)
                        {
                            groupDelta = 0.0 - groupDelta;
                        }

                        num = Math.Abs(groupDelta);
                    }

                    // A single point with Round join becomes a circle of radius |groupDelta| with
                    // ceil(2π * stepsPerRadian) points, built by Metrics.gre.
                    if (group.join == JoinStyle.Round)
                    {
                        int num4 = (int)Math.Ceiling(stepsPerRadian * 2.0 * Math.PI);
                        currentPath = Metrics.gre(point, num, num, num4);
                    }
                    else
                    {
                        // Otherwise a single point becomes a square box extending ceil(groupDelta)
                        // from it on each side.
                        int num5 = (int)Math.Ceiling(groupDelta);
                        BoundingBox box = new BoundingBox(point.X - num5, point.Y - num5, point.X + num5, point.Y + num5);
                        currentPath = box.ToPoints();
                    }

                    output.Add(currentPath);
                    continue;
                }
                case 2:
                    // A two-point Joined path is handled as an open path, with Round ends when
                    // corners are Round and Square ends otherwise.
                    if (group.join == JoinStyle.Joined)
                    {
                        currentJoin = ((group.cap == CapStyle.Round) ? JoinStyle.Round : JoinStyle.Square);
                    }

                    break;
            }

            BuildNormals(item);
            // Polygon paths stay closed, Joined ones are offset twice, and everything else gets
            // end caps.
            switch (currentJoin)
            {
                case JoinStyle.Polygon:
                    OffsetPolygon(group, item);
                    break;
                case JoinStyle.Joined:
                    OffsetOpenJoined(group, item);
                    break;
                default:
                    OffsetOpenPath(group, item);
                    break;
            }
        }
    }
}
