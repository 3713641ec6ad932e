/*
 * Represents a 2D segment by its endpoints plus a unit normal and offset, so SignedDistance and
 * SideFlag can tell which side of the segment's line a point is on and return the flag stored for
 * that side. Intersection, box-crossing and box-clipping tests build on those fields, and ToRecord
 * packs the normal, offset and flags into a float struct. BuildEdges turns Edge values into
 * segments: it groups nearly parallel edges, clusters overlapping ones, splits each cluster at
 * every endpoint, and emits one segment per piece, flagged by the edges that cover it.
 */
using System;
using System.Collections.Generic;
using System.Linq;


public sealed class BoundarySegment
{
    /// <summary>
    /// After construction Start is the endpoint with the smaller X, or the smaller Y when both X
    /// values are equal.
    /// </summary>
    public Vector2D Start;
    public Vector2D End;
    /// <summary>
    /// Describe the supporting line, with SignedDistance = normal·point + offset. Start and End are
    /// public fields, so assigning them later leaves these describing the old line.
    /// </summary>
    private Vector2D normal;
    private double offset;
    /// <summary>
    /// StartFlag belongs to the negative side of the line and EndFlag to the zero-or-positive side,
    /// as read by SideFlag.
    /// </summary>
    public uint StartFlag;
    public uint EndFlag;

    /// <summary>
    /// The direction is made to point toward +X, or toward +Y when vertical. When the endpoints are
    /// reversed, the flags are swapped too: the normal flips, so the swap keeps each flag on the
    /// same geometric side. Start and end must differ, because the length divides both the offset
    /// and the normal.
    /// </summary>
    public BoundarySegment(Vector2D start, Vector2D end, uint startFlag, uint endFlag)
    {
        Vector2D direction = end - start;
        double length = direction.Length();
        if (direction.X > 0 || direction.X == 0 && direction.Y > 0)
        {
            StartFlag = startFlag;
            EndFlag = endFlag;
            offset = Vector2D.Cross(start, end) / length;
            Start = start;
            End = end;
        }
        else
        {
            direction = -direction;
            StartFlag = endFlag;
            EndFlag = startFlag;
            offset = Vector2D.Cross(end, start) / length;
            Start = end;
            End = start;
        }
        // The normal is the direction turned a quarter turn and scaled to unit length. Example:
        // (0,0)→(2,0) gives normal (0,1) and offset 0, so SignedDistance((1,3)) is 3.
        normal = new Vector2D(-direction.Y, direction.X) / length;
    }

    public double SignedDistance(Vector2D point) => Vector2D.Dot(normal, point) + offset;

    /// <summary>
    /// A point exactly on the line has distance 0 and gets EndFlag.
    /// </summary>
    public uint SideFlag(Vector2D point) => SignedDistance(point) < 0 ? StartFlag : EndFlag;

    /// <summary>
    /// Solves for t, the fraction along this segment, and u, the fraction along other. A hit needs
    /// t in [0,1], and also u in [0,1] unless infinite is set, in which case other acts as an
    /// unbounded line. Example: (0,0)→(2,0) against (1,-1)→(1,1) gives t = 0.5, u = 0.5 and point
    /// (1,0).
    /// </summary>
    public bool IntersectSegment(BoundarySegment other, out Vector2D point, out bool collinear, bool infinite)
    {
        Vector2D toOther = other.Start - Start;
        Vector2D direction = End - Start;
        Vector2D otherDirection = other.End - other.Start;
        double crossDirection = Vector2D.Cross(toOther, direction);
        double crossOther = Vector2D.Cross(toOther, otherDirection);
        double denominator = Vector2D.Cross(direction, otherDirection);
        point = Vector2D.Zero();
        // Collinear here means the lines are parallel and other.Start lies on this segment's line;
        // the overlap test then only checks that other.Start falls between Start and End on some axis.
        collinear = denominator == 0 && crossDirection == 0;
        if (collinear)
        {
            if ((other.Start.X - Start.X < 0) != (other.Start.X - End.X < 0) ||
                (other.Start.Y - Start.Y < 0) != (other.Start.Y - End.Y < 0))
            {
                // The reported point is this segment's Start, not the location of the overlap.
                point = Start;
                return true;
            }
            return false;
        }
        // These lines are parallel but do not share a line, so they cannot meet.
        if (denominator == 0)
        {
            return false;
        }
        double t = crossOther / denominator;
        double u = crossDirection / denominator;
        // The point is written even when t or u falls outside its range and false is returned.
        point = Start + direction * t;
        return 0 <= t && t <= 1 && (infinite || 0 <= u && u <= 1);
    }

    public bool CrossesBox(BoundingBox3 box)
    {
        // Each corner of the box is marked by whether it lies on the zero-or-positive side of the
        // line.
        bool[] sides = new bool[]
        {
            SignedDistance(box.Min) >= 0,
            SignedDistance(new Vector2D(box.Min.X, box.Max.Y)) >= 0,
            SignedDistance(box.Max) >= 0,
            SignedDistance(new Vector2D(box.Max.X, box.Min.Y)) >= 0
        };
        bool allSameSide = true;
        for (int i = 1; i < 4; i++)
        {
            if (sides[i] != sides[0])
            {
                allSameSide = false;
                break;
            }
        }
        // If all four corners share a side, the unbounded line misses the box entirely.
        if (allSameSide)
        {
            return false;
        }
        // The line passes through the box, but the segment may stop short of it. This rejects
        // segments whose endpoints both lie beyond the same box side.
        if (Start.X > box.Max.X && End.X > box.Max.X ||
            Start.X < box.Min.X && End.X < box.Min.X ||
            Start.Y > box.Max.Y && End.Y > box.Max.Y ||
            Start.Y < box.Min.Y && End.Y < box.Min.Y)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// If both endpoints are inside, the segment is returned unchanged. Otherwise the segment is
    /// tested against the four box edges, and the out flags report which original endpoints were
    /// inside.
    /// </summary>
    public bool ClipToBox(BoundingBox3 box, out Vector2D clipStart, out Vector2D clipEnd, out bool startInside, out bool endInside)
    {
        startInside = box.ContainsPoint(Start);
        endInside = box.ContainsPoint(End);
        if (startInside & endInside)
        {
            clipStart = Start;
            clipEnd = End;
            return true;
        }
        bool found = false;
        // The box edges go through the constructor, so they are re-oriented like any segment.
        // Their flags of 0 are never read here.
        BoundarySegment bottom = new BoundarySegment(box.Min, new Vector2D(box.Max.X, box.Min.Y), 0u, 0u);
        BoundarySegment top = new BoundarySegment(new Vector2D(box.Min.X, box.Max.Y), box.Max, 0u, 0u);
        BoundarySegment left = new BoundarySegment(box.Min, new Vector2D(box.Min.X, box.Max.Y), 0u, 0u);
        BoundarySegment right = new BoundarySegment(box.Max, new Vector2D(box.Max.X, box.Min.Y), 0u, 0u);
        bool collinear;
        if (startInside | endInside)
        {
            // With one endpoint inside, that endpoint is kept and the first edge hit, in the order
            // bottom, top, left, right, supplies clipEnd. If the segment lies along that edge, the
            // whole box edge is returned instead.
            clipStart = startInside ? Start : End;
            if (IntersectSegment(bottom, out clipEnd, out collinear, false))
            {
                if (collinear)
                {
                    clipStart = bottom.Start;
                    clipEnd = bottom.End;
                }
                return true;
            }
            if (IntersectSegment(top, out clipEnd, out collinear, false))
            {
                if (collinear)
                {
                    clipStart = top.Start;
                    clipEnd = top.End;
                }
                return true;
            }
            if (IntersectSegment(left, out clipEnd, out collinear, false))
            {
                if (collinear)
                {
                    clipStart = left.Start;
                    clipEnd = left.End;
                }
                return true;
            }
            if (IntersectSegment(right, out clipEnd, out collinear, false))
            {
                if (collinear)
                {
                    clipStart = right.Start;
                    clipEnd = right.End;
                }
                return true;
            }
        }
        else
        {
            // With both endpoints outside, each hit fills the next slot, and the first two slots
            // become the clipped ends. The result is true if any edge was hit.
            int count = 0;
            Vector2D[] hits = new Vector2D[4];
            if (IntersectSegment(bottom, out hits[count], out collinear, false))
            {
                count++;
                found = true;
            }
            if (IntersectSegment(top, out hits[count], out collinear, false))
            {
                count++;
                found = true;
            }
            if (IntersectSegment(left, out hits[count], out collinear, false))
            {
                count++;
                found = true;
            }
            if (IntersectSegment(right, out hits[count], out collinear, false))
            {
                count++;
                found = true;
            }
            clipStart = hits[0];
            clipEnd = hits[1];
        }
        return found;
    }

    public EdgeRecord ToRecord()
    {
        // Point carries the unit normal, not a position. Both the normal and the offset are
        // narrowed from double to float.
        EdgeRecord record = default(EdgeRecord);
        record.Point = normal.ToFloatPoint();
        record.Offset = (float)offset;
        record.StartFlag = StartFlag;
        record.EndFlag = EndFlag;
        return record;
    }

    /// <summary>
    /// Flags are assigned so that each emitted piece carries the flags of the edges covering it.
    /// Where a piece has only one covering edge, defaultFlag stands for the other side.
    /// </summary>
    public static List<BoundarySegment> BuildEdges(List<Edge> edges, uint defaultFlag, double tolerance)
    {
        // parameterTolerance widens each edge's 0 to 1 parameter range when deciding which points
        // it covers. parallelTolerance bounds the cross product of directions treated as parallel.
        double parameterTolerance = 0.001;
        double parallelTolerance = 0.05;
        List<BoundarySegment> result = new List<BoundarySegment>();
        Dictionary<Vector2D, List<int>> directionGroups = new Dictionary<Vector2D, List<int>>();

        for (int i = 0; i < edges.Count; i++)
        {
            bool isNewDirection = true;
            Edge edge = edges[i];
            // An edge joins the first group whose key direction gives an absolute cross product
            // below the tolerance, so opposite directions group together.
            foreach (Vector2D direction in directionGroups.Keys)
            {
                if (Math.Abs(Vector2D.Cross(edge.Direction, direction)) < parallelTolerance)
                {
                    directionGroups[direction].Add(i);
                    isNewDirection = false;
                    break;
                }
            }
            if (isNewDirection)
            {
                // The first edge of each new direction becomes the key that later edges are
                // compared against.
                directionGroups[edge.Direction] = new List<int> { i };
            }
        }

        List<List<int>> clusters = new List<List<int>>();
        foreach (KeyValuePair<Vector2D, List<int>> group in directionGroups)
        {
            if (group.Value.Count > 1)
            {
                int nextCluster = 0;
                Dictionary<int, List<int>> groupClusters = new Dictionary<int, List<int>>();
                // This is a single pass: an edge joins the first cluster holding any member it
                // overlaps. Clusters are never merged afterward.
                foreach (int index in group.Value)
                {
                    bool isNewCluster = true;
                    foreach (int clusterKey in groupClusters.Keys)
                    {
                        foreach (int member in groupClusters[clusterKey])
                        {
                            if (edges[index].Overlaps(edges[member], out _, out _, tolerance))
                            {
                                groupClusters[clusterKey].Add(index);
                                isNewCluster = false;
                                break;
                            }
                        }
                        if (!isNewCluster)
                        {
                            break;
                        }
                    }
                    if (isNewCluster)
                    {
                        groupClusters[nextCluster++] = new List<int> { index };
                    }
                }
                clusters.AddRange(groupClusters.Values.ToList());
            }
            else
            {
                // An edge with no parallel partner is emitted as-is, with its own flag and
                // defaultFlag.
                Edge single = edges[group.Value[0]];
                result.Add(new BoundarySegment(single.Start, single.End, single.Flag, defaultFlag));
            }
        }

        foreach (List<int> cluster in clusters)
        {
            if (cluster.Count > 1)
            {
                ValueComparer comparer = new ValueComparer();
                // The set removes endpoints shared by several edges, so each split point appears
                // once.
                HashSet<Vector2D> pointSet = new HashSet<Vector2D>();
                foreach (int index in cluster)
                {
                    pointSet.Add(edges[index].Start);
                    pointSet.Add(edges[index].End);
                }
                List<Vector2D> points = pointSet.ToList();
                Edge reference = edges[cluster[0]];
                comparer.Values = new List<double>();
                foreach (Vector2D point in points)
                {
                    // Every point is projected onto the cluster's first edge, giving one common
                    // parameter to sort along.
                    comparer.Values.Add(reference.ProjectParameter(point));
                }
                List<int> order = Enumerable.Range(0, points.Count).ToList();
                order.Sort(new Comparison<int>(comparer.CompareValues));

                Dictionary<int, List<int>> pointEdges = new Dictionary<int, List<int>>();
                foreach (int pointIndex in order)
                {
                    pointEdges[pointIndex] = new List<int>();
                    foreach (int index in cluster)
                    {
                        double parameter = edges[index].ProjectParameter(points[pointIndex]);
                        // Records which edges reach each point, allowing for the tolerance at
                        // their ends.
                        if (parameter >= -parameterTolerance && parameter <= 1 + parameterTolerance)
                        {
                            pointEdges[pointIndex].Add(index);
                        }
                    }
                }

                for (int i = 0; i < order.Count - 1; i++)
                {
                    Vector2D segmentStart = points[order[i]];
                    Vector2D segmentEnd = points[order[i + 1]];
                    Vector2D step = segmentEnd - segmentStart;
                    step.Normalize();
                    // Edges that reach both ends of a piece cover it. Where none do, the gap
                    // produces no segment.
                    List<int> shared = pointEdges[order[i]].Intersect(pointEdges[order[i + 1]]).ToList();
                    if (shared.Count != 0)
                    {
                        int first = shared[0];
                        uint firstFlag = edges[first].Flag;
                        uint otherFlag = defaultFlag;
                        // With exactly two covering edges, the second edge's flag replaces
                        // defaultFlag. With three or more, only the first edge's flag is used.
                        if (shared.Count == 2)
                        {
                            otherFlag = edges[shared[1]].Flag;
                        }
                        // When the piece runs against the first edge's direction, the flags are
                        // swapped so that edge's flag stays on its own side.
                        if (step.Dot(edges[first].Direction) < 0)
                        {
                            result.Add(new BoundarySegment(segmentStart, segmentEnd, otherFlag, firstFlag));
                        }
                        else
                        {
                            result.Add(new BoundarySegment(segmentStart, segmentEnd, firstFlag, otherFlag));
                        }
                    }
                }
            }
            else
            {
                Edge single = edges[cluster[0]];
                result.Add(new BoundarySegment(single.Start, single.End, single.Flag, defaultFlag));
            }
        }
        return result;
    }

    /// <summary>
    /// Sorts point indices by their precomputed parameters. Values must be filled before Sort is
    /// called.
    /// </summary>
    private sealed class ValueComparer
    {
        public List<double> Values;

        internal int CompareValues(int first, int second)
        {
            return Values[first].CompareTo(Values[second]);
        }
    }

    /// <summary>
    /// Float copy of a segment's line and side flags, as produced by ToRecord.
    /// </summary>
    public struct EdgeRecord
    {
        public Float2 Point;
        public float Offset;
        public uint StartFlag;
        public uint EndFlag;
    }
}
