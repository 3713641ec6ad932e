using System;
using System.Collections.Generic;


// AABB: Axis-Aligned Bounding Box in 3-D, the twin of the 2-D BoundingBox3
public sealed class BoundingBox2
{
    /// <summary>
    /// Starts inverted (Min above Max) so the first Extend call sets both corners; IsValid is false
    /// until then.
    /// </summary>
    public Vector3 Min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
    public Vector3 Max = new Vector3(-float.MaxValue, -float.MaxValue, -float.MaxValue);



    public BoundingBox2() { }
    /// <summary>
    /// Expects six numbers "minX minY minZ maxX maxY maxZ" split on spaces or commas.
    /// </summary>
    public BoundingBox2(string serializedBox)
    {
        string[] parts = serializedBox.Split(new char[] { ' ', ',' });
        Min = new Vector3(double.Parse(parts[0], InvariantFormats.InvariantCulture2), double.Parse(parts[1], InvariantFormats.InvariantCulture2), double.Parse(parts[2], InvariantFormats.InvariantCulture2));
        Max = new Vector3(double.Parse(parts[3], InvariantFormats.InvariantCulture2), double.Parse(parts[4], InvariantFormats.InvariantCulture2), double.Parse(parts[5], InvariantFormats.InvariantCulture2));
    }
    public BoundingBox2(Vector3 min, Vector3 max)
    {
        Min = min;
        Max = max;
    }



    public Vector3 Center() => (Min + Max) * 0.5;
    /// <summary>
    /// The full size along each axis.
    /// </summary>
    public Vector3 GetExtent() => Max - Min;
    public double Volume() => GetExtent().X * GetExtent().Y * GetExtent().Z;
    public bool IsValid() => Min.X <= Max.X && Min.Y <= Max.Y && Min.Z <= Max.Z;



    /// <summary>
    /// Corner i takes Max.X when bit 4 is set, Max.Y for bit 2 and Max.Z for bit 1, so corner 0 is
    /// Min, 7 is Max, and corners 4, 2 and 1 lie one edge from corner 0 along X, Y and Z.
    /// </summary>
    public Vector3[] GetCorners()
    {
        Vector3[] corners = new Vector3[8];
        for (int i = 0; i < 8; i++)
        {
            corners[i] = new Vector3((i & 4) != 0 ? Max.X : Min.X, (i & 2) != 0 ? Max.Y : Min.Y, (i & 1) != 0 ? Max.Z : Min.Z);
        }
        return corners;
    }



    /// <summary>
    /// Extending by an empty box leaves this box unchanged because its Min and Max are the inverted
    /// extremes.
    /// </summary>
    public void Extend(BoundingBox2 box)
    {
        Min = Vector3.Min(Min, box.Min);
        Max = Vector3.Max(Max, box.Max);
    }
    public void Extend(Vector3 point)
    {
        Min = Vector3.Min(Min, point);
        Max = Vector3.Max(Max, point);
    }
    public void Extend(IEnumerable<Vector3> points)
    {
        foreach (var point in points) { Extend(point); }
    }
    public void Extend(IEnumerable<Vector34> points)
    {
        foreach (var point in points) { Extend(point.ToDouble()); }
    }

    /// <summary>
    /// A copy grown by margin on every side (a negative margin shrinks it).
    /// </summary>
    public BoundingBox2 Scaled(double margin)
    {
        Vector3 offset = new Vector3(margin, margin, margin);
        return new BoundingBox2(Min - offset, Max + offset);
    }
}
