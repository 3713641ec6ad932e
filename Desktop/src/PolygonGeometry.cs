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
