using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

internal sealed partial class GraphBuilder
{
    private readonly BoundingBox2 area;

    /// <summary>
    /// The boxes form one cluster, voxelized over bounds (the area of the bundle). resolution is the voxel size asked for (ComputeTileSize
    /// keeps the grid between 16 and 256 cells a side); an edge needs an overlap above tolerance after
    /// distanceOffset is taken off. A previous graph directory makes its pairs known: they are not
    /// measured again, and are added back when includeExtraPairs is set.
    /// </summary>
    public GraphBuilder(List<RotatedBox> boxes, RotatedBox bounds, double resolution, double tolerance, int maxEdges, string previousDirectory, double distanceOffset, uint[] fromMask, uint[] toMask, bool includeExtraPairs, CancellationToken? cancellationToken, Action<String> progress)
    {
        this.boxes = boxes;
        this.resolution = resolution;
        this.tolerance = tolerance;
        this.maxEdges = maxEdges;
        this.distanceOffset = distanceOffset;
        this.fromMask = fromMask;
        this.toMask = toMask;
        this.includeExtraPairs = includeExtraPairs;
        this.cancellationToken = cancellationToken ?? CancellationToken.None;
        this.progress = progress;
        chunkSize = 4096;
        fromCount = fromMask?.Count(bit => bit != 0U) ?? 0;
        toCount = toMask?.Count(bit => bit != 0U) ?? 0;

        if (!string.IsNullOrEmpty(previousDirectory))
        {
            extraPairs = NavMapIO.BuildAdjacency(previousDirectory);
            excludedPairs = new Dictionary<int, List<int>>();
            for (var i = 0; i < boxes.Count; i++)
            {
                excludedPairs[i] = extraPairs.TryGetValue(i, out var pairs) ? pairs.Select(pair => pair.Key).ToList() : new List<int>();
            }
        }

        area = bounds.GetBounds();
        var cluster = Enumerable.Range(0, boxes.Count).Where(i => boxes[i] != null).ToArray();
        clusters = new List<int[]> { cluster };
        clusterOffsets = new[] { 0 };
        slotNodes = Enumerable.Repeat(-1, cluster.Length).ToArray();
        slotEdges = new Dictionary<int, int>[cluster.Length];
        for (var i = 0; i < slotEdges.Length; i++)
        {
            slotEdges[i] = new Dictionary<int, int>();
        }
        edgeCounts = new long[boxes.Count];
    }

    /// <summary>
    /// Enters the cluster's boxes into a voxel grid over the area (the smaller of the from and to
    /// sets opens the voxels, the other only joins them), then connects the boxes sharing voxels in
    /// chunks of chunkSize. largeBoxes maps each box too large for the grid to its cluster position.
    /// </summary>
    private void VoxelizeCluster(int clusterIndex, out Dictionary<int, int> largeBoxes)
    {
        var cluster = clusters[clusterIndex];
        largeBoxes = new Dictionary<int, int>();
        boxVoxels = Enumerable.Repeat(default(IdSet<int>), boxes.Count).ToList();
        voxelBoxes = new Dictionary<int, IdSet<int>>();
        if (cluster.Length == 0)
        {
            return;
        }

        var basePoint = new[] { area.Min.X, area.Min.Y, area.Min.Z };
        var extent = new[] { area.Max.X - area.Min.X, area.Max.Y - area.Min.Y, area.Max.Z - area.Min.Z };
        var scales = new double[3];
        var cells = new int[3];
        for (var axis = 0; axis < 3; axis++)
        {
            var size = ComputeTileSize(extent[axis], 0, resolution, 256, 16);
            scales[axis] = size > 0 ? 1 / size : 0;
            cells[axis] = (int)(extent[axis] * scales[axis]) + 1;
        }
        var voxelCount = cells[0] * cells[1] * cells[2];

        // With masks the smaller set opens voxels first; boxes of the larger set only join them.
        bool opens(int id) => fromMask == null || toMask == null || (fromCount <= toCount ? fromMask[id] != 0U : toMask[id] != 0U);
        var skipped = new List<int>();
        foreach (var create in new[] { true, false })
        {
            for (var i = 0; i < cluster.Length; i++)
            {
                if (opens(cluster[i]) == create && VoxelizeBox(cluster[i], scales, basePoint, voxelCount, cells[0], cells[0] * cells[1], create))
                {
                    largeBoxes[cluster[i]] = i;
                    skipped.Add(i);
                }
            }
        }

        for (var start = 0; start < cluster.Length && clusterEdges <= maxEdges; start += chunkSize)
        {
            cancellationToken.ThrowIfCancellationRequested();
            ConnectRange(clusterIndex, start, start + chunkSize, skipped);
        }
    }
}
