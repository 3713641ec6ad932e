using System;

/// <summary>
/// Plane tests on the tessellator's vertices (MeshOps.Face), in their projected coordinates
/// centerX (s) and centerY (t). Vertices are ordered by s, then t.
/// </summary>
internal static class TriangleTests
{
    /// <summary>True when u, v, w turn counter-clockwise (or lie on one line).</summary>
    public static bool IsCounterClockwise(MeshOps.Face u, MeshOps.Face v, MeshOps.Face w)
    {
        return u.centerX * (v.centerY - w.centerY) + v.centerX * (w.centerY - u.centerY) + w.centerX * (u.centerY - v.centerY) >= 0f;
    }

    public static bool VertexLeq(MeshOps.Face u, MeshOps.Face v)
    {
        return u.centerX < v.centerX || (u.centerX == v.centerX && u.centerY <= v.centerY);
    }

    public static bool SameVertex(MeshOps.Face u, MeshOps.Face v)
    {
        return u.centerX == v.centerX && u.centerY == v.centerY;
    }

    public static bool GoesLeft(MeshOps.HalfEdge e)
    {
        return VertexLeq(e.GetFace(), e.face);
    }

    public static bool GoesRight(MeshOps.HalfEdge e)
    {
        return VertexLeq(e.face, e.GetFace());
    }

    /// <summary>
    /// For u, v, w in vertex order: how far v lies above the segment uw, along t (0 when u, v, w
    /// share one s).
    /// </summary>
    public static float EdgeEval(MeshOps.Face u, MeshOps.Face v, MeshOps.Face w)
    {
        return Eval(u.centerX, u.centerY, v.centerX, v.centerY, w.centerX, w.centerY);
    }

    /// <summary>The sign of EdgeEval, found with fewer divisions.</summary>
    public static float EdgeSign(MeshOps.Face u, MeshOps.Face v, MeshOps.Face w)
    {
        return Sign(u.centerX, u.centerY, v.centerX, v.centerY, w.centerX, w.centerY);
    }

    public static float Distance(MeshOps.Face u, MeshOps.Face v)
    {
        return Math.Abs(u.centerX - v.centerX) + Math.Abs(u.centerY - v.centerY);
    }

    private static float Eval(float us, float ut, float vs, float vt, float ws, float wt)
    {
        float left = vs - us, right = ws - vs;
        if (left + right <= 0f)
        {
            return 0f;
        }
        return left < right
            ? vt - ut + (ut - wt) * (left / (left + right))
            : vt - wt + (wt - ut) * (right / (left + right));
    }

    private static float Sign(float us, float ut, float vs, float vt, float ws, float wt)
    {
        float left = vs - us, right = ws - vs;
        return left + right > 0f ? (vt - wt) * left + (vt - ut) * right : 0f;
    }

    /// <summary>
    /// Where segments o1-d1 and o2-d2 cross, written to s and t of point. Each coordinate is found on
    /// its own, sorting the ends along it and interpolating between the two inner ones, so the point
    /// never leaves the box of the overlap.
    /// </summary>
    public static void Intersect(MeshOps.Face o1, MeshOps.Face d1, MeshOps.Face o2, MeshOps.Face d2, MeshOps.Face point)
    {
        point.centerX = Cross(o1.centerX, o1.centerY, d1.centerX, d1.centerY, o2.centerX, o2.centerY, d2.centerX, d2.centerY);
        point.centerY = Cross(o1.centerY, o1.centerX, d1.centerY, d1.centerX, o2.centerY, o2.centerX, d2.centerY, d2.centerX);
    }

    // a and b are the coordinate sought, c and d the other one; the ends are ordered by (a, c).
    private static float Cross(float a1, float c1, float b1, float e1, float a2, float c2, float b2, float e2)
    {
        if (!Leq(a1, c1, b1, e1)) { Swap(ref a1, ref b1); Swap(ref c1, ref e1); }
        if (!Leq(a2, c2, b2, e2)) { Swap(ref a2, ref b2); Swap(ref c2, ref e2); }
        if (!Leq(a1, c1, a2, c2))
        {
            Swap(ref a1, ref a2); Swap(ref c1, ref c2);
            Swap(ref b1, ref b2); Swap(ref e1, ref e2);
        }
        if (!Leq(a2, c2, b1, e1))
        {
            // The segments don't overlap along this coordinate: take the middle of the gap.
            return (a2 + b1) / 2f;
        }
        float z1, z2;
        if (Leq(b1, e1, b2, e2))
        {
            z1 = Eval(a1, c1, a2, c2, b1, e1);
            z2 = Eval(a2, c2, b1, e1, b2, e2);
            if (z1 + z2 < 0f) { z1 = -z1; z2 = -z2; }
            return Interpolate(z1, a2, z2, b1);
        }
        z1 = Sign(a1, c1, a2, c2, b1, e1);
        z2 = -Sign(a1, c1, b2, e2, b1, e1);
        if (z1 + z2 < 0f) { z1 = -z1; z2 = -z2; }
        return Interpolate(z1, a2, z2, b2);
    }

    private static bool Leq(float a1, float c1, float a2, float c2)
    {
        return a1 < a2 || (a1 == a2 && c1 <= c2);
    }

    private static void Swap(ref float a, ref float b)
    {
        float swap = a; a = b; b = swap;
    }

    // The point between x and y at weights a (near x) and b (near y), negative weights taken as 0.
    private static float Interpolate(float a, float x, float b, float y)
    {
        a = a < 0f ? 0f : a;
        b = b < 0f ? 0f : b;
        if (a <= b)
        {
            return b == 0f ? (x + y) / 2f : x + (y - x) * (a / (a + b));
        }
        return y + (x - y) * (b / (a + b));
    }
}
