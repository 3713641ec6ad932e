/*
 * Builds MeshClusterWriter.Cluster objects from raw positions: plain or indexed triangle lists, a
 * cube, and line strips. Each builder sets ColorSeed and fills Positions plus either
 * TriangleIndices or EdgeIndices. CreateMesh only builds an index list and hands off to
 * CreateIndexedMesh.
 */
using System;
using System.Collections.Generic;
using Vortice.Mathematics;

internal static class MeshFactory
{
    /// <summary>
    /// Each consecutive triple of vertices is one triangle, so the identity index list 0..n-1 is
    /// enough: 6 vertices give indices 0..5, which is two triangles.
    /// </summary>
    public static MeshClusterWriter.Cluster CreateMesh(Vector34[] vertices, uint color)
    {
        if ((vertices.Length % 3) != 0) throw new ArgumentException(String.Format("Vertices array of length '{0}' is not divisible by 3", vertices.Length));
        int[] indices = new int[vertices.Length];
        for (int i = 0; i < indices.Length; i++)
            indices[i] = i;
        return CreateIndexedMesh(vertices, indices, color);
    }

    /// <summary>
    /// Only the index count is checked; each index is expected to point into vertices.
    /// </summary>
    public static MeshClusterWriter.Cluster CreateIndexedMesh(Vector34[] vertices, int[] indices, uint color)
    {
        if ((indices.Length % 3) != 0) throw new ArgumentException(String.Format("Index array of length '{0}' is not divisible by 3", vertices.Length));
        MeshClusterWriter.Cluster mesh = new();
        mesh.ColorSeed = color;
        mesh.Positions.AddRange(vertices);
        mesh.TriangleIndices.AddRange(indices);
        return mesh;
    }

    /// <summary>
    /// Corner i takes its x sign from bit 2, y from bit 1 and z from bit 0, so index 5 (binary 101)
    /// is (+half, -half, +half). With side 2, every corner lies 1 unit from center on each axis.
    /// </summary>
    public static MeshClusterWriter.Cluster CreateCube(Vector34 center, float side, uint color)
    {
        MeshClusterWriter.Cluster mesh = new();
        mesh.ColorSeed = color;
        float half = side / 2f;
        mesh.Positions.AddRange(new Vector34[]{ 
                center +new Vector34(-half, -half, -half), center +new Vector34(-half, -half, half), center +new Vector34(-half, half, -half), center +new Vector34(-half, half, half),
                center +new Vector34(half, -half, -half), center +new Vector34(half, -half, half), center +new Vector34(half, half, -half), center +new Vector34(half, half, half),
            });
        // Two triangles per face, six faces: pairs in order cover x = -half, x = +half, y = -half,
        // y = +half, z = -half, z = +half.
        mesh.TriangleIndices.AddRange(new int[]{ 
                0, 1, 2, 1, 3, 2, 4, 6, 5, 5, 6, 7, 0, 4, 1, 1, 4, 5, 2, 3, 6, 3, 7, 6, 0, 2, 4, 2, 6, 4, 1, 5, 3, 5, 7, 3
            });
        return mesh;
    }

    /// <summary>
    /// Links each vertex to the next with an edge, and loop adds a closing edge back to vertex 0.
    /// For 4 vertices this gives (0,1), (1,2), (2,3), then (3,0).
    /// </summary>
    public static MeshClusterWriter.Cluster CreateLineStrip(Vector34[] vertices, uint color, bool loop)
    {
        MeshClusterWriter.Cluster mesh = new();
        mesh.ColorSeed = color;
        mesh.Positions.AddRange(vertices);
        for (int i = 0; i < vertices.Length - 1; i++)
            mesh.EdgeIndices.AddRange(new[]{ i, i + 1 });
        if (loop)
            mesh.EdgeIndices.AddRange(new[]{ vertices.Length - 1, 0 });
        return mesh;
    }
}
