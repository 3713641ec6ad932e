using System;
using System.Collections.Generic;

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
                            if (segment.Length < lenStep) continue;

                            if (!segment.Touches(extents[j])) continue;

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

                                        if (nextSegment.Length < lenStep) continue;

                                        if (!nextSegment.Touches(extents[i])) continue;

                                        // The direction cross product is near zero only for edges
                                        // that are nearly parallel or nearly opposite.
                                        if (Math.Abs(Vector2D.Cross(segment.Direction, nextSegment.Direction)) > angle)
                                            continue;

                                        var t1 = segment.ProjectParameter(nextSegment.Start);
                                        var t2 = segment.ProjectParameter(nextSegment.End);

                                        // Skipped when the projected overlap, clamped to [0,1] on
                                        // segment, is shorter than angleStep.
                                        if(Math.Abs(Math.Max(Math.Min(t1, 1), 0) - Math.Max(Math.Min(t2, 1), 0)) < angleStep)
                                            continue;

                                        var closestPointBase = segment.PointAt(t1);
                                        var orthDistance = (closestPointBase - nextSegment.Start).Length();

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
                                            var a = segment.PointAt(t1);
                                            var b = segment.PointAt(t2);
                                            graph[j].Rings[l][o] = new DoubleVector(a.X, a.Y);
                                            graph[j].Rings[l][nextCurr] = new DoubleVector(b.X, b.Y);
                                            changed[(j, l, o)] = true;
                                            continue;
                                        }                                           

                                        if (changed.TryGetValue((j, l, o), out var _))
                                        {
                                            var a = nextSegment.Project(segment.Start);
                                            var b = nextSegment.Project(segment.End);
                                            graph[i].Rings[h][k] = new DoubleVector(a.X, a.Y);
                                            graph[i].Rings[h][curr] = new DoubleVector(b.X, b.Y);
                                            changed[(i, h, k)] = true;
                                            continue;
                                        }

                                        // Both edges go to the midline. For example, with an
                                        // orthDistance of 0.2, the j edge moves 0.1 toward
                                        // segment, and segment's ends are then projected onto the
                                        // moved edge.
                                        var shift = (nextSegment.Start - closestPointBase) / orthDistance;
                                        var res1 = nextSegment.Start - shift * orthDistance / 2;
                                        var res2 = nextSegment.End - shift * orthDistance / 2;

                                        var newSegment = new Edge(res1, res2, 0);
                                        
                                        var t1Base = newSegment.Project(segment.Start);
                                        var t2Base = newSegment.Project(segment.End);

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
            if (wn == RingLocation.Interior & isHole)
            {
                return false;
            }
            if (wn == RingLocation.Interior && !isHole)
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
        extAreaLoop.Add(Metrics.MakeRing(new double[]
            {
            bbox.Min.X, bbox.Min.Y,
            bbox.Max.X, bbox.Min.Y,
            bbox.Max.X, bbox.Max.Y,
            bbox.Min.X, bbox.Max.Y,
            bbox.Min.X, bbox.Min.Y
            }
        ));
        var sub = Metrics.Merge(Rings, extAreaLoop, Operation.Intersection, 2);
        area = Metrics.gpk(sub);
        // The result is true only when the overlap area is non-zero.
        return area != 0d;
    }

    public bool ContainsPointWithinBounds(Vector2D point)
    {
        if (!Bounds.ContainsPoint(point))
            return false;
        return ContainsPoint(point);
    }
}
