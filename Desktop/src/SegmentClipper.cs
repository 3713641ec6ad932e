using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Clips the edges of a box by a plane and closes the cut.
/// </summary>
internal sealed class SegmentClipper
{
	private List<(Vector3 Min, Vector3 Max)> edges;

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="Region">Box whose edges are taken.</param>
	public SegmentClipper(BoundingBox2 Region)
	{
		Vector2D c0 = default;
		// Corners run counter-clockwise in the XY plane, so corner i and corner (i + 1) % 4 always
		// share a side.
		List<Vector2D> c = new List<Vector2D>
			{ new Vector2D(Region.Min.X, Region.Min.Y)
			, new Vector2D(Region.Max.X, Region.Min.Y)
			, new Vector2D(Region.Max.X, Region.Max.Y)
			, new Vector2D(Region.Min.X, Region.Max.Y) };

		edges = new List<(Vector3, Vector3)>();

		// The first four edges are the vertical ones, each joining a corner at Min.Z to the same
		// corner at Max.Z.
		foreach (Vector2D p in c)
		{
			c0 = p;
			edges.Add((N(c0, Region.Min.Z), N(c0, Region.Max.Z)));
		}

		// Next come the bottom and top rims, two edges per side, which makes twelve edges in all.
		for (int i = 0; i < c.Count; i++)
		{
			edges.Add((N(c[i], Region.Min.Z), N(c[(i + 1) % 4], Region.Min.Z)));
			edges.Add((N(c[i], Region.Max.Z), N(c[(i + 1) % 4], Region.Max.Z)));
		}
	}
	/// <summary>
	/// Builds a 3D point from a 2D point and a Z value.
	/// </summary>
	/// <param name="V">Point in the plane.</param>
	/// <param name="W">Z value.</param>
	/// <returns>Point.</returns>
	private static Vector3 N(Vector2D V, double W) => new Vector3(V.X, V.Y, W);
	/// <summary>
	/// Getting all edges.
	/// </summary>
	/// <returns>Collection of edge vectors defined by tuples.</returns>
	public IEnumerable<(Vector3, Vector3)> GetSegments() => edges;
	/// <summary>
	/// Keeps the parts of the edges on the non-negative side of the plane and closes the cut.
	/// </summary>
	/// <param name="Plane">Clipping plane.</param>
	public void Clip(Line3 Plane)
	{
		List<(Vector3 V1, Vector3 V2)> e0 = new List<(Vector3, Vector3)>();
		List<Vector3> c = new List<Vector3>();

		foreach (var EdgePair in edges)
		{
			(Vector3 V1, Vector3 V2) E = EdgePair;

			// Signed distances of the two ends; a value of zero counts as inside.
			double t1 = E.V1.Dot(Plane.Direction()) + Plane.offset;
			double t2 = E.V2.Dot(Plane.Direction()) + Plane.offset;

			if (t1 >= 0 && t2 >= 0)
				e0.Add(EdgePair);
			else if (t1 < 0 && t2 < 0)
				continue; // Both edge's ends are outside of a plane.
			else
			{
				Vector3 Dir = E.V2 - E.V1;
				// Parameter along the edge where the signed distance becomes zero. With t1 = -2
				// and t2 = 6 this gives 0.25. A parallel edge divides by zero, which yields
				// infinity or NaN, and the range test below rejects both.
				var t__ = -(E.V1.Dot(Plane.Direction()) + Plane.offset) / Dir.Dot(Plane.Direction());

				// edge is parallel to the plane or the cut lies outside of the edge
				if (!(t__ >= 0 && t__ <= 1))
					continue;

				Vector3 o = E.V1 + t__ * Dir;

				c.Add(o);

				// The kept part always runs from the cut point to the end that lies inside.
				var Part = t1 < 0 ? (o, E.V2) : (E.V1, o);

				// Pieces shorter than 1e-4 (1e-8 when squared) are dropped, but the cut point
				// itself is still used to close the cut.
				if (Part.Item2.DistanceSquared(Part.Item1) > 1e-08)
					e0.Add(Part);
			}
		}

		if (c.Count != 0)
		{
			// The cut points are ordered around their centroid. To is the reference direction, and
			// d1 lies in the plane, perpendicular to To.
			Vector3 Center = c.Aggregate((v, a) => v + a) * (1.0d / c.Count);
			Vector3 To = c[0] - Center;
			Vector3 d1 = Vector3.Cross(Plane.Direction(), To);
			List<(Vector3 V, double a)> p = new List<(Vector3, double)>();
			List<(Vector3 V, double a)> e = new List<(Vector3, double)>();

			foreach (Vector3 p0 in c)
			{
				Vector3 p1 = p0 - Center;
				var k = p1.Dot(To);
				// Squaring the projection while keeping its sign preserves the order of points
				// along To, so it can serve as a sort key without a square root.
				k = Math.Sign(k) * k * k / To.Dot(To);

				// Points on the d1 side are sorted by descending projection and the rest by
				// ascending projection. Joining the two runs walks around the polygon.
				if (p1.Dot(d1) >= 0)
					p.Add((p0, -k));
				else
					e.Add((p0, k));
			}

			p.Sort((x, y) => x.a.CompareTo(y.a));
			e.Sort((x, y) => x.a.CompareTo(y.a));

			for (int j = 1; j < p.Count; j++)
			{
				e0.Add((p[j - 1].V, p[j].V));
			}

			// The two runs are joined at both ends to close the outline. When every point falls on
			// one side, the outline stays open.
			if (e.Count != 0 && p.Count != 0)
			{
				e0.Add((p.Last().V, e[0].V));
			}

			for (int p1 = 1; p1 < e.Count; p1++)
			{
				e0.Add((e[p1 - 1].V, e[p1].V));
			}

			if (e.Count != 0 && p.Count != 0)
			{
				e0.Add((e.Last().V, p[0].V));
			}
		}

		// The edge list is replaced as a whole. Repeated calls therefore clip cumulatively.
		edges = e0;
	}
	/// <summary>
	/// Returns the box enclosing all edges.
	/// </summary>
	/// <returns>Boundary.</returns>
	public BoundingBox2 BuildLines()
	{
		BoundingBox2 a = new BoundingBox2();

		foreach ((Vector3 V1, Vector3 V2) in edges)
		{
			a.Extend(V1);
			a.Extend(V2);
		}

		return a;
	}
}
