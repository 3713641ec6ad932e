using System;
using System.Collections.Generic;

internal sealed class PolygonGeometry
{
    // Returns the determinant of the 2x2 matrix with rows (PQRx, PQRy) and (PQSx, PQSy).
    public static double Determinant(double PQRx, double PQRy, double PQSx, double PQSy)
    {
        return PQRx * PQSy - PQRy * PQSx;
    }

    // Returns true if the turn P -> Q -> R is counter-clockwise.
    static bool Orientation(Vector2D P, Vector2D Q, Vector2D R)
    {
        Vector2D PQ = R - P;
        Vector2D PR = Q - P;
        double QS = PQ.Y * PR.X;
        double PU = PQ.X * PR.Y;
        bool IsClockwise = QS > PU;
        return IsClockwise;
    }

    public static bool SegmentsCross(Vector2D P, Vector2D Q, Vector2D R, Vector2D U)
    {
        bool B = Orientation(P, Q, R);
        bool A = Orientation(P, Q, U);
        bool D = Orientation(P, R, U);
        bool C = Orientation(Q, R, U);
        return A != B && C != D;
    }

    public static Vector2D LineIntersection(Vector2D P, Vector2D Q, Vector2D R, Vector2D S)
    {
        double x1 = P.X;
        double x2 = Q.X;
        double x3 = R.X;
        double x4 = S.X;
        double y1 = P.Y;
        double y2 = Q.Y;
        double y3 = R.Y;
        double y4 = S.Y;
        double det12 = PolygonGeometry.Determinant(x1, y1, x2, y2);
        double det34 = PolygonGeometry.Determinant(x3, y3, x4, y4);
        // A zero denominator, from parallel lines, makes the result infinite or NaN.
        double denom = PolygonGeometry.Determinant(x1 - x2, y1 - y2, x3 - x4, y3 - y4);
        double x = PolygonGeometry.Determinant(det12, x1 - x2, det34, x3 - x4) / denom;
        double y = PolygonGeometry.Determinant(det12, y1 - y2, det34, y3 - y4) / denom;
        return new Vector2D(x, y);
    }

    /// <summary>
    /// h1 and h2 are cross products scaled like A, so the range checks compare them with A instead
    /// of dividing. A positive offset trims that much off both ends of both segments, and the other
    /// branch handles A negative. The result lies on c-d at parameter h1 / A.
    /// </summary>
    public static Vector2D? IntersectSegments(Vector2D a, Vector2D b, Vector2D c, Vector2D d, double offset)
    {
        var e1 = b - a;
        var e2 = d - c;
        var ac = c - a;
        var h1 = ac.Dot(new Vector2D(-e1.Y, e1.X));
        var h2 = ac.Dot(new Vector2D(-e2.Y, e2.X));
        var A = e1.Dot(new Vector2D(-e2.Y, e2.X));
        if (A > 0)
        {
            if (h1 < offset || h1 + offset > A)
                return null;
            if (h2 < offset || h2 + offset > A)
                return null;
        }
        else
        {
            if (h1 + offset > 0 || h1 < A + offset)
                return null;
            if (h2 + offset > 0 || h2 < A + offset)
                return null;
        }
        var t1 = h1 / A;
        return (c + (d - c) * t1);
    }

    /// <summary>
    /// b is the box minimum and c the box maximum, and inside the box the result is 0. For example,
    /// a=(5,0) with X from 0 to 3 gives dx = 2.
    /// </summary>
    public static double BoxDistance(Vector2D a, Vector2D b, Vector2D c)
    {
        double dx = Math.Max(0, Math.Max(b.X - a.X, a.X - c.X));
        double dy = Math.Max(0, Math.Max(b.Y - a.Y, a.Y - c.Y));
        return Math.Sqrt(dx * dx + dy * dy);
    }

    public static int Classify(List<Vector2D> loop, List<List<Vector2D>> allBounds, int type)
    {
        if (type == 1)
        {
            return ClassifyByEvenOdd(loop, allBounds);
        }
        else
        {
            return ClassifyByWinding(loop, allBounds);
        }
    }

    /// <summary>
    /// Each loop vertex casts a ray to a far point and counts crossings with every bound edge. The
    /// result is 0 if vertices disagree, if the loop crosses a bound, or if the loop is empty. It
    /// is 1 when every count is odd and -1 when every count is even.
    /// </summary>
    public static int ClassifyByEvenOdd(List<Vector2D> loop, List<List<Vector2D>> allBounds)
    {
        var doubledSpace = new Vector2D(1e+30, 1e+30);

        bool outside = false;
        bool inside = false;

        for (int i = 0; i < loop.Count; i++)
        {
            int intersections = 0;
            for (int j = 0; j < allBounds.Count; j++)
            {
                for (var k = 0; k < allBounds[j].Count; k++)
                {
                    if (SegmentsCross(allBounds[j][k % allBounds[j].Count], allBounds[j][(k + 1) % allBounds[j].Count], loop[i], doubledSpace))
                    {
                        intersections++;
                    }
                }
            }

            if (intersections % 2 == 0)
            {
                inside = true;
            }
            else
            {
                outside = true;
            }
            if (outside & inside) return 0;
        }

        if (HasSelfIntersection(loop, allBounds, true))
        {
            return 0;
        }

        if (outside) return 1;

        if (inside) return -1;

        return 0;
    }

    /// <summary>
    /// Same as the even-odd test, but crossings are signed by side, so the test is on the winding
    /// sum being zero or not.
    /// </summary>
    public static int ClassifyByWinding(List<Vector2D> loop, List<List<Vector2D>> allBounds)
    {
        var doubledSpace = new Vector2D(1e+30, 1e+30);

        bool outside = false;
        bool inside = false;

        for (int i = 0; i < loop.Count; i++)
        {
            int winding = 0;
            for (int j = 0; j < allBounds.Count; j++)
            {
                for (var k = 0; k < allBounds[j].Count; k++)
                {
                    if (SegmentsCross(allBounds[j][k % allBounds[j].Count], allBounds[j][(k + 1) % allBounds[j].Count], loop[i], doubledSpace))
                    {
                        if (PolygonGeometry.Orientation(loop[i], allBounds[j][k % allBounds[j].Count], allBounds[j][(k + 1) % allBounds[j].Count]))
                            winding--;
                        else
                            winding++;
                    }
                }
            }

            if (winding == 0)
            {
                inside = true;
            }
            else
            {
                outside = true;
            }
            if (inside & outside) return 0;
        }

        if (HasSelfIntersection(loop, allBounds, true))
        {
            return 0;
        }

        if (outside) return 1;

        if (inside) return -1;

        return 0;
    }

    /// <summary>
    /// The loop is walked as an open polyline. Bounds are closed through the modulo wrap when
    /// isClosed is true and open when it is false.
    /// </summary>
    public static bool HasSelfIntersection(List<Vector2D> loop, List<List<Vector2D>> bounds, bool isClosed)
    {
        var offset = isClosed ? 0 : 1;

        for (var i = 0; i < bounds.Count; i++)
        {
            for (int j = 0; j < bounds[i].Count - offset; j++)
            {
                for (int k = 0; k < loop.Count - 1; k++)
                {
                    if (PolygonGeometry.SegmentsCross(
                        bounds[i][j % bounds[i].Count],
                        bounds[i][(j + 1) % bounds[i].Count],
                        loop[k],
                        loop[k + 1]
                        )
                        )
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// This relies on the sign convention of SignedArea, where counter-clockwise gives a negative
    /// area.
    /// </summary>
    public static bool IsCounterClockwise(List<Vector2D> verts)
    {
        if (SignedArea(verts) < 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// This is the shoelace sum. For (0,0),(1,0),(1,1),(0,1) the terms are 0, -1, -1, 0, giving -1,
    /// so counter-clockwise order gives a negative value. An empty list gives 0.
    /// </summary>
    public static double SignedArea(List<Vector2D> points)
    {
        double sum = 0.0;

        int i = 0;
        while (i < points.Count)
        {
            sum += points[(i + 1) % points.Count].X * points[i].Y - points[i].X * points[(i + 1) % points.Count].Y;
            ++i;
        }
        return 0.5 * sum;
    }

    /// <summary>
    /// No range check is made on the parameter, so this is the crossing of the infinite lines.
    /// </summary>
    public static Vector2D? RayIntersection(Vector2D A, Vector2D B, Vector2D P, Vector2D Q)
    {
        var inter = LineIntersectionParameters(A, B, P, Q);
        if (!inter.HasValue)
        {
            return null;
        }
        // C = A + x(B-A) = P + y(Q-P)
        return new Vector2D(A.X + inter.Value.X * (B.X - A.X), A.Y + inter.Value.X * (B.Y - A.Y));
    }

    /// <summary>
    /// x is the parameter along A-B and y is the parameter along P-Q. The 1e-05 cutoff applies to
    /// the raw determinant, so it depends on coordinate scale.
    /// </summary>
    public static Vector2D? LineIntersectionParameters(Vector2D A, Vector2D B, Vector2D P, Vector2D Q)
    {
        double x1 = A.X, x2 = B.X, x3 = P.X, x4 = Q.X, y1 = A.Y, y2 = B.Y, y3 = P.Y, y4 = Q.Y;

        var det = ((y4 - y3) * (x2 - x1) - (x4 - x3) * (y2 - y1));
        if (Math.Abs(det) < 1e-05)
            return null;
        det = 1.0 / det;
        double x = ((x4 - x3) * (y1 - y3) - (y4 - y3) * (x1 - x3)) * det;
        double y = ((x2 - x1) * (y1 - y3) - (y2 - y1) * (x1 - x3)) * det;
        return new Vector2D(x, y);
    }

    /// <summary>
    /// The distance is to an endpoint when the projection falls before A or after B, and otherwise
    /// to the line.
    /// </summary>
    public static double PointToSegmentDistance(Vector2D A, Vector2D B, Vector2D P)
    {
        var V = B - A;
        var W = P - A;

        if (V.Dot(W) < 0)
        {
            return W.Length();
        }

        var WP = P - B;
        if (V.Dot(WP) > 0)
        {
            return WP.Length();
        }

        var V_orth = new Vector2D(-V.Y, V.X);
        V_orth.Normalize();
        return Math.Abs(V_orth.Dot(W));
    }

    public static double SignedDistanceToLine(Vector2D A, Vector2D B, Vector2D P)
    {
        var V = B - A;
        V.Normalize();
        var W = P - A;

        var V_orth = new Vector2D(-V.Y, V.X);
        V_orth.Normalize();
        return V_orth.Dot(W);
    }

    /// <summary>
    /// When inverted, the point must be in every ring, since it starts true and is ANDed. Otherwise
    /// one ring suffices, and with no rings the result is inverted itself.
    /// </summary>
    public static bool CombinePointInside(Vector2D point, List<List<Vector2D>> bounds, bool inverted)
    {
        bool result = inverted;

        foreach (var bound in bounds)
        {
            if (inverted)
            {
                result &= PointInRing(point, bound);
            }
            else
            {
                result |= PointInRing(point, bound);
            }
        }
        return result;
    }

    public static double CrossProduct(Vector2D lineA, Vector2D lineB, Vector2D p)
    {
        return (lineB.X - lineA.X) * (p.Y - lineA.Y) - (p.X - lineA.X) * (lineB.Y - lineA.Y);
    }

    /// <summary>
    /// An upward crossing with P to the left of the edge adds 1, and a downward crossing with P to
    /// the right subtracts 1. Zero means outside.
    /// </summary>
    public static int WindingNumber(Vector2D P, List<Vector2D> poly)
    {
        int size = poly.Count;
        int wn = 0;

        for (int i = 0; i < size; i++)
        {
            if (poly[i].Y <= P.Y)
            {
                if (poly[(i + 1) % size].Y > P.Y)
                    if (CrossProduct(poly[i], poly[(i + 1) % size], P) > 0)
                        ++wn;
            }
            else
            {
                if (poly[(i + 1) % size].Y <= P.Y)
                    if (CrossProduct(poly[i], poly[(i + 1) % size], P) < 0)
                        --wn;
            }
        }
        return wn;
    }

    public static bool IsInsideRing(Vector2D p, List<Vector2D> poly)
    {
        return WindingNumber(p, poly) == 0 ? false : true;
    }

    /// <summary>
    /// Even-odd ray toward +X. The strict &gt; on Y makes each vertex count on one side only, so a
    /// ray through a vertex is not counted twice.
    /// </summary>
    public static bool PointInRing(Vector2D p, List<Vector2D> poly)
    {
        int count = 0;
        int n = poly.Count;

        for (int i = 1; i <= n; ++i)
        {

            if (((poly[i - 1].Y > p.Y) != (poly[(i) % n].Y > p.Y)))
            {
                if (poly[i - 1].X > p.X &&
                    poly[(i) % n].X > p.X) count++;
                else
                    if ((poly[i - 1].X > p.X) != (poly[(i) % n].X > p.X) &&
                        PolygonGeometry.LineIntersection(poly[i - 1], poly[(i) % n], new Vector2D(p.X, p.Y), new Vector2D(p.X + 1, p.Y)).X > p.X) count++;
            }

        }
        if ((count % 2) != 0) return true;
        return false;
    }

    /// <summary>
    /// Each point is compared with its successor, wrapping to index 0. Walking backward keeps the
    /// lower indices valid after a removal.
    /// </summary>
    public static void RemoveClosePoints(List<Vector2D> points, double limitLength)
    {
        for (int i = points.Count - 1; i >= 0; i--)
        {
            if (points[i].DistanceTo(points[(i + 1) % points.Count]) < limitLength)
            {
                points.RemoveAt((i + 1) % points.Count);
            }
        }
    }

    /// <summary>
    /// The unit directions of two consecutive edges are compared. The absolute dot means that a
    /// reversal also counts as collinear, and minAngleRadians is used directly as a tolerance on
    /// the dot.
    /// </summary>
    public static void RemoveCollinearPoints(List<Vector2D> points, double minAngleRadians)
    {
        for (int i = points.Count - 1; i >= 0; i--)
        {
            Vector2D currPoint = points[i];
            Vector2D nextPoint = points[(i + 1) % points.Count];
            Vector2D afterNext = points[(i + 2) % points.Count];

            Vector2D a = nextPoint - currPoint;
            Vector2D b = afterNext - nextPoint;
            a.Normalize();
            b.Normalize();
            var dot = Math.Abs(a.Dot(b));
            if (dot < 1 + minAngleRadians)
            {
                if (dot > 1 - minAngleRadians)
                {
                    points.RemoveAt((i + 1) % points.Count);
                }
            }
        }
    }
}

public sealed class Contour
{
    public BoundingBox3 Bounds;
    public List<Edge> Edges;
    public uint Weight;
    public TextLineList Rings;

    public Contour(TextLineList border, uint length)
    {
        this.Rings = border;
        this.Weight = length;

        Bounds = new BoundingBox3();
        foreach (Line2 b in border)
            foreach (DoubleVector p in b)
                Bounds.Expand(new Vector2D(p.X, p.Y));

        Edges = null;
    }

    /// <summary>
    /// Edges are built walking each ring backward, and the last edge wraps to the final point.
    /// Bounds are expanded again, so they keep any prior extent.
    /// </summary>
    public void BuildEdges()
    {
        Line2 b = default;
        Edges = new List<Edge>();
        foreach (Line2 ring in Rings)
        {
            b = ring;
            for (int i = b.Count - 1; i >= 0; --i)
            {
                if (i == 0)
                {
                    Edges.Add(new Edge(new Vector2D(b[i].X, b[i].Y), new Vector2D(b[b.Count - 1].X, b[b.Count - 1].Y), Weight));
                }
                else
                {
                    Edges.Add(new Edge(new Vector2D(b[i].X, b[i].Y), new Vector2D(b[i - 1].X, b[i - 1].Y), Weight));
                }
            }
            foreach (DoubleVector item in b)
            {
                Bounds.Expand(new Vector2D(item.X, item.Y));
            }
        }
    }

    /// <summary>
    /// Edge pairs from different contours (i &lt; j) that are nearly parallel and lie within weld
    /// of each other are moved onto a common line. Box extents are widened by weld / 2 on each side
    /// so that neighbouring edges still overlap. Rings are changed in place.
    /// </summary>
    public static void SnapOverlappingEdges(ref List<Contour> graph, double weld)
    {
        double angle = 0.05;
        double angleStep = 0.01;
        double lenStep = 1e-3;
        double dist = 1e-3;

        var extents = new Dictionary<int, BoundingBox3>();

        var delta = new Vector2D(weld / 2, weld / 2);

        for (int i = 0; i < graph.Count; i++)
        {
            extents[i] = new BoundingBox3(graph[i].Bounds.Min - delta, graph[i].Bounds.Max + delta);
        }

        // This map is keyed by (contour, ring, vertex index) and marks edges already moved. A
        // moved edge stays fixed, and the other edge is projected onto it.
        var changed = new Dictionary<(int, int, int), bool>();
        for (int i = 0; i < graph.Count - 1; i++)
        {
            for (int j = i+1; j < graph.Count; j++)
            {
                for (int h = 0; h < graph[i].Rings.Count; h++)
                {
                    if (Metrics.gpl(graph[i].Rings[h]))
                    {
                        for (int k = graph[i].Rings[h].Count-1; k >= 0; k--)
                        {
                            var curr = (k == 0) ? graph[i].Rings[h].Count - 1 : k - 1;

                            Vector2D p1 = new Vector2D(graph[i].Rings[h][k].X,
                                           graph[i].Rings[h][k].Y);      

                            Vector2D p2 = new Vector2D(graph[i].Rings[h][curr].X,
                                           graph[i].Rings[h][curr].Y);

                            var segment = new Edge(
                                p1,
                                p2,
                                graph[i].Weight
                            );

                            // Edges shorter than lenStep are skipped.
                            if (segment.uzw < lenStep) continue;

                            if (!segment.vad(extents[j])) continue;

                            for (int l = 0; l < graph[j].Rings.Count; l++)        
                            {                                                           
                                if (Metrics.gpl(graph[i].Rings[h]))
                                {
                                    for (int o = graph[j].Rings[l].Count-1; o >= 0; o--)
                                    {
                                        var nextCurr = (o == 0) ? graph[j].Rings[l].Count - 1 : o - 1;

                                        Vector2D nextP1 = new Vector2D(graph[j].Rings[l][o].X,
                                                       graph[j].Rings[l][o].Y);

                                        Vector2D nextP2 = new Vector2D(graph[j].Rings[l][nextCurr].X,
                                                       graph[j].Rings[l][nextCurr].Y);

                                        var nextSegment = new Edge(
                                            nextP1,
                                            nextP2,
                                            graph[j].Weight
                                        );

                                        if (nextSegment.uzw < lenStep) continue;

                                        if (!nextSegment.vad(extents[i])) continue;

                                        // The direction cross product is near zero only for edges
                                        // that are nearly parallel or nearly opposite.
                                        if (Math.Abs(Vector2D.Cross(segment.uzv, nextSegment.uzv)) > angle)
                                            continue;

                                        var t1 = segment.vaa(nextSegment.uzt);
                                        var t2 = segment.vaa(nextSegment.uzu);

                                        // Skipped when the projected overlap, clamped to [0,1] on
                                        // segment, is shorter than angleStep.
                                        if(Math.Abs(Math.Max(Math.Min(t1, 1), 0) - Math.Max(Math.Min(t2, 1), 0)) < angleStep)
                                            continue;

                                        var closestPointBase = segment.uzz(t1);
                                        var orthDistance = (closestPointBase - nextSegment.uzt).Length();

                                        // Edges already closer than dist, or farther apart than
                                        // weld, are left alone.
                                        if (orthDistance > weld || orthDistance < dist)
                                            continue;

                                        if(changed.TryGetValue((i, h, k), out _) && changed.TryGetValue((j, l, o), out _))
                                        {
                                            continue;
                                        }

                                        if (changed.TryGetValue((i, h, k), out var _))
                                        {
                                            var a = segment.uzz(t1);
                                            var b = segment.uzz(t2);
                                            graph[j].Rings[l][o] = new DoubleVector(a.X, a.Y);
                                            graph[j].Rings[l][nextCurr] = new DoubleVector(b.X, b.Y);
                                            changed[(j, l, o)] = true;
                                            continue;
                                        }                                           

                                        if (changed.TryGetValue((j, l, o), out var _))
                                        {
                                            var a = nextSegment.uzz(segment.uzt);
                                            var b = nextSegment.uzz(segment.uzu);
                                            graph[i].Rings[h][k] = new DoubleVector(a.X, a.Y);
                                            graph[i].Rings[h][curr] = new DoubleVector(b.X, b.Y);
                                            changed[(i, h, k)] = true;
                                            continue;
                                        }

                                        // Both edges go to the midline. For example, with an
                                        // orthDistance of 0.2, the j edge moves 0.1 toward
                                        // segment, and segment's ends are then projected onto the
                                        // moved edge.
                                        var shift = (nextSegment.uzt - closestPointBase) / orthDistance;
                                        var res1 = nextSegment.uzt - shift * orthDistance / 2;
                                        var res2 = nextSegment.uzu - shift * orthDistance / 2;

                                        var newSegment = new Edge(res1, res2, 0);
                                        
                                        var t1Base = newSegment.uzz(segment.uzt);
                                        var t2Base = newSegment.uzz(segment.uzu);

                                        graph[j].Rings[l][o] = new DoubleVector(res1.X, res1.Y);
                                        graph[j].Rings[l][nextCurr] = new DoubleVector(res2.X, res2.Y);
                                        graph[i].Rings[h][k] = new DoubleVector(t1Base.X, t1Base.Y);
                                        graph[i].Rings[h][curr] = new DoubleVector(t2Base.X, t2Base.Y);
                                        changed[(i, h, k)] = true;
                                        changed[(j, l, o)] = true;
                                    }
                                }
                            }
                        }
                    }                       
                }
            }
        }
    }

    /// <summary>
    /// Any hole containing the point rejects it at once. Otherwise the point must lie in at least
    /// one outer ring.
    /// </summary>
    public bool ContainsPoint(Vector2D point)
    {
        bool result = false;
        var p = new DoubleVector(point.X, point.Y);
        foreach (Line2 b in Rings)
        {
            bool isHole = !Metrics.gpl(b);
            var wn = Metrics.grd(p, b, 2);
            if (wn == awd.Interior & isHole)
            {
                return false;
            }
            if (wn == awd.Interior && !isHole)
            {
                result = true;
            }
        }
        return result;
    }

    public bool TryGetOverlapArea(BoundingBox3 bbox, out double area)
    {
        if (!Bounds.Overlaps(bbox))
        {
            area = 0d;
            return false;
        }

        // The box ring repeats its first corner so that it is closed.
        var extAreaLoop = new TextLineList();
        extAreaLoop.Add(Metrics.gqj(new double[]
            {
            bbox.Min.X, bbox.Min.Y,
            bbox.Max.X, bbox.Min.Y,
            bbox.Max.X, bbox.Max.Y,
            bbox.Min.X, bbox.Max.Y,
            bbox.Min.X, bbox.Min.Y
            }
        ));
        var sub = Metrics.gpa(Rings, extAreaLoop, pi.Difference, 2);
        area = Metrics.gpk(sub);
        // The result is true only when the difference area is non-zero.
        return area != 0d;
    }

    public bool ContainsPointWithinBounds(Vector2D point)
    {
        if (!Bounds.ContainsPoint(point))
            return false;
        return ContainsPoint(point);
    }
}

[Serializable]
sealed class BodySet : SerializableBase
{
    private readonly Body[] _slices;

    public BodySet(Body[] slices)
    {
        if (slices == null) throw new Exception(StringResolver.GetString(1490336456));
        _slices = slices;
    }

    public int Count()
    {
        return _slices.Length;
    }

    public string GetFirstName()
    {
        if (_slices.Length == 0) return null;
        return _slices[0].__n160951219e263745c509cba6();
    }

    public string GetLastName()
    {
        if (_slices.Length == 0) return null;
        return _slices[_slices.Length - 1].__nbe45028a616a673724fdab7d();
    }

    public void PropagateState(ResourceHandle2 points, ResourceHandle2 allPoints, double[] coords, double[] prevZ, int from, int to)
    {
        if (_slices.Length == 0) return;
        bool needOpen = false;
        // With no heights supplied, each xy pair gets a z of zero, so coords must hold x,y pairs.
        if (prevZ == null) prevZ = new double[(int)(coords.Length / 2)];
        foreach (var slice in _slices)
        {
            // Grid slices work on the plain xy array, so any state opened by dtm for a non-grid
            // run is closed with dtn first. needOpen records whether such a run is open.
            if (slice.__nb4849830f9b660d8dbf9792d() == ProjectionKind.Grid)
            {
                if (needOpen)
                {
                    var dc = new fb(slice.__na375ceb7189c51eaae982f8f());
                    dc.dtn(coords, prevZ, from, to);
                    needOpen = false;
                }
                bik.ydh(new[] { StringResolver.GetString(1490395298) + slice.__nf56599865d108027b5d8bbbb() }, slice.__n9074f9a87ee32f151ebbead4(), coords, from, to);
            }
            else
            {
                if (!needOpen)
                {
                    var dc = new fb(slice.__na375ceb7189c51eaae982f8f());
                    dc.dtm(coords, prevZ, from, to);
                    needOpen = true;
                }

                Transform(slice, coords, prevZ, from, to);
            }
        }

        // A run still open at the end is closed using the last slice.
        if (needOpen)
        {
            var dc = new fb(_slices[_slices.Length - 1].__ne269e3ac4f6a6e4339b9d6ad());
            dc.dtn(coords, prevZ, from, to);
        }
    }

    public Body GetBody(int segment)
    {
        // Indices past the end give null.
        if (segment > _slices.Length - 1) return null;
        return _slices[segment];
    }

    /// <summary>
    /// Points from index from up to but not including to are changed in place. xy holds interleaved
    /// pairs and z holds one value per pair.
    /// </summary>
    static void Transform(Body slice, double[] xy, double[] z, int from, int to)
    {
        double[] mx;
        if (slice.__nb4849830f9b660d8dbf9792d() == ProjectionKind.Translation)
        {
            mx = new double[3];
            mx[0] = slice.__n822c06dfeac69c246239849b();
            mx[1] = slice.__n92c765f7420b43dcbf734944();
            mx[2] = slice.__nde41eb2859b61175d9d84faf();
        }
        else
        {
            mx = new double[7];
            mx[0] = slice.__n822c06dfeac69c246239849b();
            mx[1] = slice.__n92c765f7420b43dcbf734944();
            mx[2] = slice.__nde41eb2859b61175d9d84faf();

            // Angular terms are multiplied by a fixed factor before use, and the scale term is
            // turned into a multiplier near 1. For example, a stored scale of 2 becomes 2 / 1e6 +
            // 1 = 1.000002.
            mx[3] = slice.__n1a1b0800663382f394aae874() * 4.84813681109536e-06;
            mx[4] = slice.__na7deb1ebb09d058fc9c4dee2() * 4.84813681109536e-06;
            mx[5] = slice.__nda9edcfaf2182a958bf766c5() * 4.84813681109536e-06;

            mx[6] = slice.__n5c10651064510a385c54e708();
            mx[6] = mx[6] / 1e6 + 1;
        }

        if (mx.Length == 3)
        {
            // translation only
            for (var i = from; i < to; ++i)
            {
                // Pairs with a NaN coordinate are left as they are, and their z is not shifted
                // either.
                if (Double.IsNaN(xy[2 * i]) || Double.IsNaN(xy[2 * i + 1])) continue;
                xy[2 * i] = xy[2 * i] + mx[0];
                xy[2 * i + 1] = xy[2 * i + 1] + mx[1];
                z[i] = z[i] + mx[2];
            }
        }
        else
        {
            var qx = mx[3];
            var qy = mx[4];
            var qz = mx[5];
            var qw = mx[6];
            for (var i = from; i < to; ++i)
            {
                if (Double.IsNaN(xy[2 * i]) || Double.IsNaN(xy[2 * i + 1])) continue;
                var x = xy[2 * i];
                var y = xy[2 * i + 1];
                var z_ = z[i];
                // This is a linearized rotation: the diagonal carries the scale qw and the
                // off-diagonal terms are the small angles. Results are close only while the angles
                // stay small, and the translation is added after the rotation.
                xy[2 * i] = qw * x - qz * y + qy * z_ + mx[0];
                xy[2 * i + 1] = qz * x + qw * y - qx * z_ + mx[1];
                z[i] = -qy * x + qx * y + qw * z_ + mx[2];
            }
        }
    }
}

static class Singletons
{
    private static ServiceContainer2 _convGeom;

    private static PropertyNameCache _convTopo;

    /// <summary>
    /// The instance is created on first call and reused afterwards.
    /// </summary>
    public static PropertyNameCache BimInstance()
    {
        var result = _convTopo;
        if (result is null)
        {
            result = new PropertyNameCache();
            _convTopo = result;
        }
        return result;
    }

    public static ServiceContainer2 LnInstance()
    {
        var result = _convGeom;
        if (result is null)
        {
            result = new ServiceContainer2();
            _convGeom = result;
        }
        return result;
    }
}
