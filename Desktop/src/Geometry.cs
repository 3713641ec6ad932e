/*
 * Static geometry helpers over the program's vector and matrix types: text and diagonal scaling, a
 * rectangle overlap test, a point-in-oriented-box test, and rotation conversions. They share no
 * state. AverageRotation hands the transpose of its averaged matrix to ToAxisAngle, and
 * RotationBetween takes its angle from AngleBetween.
 */
using System;
using System.Collections.Generic;
using Desktop.GoogleTiles;

public static class Geometry
{
	public static int ScaleSize(int textWidth, int charHeight)
	{
		// charHeight * textWidth / 1024 is integer division, so 20 and 100 give 1, then 0.65,
		// which truncates to 0.
		return (int)((double)(charHeight * textWidth / 1024) * 1.3 / 2.0);
	}

	public static double ScaleForDiagonal(double poly)
	{
		// Dividing by cos 45 degrees multiplies by about 1.414, so 10 becomes about 14.14.
		return poly / Math.Cos(0.7853981633974483);
	}

	public static bool Overlaps(Vector2D pos1, Vector2D pos2, Vector2D panelSize)
	{
		// Edges count as overlapping: with pos2 at (0,0) and size (5,5), pos1 at (5,-5) is
		// accepted.
		if (pos1.X < pos2.X - panelSize.X || pos1.X > pos2.X + panelSize.X || pos1.Y < pos2.Y - panelSize.Y || pos1.Y > pos2.Y + panelSize.Y)
		{
			return false;
		}
		return true;
	}

	public static bool IsInsideOrientedBox(Vector3 p, List<double> arr, Vector3 offset)
	{
		// arr needs at least 12 values: a centre, then three half-axis vectors, each lengthened by
		// its offset component; length 2 with offset 1 scales by 1.5 to length 3.
		Vector3 v = new Vector3(arr[0], arr[1], arr[2]);
		Vector3 v2 = new Vector3(arr[3], arr[4], arr[5]);
		v2 = (v2.Length() + offset.X) / v2.Length() * v2;
		Vector3 v3 = new Vector3(arr[6], arr[7], arr[8]);
		v3 = (v3.Length() + offset.Y) / v3.Length() * v3;
		Vector3 v4 = new Vector3(arr[9], arr[10], arr[11]);
		v4 = (v4.Length() + offset.Z) / v4.Length() * v4;
		Vector3 lhs = new Vector3(p.X - v.X, p.Y - v.Y, p.Z - v.Z);
		// Each coefficient places the point along one axis in half-axis units, so inside means all
		// three lie in [-1, 1].
		double num2 = Vector3.Dot(lhs, v2) / Vector3.Dot(v2, v2);
		double num3 = Vector3.Dot(lhs, v3) / Vector3.Dot(v3, v3);
		double num4 = Vector3.Dot(lhs, v4) / Vector3.Dot(v4, v4);
		bool inside = -1.0 <= num2 && num2 <= 1.0;
		bool flag = -1.0 <= num3 && num3 <= 1.0;
		bool flag2 = -1.0 <= num4 && num4 <= 1.0;
		return inside & flag & flag2;
	}

	public static OrientationResult AverageRotation(List<TileContent> tileContents)
	{
		Matrix4x4 aiq2 = new Matrix4x4();
		aiq2.M44 = 1.0;
		foreach (TileContent tileContent in tileContents)
		{
			Matrix4x4 aiq = tileContent.ParentTile.GetRotationToSurface();
			aiq2.M11 += aiq.M11 / (double)tileContents.Count;
			aiq2.M12 += aiq.M12 / (double)tileContents.Count;
			aiq2.M13 += aiq.M13 / (double)tileContents.Count;
			aiq2.M21 += aiq.M21 / (double)tileContents.Count;
			aiq2.M22 += aiq.M22 / (double)tileContents.Count;
			aiq2.M23 += aiq.M23 / (double)tileContents.Count;
			aiq2.M31 += aiq.M31 / (double)tileContents.Count;
			aiq2.M32 += aiq.M32 / (double)tileContents.Count;
			aiq2.M33 += aiq.M33 / (double)tileContents.Count;
		}
		Matrix4x4 transposed;
		Vector4D item = Geometry.ToAxisAngle(transposed = Matrix4x4.Transpose(aiq2));
		return new OrientationResult(aiq2, transposed, item);
	}

	public static Matrix4x4 RotationBetween(Vector3 from, Vector3 to)
	{
		double num = Geometry.AngleBetween(from, to);
		Vector3 v = Vector3.Cross(from, to);
		return Matrix4x4.RotationAxis(num, new Vector3(v.X, v.Y, v.Z));
	}

	public static double AngleBetween(Vector3 a, Vector3 b)
	{
		double num = Vector3.Dot(a, b);
		double num2 = a.Length();
		double num3 = b.Length();
		// The ratio is clamped to [-1, 1] so rounding cannot make Acos return NaN. A zero-length
		// input divides by zero.
		return Math.Acos(Math.Max(-1.0, Math.Min(1.0, num / (num2 * num3))));
	}

	public static Vector4D ToAxisAngle(Matrix4x4 m)
	{
		double num = m.M11 + m.M22 + m.M33;
		// The trace equals 1 + 2cos(angle): the identity has trace 3 and angle 0.
		double num2 = Math.Acos(0.5 * (num - 1.0));
		double num3 = m.M23 - m.M32;
		double num4 = m.M31 - m.M13;
		double num5 = m.M12 - m.M21;
		Vector3 lhs = new Vector3(num3, num4, num5);
		// At angle 0 or pi, sin is 0 and the axis divides by zero.
		Vector3 axis = 1.0 / (2.0 * Math.Sin(num2)) * lhs;
		return new Vector4D(axis, num2);
	}
}
