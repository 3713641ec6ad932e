using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Vortice.Direct3D11;

internal static class BufferExtensions
{
	public static uint GetByteWidth(this ID3D11Buffer buffer)
	{
		return (uint)buffer.Description.ByteWidth;
	}
}

internal sealed class CosineLifting : ProjectionBase
{
	public CosineLifting()
	{
		SetName(StringResolver.GetString(1490176434));
		SetDescription(StringResolver.GetString(1490176327));
	}

	/// <summary>
	/// Arrays hold interleaved pairs: even slots longitude or x, odd slots latitude or y. offset
	/// and count are in points, not slots.
	/// </summary>
	protected override void Forward(double[] source, double[] target, int offset, int count)
	{
		for (int i = offset; i < offset + count; i++)
		{
			int latIndex = i * 2 + 1;
			int lonIndex = i * 2;
			int xIndex = i * 2;
			int yIndex = i * 2 + 1;
			target[xIndex] = 0.4410127717245515 * (1.0 + Math.Cos(source[latIndex])) * source[lonIndex];
			target[yIndex] = 0.882025543449103 * source[latIndex];
		}
	}

	protected override void Inverse(double[] source, double[] target, int offset, int count)
	{
		for (int i = offset; i < offset + count; i++)
		{
			int latIndex = i * 2 + 1;
			int lonIndex = i * 2;
			int xIndex = i * 2;
			int yIndex = i * 2 + 1;
			// Latitude is written first and then reused inside the cosine.
			target[lonIndex] = 2.267508027238226 * source[xIndex] / (1.0 + Math.Cos(target[latIndex] = 1.133754013619113 * source[yIndex]));
		}
	}
}

public sealed class Marker : ClippedShape
{
	public BinaryAccessor Primary;

	public BinaryAccessor Secondary;

	public uint Order;

	public Marker(List<Stream> streams, XElement element)
		: base(element, true)
	{
		Primary = BinaryAccessor.FromElement(streams, element, StringResolver.GetString(1490412827), StringResolver.GetString(1490412834));
		Secondary = BinaryAccessor.FromElement(streams, element, StringResolver.GetString(1490412855), StringResolver.GetString(1490412745));
		string orderText = element.Attribute(StringResolver.GetString(1490412766))?.Value;
		// A missing attribute means 0; uint.Parse throws on text that is not a non-negative
		// integer.
		Order = ((orderText == null) ? 0u : uint.Parse(orderText));
	}

	public override void ReleaseResources()
	{
		Primary?.Release();
		Secondary?.Release();
	}
}

internal sealed class RotatedLifting : ProjectionBase
{
	private bool rotated;

	public RotatedLifting()
	{
		SetName(StringResolver.GetString(1490177779));
		SetDescription(StringResolver.GetString(1490177672));
	}

	protected override void Forward(double[] source, double[] target, int offset, int count)
	{
		for (int i = offset; i < offset + count; i++)
		{
			int latIndex = i * 2 + 1;
			int lonIndex = i * 2;
			int xIndex = i * 2;
			int yIndex = i * 2 + 1;
			double cosLat = Math.Cos(source[latIndex]);
			double sinLat = Math.Sin(source[latIndex]);
			double deltaLon = -0.3489497672625068 - source[lonIndex];
			double cosDeltaLon = Math.Cos(deltaLon);
			double sinDeltaLon = Math.Sin(deltaLon);
			double azimuth;
			double tanLat;
			// Within 1E-10 of a pole, tan is undefined, so the azimuth is fixed and tanLat holds
			// MaxValue as a marker checked at line 197.
			if (Math.Abs(Math.Abs(source[latIndex]) - 1.5707963267948966) < 1E-10)
			{
				azimuth = ((source[latIndex] < 0.0) ? Math.PI : 0.0);
				tanLat = double.MaxValue;
			}
			else
			{
				tanLat = sinLat / cosLat;
				azimuth = Math.Atan2(sinDeltaLon, 0.7071067811865476 * (tanLat - cosDeltaLon));
			}
			// The azimuth picks which of the two poles the point is measured from; Inverse picks
			// it by the sign of x.
			bool secondPole = azimuth > 1.8226184385618593;
			double distance;
			double poleAzimuth;
			if (secondPole)
			{
				double shiftedLon = source[lonIndex] + 1.9198621771937625;
				cosDeltaLon = Math.Cos(shiftedLon);
				sinDeltaLon = Math.Sin(shiftedLon);
				distance = -0.3420201433256687 * sinLat + 0.9396926207859084 * cosLat * cosDeltaLon;
				if (Math.Abs(distance) > 1.0)
				{
					// Rounding just past the valid range is clamped; anything beyond 1.000000001
					// yields NaN for both outputs.
					if (Math.Abs(distance) > 1.000000001)
					{
						target[xIndex] = double.NaN;
						target[yIndex] = double.NaN;
						continue;
					}
					distance = ((distance < 0.0) ? (-1) : 1);
				}
				else
				{
					distance = Math.Acos(distance);
				}
				if (tanLat != double.MaxValue)
				{
					azimuth = Math.Atan2(sinDeltaLon, 0.9396926207859084 * tanLat - -0.3420201433256687 * cosDeltaLon);
				}
				poleAzimuth = 0.8165004367468637;
				target[yIndex] = 1.2070912152156872;
			}
			else
			{
				distance = 0.7071067811865476 * (sinLat + cosLat * cosDeltaLon);
				if (Math.Abs(distance) > 1.0)
				{
					if (Math.Abs(distance) > 1.000000001)
					{
						target[xIndex] = double.NaN;
						target[yIndex] = double.NaN;
						continue;
					}
					distance = ((distance < 0.0) ? (-1) : 1);
				}
				else
				{
					distance = Math.Acos(distance);
				}
				poleAzimuth = 1.8226184385618593;
				target[yIndex] = -1.2070912152156872;
			}
			if (distance < 0.0)
			{
				target[xIndex] = double.NaN;
				target[yIndex] = double.NaN;
				continue;
			}
			double tanPower = Math.Pow(Math.Tan(0.5 * distance), 0.6305584488127469);
			double radius = 1.8972474256746104 * tanPower;
			double rest = 0.5 * (1.8151424220741028 - distance);
			if (rest < 0.0)
			{
				target[xIndex] = double.NaN;
				target[yIndex] = double.NaN;
				continue;
			}
			double limit = (tanPower + Math.Pow(rest, 0.6305584488127469)) / 1.27246578267089;
			if (Math.Abs(limit) > 1.0)
			{
				if (Math.Abs(limit) > 1.000000001)
				{
					target[xIndex] = double.NaN;
					target[yIndex] = double.NaN;
					continue;
				}
				limit = ((limit < 0.0) ? (-1) : 1);
			}
			else
			{
				limit = Math.Acos(limit);
			}
			double angle = 0.6305584488127469 * (poleAzimuth - azimuth);
			if (Math.Abs(angle) < limit)
			{
				radius /= Math.Cos(limit + (secondPole ? angle : (0.0 - angle)));
			}
			target[xIndex] = radius * Math.Sin(angle);
			target[yIndex] += (secondPole ? (0.0 - radius) : radius) * Math.Cos(angle);
			if (rotated)
			{
				double x = target[xIndex];
				target[xIndex] = (0.0 - target[xIndex]) * 0.6969152303867837 - target[yIndex] * 0.7171535133114361;
				target[yIndex] = (0.0 - target[yIndex]) * 0.6969152303867837 + x * 0.7171535133114361;
			}
		}
	}

	/// <summary>
	/// Overwrites source x and y in place (unrotation and pole shift), so callers lose their
	/// projected input.
	/// </summary>
	protected override void Inverse(double[] source, double[] target, int offset, int count)
	{
		for (int i = offset; i < offset + count; i++)
		{
			int latIndex = i * 2 + 1;
			int lonIndex = i * 2;
			int xIndex = i * 2;
			int yIndex = i * 2 + 1;
			double colatitude = 0.0;
			// Undoes the rotation that Forward applies last, so it must come before the pole test.
			if (rotated)
			{
				double x = source[xIndex];
				source[xIndex] = (0.0 - source[xIndex]) * 0.6969152303867837 + source[yIndex] * 0.7171535133114361;
				source[yIndex] = (0.0 - source[yIndex]) * 0.6969152303867837 - x * 0.7171535133114361;
			}
			bool secondPole = source[xIndex] < 0.0;
			double sinPole;
			double cosPole;
			double poleAzimuth;
			if (secondPole)
			{
				source[yIndex] = 1.2070912152156872 - source[yIndex];
				sinPole = -0.3420201433256687;
				cosPole = 0.9396926207859084;
				poleAzimuth = 0.8165004367468637;
			}
			else
			{
				source[yIndex] += 1.2070912152156872;
				sinPole = 0.7071067811865476;
				cosPole = 0.7071067811865476;
				poleAzimuth = 1.8226184385618593;
			}
			double distance = MathUtil.Hypotenuse(source[xIndex], source[yIndex]);
			double radius = distance;
			double previous = distance;
			double azimuth = Math.Atan2(source[xIndex], source[yIndex]);
			double absAzimuth = Math.Abs(azimuth);
			int iterations;
			// Fixed-point search for the radius, at most 10 passes, stopping when two passes
			// differ by less than 1E-10. Line 311 inverts radius = 1.8972474256746104 *
			// tan(distance / 2)^0.6305584488127469.
			for (iterations = 10; iterations > 0; iterations--)
			{
				colatitude = 2.0 * Math.Atan(Math.Pow(radius / 1.8972474256746104, 1.585895806935677));
				double limit = Math.Acos((Math.Pow(Math.Tan(0.5 * colatitude), 0.6305584488127469) + Math.Pow(Math.Tan(0.5 * (1.8151424220741028 - colatitude)), 0.6305584488127469)) / 1.27246578267089);
				if (absAzimuth < limit)
				{
					radius = distance * Math.Cos(limit + (secondPole ? azimuth : (0.0 - azimuth)));
				}
				if (Math.Abs(previous - radius) < 1E-10)
				{
					break;
				}
				previous = radius;
			}
			// Only reached when no pass converged; the point gets NaN rather than an inaccurate
			// value.
			if (iterations == 0)
			{
				target[latIndex] = double.NaN;
				target[lonIndex] = double.NaN;
				continue;
			}
			azimuth = poleAzimuth - azimuth / 0.6305584488127469;
			target[latIndex] = Math.Asin(sinPole * Math.Cos(colatitude) + cosPole * Math.Sin(colatitude) * Math.Cos(azimuth));
			target[lonIndex] = Math.Atan2(Math.Sin(azimuth), cosPole / Math.Tan(colatitude) - sinPole * Math.Cos(azimuth));
			if (secondPole)
			{
				target[lonIndex] -= 1.9198621771937625;
			}
			else
			{
				target[lonIndex] = -0.3489497672625068 - target[lonIndex];
			}
		}
	}

	/// <summary>
	/// If the first optional value is absent, nothing changes. Otherwise rotated is set unless the
	/// second value is present and zero, so an absent second value also sets it. Nothing here
	/// clears it.
	/// </summary>
	protected override void ReadOptions(ResourceHandle2 handle)
	{
		int? value = handle.ReadOptionalInt();
		if (!value.HasValue)
		{
			return;
		}
		value = handle.ReadOptionalInt();
		if (!(value.GetValueOrDefault() == 0 && value.HasValue))
		{
			rotated = true;
		}
	}
}

public struct ParametricRay
{
	public int Id;

	public Vector34 Origin;

	public Vector34 Direction;

	private float tMin;

	private float tMax;

	public ParametricRay(ParametricRay other)
		: this()
	{
		Id = other.Id;
		Origin = other.Origin;
		Direction = other.Direction;
		SetTMin(other.GetTMin());
		SetTMax(other.GetTMax());
	}

	public float GetTMin()
	{
		return tMin;
	}

	private void SetTMin(float value)
	{
		tMin = value;
	}

	public float GetTMax()
	{
		return tMax;
	}

	private void SetTMax(float value)
	{
		tMax = value;
	}

	public Vector34 PointAtMin()
	{
		return Origin + GetTMin() * Direction;
	}

	/// <summary>
	/// Dot product gives the parameter only when Direction has unit length; Create does not
	/// normalize it.
	/// </summary>
	public void SetMinFromPoint(Vector34 point)
	{
		Vector34 offset = point - Origin;
		SetTMin(offset.Dot(Direction));
	}

	public Vector34 PointAtMax()
	{
		return Origin + GetTMax() * Direction;
	}

	public void SetMaxFromPoint(Vector34 point)
	{
		Vector34 offset = point - PointAtMin();
		float distance = offset.Dot(Direction);
		SetTMax(GetTMin() + distance);
	}

	public float GetLength()
	{
		return GetTMax() - GetTMin();
	}

	/// <summary>
	/// tMax below tMin gives a negative length, which ClipAndSplitByPlanes drops.
	/// </summary>
	public static ParametricRay CreateEmpty()
	{
		return Create(-1, Vector34.Zero(), new Vector34(1f, 0f, 0f), 0f, -1f);
	}

	public static ParametricRay CreateFromPoints(int id, Vector34 start, Vector34 end)
	{
		Vector34 delta = end - start;
		float length = delta.Length();
		ParametricRay result;
		// Points closer than 0.001 give a zero-length ray along +x instead of normalizing a
		// near-zero vector.
		if (length < 0.001f)
		{
			result = default(ParametricRay);
			result.Id = id;
			result.Origin = start;
			result.Direction = new Vector34(1f, 0f, 0f);
			result.SetTMin(0f);
			result.SetTMax(0f);
		}
		else
		{
			result = default(ParametricRay);
			result.Id = id;
			result.Origin = start;
			result.Direction = delta.Normalize();
			result.SetTMin(0f);
			result.SetTMax(length);
		}
		return result;
	}

	public static ParametricRay Create(int id, Vector34 origin, Vector34 direction, float minimum, float maximum)
	{
		if (direction.Length() < 0.001f)
		{
			direction = new Vector34(1f, 0f, 0f);
		}
		ParametricRay result = default(ParametricRay);
		result.Id = id;
		result.Origin = origin;
		result.Direction = direction;
		result.SetTMin(minimum);
		result.SetTMax(maximum);
		return result;
	}

	public void SetLength(float length)
	{
		SetTMax(GetTMin() + length);
	}

	/// <summary>
	/// Keeps the part of the ray where dot(normal, p) + offset &gt;= 0 for every plane, working in
	/// double and returning to float only at the end. Example: origin (0,0,0), direction (1,0,0),
	/// normal (1,0,0), offset -2 gives t = 2, which raises the minimum to 2. Returns null when the
	/// interval empties or is no longer than 0.001.
	/// </summary>
	public ParametricRay? ClipByPlanes(List<Line3> planes)
	{
		double minimum = GetTMin();
		double maximum = GetTMax();
		Vector3 origin = Origin.ToDouble();
		Vector3 direction = Direction.ToDouble();
		foreach (Line3 plane in planes)
		{
			double denominator = direction.Dot(plane.Direction());
			// A plane nearly parallel to the ray is ignored whichever side the origin lies on, so
			// it never removes the ray.
			if (!(Math.Abs(denominator) > 1E-05))
			{
				continue;
			}
			double t = (0.0 - (origin.Dot(plane.Direction()) + plane.offset)) / denominator;
			if (denominator > 0.0)
			{
				minimum = Math.Max(minimum, t);
			}
			else
			{
				maximum = Math.Min(maximum, t);
			}
			if (minimum >= maximum)
			{
				return null;
			}
		}
		if (maximum - minimum > 0.001)
		{
			ParametricRay value;
			value = default(ParametricRay);
			value.Origin = Origin;
			value.Direction = Direction;
			value.SetTMin((float)minimum);
			value.SetTMax((float)maximum);
			value.Id = Id;
			return value;
		}
		return null;
	}

	public static List<ParametricRay> ClipAllByPlanes(List<ParametricRay> rays, List<Line3> planes)
	{
		IEnumerable<ParametricRay?> clipped = rays.Select((ParametricRay ray) => ray.ClipByPlanes(planes));
		IEnumerable<ParametricRay?> source = clipped.Where((ParametricRay? ray) => ray.HasValue);
		return source.Select((ParametricRay? ray) => ray.Value).ToList();
	}

	/// <summary>
	/// Clips against the negated planes to find the span inside all of them. A ray that misses that
	/// span is kept whole. Otherwise it is replaced by a piece ending where the span starts and a
	/// piece starting where it ends. Output keeps input order, and any result no longer than 0.001
	/// is dropped, including whole rays.
	/// </summary>
	public static List<ParametricRay> ClipAndSplitByPlanes(List<ParametricRay> rays, List<Line3> planes)
	{
		// Negating normal and offset flips each half-space, so ClipByPlanes keeps the opposite
		// side.
		List<Line3> negatedPlanes = planes.Select((Line3 plane) => new Line3(-plane.Direction(), -plane.offset)).ToList();
		List<ParametricRay?> list = rays.Select((ParametricRay ray) => ray.ClipByPlanes(negatedPlanes)).ToList();
		List<ParametricRay> list2 = new List<ParametricRay>();
		for (int i = 0; i < list.Count; i++)
		{
			if (!list[i].HasValue)
			{
				list2.Add(rays[i]);
				continue;
			}
			List<ParametricRay> list3 = list2;
			ParametricRay ray = new ParametricRay(rays[i]);
			ray.SetTMax(list[i].Value.GetTMin());
			list3.Add(ray);
			List<ParametricRay> list4 = list2;
			ray = new ParametricRay(rays[i]);
			ray.SetTMin(list[i].Value.GetTMax());
			list4.Add(ray);
		}
		return list2.Where((ParametricRay ray) => ray.GetTMax() - ray.GetTMin() > 0.001).ToList();
	}
}
