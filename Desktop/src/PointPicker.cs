using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Picks cloud points on the CPU: the points of every loaded tile (read back from the tile's vertex
/// buffer and placed in the scene as the plot pass places them) that lie within the pick radius of a
/// ray, nearest to the ray's start first.
/// </summary>
public sealed class PointPicker
{
	public struct PickResult
	{
		/// <summary>The capture element of the point's cloud.</summary>
		public int ElementId;

		/// <summary>The capture group of the point's cloud.</summary>
		public int GroupId;

		/// <summary>The ray's index in the list given to Pick.</summary>
		public int RayIndex;

		public Vector34 Position;
	}

	/// <summary>
	/// Per ray the point nearest its start, or with all every point, among the points within radius
	/// (scene units) of the ray's segment. The width of the view is not needed for that.
	/// </summary>
	public List<PickResult> Pick(PointCloudLoader loader, int width, List<ClipSegment> rays, bool all, double radius)
	{
		List<CacheEntry> tiles = new List<CacheEntry>();
		loader.ForEachNode(delegate (CacheEntry node)
		{
			if (node.HasContent())
			{
				lock (tiles)
				{
					tiles.Add(node);
				}
			}
		});
		List<(PickResult Hit, double Along)> hits = new List<(PickResult, double)>();
		foreach (CacheEntry tile in tiles)
		{
			// Only rays that pass the tile's bounding sphere within the radius look at its points.
			List<int> near = Enumerable.Range(0, rays.Count).Where(r => Along(rays[r], tile.Sphere.XYZ, tile.Sphere.W + radius).HasValue).ToList();
			if (near.Count == 0)
			{
				continue;
			}
			PointCloudLayerSet cloud = tile.ScaleTable();
			double scale = cloud.GetLayerScales()[tile.Level()];
			CameraBuffer transform = new CameraBuffer(Matrix4x4.Scale(scale, scale, scale) * Matrix4x4.Translation(tile.Offset().ToDouble()) * cloud.Factory);
			tile.Content.Read(delegate (ScopedReader reader)
			{
				if (!(reader?.source is VertexBatch points))
				{
					return;
				}
				foreach (ShortQuad point in ShortQuad.Deserialize(points.ReadVertexBytes(0), reader.position * 8))
				{
					Vector34 position = transform.TransformPoint(new Vector34(point.X, point.Y, point.Z));
					foreach (int r in near)
					{
						double? along = Along(rays[r], position.ToDouble(), radius);
						if (along.HasValue)
						{
							hits.Add((new PickResult { ElementId = cloud.GetContext().GetId(), GroupId = cloud.GetContext().GetIndex(), RayIndex = r, Position = position }, along.Value));
						}
					}
				}
			});
		}
		IEnumerable<(PickResult Hit, double Along)> ordered = hits.OrderBy(hit => hit.Hit.RayIndex).ThenBy(hit => hit.Along);
		if (!all)
		{
			ordered = ordered.GroupBy(hit => hit.Hit.RayIndex).Select(group => group.First());
		}
		return ordered.Select(hit => hit.Hit).ToList();
	}

	/// <summary>The distance along the ray's segment to the point nearest p, when p lies within radius of the segment.</summary>
	private static double? Along(ClipSegment ray, Vector3 p, double radius)
	{
		Vector3 from = ray.From.ToDouble();
		Vector3 direction = ray.To.ToDouble() - from;
		double length = direction.Length();
		double t = length > 0.0 ? Math.Max(0.0, Math.Min(length, (p - from).Dot(direction) / length)) : 0.0;
		Vector3 nearest = length > 0.0 ? from + direction * (t / length) : from;
		return nearest.Distance(p) <= radius ? t : (double?)null;
	}
}
