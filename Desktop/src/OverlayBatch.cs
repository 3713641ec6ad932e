/*
 * Collects overlay draw requests into per-kind lists, three line batches and grouped labels, and
 * folds each addition into a running Hash. IsEmpty compares that hash with zero, which is the
 * value Reset restores. Meshes pass through a size-limited cache shared by every instance and are
 * then stored as sprite entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Commands;

public sealed class OverlayBatch
{
    public int MaxCount;
    public int DashedLineCount;
    public int TriangleCount;
    public int TextCount;

    /// <summary>
    /// This is a running combination of everything added, and AddDashedLine changes it without
    /// adding any list entry.
    /// </summary>
    internal long Hash;

    internal List<(BatchBase, CameraBuffer, Vector4, OverlayDepthMode)> SpriteEntries = new List<(BatchBase, CameraBuffer, Vector4, OverlayDepthMode)>();
    internal List<(Vector34, int, TextureLoader, float, Vector4, OverlayDepthMode)> ShapeEntries = new List<(Vector34, int, TextureLoader, float, Vector4, OverlayDepthMode)>();
    internal List<(TextureLoader, Matrix4x4, Vector4D, OverlayDepthMode)> TextEntries = new List<(TextureLoader, Matrix4x4, Vector4D, OverlayDepthMode)>();

    /// <summary>
    /// AddDashedLine indexes these batches by (int)OverlayDepthMode, so that cast must fall in
    /// 0..2.
    /// </summary>
    internal PrimitiveBatch[] Batches =
    {
        new PrimitiveBatch(0), new PrimitiveBatch(0), new PrimitiveBatch(0)
    };

    /// <summary>
    /// Labels are grouped by their (start, end) pair; Reset empties each list but keeps the keys.
    /// </summary>
    internal Dictionary<(Vector34, Vector34), List<(string, Vector3, Vector2D, int, Extent, bool, bool)>> ContourGroups = new Dictionary<(Vector34, Vector34), List<(string, Vector3, Vector2D, int, Extent, bool, bool)>>();

    public OverlayBatch(int maxCount = int.MaxValue)
    {
        MaxCount = maxCount;
    }

    public static readonly int MinSegmentCount = 10;
    public static readonly int MaxVertexCount = 200;
    public static readonly int MaxIndexCount = 200;
    public static readonly int MaxTextLength = 100;

    public static readonly string DefaultStyleName = StringResolver.GetString(1490371177);

    /// <summary>
    /// The cache is static, so a mesh built by one OverlayBatch is reused by any other batch that
    /// produces the same key.
    /// </summary>
    private static SizeLimitedCache _computeCache = new SizeLimitedCache();

    public bool IsEmpty() => Hash == 0L;

    public void Reset()
    {
        Hash = 0L;
        SpriteEntries.Clear();
        ShapeEntries.Clear();
        TextEntries.Clear();

        // Each batch releases its buffers before it is replaced with a new empty batch.
        for (var i = 0; i < Batches.Length; i++)
        {
            Batches[i].ReleaseBuffers();
            Batches[i] = new PrimitiveBatch(0);
        }

        foreach (var entry in ContourGroups.Values) entry.Clear();

        TriangleCount = 0;
        DashedLineCount = 0;
        TextCount = 0;
    }

    internal void AddSprite(BatchBase sprite, CameraBuffer camera, Vector4 color, OverlayDepthMode depthMode)
    {
        Hash = HashCode.Combine(Hash, sprite, camera, color, depthMode);
        SpriteEntries.Add((sprite, camera, new Vector4(color.X, color.Y, color.Z, color.W), depthMode));
    }

    internal void AddMesh(Vector34[] vertices, int[] indices, CameraBuffer camera, Vector4 color, OverlayDepthMode depthMode)
    {
        // Only whole triangles are counted; for example, 7 indices count as 2.
        TriangleCount += indices.Length / 3;

        var max = new Vector34(float.MinValue, float.MinValue, float.MinValue);
        var min = new Vector34(float.MaxValue, float.MaxValue, float.MaxValue);
        foreach (var vertex in vertices)
        {
            min = Vector34.Min(vertex, min);
            max = Vector34.Max(vertex, max);
        }

        var extent = max - min;
        var seed = 23;
        // The key combines the bounding-box size and centre, adds each index weighted by its
        // position, and then folds in every vertex hash using multiplier 23.
        var hash = HashCode.Combine(extent, min + extent * 0.5f);
        for (var i = 0; i < indices.Length; i++)
        {
            hash += i * indices[i];
        }

        var key = vertices.Aggregate(hash, (current, vertex) => current * seed + vertex.GetHashCode());

        if (_computeCache.TryGet(key, out var cached))
        {
            // On a cache hit the stored batch is reused. Both paths add the batch as a sprite with
            // an identity camera buffer.
            AddSprite((BatchBase)cached, CameraBuffer.CreateIdentity(), color, depthMode);
            return;
        }

        // Gives an approximate cost in bytes: 12 per vertex (three 4-byte floats) plus 4 per
        // index. For example, 100 vertices and 300 indices give 2400.
        var size = vertices.Length * 4 * 3 + indices.Length * 4;
        var vertexBatch = new VertexBatch(false);
        vertexBatch.AddVertexData(vertices, StringResolver.GetString(1490390038));
        vertexBatch.SetIndices(indices);
        _computeCache.Add(key, vertexBatch, size);
        AddSprite((BatchBase)vertexBatch, CameraBuffer.CreateIdentity(), color, depthMode);
    }

    internal void AddContour(string text, Vector3 position, Vector2D offset, int size, Extent extent, Vector34 start, Vector34 end, bool showBorder, bool showBackground)
    {
        Hash = HashCode.Combine(Hash, text, position, size, extent, start, end);

        var key = (start, end);
        if (!ContourGroups.TryGetValue(key, out var list))
        {
            list = new List<(string, Vector3, Vector2D, int, Extent, bool, bool)>();
            ContourGroups[key] = list;
        }

        list.Add((text, position, offset, size, extent, showBorder, showBackground));
    }

    public void AddDashedLine(Vector34 start, Vector34 end, Vector4 color, OverlayDepthMode depthMode, float lineWidth, List<float> linePattern)
    {
        DashedLineCount++;

        Hash = HashCode.Combine(Hash, start, end, color, depthMode, lineWidth, linePattern.Aggregate(0, (current, value) => HashCode.Combine(current, value.GetHashCode())));

        var batch = Batches[(int)depthMode];
        batch.SetLineThickness(lineWidth);

        var dir = end - start;
        var length = dir.Length();
        dir *= 1f / length;
        var sum = linePattern.Sum();
        var len = 0f;

        // Walks the pattern once in dash/gap pairs and stops early when the covered length reaches
        // the line length. A final dash without a partner gets a gap of 0.
        for (var i = 0; i < linePattern.Count && len < length; i += 2)
        {
            var dash = linePattern[i];
            var gap = i + 1 < linePattern.Count ? linePattern[i + 1] : 0f;
            var dashStart = start + len * dir;

            // Each dash adds a segment from its start to the line end, with texture coordinates in
            // pattern units. For a line of length 10 and pattern [2, 1], sum is 3. The first pair
            // gets u from 0 to 10/3 with v = 2/3, and len becomes 3, which ends the loop.
            batch.AddVertex(dashStart);
            batch.AddVertex(end);
            batch.AddColor(color);
            batch.AddColor(color);
            batch.AddTexCoord(0f, dash / sum);
            batch.AddTexCoord(dashStart.Distance(end) / sum, dash / sum);

            len += dash + gap;
        }
    }

    public void AddText(TextureLoader texture, Matrix4x4 transform, Vector4D color, OverlayDepthMode depthMode)
    {
        TextCount++;
        // The hash uses texture.Source rather than the texture object, as AddShape also does.
        Hash = HashCode.Combine(Hash, texture.Source, transform, color, depthMode);
        TextEntries.Add((texture, transform, color, depthMode));
    }

    public void AddShape(TextureLoader texture, Vector34 position, int size, float scale, Vector4 color, OverlayDepthMode depthMode)
    {
        Hash = HashCode.Combine(Hash, texture.Source, position, size, scale, color, depthMode);
        ShapeEntries.Add((position, size, texture, scale, color, depthMode));
    }
}
