/*
 * Builds a spatially grouped ordering of point indices without moving the points themselves.
 * Indices are first ordered by Y, a step skipped when the list is already non-decreasing in Y.
 * Each consecutive run of 4096 indices is then reordered by X, and each 512-index slice inside a
 * run is reordered by Z. The camera overload also passes the points, in that final order, through
 * the camera, and records one bounding box per 64 consecutive indices plus one box around them
 * all. The byte entry points check the length before deserializing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public sealed class IndexSorter
{
    /// <summary>
    /// Empty and single-point lists count as sorted, and any one descending neighbour pair forces
    /// the full Y sort.
    /// </summary>
    private static Boolean IsSortedByY(List<ShortQuad> points)
    {
        for (Int32 index = 1; index < points.Count; index++)
        {
            // invalid order detected.
            if (points[index - 1].Y > points[index].Y) return false;
        }
        return true;
    }

    public static Int32[] SortIndices(List<ShortQuad> points)
    {
        List<Int32> indices = Enumerable.Range(0, points.Count).ToList();
        if (!IsSortedByY(points))
        {
            // List.Sort is not stable, so indices with equal Y may come out in any relative order.
            indices.Sort
            (
                Comparer<Int32>.Create
                (
                    (left, right) =>
                    {
                        var point = points[left];
                        return point.Y.CompareTo(points[right].Y);
                    }
                )
            );
        }
        Int32 start, blockStart;
        // The Y order only decides which points share a 4096-run, because the X sort then reorders
        // each run. For 10000 points the runs are 0-4095, 4096-8191 and 8192-9999.
        for (start = 0; start < points.Count; start += 1024 * 4)
        {
            Int32 end = Math.Min(start + (1024 * 4), points.Count);
            indices.Sort
            (
                start,
                end - start,
                Comparer<Int32>.Create
                (
                    (left, right) =>
                    {
                        var point = points[left];
                        return point.X.CompareTo(points[right].X);
                    }
                )
            );
            // Since 4096 is a multiple of 512, slices never cross a run boundary. In the example
            // above the last slice is 9728-9999, which holds 272 indices.
            for (blockStart = start; blockStart < end; blockStart += 512)
            {
                Int32 blockEnd = Math.Min(blockStart + 512, points.Count);
                indices.Sort
                (
                    blockStart,
                    blockEnd - blockStart,
                    Comparer<Int32>.Create
                    (
                        (left, right) =>
                        {
                            var point = points[left];
                            return point.Z.CompareTo(points[right].Z);
                        }
                    )
                );
            }
        }
        return indices.ToArray();
    }

    public static Int32[] SortIndicesFromBytes(Byte[] data, Int32 length)
    {
        // The length must be non-zero, a multiple of 8 and at most 524288 bytes, which is at most
        // 65536 eight-byte records. Every failed check throws the same message.
        if (length == 0) throw new ArgumentException(StringResolver.GetString(1490374074));
        if (length % 8 != 0) throw new ArgumentException(StringResolver.GetString(1490374074));
        if (524288 < length) throw new ArgumentException(StringResolver.GetString(1490374074));

        return SortIndices(ShortQuad.Deserialize(data, length));
    }

    public static Int32[] SortIndices(List<ShortQuad> points, CameraBuffer camera, out BoundingBox2 bounds, out BoundingBox2[] blockBounds)
    {
        List<Int32> indices = Enumerable.Range(0, points.Count).ToList();
        if (!IsSortedByY(points))
        {
            indices.Sort
            (
                Comparer<Int32>.Create
                (
                    (left, right) =>
                    {
                        var point = points[left];
                        return point.Y.CompareTo(points[right].Y);
                    }
                )
            );
        }
        Int32 start, blockStart, block;
        // There is one box per 64 indices, rounded up, so 10000 points give 157 blocks and the
        // last block covers 16 points.
        Int32 blockCount = (points.Count + 64 - 1) / 64;
        bounds = new BoundingBox2();
        blockBounds = new BoundingBox2[blockCount];
        for (start = 0; start < points.Count; start += 1024 * 4)
        {
            Int32 end = Math.Min(start + (1024 * 4), points.Count);
            indices.Sort
            (
                start,
                end - start,
                Comparer<Int32>.Create
                (
                    (left, right) =>
                    {
                        var point = points[left];
                        return point.X.CompareTo(points[right].X);
                    }
                )
            );
            for (blockStart = start; blockStart < end; blockStart += 512)
            {
                Int32 blockEnd = Math.Min(blockStart + 512, points.Count);
                indices.Sort
                (
                    blockStart,
                    blockEnd - blockStart,
                    Comparer<Int32>.Create
                    (
                        (left, right) =>
                        {
                            var point = points[left];
                            return point.Z.CompareTo(points[right].Z);
                        }
                    )
                );
            }
        }
        // Boxes start fresh and grow only through Extend. With no points blockCount is 0 and
        // bounds keeps its initial state.
        for (block = 0; block < blockBounds.Length; block++) blockBounds[block] = new BoundingBox2();
        for (Int32 group = 0; group < blockCount; group++)
        {
            for (Int32 first = group * 64, last = Math.Min(first + 64, points.Count), index = first; index < last; index++)
            {
                var point = points[indices[index]];
                // Points are looked up through the sorted indices, so block boxes follow the final
                // order, and the boxes hold camera-transformed coordinates rather than raw ones.
                blockBounds[group].Extend(camera.TransformCoordinate(new Vector34((float)point.X, (float)point.Y, (float)point.Z)).ToDouble());
            }
            // The overall box grows from each finished block box rather than point by point.
            bounds.Extend(blockBounds[group]);
        }
        return indices.ToArray();
    }

    public static Int32[] SortIndicesFromBytes(Byte[] data, Int32 length, CameraBuffer camera, out BoundingBox2 bounds, out BoundingBox2[] blockBounds)
    {
        if (length == 0) throw new ArgumentException(StringResolver.GetString(1490374074));
        if (length % 8 != 0) throw new ArgumentException(StringResolver.GetString(1490374074));
        if (524288 < length) throw new ArgumentException(StringResolver.GetString(1490374074));

        return SortIndices(ShortQuad.Deserialize(data, length), camera, out bounds, out blockBounds);
    }
}
