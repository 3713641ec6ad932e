using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A pick ray cut to the part the clip planes keep. A plane keeps the points where
/// normal · point + offset is not negative (ClipVolume's planes face the kept side). Id is the
/// ray's index in the request, so hits find their ray again.
/// </summary>
public struct ClipSegment
{
	public int Id;

	public Vector34 From;

	public Vector34 To;

	public static ClipSegment Create(int id, Vector34 from, Vector34 to)
	{
		return new ClipSegment { Id = id, From = from, To = to };
	}

	/// <summary>The part every plane keeps, or null when nothing is left.</summary>
	public ClipSegment? Clip(List<Line3> planes)
	{
		double start = 0.0;
		double end = 1.0;
		foreach (Line3 plane in planes)
		{
			double a = Side(plane, From);
			double b = Side(plane, To);
			if (a < 0.0 && b < 0.0)
			{
				return null;
			}
			if (a < 0.0)
			{
				start = System.Math.Max(start, a / (a - b));
			}
			else if (b < 0.0)
			{
				end = System.Math.Min(end, a / (a - b));
			}
		}
		if (start > end)
		{
			return null;
		}
		return Create(Id, At(start), At(end));
	}

	public static List<ClipSegment> ClipByPlanes(List<ClipSegment> segments, List<Line3> planes)
	{
		return segments.Select(segment => segment.Clip(planes)).Where(segment => segment.HasValue).Select(segment => segment.Value).ToList();
	}

	/// <summary>
	/// Takes out the part inside the box (where every plane is negative); a segment crossing the
	/// box leaves up to two pieces.
	/// </summary>
	public static List<ClipSegment> ClipOutsideBox(List<ClipSegment> segments, List<Line3> boxPlanes)
	{
		List<ClipSegment> result = new List<ClipSegment>();
		foreach (ClipSegment segment in segments)
		{
			List<Line3> inward = boxPlanes.Select(plane => new Line3(-plane.Direction(), -plane.offset)).ToList();
			ClipSegment? inside = segment.Clip(inward);
			if (!inside.HasValue)
			{
				result.Add(segment);
				continue;
			}
			if (!Same(segment.From, inside.Value.From))
			{
				result.Add(Create(segment.Id, segment.From, inside.Value.From));
			}
			if (!Same(inside.Value.To, segment.To))
			{
				result.Add(Create(segment.Id, inside.Value.To, segment.To));
			}
		}
		return result;
	}

	private static double Side(Line3 plane, Vector34 point)
	{
		return plane.Direction().Dot(point.ToDouble()) + plane.offset;
	}

	private Vector34 At(double t)
	{
		return new Vector34((float)(From.X + (To.X - From.X) * t), (float)(From.Y2 + (To.Y2 - From.Y2) * t), (float)(From.Z + (To.Z - From.Z) * t));
	}

	private static bool Same(Vector34 a, Vector34 b)
	{
		return a.X == b.X && a.Y2 == b.Y2 && a.Z == b.Z;
	}
}
