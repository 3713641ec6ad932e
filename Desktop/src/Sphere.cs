/*
 * Tests a sphere against a line segment and against an axis-aligned box. The ray test measures
 * distance along the segment's direction, and the box test subtracts per-axis squared distances
 * from the squared radius.
 */
using Vortice.Mathematics;

public struct Sphere
{
    public Vector34 Center;
    public float Radius;

    /// <summary>
    /// Treats origin to end as a segment: true when the sphere is entered before the segment's
    /// length and left after its start. For center (0, 0, 5), radius 1 and a segment from 0 to (0,
    /// 0, 10): projection 5, distance² 0, half-chord 1, near 4, far 6, so it returns true.
    /// </summary>
    public bool IntersectsRay(Vector34 origin, Vector34 end)
    {
        var offset = Center - origin;
        var projection = offset.Dot(Vector34.Normalized(end - origin));
        var distanceSquared = offset.Dot(offset) - projection * projection;
        var discriminant = Radius * Radius - distanceSquared;
        if (discriminant < 0f)
        {
            return false;
        }

        var halfChord = (float)System.Math.Sqrt(discriminant);
        var near = projection - halfChord;
        var far = projection + halfChord;
        return near < origin.Distance(end) && far > 0f;
    }

    /// <summary>
    /// Subtracts the squared gap on each axis where the center lies outside the box. The strict
    /// &gt; 0 means touching counts as a miss: radius 2 with the center 2 past max.X and inside on
    /// Y and Z leaves 4 − 4 = 0, so it returns false.
    /// </summary>
    public bool IntersectsBox(BoundingBox2 box)
    {
        Vector3 center;
        double num;
        var min = box.Min;
        var max = box.Max;
        var rad = Radius;
        center = Center.ToDouble();
        System.Func<double, double> square = value => value * value;
        num = rad * rad;
        if (center.X < min.X)
        {
            num -= square(center.X - min.X);
        }
        else if (center.X > max.X)
        {
            num -= square(center.X - max.X);
        }

        if (center.Y < min.Y)
        {
            num -= square(center.Y - min.Y);
        }
        else if (center.Y > max.Y)
        {
            num -= square(center.Y - max.Y);
        }

        if (center.Z < min.Z)
        {
            num -= square(center.Z - min.Z);
        }
        else if (center.Z > max.Z)
        {
            num -= square(center.Z - max.Z);
        }

        return num > 0d;
    }
}
