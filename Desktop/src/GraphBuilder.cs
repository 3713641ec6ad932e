using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

internal sealed partial class GraphBuilder
{
    private readonly CancellationToken cancellationToken;
    private readonly Action<String> progress;
    private readonly List<RotatedBox> boxes;
    private readonly List<int[]> clusters;
    private readonly int maxEdges;
    private readonly int chunkSize;
    private readonly double tolerance;
    private readonly double distanceOffset;
    private readonly double resolution;
    private readonly uint[] fromMask;
    private readonly uint[] toMask;
    private int fromCount;
    private int toCount;
    private bool includeExtraPairs;
    private Dictionary<int, List<KeyValuePair<int, int>>> extraPairs;
    private Dictionary<int, List<int>> excludedPairs;

    /// <summary>
    /// With masks present, a pair qualifies only if one side is in the from set and the other in
    /// the to set.
    /// </summary>
    private bool IsFromToPair(int a, int b) => fromMask == null || toMask == null || ((fromMask[a] != 0U && toMask[b] != 0U) || (fromMask[b] != 0U && toMask[a] != 0U));
    private int[] nodeStarts;
    private int[] nodeCounts;
    private int[] clusterOffsets;
    private int[] slotNodes;
    private Dictionary<int, int>[] slotEdges;
    private List<IdSet<int>> boxVoxels;
    private Dictionary<int, IdSet<int>> voxelBoxes;
    private long[] edgeCounts;
    private long totalEdges;
    private long clusterEdges;

    /// <summary>
    /// Build the graph of the geometries
    /// </summary>
    public GraphFactory Build()
    {
        // On failure the factory carries only the error flag and message; no counts, offsets or
        // weights are filled.
        if (!ComputeEdges(out var error))
        {
            return new GraphFactory() { HasError = true, ErrorMessage = error };
        }

        var edgeTotal = 0L;
        foreach (var count in edgeCounts)
        {
            edgeTotal += count;
        }

        var result = new GraphFactory();
        // The sum is a long but is narrowed to int here; ComputeEdges stops once the running total
        // passes maxEdges, so a maxEdges within int range keeps this cast in range.
        result.EdgeCount = (int)edgeTotal;

        var nodes = MergeNodes();

        // Order matters: MergeNodes must run before FillResult, and it replaces each slot's edge
        // dictionary with an empty one as it goes, so a second merge would find no edges.
        FillResult(nodes, ref result);
        return result;
    }

    /// <summary>
    /// Set data from the merged nodes to the result
    /// </summary>
    /// <param name="nodes"></param>
    /// <param name="result"></param>
    private void FillResult(NodeEntry[] nodes, ref GraphFactory result)
    {
        var neighborList = new List<int>();
        var offset = 0;
        // Offsets starts at 0 and gets one entry per node except the last, so it holds
        // nodes.Length entries: each node's start position in the neighbour list. With neighbour
        // counts 2, 0 and 3 it becomes 0, 2, 2.
        result.Offsets.Add(offset);

        for (var i = 0; i < nodes.Length; i++)
        {
            var node = nodes[i];
            // A null node (an id with no merged slot) still takes an offset entry but adds no
            // neighbours, so node ids keep their positions.
            offset += node != null ? node.Neighbors.Count : 0;
            if (i < nodes.Length - 1)
            {
                result.Offsets.Add(offset);
            }

            if (node != null)
            {
                var pairs = node.Neighbors.ToList();
                // Neighbours are sorted by id so the delta encoding below works on an ascending
                // run for each node.
                pairs.Sort((left, right) => left.Key.CompareTo(right.Key));
                neighborList.AddRange(pairs.Select(pair => pair.Key));
                result.Weights.AddRange(pairs.Select(pair => pair.Value));
            }
        }

        // NodeCount is every box, including ids whose node is null.
        result.NodeCount = boxes.Count;
        result.NeighborCount = neighborList.Count;
        // Both lists are delta-encoded before the neighbour ids are appended to Offsets, so
        // Offsets ends up as the delta offsets followed by the delta neighbour ids. Weights stay
        // in plain form, in the same order as the neighbours.
        CsrGraph.ToDeltas(result.Offsets);
        CsrGraph.ToDeltas(neighborList);
        result.Offsets.AddRange(neighborList);
    }

    /// <summary>
    /// Merge all edges bottom-up
    /// </summary>
    private NodeEntry[] MergeNodes()
    {
        var nodes = new NodeEntry[boxes.Count];

        for (var slot = 0; slot < slotNodes.Length; slot++)
        {
            var node = slotNodes[slot];
            // if the slot is not merged into other vertex
            if (node != -1)
            {
                var edges = slotEdges[slot];
                // The first slot for a node adopts that slot's dictionary itself; later slots for
                // the same node only add keys not yet present, so the first weight seen for a
                // neighbour wins.
                if (nodes[node] == null)
                {
                    nodes[node] = new NodeEntry(node, edges);
                }
                else
                {
                    foreach (var edge in edges)
                    {
                        if (!nodes[node].Neighbors.ContainsKey(edge.Key))
                        {
                            nodes[node].Neighbors.Add(edge.Key, edge.Value);
                        }
                    }
                }

                // add all the added pair of geometries
                if (includeExtraPairs && extraPairs.ContainsKey(node))
                {
                    foreach (var pair in extraPairs[node])
                    {
                        // Only pairs with a larger partner id are added, matching the rule that an
                        // edge lives on its lower-id end; a pair already found geometrically keeps
                        // its computed weight.
                        if (node < pair.Key && !nodes[node].Neighbors.ContainsKey(pair.Key))
                        {
                            nodes[node].Neighbors.Add(pair.Key, pair.Value);
                        }
                    }
                }

                // The slot's dictionary is swapped for an empty one. The node that adopted it
                // keeps its reference, and the slot no longer holds one.
                slotEdges[slot] = new Dictionary<int, int>();

                // garbage collection
                if (slot % (1 << 19) == 0)
                {
                    GC.Collect();
                }
            }
        }

        return nodes;
    }

    /// <summary>
    /// Find and combine all edges (in from and to geometries)
    /// </summary>
    /// <param name="error"></param>
    private bool ComputeEdges(out string error)
    {
        error = String.Empty;
        try
        {
            var start = DateTime.Now;
            var processed = 0;
            var total = clusters.Sum(cluster => cluster.Length);
            for (var clusterIndex = 0; clusterIndex < clusters.Count; clusterIndex++)
            {
                // Cancellation is checked once per cluster here and again per pair in
                // ConnectLargeBoxes; the catch below rethrows it rather than turning it into an
                // error message.
                cancellationToken.ThrowIfCancellationRequested();

                // report progress
                if (progress != null)
                {
                    // The progress count adds the size of the current cluster before that cluster
                    // is processed.
                    processed += clusters[clusterIndex].Length;
                    progress(String.Format(StringResolver.GetString(1490418765), processed, total));
                }

                var clusterStart = DateTime.Now;
                // VoxelizeCluster hands back the boxes too large for the grid, which are then
                // compared against every member of the cluster.
                VoxelizeCluster(clusterIndex, out var largeBoxes);
                ConnectLargeBoxes(clusterIndex, largeBoxes);

                // report progress
                var clusterEnd = DateTime.Now;
                Console.WriteLine(String.Format(StringResolver.GetString(1490418783), clusterIndex, clusterEdges, (clusterEnd - clusterStart).TotalSeconds, (clusterEnd - start).TotalSeconds));

                totalEdges += clusterEdges;
                // The limit is checked against the running total after each cluster. Inside a
                // cluster, the passes stop early once clusterEdges alone passes maxEdges.
                if (totalEdges > maxEdges)
                {
                    error = String.Format(StringResolver.GetString(1490418694), maxEdges);
                    return false;
                }

                // clusterEdges is reset only when a cluster finishes, because the connect passes
                // read it as their per-cluster counter.
                clusterEdges = 0;
            }

            var end = DateTime.Now;
            Console.WriteLine(String.Format(StringResolver.GetString(1490419655), totalEdges, (end - start).TotalSeconds));
            GC.Collect();
            return true;
        }
        catch (OperationCanceledException)
        {
            throw;
        }
        catch (Exception exception)
        {
            error = StringResolver.GetString(1490419684) + exception.Message;
            return false;
        }
    }

    /// <summary>
    /// Compute a reference point from the bounding boxes of a cluster
    /// </summary>
    /// <param name="clusterIndex"></param>
    private Vector3 ComputeReferencePoint(int clusterIndex)
    {
        var xs = new List<double>();
        var ys = new List<double>();
        var zs = new List<double>();

        foreach (var id in clusters[clusterIndex])
        {
            // When the from and to sets differ in size, only ids in the smaller set count; with no
            // masks, or equal counts, every id counts.
            if (fromMask == null || toMask == null || ((fromCount >= toCount || fromMask[id] != 0U) && (fromCount <= toCount || toMask[id] != 0U)))
            {
                if (boxes[id] != null)
                {
                    var bounds = boxes[id].GetBounds();
                    // Boxes with zero-volume bounds are left out of the reference point.
                    if (bounds.Volume() != 0)
                    {
                        xs.Add(bounds.Center().X);
                        ys.Add(bounds.Center().Y);
                        zs.Add(bounds.Center().Z);
                    }
                }
            }
        }

        // Each axis is sorted on its own, so the result combines per-axis order statistics and may
        // not be the centre of any single box.
        xs.Sort();
        ys.Sort();
        zs.Sort();
        if (xs.Count == 0)
        {
            return Vector3.Zero();
        }

        // Takes roughly the middle of the smaller set's size, clamped to the samples. With
        // fromCount=10, toCount=40 and 30 samples: min(10,30)/2-1 gives index 4.
        var index = Math.Max(0, Math.Min(Math.Min(fromCount, toCount), xs.Count) / 2 - 1);
        return new Vector3(xs[index], ys[index], zs[index]);
    }

    /// <summary>
    /// Calculate the tile size
    /// </summary>
    /// <param name="max"></param>
    /// <param name="min"></param>
    /// <param name="tileSize"></param>
    /// <param name="maxVoxels"></param>
    /// <param name="minVoxels"></param>
    private double ComputeTileSize(double max, double min, double tileSize, int maxVoxels, int minVoxels)
    {
        var size = tileSize;
        // A zero tileSize, or one that would give more than maxVoxels cells over the range, is
        // replaced by range/maxVoxels. One giving fewer than minVoxels is replaced by
        // range/minVoxels. For example, range 100 with tileSize 1 and maxVoxels 50 gives a size of
        // 2.
        if (tileSize == 0 || ((max - min) / tileSize) > maxVoxels)
        {
            size = (max - min) / maxVoxels;
        }
        else if (((max - min) / tileSize) < minVoxels)
        {
            size = (max - min) / minVoxels;
        }

        return size;
    }

    /// <summary>
    /// Compute voxels for a given geometry
    /// </summary>
    /// <param name="boxIndex"></param>
    /// <param name="scales"></param>
    /// <param name="basePoint"></param>
    /// <param name="voxelCount"></param>
    /// <param name="strideY"></param>
    /// <param name="strideZ"></param>
    /// <param name="createVoxels"></param>
    private bool VoxelizeBox(int boxIndex, double[] scales, double[] basePoint, int voxelCount, int strideY, int strideZ, bool createVoxels)
    {
        var bounds = boxes[boxIndex].GetBounds();
        int minX, maxX, minY, maxY, minZ, maxZ;
        minX = (int)((bounds.Min.X - basePoint[0]) * scales[0]);
        maxX = (int)((bounds.Max.X - basePoint[0]) * scales[0]);
        minY = (int)((bounds.Min.Y - basePoint[1]) * scales[1]);
        maxY = (int)((bounds.Max.Y - basePoint[1]) * scales[1]);
        minZ = (int)((bounds.Min.Z - basePoint[2]) * scales[2]);
        maxZ = (int)((bounds.Max.Z - basePoint[2]) * scales[2]);
        // A box covering more than half of voxelCount cells is not entered into the grid;
        // returning true marks it as large, so it is paired by brute force instead.
        if ((double)((maxX - minX + 1) * (maxY - minY + 1) * (maxZ - minZ + 1)) / voxelCount > 0.5)
        {
            return true;
        }

        for (var x = minX; x < maxX + 1; ++x)
        {
            for (var y = minY; y < maxY + 1; ++y)
            {
                for (var z = minZ; z < maxZ + 1; ++z)
                {
                    // Linear voxel index. It is unique only while x stays below strideY and
                    // y*strideY stays below strideZ.
                    var voxel = x + y * strideY + z * strideZ;
                    IdSet<int> voxelSet;
                    // IdSet.Add returns the set to store, so the result is always written back.
                    if (voxelBoxes.TryGetValue(voxel, out voxelSet))
                    {
                        voxelBoxes[voxel] = voxelSet.Add(boxIndex);
                        boxVoxels[boxIndex] = boxVoxels[boxIndex].Add(voxel);
                    }
                    else
                    {
                        // With createVoxels false, a box joins only voxels that already exist and
                        // never opens new ones.
                        if (createVoxels)
                        {
                            voxelBoxes.Add(voxel, new IdSet<int>(boxIndex));
                            boxVoxels[boxIndex] = boxVoxels[boxIndex].Add(voxel);
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Compute edges of the given large geometries against all geometries of the cluster
    /// </summary>
    /// <param name="clusterIndex"></param>
    /// <param name="largeBoxes"></param>
    private void ConnectLargeBoxes(int clusterIndex, Dictionary<int, int> largeBoxes)
    {
        foreach (var entry in largeBoxes)
        {
            var node = entry.Key;
            var position = entry.Value;
            var nodeEntry = new NodeEntry(node, new Dictionary<int, int>());
            for (var i = 0; i < clusters[clusterIndex].Length; i++)
            {
                cancellationToken.ThrowIfCancellationRequested();

                var other = clusters[clusterIndex][i];
                if (boxes[other] != null && other != node)
                {
                    // Two large boxes are compared only once, from the lower id's side; a large
                    // box is compared with non-large boxes, and only pairs across the masks are kept.
                    if ((!largeBoxes.ContainsKey(other) || other >= node) && IsFromToPair(node, other))
                    {
                        if (!(extraPairs != null && excludedPairs[node].Contains(other)))
                        {
                            var distance = GeometryMath.ComputeDistance(boxes[node], boxes[other], tolerance) - distanceOffset;
                            if (distance > tolerance)
                            {
                                // The edge is stored on the lower-id end. When that end is the
                                // other box, it goes into the other box's slot, so that slot must
                                // already exist before this runs.
                                if (other < node)
                                {
                                    edgeCounts[other]++;
                                    ++clusterEdges;
                                    if (clusterEdges > maxEdges)
                                    {
                                        return;
                                    }

                                    var otherSlot = clusterOffsets[clusterIndex] + i;
                                    // The weight is distance scaled by 2000, truncated and capped
                                    // at 32767. A distance of 0.01 gives 20; 20 or more gives
                                    // 32767.
                                    slotEdges[otherSlot][node] = Math.Min((int)(distance * 2000), 32767);
                                }
                                else
                                {
                                    edgeCounts[node]++;
                                    ++clusterEdges;
                                    if (clusterEdges > maxEdges)
                                    {
                                        return;
                                    }

                                    nodeEntry.Neighbors[other] = Math.Min((int)(distance * 2000), 32767);
                                }
                            }
                        }
                    }
                }
            }

            var slot = clusterOffsets[clusterIndex] + position;
            slotNodes[slot] = node;
            slotEdges[slot] = nodeEntry.Neighbors;
        }
    }

    /// <summary>
    /// For a given voxel list, find neighbour voxels and compute edges
    /// </summary>
    /// <param name="clusterIndex"></param>
    /// <param name="start"></param>
    /// <param name="end"></param>
    /// <param name="skipped"></param>
    private void ConnectRange(int clusterIndex, int start, int end, List<int> skipped)
    {
        for (var i = start; i < end; ++i)
        {
            if (clusterEdges > maxEdges)
            {
                return;
            }

            // Indices past the cluster's end (from a chunk overrunning it) and the skipped large
            // boxes are passed over. A skipped box's slot is filled by ConnectLargeBoxes instead.
            if (i < clusters[clusterIndex].Length && !skipped.Contains(i))
            {
                var node = clusters[clusterIndex][i];
                var nodeEntry = new NodeEntry(node, new Dictionary<int, int>());
                var candidates = new HashSet<int>();
                foreach (var voxel in boxVoxels[node])
                {
                    foreach (var other in voxelBoxes[voxel])
                    {
                        var excluded = extraPairs != null && excludedPairs[node].Contains(other);
                        // Only larger ids are kept, so each pair is tested once and stored on its
                        // lower-id node. The HashSet removes repeats from boxes that share several
                        // voxels.
                        if (other > node && !excluded)
                        {
                            if (IsFromToPair(node, other))
                            {
                                candidates.Add(other);
                            }
                        }
                    }
                }

                foreach (var candidate in candidates)
                {
                    var distance = GeometryMath.ComputeDistance(boxes[node], boxes[candidate], tolerance) - distanceOffset;
                    if (distance > tolerance)
                    {
                        {
                            edgeCounts[node]++;
                            ++clusterEdges;
                            if (clusterEdges > maxEdges)
                            {
                                return;
                            }

                            nodeEntry.Neighbors.Add(candidate, Math.Min((int)(distance * 2000), 32767));
                        }
                    }
                }

                var slot = clusterOffsets[clusterIndex] + i;
                slotNodes[slot] = node;
                slotEdges[slot] = nodeEntry.Neighbors;
            }
        }
    }

    private sealed class NodeEntry
    {
        public int NodeId;
        public Dictionary<int, int> Neighbors;

        public NodeEntry(int nodeId, Dictionary<int, int> neighbors)
        {
            NodeId = nodeId;
            Neighbors = neighbors;
        }
    }
}
