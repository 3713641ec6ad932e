using Serilog;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Collections.Generic;

/// <summary>   A plane. </summary>
public sealed class Line3
{
    /// <summary>   The normal. </summary>
    private Vector3 normal;
    /// <summary>   The distance. </summary>
    public System.Double offset;
    /// <summary>
    /// Constructor-from normal vector and distance.
    /// </summary>
    /// <param name="normal">   The normal. </param>
    /// <param name="distance"> The distance of normal from origin. </param>
    public Line3(Vector3 normal, System.Double distance)
    {
        SetDirection(normal);
        offset = distance;
    }

    /// <summary>
    /// Constructor-from-point.
    /// Define the plane using 3 points
    /// </summary>
    /// <param name="p1">   The first point. </param>
    /// <param name="p2">   The second point. </param>
    /// <param name="p3">   The third point. </param>
    public Line3(Vector3 p1, Vector3 p2, Vector3 p3)
    {
        Vector3 planeNormal = Vector3.Cross(p3 - p2, p1 - p2);
        // A near-zero cross product means the three points are collinear or coincident and give no
        // normal.
        if (planeNormal.SquaredLength() < 5e-323) // oh, noes! degenerated case! ;-(
        {
            throw new Exception(StringResolver.GetString(1490408328));
        }
        planeNormal.Normalize();     // normalize normal
        SetDirection(planeNormal);     // save normalized normal
        // Distance subtracts offset, so it is zeroed first to make Distance return the dot product
        // of the normal with p2, which puts p2 on the plane.
        offset = 0;    // init distance
        offset = Distance(p2);   // calculate and save distance
    }

    /// <summary>
    /// Gets the normal.
    /// </summary>
    /// <returns>   The normal. </returns>
    public Vector3 Direction()
    {
        return normal;
    }

    /// <summary>
    /// Sets the normal.
    /// </summary>
    /// <param name="a">    The normal to set. </param>
    public void SetDirection(Vector3 a)
    {
        normal = a;
    }

    /// <summary>
    /// Flips this object.
    /// </summary>
    public void Negate()
    {
        // Both parts are negated together so every point keeps its distance magnitude with the
        // sign reversed.
        normal = -normal;
        offset = -offset;
    }

    /// <summary>
    /// Distance.
    /// </summary>
    /// <param name="a">    A point to process. </param>
    /// <returns>   A System.Double. </returns>
    public System.Double Distance(Vector3 a)
    {
        // Signed result in units of the normal's length; with a unit normal this is the true
        // distance, positive on the normal's side.
        return normal.Dot(a) - offset;
    }

    /// <summary>
    /// Absolute distance.
    /// </summary>
    /// <param name="a">    A point to process. </param>
    /// <returns>   A System.Double. </returns>
    public System.Double AbsoluteDistance(Vector3 a)
    {
        return System.Math.Abs(Distance(a));
    }

    /// <summary>
    /// Project point a onto plane by an orthogonal projection.
    /// </summary>
    /// <param name="a">    A point to process. </param>
    /// <returns>   The projected point. </returns>
    public Vector3 Project(Vector3 a)
    {
        System.Double distance = Distance(a);
        // The distance is only a true projection when the normal has unit length, which the
        // three-point constructor ensures but the other one does not.
        return a - (Direction() * distance);
    }

    /// <summary>
    /// Are we in front of the plane. (positive distance).
    /// </summary>
    /// <param name="a">    A point to process. </param>
    /// <returns>   True if it succeeds, false if it fails. </returns>
    private System.Boolean IsInFront(Vector3 a)
    {
        return Distance(a) > 0;
    }
}
