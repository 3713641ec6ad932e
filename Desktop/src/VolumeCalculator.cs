using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Commands;

/// <summary>
/// Cut and fill between two surfaces of the scene (each a filter mask of items) over a mesh, or
/// between one surface and a sloped design mesh: both surfaces are sampled from heightmaps on a
/// grid of at most 512 cells a side, and each cell adds its height difference times its area.
/// </summary>
public sealed class VolumeCalculator
{
    private const int MaxCells = 512;

    public VolumeResult CalculateVolume(Containers scene, HeightmapRenderer heightmaps, uint[] surfaceA, uint[] surfaceB, List<Vector3> vertices, List<int> indices, TaskCuller.BucketBuffers buckets)
    {
        return Between(scene, heightmaps, buckets, surfaceA, surfaceB, vertices, indices, Bounds(vertices, 0)).GetResult();
    }

    public TextureView GenerateVolumeTextureView(Containers scene, HeightmapRenderer heightmaps, uint[] surfaceA, uint[] surfaceB, List<Vector3> vertices, List<int> indices, BoundingBox2 area, TaskCuller.BucketBuffers buckets)
    {
        return Between(scene, heightmaps, buckets, surfaceA, surfaceB, vertices, indices, area).GetTextureView();
    }

    public VolumeResult CalculateVolumeWithSlope(Containers scene, HeightmapRenderer heightmaps, TaskCuller.BucketBuffers buckets, uint[] surface, SlopedMesh2 mesh)
    {
        List<Vector3> positions = mesh.Vertices.Select(v => v.Position).ToList();
        double reach = mesh.Vertices.Select(v => v.Distance).DefaultIfEmpty(0).Max();
        return GenerateVolumeTextureViewWithSlope(scene, heightmaps, buckets, surface, mesh, Bounds(positions, reach)).GetResult();
    }

    /// <summary>
    /// Inside the mesh the design is the mesh. Outside it, within the reach (Distance) of the
    /// nearest mesh edge point, the design slopes from that point: up at the cut angle where the
    /// surface lies above it, down at the fill angle where it lies below (the positive angle, else
    /// the negative one; none means no slope).
    /// </summary>
    public VolumeGrid GenerateVolumeTextureViewWithSlope(Containers scene, HeightmapRenderer heightmaps, TaskCuller.BucketBuffers buckets, uint[] surface, SlopedMesh2 mesh, BoundingBox2 area)
    {
        List<Vector3> positions = mesh.Vertices.Select(v => v.Position).ToList();
        double? cutAngle = mesh.PositiveCutAngle ?? mesh.NegativeCutAngle;
        double? fillAngle = mesh.PositiveFillAngle ?? mesh.NegativeFillAngle;
        return Sample(area, heightmaps, scene, buckets, surface, (x, z, height) =>
        {
            if (MeshHeight(positions, mesh.Indices, x, z, out double design))
                return height - design;
            if (!NearestEdge(mesh, x, z, out double edgeHeight, out double distance, out double reach) || distance > reach)
                return double.NaN;
            double? angle = height > edgeHeight ? cutAngle : fillAngle;
            if (angle == null)
                return double.NaN;
            double slope = edgeHeight + Math.Sign(height - edgeHeight) * distance * Math.Tan(angle.Value * Math.PI / 180.0);
            double difference = height - slope;
            // Past the daylight line the slope runs above (cut side) or below (fill side) the surface.
            return Math.Sign(difference) == Math.Sign(height - edgeHeight) ? difference : double.NaN;
        }, null);
    }

    private VolumeGrid Between(Containers scene, HeightmapRenderer heightmaps, TaskCuller.BucketBuffers buckets, uint[] surfaceA, uint[] surfaceB, List<Vector3> vertices, List<int> indices, BoundingBox2 area)
    {
        return Sample(area, heightmaps, scene, buckets, surfaceA, (x, z, heightA) => MeshHeight(vertices, indices, x, z, out _) ? heightA : double.NaN, surfaceB);
    }

    /// <summary>
    /// Renders the surface (and, when second is given, the second surface, subtracted) over area
    /// and lets measure turn each covered cell's height into its difference.
    /// </summary>
    private static VolumeGrid Sample(BoundingBox2 area, HeightmapRenderer heightmaps, Containers scene, TaskCuller.BucketBuffers buckets, uint[] surface, Func<double, double, double, double> measure, uint[] second)
    {
        double extentX = Math.Max(area.Max.X - area.Min.X, 1e-6);
        double extentZ = Math.Max(area.Max.Z - area.Min.Z, 1e-6);
        double cell = Math.Max(extentX, extentZ) / MaxCells;
        VolumeGrid grid = new VolumeGrid(area, Math.Max(1, (int)Math.Ceiling(extentX / cell)), Math.Max(1, (int)Math.Ceiling(extentZ / cell)));
        double[] heights = heightmaps.RenderHeights(scene, buckets, surface, area, grid.Width, grid.Height);
        double[] lower = second == null ? null : heightmaps.RenderHeights(scene, buckets, second, area, grid.Width, grid.Height);
        for (int row = 0; row < grid.Height; row++)
        {
            for (int column = 0; column < grid.Width; column++)
            {
                int i = row * grid.Width + column;
                if (double.IsNaN(heights[i]) || (lower != null && double.IsNaN(lower[i])))
                    continue;
                (double x, double z) = grid.CellCenter(column, row);
                grid.Difference[i] = measure(x, z, heights[i]) - (lower?[i] ?? 0);
            }
        }
        return grid;
    }

    private static BoundingBox2 Bounds(List<Vector3> vertices, double margin)
    {
        BoundingBox2 bounds = new BoundingBox2();
        foreach (Vector3 vertex in vertices)
            bounds.Extend(vertex);
        Vector3 grow = new Vector3(margin, 0, margin);
        return new BoundingBox2(bounds.Min - grow, bounds.Max + grow);
    }

    /// <summary>The mesh's height at (x, z), when a triangle covers that point on the ground plane.</summary>
    private static bool MeshHeight(List<Vector3> vertices, List<int> indices, double x, double z, out double height)
    {
        for (int t = 0; t + 2 < indices.Count; t += 3)
        {
            Vector3 a = vertices[indices[t]], b = vertices[indices[t + 1]], c = vertices[indices[t + 2]];
            double area = (b.X - a.X) * (c.Z - a.Z) - (c.X - a.X) * (b.Z - a.Z);
            if (area == 0)
                continue;
            double u = ((b.X - x) * (c.Z - z) - (c.X - x) * (b.Z - z)) / area;
            double v = ((c.X - x) * (a.Z - z) - (a.X - x) * (c.Z - z)) / area;
            double w = 1 - u - v;
            if (u >= 0 && v >= 0 && w >= 0)
            {
                height = u * a.Y + v * b.Y + w * c.Y;
                return true;
            }
        }
        height = 0;
        return false;
    }

    /// <summary>The nearest point on the mesh's triangle edges: its height, ground distance and reach.</summary>
    private static bool NearestEdge(SlopedMesh2 mesh, double x, double z, out double height, out double distance, out double reach)
    {
        height = distance = reach = double.NaN;
        double best = double.MaxValue;
        for (int t = 0; t < mesh.Indices.Count - mesh.Indices.Count % 3; t++)
        {
            SlopedMeshVertex p = mesh.Vertices[mesh.Indices[t]];
            SlopedMeshVertex q = mesh.Vertices[mesh.Indices[t % 3 == 2 ? t - 2 : t + 1]];
            double dx = q.Position.X - p.Position.X, dz = q.Position.Z - p.Position.Z;
            double length = dx * dx + dz * dz;
            double s = length == 0 ? 0 : Math.Max(0, Math.Min(1, ((x - p.Position.X) * dx + (z - p.Position.Z) * dz) / length));
            double ex = p.Position.X + s * dx - x, ez = p.Position.Z + s * dz - z;
            double d = Math.Sqrt(ex * ex + ez * ez);
            if (d < best)
            {
                best = d;
                distance = d;
                height = p.Position.Y + s * (q.Position.Y - p.Position.Y);
                reach = p.Distance + s * (q.Distance - p.Distance);
            }
        }
        return best < double.MaxValue;
    }
}
