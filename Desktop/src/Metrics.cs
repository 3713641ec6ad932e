using System.Linq;
using Clipper2Lib;

/// <summary>
/// The polygon library's static front, under the names its callers use: the tree carries a renamed, partial copy of
/// the Clipper2 polygon library, and the Clipper2 package does the work here. Rings are Line2 (Clipper2's PathD),
/// ring sets TextLineList (PathsD).
/// </summary>
public static class Metrics
{
    /// <summary>Boolean operation of two ring sets, both filled by the non-zero rule; clip may be null.</summary>
    public static TextLineList Merge(TextLineList subject, TextLineList clip, Operation operation, int precision)
        => ToRings(Clipper.BooleanOp((ClipType)operation, ToPaths(subject), clip == null ? null : ToPaths(clip), FillRule.NonZero, precision));

    /// <summary>Grows (or shrinks, for a negative delta) every ring by delta.</summary>
    public static TextLineList Perturbate(TextLineList rings, double delta, SnapMode joins, TurnStatus ends, double miterLimit, int precision, double arcTolerance)
        => ToRings(Clipper.InflatePaths(ToPaths(rings), delta, (JoinType)joins, (EndType)ends, miterLimit, precision, arcTolerance));

    /// <summary>Drops the points lying within epsilon of the line through their neighbours.</summary>
    public static TextLineList Simplify(TextLineList rings, double epsilon, bool closed)
        => ToRings(Clipper.SimplifyPaths(ToPaths(rings), epsilon, closed));

    /// <summary>True for a ring of positive (counter-clockwise, Y up) area: an outer ring; holes are negative.</summary>
    public static bool gpl(Line2 ring) => Clipper.IsPositive(ToPath(ring));

    /// <summary>Where the point lies against the ring, compared at the given decimal precision.</summary>
    public static RingLocation grd(DoubleVector point, Line2 ring, int precision)
        => (RingLocation)Clipper.PointInPolygon(new Clipper2Lib.PointD(point.X, point.Y), ToPath(ring), precision);

    /// <summary>A ring of the coordinate pairs x0, y0, x1, y1, ...</summary>
    public static Line2 MakeRing(double[] coordinates) => ToRing(Clipper.MakePath(coordinates));

    /// <summary>Signed area of a ring set: outer rings count positive, holes negative.</summary>
    public static double gpk(TextLineList rings) => Clipper.Area(ToPaths(rings));

    private static PathD ToPath(Line2 ring) => new PathD(ring.Select(point => new Clipper2Lib.PointD(point.X, point.Y)));

    private static PathsD ToPaths(TextLineList rings) => new PathsD(rings.Select(ToPath));

    private static Line2 ToRing(PathD path)
    {
        Line2 ring = new Line2(path.Count);
        ring.AddRange(path.Select(point => new DoubleVector(point.x, point.y)));
        return ring;
    }

    private static TextLineList ToRings(PathsD paths)
    {
        TextLineList rings = new TextLineList();
        rings.AddRange(paths.Select(ToRing));
        return rings;
    }
}

/// <summary>The boolean operations Metrics.Merge runs (Clipper2's ClipType).</summary>
public enum Operation
{
    Intersection = (int)ClipType.Intersection,
    Union = (int)ClipType.Union,
    Delete = (int)ClipType.Difference
}

/// <summary>How Metrics.Perturbate joins the offset edges at a corner (Clipper2's JoinType): None keeps sharp (mitred) corners.</summary>
public enum SnapMode
{
    None = (int)JoinType.Miter
}

/// <summary>How Metrics.Perturbate treats the ends of a ring (Clipper2's EndType): Both offsets closed rings as polygons.</summary>
public enum TurnStatus
{
    Both = (int)EndType.Polygon
}

/// <summary>Where a point lies against a ring (Clipper2's PointInPolygonResult).</summary>
public enum RingLocation
{
    Interior = (int)PointInPolygonResult.IsInside
}
