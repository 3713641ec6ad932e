using System;

// A triangle given by its three vertices
public sealed class Triangle
{
    public Vector34 Vertex0;
    public Vector34 Vertex1;
    public Vector34 Vertex2;

    public Triangle(Vector34 vertex0, Vector34 vertex1, Vector34 vertex2)
    {
        Vertex0 = vertex0;
        Vertex1 = vertex1;
        Vertex2 = vertex2;
    }

    public bool IsDegenerate()
    {
        // This returns true when the cross product is zero, that is, when the edges are
        // collinear.
        return Vector34.Cross(Vertex1 - Vertex0, Vertex2 - Vertex0).LengthSquared() == 0f;
    }

    public Vector34 ClosestPoint(Vector34 point)
    {
        var edge01 = Vertex1 - Vertex0;
        var edge02 = Vertex2 - Vertex0;
        var toPoint0 = point - Vertex0;

        var d1 = edge01.Dot(toPoint0);
        var d2 = edge02.Dot(toPoint0);

        // The regions are tested in a fixed order (vertices, then edges, then the interior). Each
        // later formula relies on the earlier cases having been ruled out.
        if (d1 <= 0f)
        {
            if (d2 <= 0f)
            {
                // this is case min1
                return Vertex0;
            }
        }

        var toPoint1 = point - Vertex1;
        var d3 = edge01.Dot(toPoint1);
        var d4 = edge02.Dot(toPoint1);

        if (d3 >= 0f)
        {
            if (d4 <= d3)
            {
                // this is case min2
                return Vertex1;
            }
        }

        var toPoint2 = point - Vertex2;
        var d5 = edge01.Dot(toPoint2);
        var d6 = edge02.Dot(toPoint2);

        if (d6 >= 0f && d5 <= d6)
        {
            // this is case min3
            return Vertex2;
        }

        var vc = d1 * d4 - d3 * d2;
        if (vc <= 0f && d1 >= 0f && d3 <= 0f)
        {
            // this is case param0
            var v = d1 / (d1 - d3);
            return Vertex0 + v * edge01;
        }

        var vb = d5 * d2 - d1 * d6;
        if (vb <= 0f && d2 >= 0f && d6 <= 0f)
        {
            // this is case param1
            var w = d2 / (d2 - d6);
            return Vertex0 + w * edge02;
        }

        var va = d3 * d6 - d5 * d4;
        var d43 = d4 - d3;
        var d56 = d5 - d6;
        if (va <= 0f && d43 >= 0f && d56 >= 0f)
        {
            // this is case param01
            var t = d43 / (d43 + d56);
            return Vertex1 + t * (Vertex2 - Vertex1);
        }

        // Reached only for interior points. For a degenerate triangle the sum can be 0 and the
        // result non-finite.
        var denominator = 1f / (va + vb + vc);
        var s = vb * denominator;
        var r = vc * denominator;
        return Vertex0 + s * edge01 + r * edge02;
    }

    public float SqrDistanceTo(Vector34 point)
    {
        return point.DistanceSquared(ClosestPoint(point));
    }

    /// <summary>
    /// The square root is taken in double, of a float squared distance.
    /// </summary>
    public double DistanceTo(Vector34 point)
    {
        return Math.Sqrt(SqrDistanceTo(point));
    }
}
