/*
 * Models a ray segment as an origin, a direction and a parameter interval [tMin, tMax], and clips
 * lists of such segments against planes given as a Line3 normal and offset. ClipByPlanes narrows
 * the interval plane by plane. ClipAllByPlanes keeps what survives, and ClipAndSplitByPlanes cuts
 * the surviving part out of each ray. Alongside sit a buffer byte-width helper and a Marker shape
 * that reads two binary accessors and an order value from XML.
 */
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
		// A missing attribute gives order 0, while text that is not an unsigned integer makes
		// uint.Parse throw.
		Order = ((orderText == null) ? 0u : uint.Parse(orderText));
	}

	public override void ReleaseResources()
	{
		Primary?.Release();
		Secondary?.Release();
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

	public void SetMinFromPoint(Vector34 point)
	{
		Vector34 offset = point - Origin;
		// This is a distance along the ray only when Direction has unit length, and Create does
		// not normalize it.
		SetTMin(offset.Dot(Direction));
	}

	public Vector34 PointAtMax()
	{
		return Origin + GetTMax() * Direction;
	}

	public void SetMaxFromPoint(Vector34 point)
	{
		// Projecting from PointAtMin instead of Origin makes the result tMin plus the projected
		// distance past the segment's start.
		Vector34 offset = point - PointAtMin();
		float distance = offset.Dot(Direction);
		SetTMax(GetTMin() + distance);
	}

	public float GetLength()
	{
		return GetTMax() - GetTMin();
	}

	public static ParametricRay CreateEmpty()
	{
		// tMax below tMin gives a length of -1, so ClipByPlanes returns null for this ray.
		return Create(-1, Vector34.Zero(), new Vector34(1f, 0f, 0f), 0f, -1f);
	}

	public static ParametricRay CreateFromPoints(int id, Vector34 start, Vector34 end)
	{
		Vector34 delta = end - start;
		float length = delta.Length();
		ParametricRay result;
		// Points closer than 0.001 give a zero-length ray along +X instead of normalizing a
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
		// Only a near-zero direction is replaced; any other direction is stored unnormalized.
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

	public ParametricRay? ClipByPlanes(List<Line3> planes)
	{
		double minimum = GetTMin();
		double maximum = GetTMax();
		Vector3 origin = Origin.ToDouble();
		Vector3 direction = Direction.ToDouble();
		foreach (Line3 plane in planes)
		{
			double denominator = direction.Dot(plane.Direction());
			// A ray nearly parallel to the plane is left unclipped by it, whichever side it lies
			// on.
			if (!(Math.Abs(denominator) > 1E-05))
			{
				continue;
			}
			// This solves dot(origin + t·direction, normal) + offset = 0, so the kept side is
			// where that sum is at least zero. For example, origin 0, direction (1,0,0), normal
			// (1,0,0) and offset -2 give t = 2, which raises the minimum and keeps x ≥ 2.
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
		// The clipping runs in double precision, and a survivor of 0.001 or less is discarded.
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

	public static List<ParametricRay> ClipAndSplitByPlanes(List<ParametricRay> rays, List<Line3> planes)
	{
		// Negated planes select the opposite region, so the clipped part found here is the span to
		// remove from each ray.
		List<Line3> negatedPlanes = planes.Select((Line3 plane) => new Line3(-plane.Direction(), -plane.offset)).ToList();
		List<ParametricRay?> list = rays.Select((ParametricRay ray) => ray.ClipByPlanes(negatedPlanes)).ToList();
		List<ParametricRay> list2 = new List<ParametricRay>();
		for (int i = 0; i < list.Count; i++)
		{
			// A ray with nothing inside the region is kept whole.
			if (!list[i].HasValue)
			{
				list2.Add(rays[i]);
				continue;
			}
			List<ParametricRay> list3 = list2;
			// The copy keeps Id, Origin and Direction. The first piece ends where the removed span
			// starts, and the second begins where it ends.
			ParametricRay ray = new ParametricRay(rays[i]);
			ray.SetTMax(list[i].Value.GetTMin());
			list3.Add(ray);
			List<ParametricRay> list4 = list2;
			ray = new ParametricRay(rays[i]);
			ray.SetTMin(list[i].Value.GetTMax());
			list4.Add(ray);
		}
		// This drops empty or inverted pieces, such as when the removed span starts at the ray's
		// own tMin.
		return list2.Where((ParametricRay ray) => ray.GetTMax() - ray.GetTMin() > 0.001).ToList();
	}
}
