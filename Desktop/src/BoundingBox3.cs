/*
 * Box held as Min and Max corners, grown by Expand, scaled about its center, tested for overlap
 * and containment, intersected, parsed from and formatted to text, and copied. A new box starts
 * inverted, so the first Expand sets both corners to that point, and IsValid stays false until
 * then.
 */
using System;
using System.Collections.Generic;


// AABB: Axis-Aligned Bounding Box
public sealed class BoundingBox3 : ICloneable, IEquatable<BoundingBox3>
{
    /// <summary>
    /// Min starts at +float.MaxValue and Max at -float.MaxValue, so Size is negative until the box
    /// is expanded.
    /// </summary>
    public Vector2D Min = new Vector2D(float.MaxValue, float.MaxValue);
    public Vector2D Max = new Vector2D(-float.MaxValue, -float.MaxValue);



    public BoundingBox3() { }
    /// <summary>
    /// Expects four numbers in the order MinX, MinY, MaxX, MaxY. Split keeps empty entries, so each
    /// pair must be separated by exactly one space or comma. Fewer than four parts throws.
    /// </summary>
    public BoundingBox3(string serializedBox)
    {
        string[] parts = serializedBox.Split(new char[] { ' ', ',' });
        Min.X = double.Parse(parts[0], InvariantFormats.InvariantCulture2);
        Min.Y = double.Parse(parts[1], InvariantFormats.InvariantCulture2);
        Max.X = double.Parse(parts[2], InvariantFormats.InvariantCulture2);
        Max.Y = double.Parse(parts[3], InvariantFormats.InvariantCulture2);
    }
    /// <summary>
    /// Builds new vectors from the given coordinates rather than storing the arguments.
    /// </summary>
    public BoundingBox3(Vector2D min, Vector2D max)
    {
        Min = new Vector2D(min.X, min.Y);
        Max = new Vector2D(max.X, max.Y);
    }



    public Vector2D Center() => (Min + Max) * 0.5;
    public Vector2D Size() => new Vector2D(Max.X - Min.X, Max.Y - Min.Y);
    public double MaxSide() => Math.Max(Size().X, Size().Y);
    public double MinSide() => Math.Min(Size().X, Size().Y);



    /// <summary>
    /// Corners run around the perimeter starting at Min: (MinX,MinY), (MaxX,MinY), (MaxX,MaxY),
    /// (MinX,MaxY).
    /// </summary>
    public List<Vector2D> Corners()
    {
        List<Vector2D> corners = new List<Vector2D>();
        corners.Add(Min);
        corners.Add(new Vector2D(Max.X, Min.Y));
        corners.Add(Max);
        corners.Add(new Vector2D(Min.X, Max.Y));
        return corners;
    }



    /// <summary>
    /// Every coordinate difference must fall below a tiny fixed threshold, so in practice the boxes
    /// must match almost exactly.
    /// </summary>
    public bool Equals(BoundingBox3 other)
    {
        if (other == null) return false;
        bool minX = Math.Abs(other.Min.X - Min.X) < 2.802596928649634E-45;
        bool minY = Math.Abs(other.Min.Y - Min.Y) < 2.802596928649634E-45;
        bool maxX = Math.Abs(other.Max.X - Max.X) < 2.802596928649634E-45;
        bool maxY = Math.Abs(other.Max.Y - Max.Y) < 2.802596928649634E-45;
        return minX & minY & maxX & maxY;
    }

    /// <summary>
    /// A zero-size box with Min equal to Max counts as valid. The initial inverted box does not.
    /// </summary>
    public bool IsValid() => Min.X <= Max.X && Min.Y <= Max.Y;



    public override string ToString()
    {
        // The format and separator strings come from StringResolver. ToFormattedString uses the
        // same separator but a different format.
        string format = StringResolver.GetString(1490407623);
        string separator = StringResolver.GetString(1490414984);
        return string.Concat(new string[] {
            Min.X.ToString(format, InvariantFormats.InvariantCulture2), separator,
            Min.Y.ToString(format, InvariantFormats.InvariantCulture2), separator,
            Max.X.ToString(format, InvariantFormats.InvariantCulture2), separator,
            Max.Y.ToString(format, InvariantFormats.InvariantCulture2) });
    }
    public string ToFormattedString()
    {
        string format = StringResolver.GetString(1490407645);
        string separator = StringResolver.GetString(1490414984);
        return string.Concat(new string[] {
            Min.X.ToString(format, InvariantFormats.InvariantCulture2), separator,
            Min.Y.ToString(format, InvariantFormats.InvariantCulture2), separator,
            Max.X.ToString(format, InvariantFormats.InvariantCulture2), separator,
            Max.Y.ToString(format, InvariantFormats.InvariantCulture2) });
    }



    /// <summary>
    /// Grows this box to the union of both boxes.
    /// </summary>
    public void Expand(BoundingBox3 box) {
        Min.X = Math.Min(Min.X, box.Min.X); Min.Y = Math.Min(Min.Y, box.Min.Y);
        Max.X = Math.Max(Max.X, box.Max.X); Max.Y = Math.Max(Max.Y, box.Max.Y);
    }
    public void Expand(Vector2D point) {
        Min.X = Math.Min(Min.X, point.X); Max.X = Math.Max(Max.X, point.X);
        Min.Y = Math.Min(Min.Y, point.Y); Max.Y = Math.Max(Max.Y, point.Y);
    }
    public void Expand(double x, double y) {
        Min.X = Math.Min(Min.X, x); Max.X = Math.Max(Max.X, x);
        Min.Y = Math.Min(Min.Y, y); Max.Y = Math.Max(Max.Y, y);
    }
    public void Expand(IEnumerable<Vector2D> points) {
        foreach (var point in points) { Expand(point); }
    }
    /// <summary>
    /// Float2 coordinates are widened to double before comparing.
    /// </summary>
    public void Expand(IEnumerable<Float2> points) {
        foreach (var point in points)
        {
            Min.X = Math.Min(Min.X, (double)point.X); Max.X = Math.Max(Max.X, (double)point.X);
            Min.Y = Math.Min(Min.Y, (double)point.Y); Max.Y = Math.Max(Max.Y, (double)point.Y);
        }
    }

    /// <summary>
    /// Center is read once before either corner moves, so both corners scale about the original
    /// center.
    /// </summary>
    public void Scale(double factor)
    {
        Vector2D center = Center();
        // Example: (0,0)-(2,2) scaled by 2 has center (1,1) and becomes (-1,-1)-(3,3). A negative
        // factor swaps which corner is smaller, leaving IsValid false.
        Min = (Min - center) * factor + center;
        Max = (Max - center) * factor + center;
    }



    public bool Overlaps(BoundingBox3 box)
    {
        // Strict comparisons: boxes that only touch do not overlap, so (0,0)-(1,1) and (1,0)-(2,1)
        // give false.
        return Min.X < box.Max.X && Max.X > box.Min.X &&
               Min.Y < box.Max.Y && Max.Y > box.Min.Y;
    }
    public static BoundingBox3 Intersection(BoundingBox3 first, BoundingBox3 second)
    {
        // For disjoint boxes the result has Min beyond Max, which IsValid reports as invalid.
        return new BoundingBox3(
            new Vector2D(Math.Max(first.Min.X, second.Min.X), Math.Max(first.Min.Y, second.Min.Y)),
            new Vector2D(Math.Min(first.Max.X, second.Max.X), Math.Min(first.Max.Y, second.Max.Y)));
    }
    public bool ContainsBox(BoundingBox3 box)
    {
        // Bounds are inclusive, so a box equal to this one is contained.
        return Min.X <= box.Min.X && Max.X >= box.Max.X &&
               Min.Y <= box.Min.Y && Max.Y >= box.Max.Y;
    }
    public bool ContainsPoint(Vector2D point)
    {
        // Points on the border count as inside, which ClipToBox relies on when classifying
        // endpoints.
        return point.X >= Min.X && point.X <= Max.X &&
               point.Y >= Min.Y && point.Y <= Max.Y;
    }



    public BoundingBox3 Copy()
    {
        // Copy and Clone return a new box with the same corner values.
        BoundingBox3 result = new BoundingBox3();
        result.Max = Max;
        result.Min = Min;
        return result;
    }
    object ICloneable.Clone()
    {
        return Copy();
    }
}
