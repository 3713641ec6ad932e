/*
 * Measures how far two RotatedBox shapes penetrate each other, where each shape is a box or a
 * capsule along X, Y or Z. ComputeDistance first runs ComputeBoxOverlap, which combines a vertical
 * interval test, a bounding-sphere reject and a separating-axis test on the XZ footprints, and
 * returns that depth when it is zero or both shapes are boxes. For a box and a capsule it keeps
 * the box depth if the capsule's direction ray hits the box, and otherwise uses
 * BoxCapsuleDistance; two capsules go to CapsuleCapsuleDistance. The capsule paths turn each shape
 * into a segment plus radius through GetCapsule and compare squared distances from the segment
 * helpers.
 */
using System;
using System.Collections.Generic;

internal static class GeometryMath
{
    /// <summary>
    /// 获取线段上距离点最近的点
    /// </summary>
    public static Vector3 ClosestPointOnSegment(Vector3 A, Vector3 B, Vector3 P)
    {
        // Projects P onto the line through A and B as the fraction t along AB, then clamps t to
        // [0,1] so the point stays on the segment; with A=(0,0,0), B=(2,0,0) and P=(3,1,0), t is
        // 6/4=1.5, which is clamped to 1 and gives B.
        var AB = B - A;
        double t = Vector3.Dot(P - A, AB) / Vector3.Dot(AB, AB);
        return A + Math.Min(Math.Max(t, 0), 1) * AB;
    }

    /// <summary>
    /// 获取两条线段之间最小距离的平方
    /// </summary>
    public static double SegmentSegmentDistance(Vector3 A, Vector3 B, Vector3 C, Vector3 D)
    {
        // The result is a squared distance, not a distance; s is the parameter along AB and t the
        // parameter along CD, both ending up in [0,1].
        var CA = A - C;
        var CD = D - C;
        var AB = B - A;

        double caCd = Vector3.Dot(CA, CD);
        double cdAb = Vector3.Dot(CD, AB);
        double caAb = Vector3.Dot(CA, AB);
        double cdCd = Vector3.Dot(CD, CD);
        // delta is |AB|²·|CD|² − (AB·CD)², which falls to zero when the segments are parallel or
        // one has zero length; for AB=(1,0,0) and CD=(0,1,0) it is 1.
        double delta = Vector3.Dot(AB, AB) * cdCd - cdAb * cdAb;

        if (Math.Abs(delta) <= 1e-08)
        {
            // For near-parallel segments the closed form would divide by almost zero, so each
            // endpoint is projected onto the other segment and the least squared distance among
            // the four pairings of those projections is used instead.
            var onCdFromA = ClosestPointOnSegment(C, D, A);
            var onCdFromB = ClosestPointOnSegment(C, D, B);
            var onAbFromC = ClosestPointOnSegment(A, B, C);
            var onAbFromD = ClosestPointOnSegment(A, B, D);

            double d1 = (onCdFromA - onAbFromC).SquaredLength();
            double d2 = (onCdFromB - onAbFromC).SquaredLength();
            double d3 = (onCdFromA - onAbFromD).SquaredLength();
            double d4 = (onCdFromB - onAbFromD).SquaredLength();
            return Math.Min(d1, Math.Min(d2, Math.Min(d3, d4)));
        }

        // Closed-form minimiser of |CA + s·AB − t·CD|², found by setting both partial derivatives
        // to zero and solving for s.
        double s = Math.Max(0, Math.Min((caCd * cdAb - caAb * cdCd) / delta, 1));
        // s from the closed form is clamped, t is recomputed from it and clamped, and s is then
        // recomputed from the clamped t.
        double t = Math.Max(0, Math.Min((caCd + cdAb * s) / cdCd, 1));
        s = Math.Max(0, Math.Min((cdAb * t - caAb) / Vector3.Dot(AB, AB), 1));
        var onAB = A + s * AB;
        var onCD = C + t * CD;
        return (onAB - onCD).SquaredLength();
    }

    /// <summary>
    /// 将盒子转换为带半径的线段
    /// </summary>
    static void GetCapsule(RotatedBox box, out Vector3 start, out Vector3 end, out double radius)
    {
        // A CapsuleX segment runs along the local X axis, ±Size.X/2 from the centre, is turned in
        // the XZ plane by Vector2D.Rotate with −Angle, and keeps the centre's height; its radius
        // is the larger half of the other two sizes.
        if (box.Kind == RotatedBox.BoxShape.CapsuleX)
        {
            var from = new Vector2D(-box.Size.X / 2f, 0);
            var to = new Vector2D(box.Size.X / 2f, 0);
            from.Rotate(-box.Angle);
            to.Rotate(-box.Angle);
            start = new Vector3(from.X + box.Position.X, box.Position.Y, from.Y + box.Position.Z);
            end = new Vector3(to.X + box.Position.X, box.Position.Y, to.Y + box.Position.Z);
            radius = Math.Max(box.Size.Y2 / 2f, box.Size.Z / 2f);
            return;
        }

        // A CapsuleY segment stays vertical whatever the Angle, spanning Size.Y2 around the
        // centre.
        if (box.Kind == RotatedBox.BoxShape.CapsuleY)
        {
            start = new Vector3(box.Position.X, box.Position.Y - box.Size.Y2 / 2f, box.Position.Z);
            end = new Vector3(box.Position.X, box.Position.Y + box.Size.Y2 / 2f, box.Position.Z);
            radius = Math.Max(box.Size.X / 2f, box.Size.Z / 2f);
            return;
        }

        // Every other Kind, Box included, falls through to a segment along the local Z axis whose
        // radius is the larger half of X and Y2.
        var back = new Vector2D(0, -box.Size.Z / 2f);
        var front = new Vector2D(0, box.Size.Z / 2f);
        back.Rotate(-box.Angle);
        front.Rotate(-box.Angle);
        start = new Vector3(back.X + box.Position.X, box.Position.Y, back.Y + box.Position.Z);
        end = new Vector3(front.X + box.Position.X, box.Position.Y, front.Y + box.Position.Z);
        radius = Math.Max(box.Size.X / 2f, box.Size.Y2 / 2f);
    }

    /// <summary>
    /// 判断线段方向的射线是否与盒子相交
    /// </summary>
    static bool IntersectsBox(RotatedBox segmentBox, RotatedBox box, out Vector3 hit, double tolerance)
    {
        // Classes for the ray start on each axis: Left is below the box minimum, Right above the
        // maximum, Middle inside the slab; they are stored as doubles in a Vector3.
        const double Right = 0d;
        const double Left = 1d;
        const double Middle = 2d;

        Vector3 start, end;
        double radius;
        GetCapsule(segmentBox, out start, out end, out radius);

        // Moves the segment into the box's local frame: subtract Position, then rotate X and Z by
        // +Angle with the usual 2D rotation, leaving Y as it is.
        double cos = Math.Cos(box.Angle);
        double sin = Math.Sin(box.Angle);
        start -= box.Position;
        end -= box.Position;
        double x = start.X;
        start.X = x * cos - start.Z * sin;
        start.Z = x * sin + start.Z * cos;
        x = end.X;
        end.X = x * cos - end.Z * sin;
        end.Z = x * sin + end.Z * cos;

        // Only the direction from start toward end is kept, so the test runs along a ray from
        // start and does not stop at the segment's end.
        var dir = end - start;
        dir.Normalize();

        var min = new Vector3(-box.Size.X / 2f, -box.Size.Y2 / 2f, -box.Size.Z / 2f);
        var max = new Vector3(box.Size.X / 2f, box.Size.Y2 / 2f, box.Size.Z / 2f);
        var quadrant = default(Vector3);
        var candidate = default(Vector3);
        bool inside = true;

        // On each axis the face the ray must cross to enter is stored in candidate, and inside
        // becomes false as soon as start lies outside any slab.
        if (start.X < min.X)
        {
            quadrant.X = Left;
            candidate.X = min.X;
            inside = false;
        }
        else if (start.X > max.X)
        {
            quadrant.X = Right;
            candidate.X = max.X;
            inside = false;
        }
        else
        {
            quadrant.X = Middle;
        }

        if (start.Y < min.Y)
        {
            quadrant.Y = Left;
            candidate.Y = min.Y;
            inside = false;
        }
        else if (start.Y > max.Y)
        {
            quadrant.Y = Right;
            candidate.Y = max.Y;
            inside = false;
        }
        else
        {
            quadrant.Y = Middle;
        }

        if (start.Z < min.Z)
        {
            quadrant.Z = Left;
            candidate.Z = min.Z;
            inside = false;
        }
        else if (start.Z > max.Z)
        {
            quadrant.Z = Right;
            candidate.Z = max.Z;
            inside = false;
        }
        else
        {
            quadrant.Z = Middle;
        }

        // A start that lies inside the box counts as a hit at start itself.
        if (inside)
        {
            hit = start;
            return true;
        }

        // maxT holds, for each axis, the ray distance to that axis's candidate face; axes where
        // start is inside the slab or dir is zero get −1 so they cannot win.
        var maxT = new Vector3
        {
            X = quadrant.X != Middle && dir.X != 0 ? (candidate.X - start.X) / dir.X : -1,
            Y = quadrant.Y != Middle && dir.Y != 0 ? (candidate.Y - start.Y) / dir.Y : -1,
            Z = quadrant.Z != Middle && dir.Z != 0 ? (candidate.Z - start.Z) / dir.Z : -1
        };

        // The largest distance picks the face where the ray actually enters, because the ray must
        // already have crossed the other candidate planes; start=(−3,0,0), dir=(1,0,0) and
        // half-size 1 give maxT=(2,−1,−1), plane 0 and hit (−1,0,0). A negative largest means the
        // ray points away from the box.
        int plane = maxT.X > maxT.Y ? (maxT.X > maxT.Z ? 0 : 2) : (maxT.Y > maxT.Z ? 1 : 2);
        double largest = maxT.X > maxT.Y ? (maxT.X > maxT.Z ? maxT.X : maxT.Z) : (maxT.Y > maxT.Z ? maxT.Y : maxT.Z);
        if (largest < 0)
        {
            hit = default(Vector3);
            return false;
        }

        // All three coordinates of the point where the ray reaches the chosen plane are checked
        // against the box extents, with tolerance as slack.
        hit = candidate;
        if (plane == 0)
        {
            hit.X = start.X + maxT.X * dir.X;
            hit.Y = start.Y + maxT.X * dir.Y;
            hit.Z = start.Z + maxT.X * dir.Z;
        }
        else if (plane == 1)
        {
            hit.Y = start.Y + maxT.Y * dir.Y;
            hit.X = start.X + maxT.Y * dir.X;
            hit.Z = start.Z + maxT.Y * dir.Z;
        }
        else
        {
            hit.Z = start.Z + maxT.Z * dir.Z;
            hit.X = start.X + maxT.Z * dir.X;
            hit.Y = start.Y + maxT.Z * dir.Y;
        }
        if (OutOfRange(hit.X, min.X, max.X, tolerance) || OutOfRange(hit.Y, min.Y, max.Y, tolerance) || OutOfRange(hit.Z, min.Z, max.Z, tolerance))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// True only when value lies outside [min,max] by more than tolerance; with min −1 and
    /// tolerance 0.001, −1.0005 still counts as in range.
    /// </summary>
    private static bool OutOfRange(double value, double min, double max, double tolerance)
    {
        return value < min && Math.Abs(value - min) > tolerance || value > max && Math.Abs(value - max) > tolerance;
    }

    /// <summary>
    /// 将点投影到平面上
    /// </summary>
    static Vector3 ProjectOntoPlane(Vector3 point, Vector3 planePoint, Vector3 normal)
    {
        // Expects a unit normal; the callers pass axis-aligned unit face normals, for which d is
        // the signed offset of the point from the plane.
        double d = Vector3.Dot(point - planePoint, normal);
        return point - d * normal;
    }

    /// <summary>
    /// 将点限制在最小值与最大值之间
    /// </summary>
    static Vector3 Clamp(Vector3 point, Vector3 max, Vector3 min)
    {
        // Parameters come as (point, max, min), with max before min; each coordinate is first
        // raised to min and then lowered to max.
        return new Vector3(
            Math.Min(Math.Max(point.X, min.X), max.X),
            Math.Min(Math.Max(point.Y, min.Y), max.Y),
            Math.Min(Math.Max(point.Z, min.Z), max.Z));
    }

    /// <summary>
    /// 获取盒子与带半径线段的穿插深度
    /// </summary>
    static double BoxCapsuleDistance(RotatedBox box, RotatedBox capsule, double tolerance)
    {
        Vector3 start, end;
        double radius;
        GetCapsule(capsule, out start, out end, out radius);
        // Brings the capsule segment into the box's local frame by subtracting Position and
        // rotating the XZ part by Angle, so the box becomes axis-aligned around the origin with
        // extents min to max.
        start -= box.Position;
        end -= box.Position;

        var start2D = new Vector2D(start.X, start.Z);
        start2D.Rotate(box.Angle);
        start = new Vector3(start2D.X, start.Y, start2D.Y);
        var end2D = new Vector2D(end.X, end.Z);
        end2D.Rotate(box.Angle);
        end = new Vector3(end2D.X, end.Y, end2D.Y);

        var max = new Vector3(box.Size.X / 2f, box.Size.Y2 / 2f, box.Size.Z / 2f);
        var min = -max;

        // Each face is stored as its outward unit normal and a point on it; max serves the three
        // positive faces and min the three negative ones.
        var faces = new List<(Vector3 Normal, Vector3 Point)>
        {
            (new Vector3(0, 1, 0), max),
            (new Vector3(1, 0, 0), max),
            (new Vector3(0, 0, 1), max),
            (new Vector3(0, -1, 0), min),
            (new Vector3(-1, 0, 0), min),
            (new Vector3(0, 0, -1), min),
        };

        // Projecting an endpoint onto a face plane and then clamping it into the box leaves it on
        // that face, so each face yields a two-point segment stored at indices 2i and 2i+1.
        var projected = new Vector3[12];
        for (int i = 0; i < 6; i++)
        {
            projected[i * 2] = Clamp(ProjectOntoPlane(start, faces[i].Point, faces[i].Normal), max, min);
            projected[i * 2 + 1] = Clamp(ProjectOntoPlane(end, faces[i].Point, faces[i].Normal), max, min);
        }

        // Segments with a squared length under 1e-08 are handled as points, both for the capsule
        // and for each face segment, which keeps ClosestPointOnSegment from dividing by a
        // near-zero |AB|².
        bool isPoint = (start - end).SquaredLength() < 1e-08;
        // best gathers the smallest squared distance from the capsule axis to any face segment.
        double best = double.MaxValue;
        for (int i = 0; i < 6; i++)
        {
            var p0 = projected[i * 2];
            var p1 = projected[i * 2 + 1];
            double d;
            if ((p0 - p1).SquaredLength() < 1e-08)
            {
                if (isPoint)
                {
                    d = (p0 - start).SquaredLength();
                }
                else
                {
                    d = (p0 - ClosestPointOnSegment(start, end, p0)).SquaredLength();
                }
            }
            else if (isPoint)
            {
                d = (start - ClosestPointOnSegment(p0, p1, start)).SquaredLength();
            }
            else
            {
                d = SegmentSegmentDistance(p0, p1, start, end);
            }
            best = Math.Min(best, d);
        }

        // tolerance is compared with best − radius², a difference of squared lengths; radius 0.5
        // and best 0.09 pass and give a depth of 0.5 − 0.3 = 0.2. The negated comparison also
        // returns 0 when the difference is NaN.
        if (!(best - radius * radius <= tolerance))
        {
            return 0;
        }
        return radius - Math.Sqrt(best);
    }

    /// <summary>
    /// 获取两个带半径线段的穿插深度
    /// </summary>
    static double CapsuleCapsuleDistance(RotatedBox a, RotatedBox b, double tolerance)
    {
        Vector3 startA, endA, startB, endB;
        double radiusA, radiusB;
        GetCapsule(a, out startA, out endA, out radiusA);
        GetCapsule(b, out startB, out endB, out radiusB);

        // Points are found here by exact equality, for example a CapsuleY whose Size.Y2 is 0, not
        // by the 1e-08 threshold that BoxCapsuleDistance uses.
        bool aIsPoint = (startA - endA).SquaredLength() == 0;
        bool bIsPoint = (startB - endB).SquaredLength() == 0;

        double d;
        if (aIsPoint)
        {
            if (bIsPoint)
            {
                d = (startA - startB).SquaredLength();
            }
            else
            {
                d = (startA - ClosestPointOnSegment(startB, endB, startA)).SquaredLength();
            }
        }
        else if (bIsPoint)
        {
            d = (startB - ClosestPointOnSegment(startA, endA, startB)).SquaredLength();
        }
        else
        {
            d = SegmentSegmentDistance(startA, endA, startB, endB);
        }

        // d is squared, and tolerance is compared with d − R² where R = radiusA + radiusB; the
        // negated form also returns 0 when the difference is NaN.
        if (!(d - (radiusA + radiusB) * (radiusA + radiusB) <= tolerance))
        {
            return 0;
        }
        // Depth is R - d. With R = 1 and d² = 0.36, the result is 0.4.
        return (radiusA + radiusB) - Math.Sqrt(d);
    }

    /// <summary>
    /// 获取两个旋转盒子的穿插深度
    /// </summary>
    public static double ComputeBoxOverlap(RotatedBox a, RotatedBox b, double tolerance)
    {
        // Any axis of zero size is padded by 0.002 so flat boxes still have extent in the
        // vertical, sphere and corner tests; the half-sizes in the separating-axis sums stay
        // unpadded.
        const float padding = 0.002f;
        var padA = new Vector3(padding * (a.Size.X == 0f ? 1 : 0), padding * (a.Size.Y2 == 0f ? 1 : 0), padding * (a.Size.Z == 0f ? 1 : 0));
        var padB = new Vector3(padding * (b.Size.X == 0f ? 1 : 0), padding * (b.Size.Y2 == 0f ? 1 : 0), padding * (b.Size.Z == 0f ? 1 : 0));

        double bottomA = a.Position.Y - (a.Size.Y2 + padA.Y) * 0.5;
        double topA = a.Position.Y + (a.Size.Y2 + padA.Y) * 0.5;
        double bottomB = b.Position.Y - (b.Size.Y2 + padB.Y) * 0.5;
        double topB = b.Position.Y + (b.Size.Y2 + padB.Y) * 0.5;

        double vertical;
        // When one vertical interval lies strictly inside the other, the depth is the shorter push
        // out either way: A=[0,10] and B=[1,3] give min(10−1, 3−0)=3. Otherwise it is the plain
        // overlap, so A=[0,2] and B=[1,5] give 1, and the value is negative when the intervals are
        // apart.
        if (topB < topA && bottomB > bottomA || topA < topB && bottomA > bottomB)
        {
            vertical = Math.Min(Math.Max(topA, topB) - Math.Max(bottomA, bottomB), Math.Min(topA, topB) - Math.Min(bottomA, bottomB));
        }
        else
        {
            vertical = Math.Min(topA, topB) - Math.Max(bottomA, bottomB);
        }
        // Without vertical overlap beyond tolerance there is no contact, so the remaining tests
        // are skipped.
        if (vertical <= tolerance)
        {
            return 0;
        }

        // Half the padded diagonal is each box's bounding-sphere radius; centres farther apart
        // than the sum of the two radii cannot touch.
        double radiusA = Math.Sqrt((a.Size.X + padA.X) * (a.Size.X + padA.X) + (a.Size.Y2 + padA.Y) * (a.Size.Y2 + padA.Y) + (a.Size.Z + padA.Z) * (a.Size.Z + padA.Z)) * 0.5;
        double radiusB = Math.Sqrt((b.Size.X + padB.X) * (b.Size.X + padB.X) + (b.Size.Y2 + padB.Y) * (b.Size.Y2 + padB.Y) + (b.Size.Z + padB.Z) * (b.Size.Z + padB.Z)) * 0.5;
        if ((a.Position - b.Position).Length() > radiusA + radiusB)
        {
            return 0;
        }

        // The corner differences serve as each box's X and Z edge directions in the XZ plane,
        // matching how they are paired with halfLength and halfDepth below.
        Vector2D[] cornersA = a.GetCorners(new Vector2D(padA.X, padA.Z));
        Vector2D[] cornersB = b.GetCorners(new Vector2D(padB.X, padB.Z));
        var axisA1 = cornersA[1] - cornersA[0];
        var axisA2 = cornersA[1] - cornersA[3];
        axisA1.Normalize();
        axisA2.Normalize();
        var axisB1 = cornersB[1] - cornersB[0];
        var axisB2 = cornersB[1] - cornersB[3];
        axisB1.Normalize();
        axisB2.Normalize();

        var offset = new Vector2D(b.Position.X - a.Position.X, b.Position.Z - a.Position.Z);
        double halfLengthA = a.Size.X * 0.5;
        double halfDepthA = a.Size.Z * 0.5;
        double halfLengthB = b.Size.X * 0.5;
        double halfDepthB = b.Size.Z * 0.5;

        // Separating-axis test on four footprint axes: each overlap is the two projected
        // half-extents minus the projected centre offset. Axis-aligned boxes of X size 2 whose
        // centres are 1.5 apart give 1 + 1 + 0 − 1.5 = 0.5 on axisA1; any axis at or below
        // tolerance separates them.
        double overlapA1 = halfLengthA + Math.Abs((axisB1 * halfLengthB).Dot(axisA1)) + Math.Abs((axisB2 * halfDepthB).Dot(axisA1)) - Math.Abs(offset.Dot(axisA1));
        if (overlapA1 <= tolerance)
        {
            return 0;
        }

        double overlapA2 = halfDepthA + Math.Abs((axisB1 * halfLengthB).Dot(axisA2)) + Math.Abs((axisB2 * halfDepthB).Dot(axisA2)) - Math.Abs(offset.Dot(axisA2));
        if (overlapA2 <= tolerance)
        {
            return 0;
        }

        double overlapB1 = Math.Abs((axisA1 * halfLengthA).Dot(axisB1)) + Math.Abs((axisA2 * halfDepthA).Dot(axisB1)) + halfLengthB - Math.Abs(offset.Dot(axisB1));
        if (overlapB1 <= tolerance)
        {
            return 0;
        }

        double overlapB2 = Math.Abs((axisA1 * halfLengthA).Dot(axisB2)) + Math.Abs((axisA2 * halfDepthA).Dot(axisB2)) + halfDepthB - Math.Abs(offset.Dot(axisB2));
        if (overlapB2 <= tolerance)
        {
            return 0;
        }

        // The smallest overlap, the vertical one included, is the reported penetration depth.
        return Math.Min(vertical, Math.Min(Math.Min(overlapA1, overlapA2), Math.Min(overlapB1, overlapB2)));
    }

    /// <summary>
    /// 获取两个物体的穿插距离
    /// </summary>
    public static double ComputeDistance(RotatedBox a, RotatedBox b, double tolerance)
    {
        // The box overlap works as a broad test: zero ends the check, and for two plain boxes it
        // is already the answer.
        double overlap = ComputeBoxOverlap(a, b, tolerance);
        if (overlap == 0 || a.Kind == RotatedBox.BoxShape.Box && b.Kind == RotatedBox.BoxShape.Box)
        {
            return overlap;
        }

        Vector3 hit;
        // IntersectsBox takes the capsule first and the box second; if the capsule's ray reaches
        // the box the box depth is kept, otherwise the capsule-to-box depth is measured.
        if (a.Kind == RotatedBox.BoxShape.Box)
        {
            if (IntersectsBox(b, a, out hit, tolerance))
            {
                return overlap;
            }
            return BoxCapsuleDistance(a, b, tolerance);
        }

        if (b.Kind == RotatedBox.BoxShape.Box)
        {
            if (IntersectsBox(a, b, out hit, tolerance))
            {
                return overlap;
            }
            return BoxCapsuleDistance(b, a, tolerance);
        }

        // Both shapes are capsules here, so the box overlap found above serves only as the gate.
        return CapsuleCapsuleDistance(a, b, tolerance);
    }
}
