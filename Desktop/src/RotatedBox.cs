/*
 * A box placed at Position with extents Size and turned by Angle about the vertical axis, with
 * methods that work on its footprint in the X-Z plane. GetBounds gives the axis-aligned 3D bounds
 * of the rotated box, and GetCorners gives the four padded footprint corners.
 */
using System;
using System.Linq;

internal sealed partial class RotatedBox
{
	public Vector3 Position;
	public Vector34 Size;
	public float Angle;
	public float Scale;
	public int Flags;
	public RotatedBox.BoxShape Kind;

	/// <summary>
	/// How GeometryMath measures the box: as a box, or as a capsule along X or Y.
	/// </summary>
	public enum BoxShape
	{
		Box,
		CapsuleX,
		CapsuleY
	}

	public BoundingBox2 GetBounds()
	{
		Vector2D center = new Vector2D(Position.X, Position.Z);
		Vector2D frontRight = new Vector2D(Size.X / 2f, Size.Z / 2f);
		// Each half-extent corner is rotated by -Angle about the origin, then shifted to the
		// center. For Size.X = Size.Z = 2 and Angle = pi/4, the corners reach about 1.414 from the
		// center along both axes, so the bounds widen from ±1 to ±1.414.
		frontRight.Rotate(-Angle);
		frontRight += center;
		Vector2D backRight = new Vector2D(Size.X / 2f, -(Size.Z / 2f));
		backRight.Rotate(-Angle);
		backRight += center;
		Vector2D frontLeft = new Vector2D(-(Size.X / 2f), Size.Z / 2f);
		frontLeft.Rotate(-Angle);
		frontLeft += center;
		Vector2D backLeft = new Vector2D(-(Size.X / 2f), -(Size.Z / 2f));
		backLeft.Rotate(-Angle);
		backLeft += center;
		Vector2D[] corners = new Vector2D[4] { frontRight, backRight, frontLeft, backLeft };
		double minX = corners.Min(v => v.X);
		double maxX = corners.Max(v => v.X);
		double minY = corners.Min(v => v.Y);
		double maxY = corners.Max(v => v.Y);
		double bottom = Position.Y - Size.Y2 / 2f;
		double top = Position.Y + Size.Y2 / 2f;
		// The footprint's second coordinate goes back into Z. Y spans half of Size.Y2 on each side
		// of Position.Y.
		return new BoundingBox2(new Vector3(minX, bottom, minY), new Vector3(maxX, top, maxY));
	}

	public Vector2D[] GetCorners(Vector2D padding)
	{
		int i;
		Vector2D unit;
		Vector2D[] corners;
		double cos, sin, halfWidth, halfDepth;
		Vector2D center = new Vector2D(Position.X, Position.Z);
		corners = new Vector2D[] { new Vector2D(-1d, 1d), new Vector2D(1d, 1d), new Vector2D(-1d, -1d), new Vector2D(1d, -1d) };
		cos = Math.Cos((double)(-Angle));
		sin = Math.Sin((double)(-Angle));
		// Padding is added to the full width and depth, so each side moves out by half of it.
		// padding.Y pads the Z extent.
		halfWidth = (Size.X + padding.X) / 2d;
		halfDepth = (Size.Z + padding.Y) / 2d;
		for (i = 0; i < 4; i++) // Position vertices
		{
			unit = corners[i];
			// This is the same rotation formula as Float2.Rotate, with angle -Angle, applied to
			// the unit corner scaled by the half extents. The corners come out in (X, Z) sign
			// order (-,+), (+,+), (-,-), (+,-).
			corners[i] = new Vector2D(cos * unit.X * halfWidth - sin * unit.Y * halfDepth, sin * unit.X * halfWidth + cos * unit.Y * halfDepth) + center;
		}
		return corners;
	}
}
