using System;

/// <summary>
/// A contour's edge from Start to End, carrying the contour's weight (Flag). Parameters run along the edge: 0 at
/// Start, 1 at End.
/// </summary>
public sealed class Edge
{
    public Vector2D Start;
    public Vector2D End;
    public uint Flag;
    /// <summary>Unit direction from Start to End.</summary>
    public Vector2D Direction;
    public double Length;

    public Edge(Vector2D start, Vector2D end, uint flag)
    {
        Start = start;
        End = end;
        Flag = flag;
        Length = (end - start).Length();
        Direction = (end - start) / Length;
    }

    /// <summary>Parameter of the point's projection onto the edge's line (not clamped).</summary>
    public double ProjectParameter(Vector2D point) => Vector2D.Dot(point - Start, End - Start) / (Length * Length);

    public Vector2D PointAt(double parameter) => Start + (End - Start) * parameter;

    /// <summary>The point's projection onto the edge's line.</summary>
    public Vector2D Project(Vector2D point) => PointAt(ProjectParameter(point));

    /// <summary>True when the edge's own bounds overlap the box.</summary>
    public bool Touches(BoundingBox3 box)
    {
        return Math.Min(Start.X, End.X) <= box.Max.X && Math.Max(Start.X, End.X) >= box.Min.X &&
               Math.Min(Start.Y, End.Y) <= box.Max.Y && Math.Max(Start.Y, End.Y) >= box.Min.Y;
    }

    /// <summary>
    /// True when both ends of other lie within tolerance of this edge's line and their parameters (start, end) span
    /// a stretch that meets this edge.
    /// </summary>
    public bool Overlaps(Edge other, out double start, out double end, double tolerance)
    {
        start = ProjectParameter(other.Start);
        end = ProjectParameter(other.End);
        if ((PointAt(start) - other.Start).Length() > tolerance || (PointAt(end) - other.End).Length() > tolerance)
        {
            return false;
        }
        return Math.Max(start, end) >= 0 && Math.Min(start, end) <= 1;
    }
}
