/*
 * Models a view frustum in world space and tests points, spheres, axis-aligned boxes and polygons
 * against it. SetFrustum sets the shape, either as near-plane extents with near and far distances
 * or read back from a projection matrix. LookAt sets the placement: it builds an orthonormal
 * camera basis, then computes the eight corners and the six outward plane normals with their
 * offsets. SetFrustum only stores values, so the corners and planes reflect a new shape only after
 * the next LookAt call. Every test reads the cached corners and planes. A point p is on the inner
 * side of a plane when Dot(normal, p) is at most that plane's offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public sealed class Frustum
{
    /// <summary>
    /// Result of ClassifyBox. Inside means no plane cuts the box. Outside means the box lies wholly
    /// beyond some plane or fails the corner check. Intersecting covers everything else.
    /// </summary>
    public enum Containment
    {
        Inside = 0,
        Outside = 1,
        Intersecting = 2
    }

    /// <summary>
    /// Extents of the near rectangle, measured from the view axis along rightAxis (left, right) and
    /// upAxis (bottom, top).
    /// </summary>
    private double left;

    private double right;

    private double bottom;

    private double top;

    /// <summary>
    /// Distances along the forward axis to the near and far planes. SetFrustum(Matrix4x4) stores
    /// them as positive values by negating view-space Z.
    /// </summary>
    private double near;

    private double far;

    /// <summary>
    /// Factor that widens the near extents to the far rectangle. It is 1 for orthographic and
    /// far/near for perspective; for example, near 0.1 and far 100 give 1000.
    /// </summary>
    private double farScale;

    /// <summary>
    /// Public camera placement. Writing these fields directly does not rebuild the corners or
    /// planes; only LookAt does.
    /// </summary>
    public Vector3 Position;

    public Vector3 Target;

    public Vector3 UpVector;

    /// <summary>
    /// World-space frustum corners, rebuilt by UpdatePlanes.
    /// </summary>
    private Vector3 nearTopRight;

    private Vector3 nearTopLeft;

    private Vector3 nearBottomLeft;

    private Vector3 nearBottomRight;

    private Vector3 farTopRight;

    private Vector3 farTopLeft;

    private Vector3 farBottomLeft;

    private Vector3 farBottomRight;

    /// <summary>
    /// Outward unit normals. Each normal, paired with its offset below, defines a plane whose inner
    /// side holds the points with Dot(normal, p) at most the offset.
    /// </summary>
    private Vector3 nearNormal;

    private Vector3 farNormal;

    private Vector3 leftNormal;

    private Vector3 rightNormal;

    private Vector3 topNormal;

    private Vector3 bottomNormal;

    private double nearOffset;

    private double farOffset;

    private double leftOffset;

    private double rightOffset;

    private double topOffset;

    private double bottomOffset;

    /// <summary>
    /// Orthonormal camera basis built by UpdateAxes; rightAxis is forward cross up.
    /// </summary>
    private Vector3 forwardAxis;

    private Vector3 upAxis;

    private Vector3 rightAxis;

    public Vector3 GetPosition()
    {
        return this.Position;
    }

    /// <summary>
    /// Unit view direction as of the last LookAt.
    /// </summary>
    public Vector3 GetForward()
    {
        return this.forwardAxis;
    }

    public double GetNearDistance()
    {
        return this.near;
    }

    public double GetFarDistance()
    {
        return this.far;
    }

    /// <summary>
    /// Stores the shape only, so call LookAt afterwards to rebuild the corners and planes. For
    /// perspective, a near of zero makes farScale infinite or NaN.
    /// </summary>
    public void SetFrustum(double left, double right, double bottom, double top, double near, double far, bool orthographic)
    {
        this.left = left;
        this.right = right;
        this.bottom = bottom;
        this.top = top;
        this.near = near;
        this.far = far;
        this.farScale = orthographic ? 1.0 : (far / near);
    }

    public void SetFrustum(Matrix4x4 projection)
    {
        // Unprojecting NDC depths 0 and 1 at the centre gives the view-space Z of the two clip
        // planes. These Z values are negative because the camera looks down -Z.
        Matrix4x4 inverse = Matrix4x4.Inverse(projection);
        double near = inverse.TransformPoint(new Vector3(0.0, 0.0, 0.0)).Z;
        double far = inverse.TransformPoint(new Vector3(0.0, 0.0, 1.0)).Z;
        // If depth 1 lands closer to the camera than depth 0 (for example Z -0.1 against -1000),
        // the projection uses reversed depth. The two values are swapped so that near is the
        // closer plane, and nearDepth and farDepth record which NDC depth each plane now sits at.
        bool reversed = -far < -near;
        if (reversed)
        {
            double swap = near;
            near = far;
            far = swap;
        }
        double nearDepth = reversed ? 1 : 0;
        double farDepth = reversed ? 0 : 1;
        // Unprojecting the NDC edge midpoints on the near plane gives the view-space extents. Each
        // side is read separately, so asymmetric projections are kept.
        double nearLeft = inverse.TransformPoint(new Vector3(-1.0, 0.0, nearDepth)).X;
        double nearRight = inverse.TransformPoint(new Vector3(1.0, 0.0, nearDepth)).X;
        double nearBottom = inverse.TransformPoint(new Vector3(0.0, -1.0, nearDepth)).Y;
        double nearTop = inverse.TransformPoint(new Vector3(0.0, 1.0, nearDepth)).Y;
        double farLeft = inverse.TransformPoint(new Vector3(-1.0, 0.0, farDepth)).X;
        // A far Z that is infinite, NaN or not negative is replaced by a far plane at -1e10. The
        // far left edge is then extrapolated from the near one by similar triangles.
        if (!(far > -1E+10) || !(far < 0.0))
        {
            far = -1E+10;
            farLeft = nearLeft * far / near;
        }
        // The Z values are negated into positive distances. farScale is then overwritten with the
        // measured far/near width ratio, which comes out as 1 when the far and near left edges
        // match.
        this.SetFrustum(nearLeft, nearRight, nearBottom, nearTop, -near, -far, false);
        this.farScale = farLeft / nearLeft;
    }

    public void LookAt(Vector3 position, Vector3 target, Vector3 up)
    {
        // When forward and up are nearly parallel, their cross product, and with it the right
        // axis, collapses toward zero. In that case up.X is nudged by 0.01 to change the up
        // direction before the basis is built.
        if (Vector3.Cross(Vector3.Normalized(target - position), Vector3.Normalized(up)).Length() < 0.0001)
        {
            up.X += 0.01;
        }
        this.Position = position;
        this.Target = target;
        this.UpVector = up;
        // Rebuilds the axes, corners and planes from the new pose and the currently stored shape.
        this.UpdatePlanes();
    }

    public void LookAt(Matrix4x4 view)
    {
        // The inverse view matrix maps camera space to world space. The image of the origin is the
        // eye, camera -Z is forward and +Y is up. The lengths 100 and 10 do not matter because the
        // directions are normalised later.
        Matrix4x4 inverse = Matrix4x4.Inverse(view);
        Vector3 position = inverse.TransformPoint(Vector3.Zero());
        this.LookAt(position, inverse.TransformDirection(new Vector3(0.0, 0.0, -100.0)) + position, inverse.TransformDirection(new Vector3(0.0, 10.0, 0.0)));
    }

    /// <summary>
    /// Right is forward cross up. Up is then recomputed as right cross forward, so it is exactly
    /// perpendicular to forward even if UpVector was tilted.
    /// </summary>
    private void UpdateAxes()
    {
        this.forwardAxis = this.Target - this.Position;
        this.forwardAxis.Normalize();
        this.upAxis = this.UpVector;
        this.upAxis.Normalize();
        this.rightAxis = Vector3.Cross(this.forwardAxis, this.upAxis);
        this.rightAxis.Normalize();
        this.upAxis = Vector3.Cross(this.rightAxis, this.forwardAxis);
        this.upAxis.Normalize();
    }

    /// <summary>
    /// Returns a new list with the near corners bottom-left, bottom-right, top-right, top-left,
    /// then the far corners in the same order.
    /// </summary>
    public List<Vector3> GetCorners()
    {
        List<Vector3> corners = new List<Vector3>();
        corners.Add(this.nearBottomLeft);
        corners.Add(this.nearBottomRight);
        corners.Add(this.nearTopRight);
        corners.Add(this.nearTopLeft);
        corners.Add(this.farBottomLeft);
        corners.Add(this.farBottomRight);
        corners.Add(this.farTopRight);
        corners.Add(this.farTopLeft);
        return corners;
    }

    /// <summary>
    /// Each side-plane getter wraps that plane's cached outward normal and offset.
    /// </summary>
    public Line3 GetBottomPlane()
    {
        return new Line3(this.bottomNormal, this.bottomOffset);
    }

    public Line3 GetTopPlane()
    {
        return new Line3(this.topNormal, this.topOffset);
    }

    public Line3 GetLeftPlane()
    {
        return new Line3(this.leftNormal, this.leftOffset);
    }

    public Line3 GetRightPlane()
    {
        return new Line3(this.rightNormal, this.rightOffset);
    }

    /// <summary>
    /// Width and height of the near rectangle divided by the near distance, giving the view extent
    /// per unit of depth. For example, left -1, right 1 and near 2 give 1 horizontally.
    /// </summary>
    public Vector2D GetProjectedPoint()
    {
        return new Vector2D((this.right - this.left), (this.top - this.bottom)) / this.near;
    }

    private void UpdatePlanes()
    {
        this.UpdateAxes();
        // Each near corner steps near along forward from the camera position, then adds its
        // extents along up and right.
        this.nearTopRight = this.forwardAxis * this.near + this.upAxis * this.top + this.rightAxis * this.right + this.Position;
        this.nearTopLeft = this.forwardAxis * this.near + this.upAxis * this.top + this.rightAxis * this.left + this.Position;
        this.nearBottomRight = this.forwardAxis * this.near + this.upAxis * this.bottom + this.rightAxis * this.right + this.Position;
        this.nearBottomLeft = this.forwardAxis * this.near + this.upAxis * this.bottom + this.rightAxis * this.left + this.Position;
        // The far corners use the same extents scaled by farScale, placed around the far centre.
        Vector3 farCenter = this.forwardAxis * this.far + this.Position;
        this.farTopRight = farCenter + this.upAxis * this.farScale * this.top + this.rightAxis * this.farScale * this.right;
        this.farTopLeft = farCenter + this.upAxis * this.farScale * this.top + this.rightAxis * this.farScale * this.left;
        this.farBottomRight = farCenter + this.upAxis * this.farScale * this.bottom + this.rightAxis * this.farScale * this.right;
        this.farBottomLeft = farCenter + this.upAxis * this.farScale * this.bottom + this.rightAxis * this.farScale * this.left;
        // The near normal faces back toward the camera and the far normal faces forward, so both
        // point out of the volume.
        this.nearNormal = -this.forwardAxis;
        this.farNormal = this.forwardAxis;
        // Each side normal is the cross product of two edges meeting at a corner of that face,
        // ordered so it points outward. For the left face, the edges run roughly along forward and
        // -up, and forward cross -up is -right.
        this.leftNormal = Vector3.Cross(this.farTopLeft - this.nearTopLeft, this.nearBottomLeft - this.nearTopLeft);
        this.leftNormal.Normalize();
        this.rightNormal = Vector3.Cross(this.nearBottomRight - this.nearTopRight, this.farTopRight - this.nearTopRight);
        this.rightNormal.Normalize();
        this.bottomNormal = Vector3.Cross(this.nearBottomLeft - this.nearBottomRight, this.farBottomRight - this.nearBottomRight);
        this.bottomNormal.Normalize();
        this.topNormal = Vector3.Cross(this.nearTopRight - this.nearTopLeft, this.farTopLeft - this.nearTopLeft);
        this.topNormal.Normalize();
        // Each offset is the dot of the normal with a point on that plane. Two corners on the
        // plane agree up to rounding, and the larger value is kept.
        this.nearOffset = Math.Max(Vector3.Dot(this.nearNormal, this.nearBottomLeft), Vector3.Dot(this.nearNormal, this.nearTopRight));
        this.farOffset = Math.Max(Vector3.Dot(this.farNormal, this.farBottomLeft), Vector3.Dot(this.farNormal, this.farTopRight));
        this.leftOffset = Math.Max(Vector3.Dot(this.leftNormal, this.nearBottomLeft), Vector3.Dot(this.leftNormal, this.farTopLeft));
        this.rightOffset = Math.Max(Vector3.Dot(this.rightNormal, this.nearBottomRight), Vector3.Dot(this.rightNormal, this.farTopRight));
        this.topOffset = Math.Max(Vector3.Dot(this.topNormal, this.nearTopLeft), Vector3.Dot(this.topNormal, this.farTopRight));
        this.bottomOffset = Math.Max(Vector3.Dot(this.bottomNormal, this.nearBottomLeft), Vector3.Dot(this.bottomNormal, this.farBottomRight));
    }

    /// <summary>
    /// Returns false at the first plane the point lies beyond. A point exactly on a plane counts as
    /// inside.
    /// </summary>
    public bool ContainsPoint(Vector3 point)
    {
        if (Vector3.Dot(this.nearNormal, point) > this.nearOffset)
        {
            return false;
        }
        if (Vector3.Dot(this.farNormal, point) > this.farOffset)
        {
            return false;
        }
        if (Vector3.Dot(this.leftNormal, point) > this.leftOffset)
        {
            return false;
        }
        if (Vector3.Dot(this.rightNormal, point) > this.rightOffset)
        {
            return false;
        }
        if (Vector3.Dot(this.topNormal, point) > this.topOffset)
        {
            return false;
        }
        if (Vector3.Dot(this.bottomNormal, point) > this.bottomOffset)
        {
            return false;
        }
        return true;
    }

    public bool IntersectsSphere(Vector3 center, double radius)
    {
        // Each test shifts the plane outward by radius through a corner on it. A positive dot
        // means the centre lies more than radius beyond the plane, so the sphere is fully outside.
        if (Vector3.Dot(this.nearNormal, center - (this.nearBottomRight + this.nearNormal * radius)) > 0.0)
        {
            return false;
        }
        if (Vector3.Dot(this.farNormal, center - (this.farBottomRight + this.farNormal * radius)) > 0.0)
        {
            return false;
        }
        // If the near distance is above 5, the side planes are measured from near corners.
        // Otherwise they are measured from a point on the same plane at the sphere's depth.
        if (Math.Abs(this.near) > 5.0)
        {
            if (Vector3.Dot(this.leftNormal, center - (this.nearBottomLeft + this.leftNormal * radius)) > 0.0)
            {
                return false;
            }
            if (Vector3.Dot(this.rightNormal, center - (this.nearBottomRight + this.rightNormal * radius)) > 0.0)
            {
                return false;
            }
            if (Vector3.Dot(this.topNormal, center - (this.nearTopRight + this.topNormal * radius)) > 0.0)
            {
                return false;
            }
            if (Vector3.Dot(this.bottomNormal, center - (this.nearBottomRight + this.bottomNormal * radius)) > 0.0)
            {
                return false;
            }
        }
        else
        {
            // t places the sphere along the near-far span by its distance from the eye; for
            // example, near 1, far 101 and distance 51 give t 0.5. Mixing near and far corners
            // with weights summing to 1 keeps the point on the side plane, and a t outside 0..1
            // just extrapolates along it.
            double t = (center.Distance(this.Position) - this.near) / (this.far - this.near);
            double oneMinusT = 1.0 - t;
            if (Vector3.Dot(this.leftNormal, center - (this.farBottomLeft * t + this.nearBottomLeft * oneMinusT + this.leftNormal * radius)) > 0.0)
            {
                return false;
            }
            if (Vector3.Dot(this.rightNormal, center - (this.farBottomRight * t + this.nearBottomRight * oneMinusT + this.rightNormal * radius)) > 0.0)
            {
                return false;
            }
            if (Vector3.Dot(this.topNormal, center - (this.farTopRight * t + this.nearTopRight * oneMinusT + this.topNormal * radius)) > 0.0)
            {
                return false;
            }
            if (Vector3.Dot(this.bottomNormal, center - (this.farBottomRight * t + this.nearBottomRight * oneMinusT + this.bottomNormal * radius)) > 0.0)
            {
                return false;
            }
        }
        // A centre beyond the far plane can pass the plane tests yet miss the far rectangle near
        // its edges. Here an edge of that rectangle is picked, and the sphere is rejected if the
        // centre is farther than radius from the line through that edge. This check runs only when
        // far is below 1000.
        if (this.far < 1000.0 && Vector3.Dot(this.farNormal, center - this.farBottomRight) > 0.0)
        {
            // Both ends start at one corner, so if the centre is beyond no side plane the edge has
            // zero length and the test is skipped. A top or bottom choice overrides a left or
            // right one. Being beyond both left and bottom leaves both ends at farBottomLeft,
            // which is also zero length.
            Vector3 edgeStart = this.farBottomRight;
            Vector3 edgeEnd = this.farBottomRight;
            if (Vector3.Dot(this.leftNormal, center - this.farBottomLeft) > 0.0)
            {
                edgeStart = this.farBottomLeft;
                edgeEnd = this.farTopLeft;
            }
            else if (Vector3.Dot(this.rightNormal, center - this.farBottomRight) > 0.0)
            {
                edgeEnd = this.farTopRight;
            }
            if (Vector3.Dot(this.topNormal, center - this.farTopLeft) > 0.0)
            {
                edgeStart = this.farTopLeft;
                edgeEnd = this.farTopRight;
            }
            else if (Vector3.Dot(this.bottomNormal, center - this.farBottomLeft) > 0.0)
            {
                edgeEnd = this.farBottomLeft;
            }
            double edgeLength = edgeStart.Distance(edgeEnd);
            if (edgeLength > 0.0)
            {
                // The cross product of the vectors to both ends has a length of twice the
                // triangle's area. Dividing by the edge length gives the centre's distance to the
                // infinite line through the edge.
                if (Vector3.Cross(center - edgeStart, center - edgeEnd).Length() / edgeLength > radius)
                {
                    return false;
                }
            }
        }
        return true;
    }

    public Containment ClassifyBox(Vector3 min, Vector3 max)
    {
        int index, count;
        Vector3[] points;
        Vector3 normal;
        double offset;

        Vector3[] corners;
        bool intersects = false;
        for (int planeIndex = 0; planeIndex < 6; planeIndex++)
        {
            normal = this.nearNormal;
            offset = this.nearOffset;
            switch (planeIndex)
            {
                default:
                    break;
                case 1:
                    normal = this.farNormal;
                    offset = this.farOffset;
                    break;
                case 2:
                    normal = this.topNormal;
                    offset = this.topOffset;
                    break;
                case 3:
                    normal = this.bottomNormal;
                    offset = this.bottomOffset;
                    break;
                case 4:
                    normal = this.leftNormal;
                    offset = this.leftOffset;
                    break;
                case 5:
                    normal = this.rightNormal;
                    offset = this.rightOffset;
                    break;
            }
            // Picks the box corner with the smallest dot against the normal, taking max on each
            // axis where the normal is negative. For example, normal (1,-1,0) with min (0,0,0) and
            // max (2,2,2) picks (0,2,0). If even this corner is beyond the plane, the whole box
            // is.
            Vector3 nearestCorner = new Vector3((normal.X < 0.0) ? max.X : min.X, (normal.Y < 0.0) ? max.Y : min.Y, (normal.Z < 0.0) ? max.Z : min.Z);
            if (normal.Dot(nearestCorner) - offset > 0.0)
            {
                return Containment.Outside;
            }
            // min + max - nearestCorner is the opposite corner, the one with the largest dot;
            // (2,0,2) in the example above. If it lies beyond the plane, the plane cuts the box.
            intersects |= (normal.Dot(min + max - nearestCorner) - offset > 0.0);
        }
        // The plane tests alone can flag a box near a frustum edge as intersecting even though it
        // misses the frustum. So when far is below 1000, the box is also reported Outside if all
        // eight frustum corners lie past one of its faces on a single axis.
        if (this.far < 1000.0 & intersects)
        {
            corners = new Vector3[]
            {

                this.nearBottomRight,

                this.nearTopRight,

                this.nearTopLeft,

                this.nearBottomLeft,

                this.farBottomRight,

                this.farTopRight,

                this.farTopLeft,

                this.farBottomLeft
            };

            count = 0;
            points = corners;
            for (index = 0; index < points.Length; index++)
            {
                if (points[index].X > max.X)
                {
                    count++;
                }
            }
            if (count == 8)
            {
                return Containment.Outside;
            }
            count = 0;
            points = corners;
            for (index = 0; index < points.Length; index++)
            {
                if (points[index].X < min.X)
                {
                    count++;
                }
            }
            if (count == 8)
            {
                return Containment.Outside;
            }
            count = 0;
            points = corners;
            for (index = 0; index < points.Length; index++)
            {
                if (points[index].Y > max.Y)
                {
                    count++;
                }
            }
            if (count == 8)
            {
                return Containment.Outside;
            }
            count = 0;
            points = corners;
            for (index = 0; index < points.Length; index++)
            {
                if (points[index].Y < min.Y)
                {
                    count++;
                }
            }
            if (count == 8)
            {
                return Containment.Outside;
            }
            count = 0;
            points = corners;
            for (index = 0; index < points.Length; index++)
            {
                if (points[index].Z > max.Z)
                {
                    count++;
                }
            }
            if (count == 8)
            {
                return Containment.Outside;
            }
            count = 0;
            points = corners;
            for (index = 0; index < points.Length; index++)
            {
                if (points[index].Z < min.Z)
                {
                    count++;
                }
            }
            if (count == 8)
            {
                return Containment.Outside;
            }
        }
        // No plane cut the box and none excluded it, so it lies wholly inside.
        if (!intersects)
        {
            return Containment.Inside;
        }
        return Containment.Intersecting;
    }

    public Containment ClassifyBox(BoundingBox2 box)
    {
        return this.ClassifyBox(box.Min, box.Max);
    }

    /// <summary>
    /// True for both Inside and Intersecting.
    /// </summary>
    public bool IsVisible(BoundingBox2 box)
    {
        return this.ClassifyBox(box) != Containment.Outside;
    }

    /// <summary>
    /// Tests each vertex returned by the box's GetCorners against all six planes, stopping at the
    /// first vertex outside.
    /// </summary>
    public bool ContainsAllPoints(BoundingBox2 box)
    {
        foreach (Vector3 vertex in box.GetCorners())
        {
            if (!this.ContainsPoint(vertex)) 
                return false;
        }

        return true;
    }

    /// <summary>
    /// Clips the polygon plane by plane, keeping the part on the inner side of each. Consecutive
    /// vertices form the edges, with the last vertex joined back to the first. A null list throws
    /// when Count is read.
    /// </summary>
    public List<Vector3> ClipPolygon(List<Vector3> polygon)
    {
        for (int planeIndex = 0; planeIndex < 6; planeIndex++)
        {
            // Fewer than 3 vertices cannot enclose any area, so clipping stops early.
            if (polygon.Count < 3)
            {
                break;
            }
            Vector3 normal = this.nearNormal;
            double offset = this.nearOffset;
            switch (planeIndex)
            {
                default:
                    break;
                case 1:
                    normal = this.farNormal;
                    offset = this.farOffset;
                    break;
                case 2:
                    normal = this.topNormal;
                    offset = this.topOffset;
                    break;
                case 3:
                    normal = this.bottomNormal;
                    offset = this.bottomOffset;
                    break;
                case 4:
                    normal = this.leftNormal;
                    offset = this.leftOffset;
                    break;
                case 5:
                    normal = this.rightNormal;
                    offset = this.rightOffset;
                    break;
            }
            double previousDistance, distance;
            List<Vector3> clipped = new List<Vector3>();
            // Starting from the last vertex makes the closing edge, back to the first vertex, the
            // first edge processed.
            Vector3 previous = polygon[polygon.Count - 1];
            previousDistance = previous.Dot(normal) - offset;


            foreach (Vector3 current in polygon)
            {
                distance = current.Dot(normal) - offset;
                // Strictly opposite signs mean the edge crosses the plane. A vertex exactly on the
                // plane has sign 0, so it is kept by the check below instead of also adding a
                // crossing point.
                if (Math.Sign((previousDistance)) * Math.Sign((distance)) < 0)
                {
                    // t is where the signed distance reaches zero along the edge from previous to
                    // current. For example, distances 2 and -1 give t = 2/3.
                    double t = previousDistance / (previousDistance - distance);
                    clipped.Add(previous * (1.0 - t) + current * t);
                }
                if (distance <= 0.0)
                {
                    clipped.Add(current);
                }
                previous = current;
                previousDistance = distance;
            }
            // Each pass builds a new list, so once a pass has run, the caller's list is left
            // untouched.
            polygon = clipped;
        }
        // A result with fewer than 3 vertices is emptied. If the input itself had fewer than 3
        // vertices, no pass ran, so the caller's own list is cleared and returned.
        if (polygon.Count < 3)
        {
            polygon.Clear();
        }
        return polygon;
    }
}
