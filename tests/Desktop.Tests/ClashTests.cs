/*
 * xUnit tests for the clash passes, run in the "GraphicsDevice" collection so they never run in
 * parallel with other tests in that collection. xUnit builds a new instance for each test, so
 * every test gets its own GraphicsDevice, which Dispose releases. The tests assert fixed results
 * from small hand-built inputs: tile lists, buffers seeded directly on the GPU, and a four-node
 * result graph.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Vortice.Direct3D;
using Vortice.Direct3D11;
using Xunit;

/// <summary>
/// The clash passes: pair tiling and merging, the read-back of their buffers, collision paging and
/// ranking (ClashDetector and CollisionSolver).
/// </summary>
[Collection("GraphicsDevice")]
public class ClashTests : IDisposable
{
    /// <summary>
    /// The last argument keeps only adapters on which Direct3D 12 supports feature level 11_0.
    /// </summary>
    private readonly GraphicsDevice device = new GraphicsDevice(0, null, DeviceCreationFlags.None, null, null, a => Vortice.Direct3D12.D3D12.IsSupported(a, FeatureLevel.Level_11_0));

    public void Dispose() => device.Dispose();

    [Fact]
    public void ClashPairsAreTiledBySizeAndTheirSlicesJoinOffsets()
    {
        var detector = new ClashDetector();
        // Triangle counts of four pairs: small, empty, big, giant.
        detector.SplitIntoTiles(0, 8, 1000, new[] { 8, 16, 0, 5, 40, 64, 300, 300 }, out var small, out var big, out var heads);

        // Pair 0 yields two entries with B starts 0 and 8; the empty pair 1 yields none.
        Assert.Equal(new[] { (0, 0, 0), (0, 0, 8) }, small[0].Select(n => (n.PairIndex, n.FirstTriangleA, n.FirstTriangleB)));
        // The big pair in 32-triangle blocks, then the first 10 by 10 blocks of the giant one.
        Assert.Equal(4 + 100, big[0].Count);
        Assert.Equal((2, 32, 32), (big[0][3].PairIndex, big[0][3].FirstTriangleA, big[0][3].FirstTriangleB));
        Assert.Equal(3, Assert.Single(heads).PairIndex);

        var offsets = detector.SliceRange(0, 2, 3, new List<int[]> { new[] { 1, 3 }, new[] { 2, 5 }, new[] { 4, 4 } }, out int end);
        Assert.Equal(new[] { 1, 3, 5, 8 }, offsets);
        Assert.Equal(8, end);
    }

    [Fact]
    public void DetectionResultsAreReadBackFromBothBuffersAndMergedByMaximum()
    {
        var detector = new ClashDetector();
        using (var workspace = new ClashDetector.ClashWorkspace(4, detector.MaxDispatchGroups, 2, 3))
        {
            var context = GraphicsDevice.Context11;
            // The output buffers are seeded directly, so only the read-back and merging are under
            // test.
            context.UpdateSubresource(new[] { 8, 16, 40, 64 }, workspace.OutputViewA.Resource);
            context.UpdateSubresource(new[] { 0, 2, 0 }, workspace.OutputViewE.Resource);
            context.UpdateSubresource(new[] { 1, 0, 0 }, workspace.OutputViewF.Resource);
            Assert.Equal(new[] { 8, 16, 40, 64 }, workspace.ReadTriangleCounts());

            var pairs = new List<Node> { new Node { PairIndex = 0 }, new Node { PairIndex = 1 }, new Node { PairIndex = 2, FirstTriangleA = 8 } };
            // The expected {1, 2, 0} combines the E seed {0, 2, 0} and the F seed {1, 0, 0}
            // element by element.
            Assert.Equal(new[] { 1, 2, 0 }, detector.DispatchCandidatePairs(pairs, workspace, 0, second => { }));

            var results = new int[3];
            // Both lists give {3, 0, 5}; taking the maximum keeps {3, 0, 5}, while a sum would
            // give {6, 0, 10}.
            detector.MergeMaxResults(new List<List<Node>> { pairs, pairs }, 3, p => new[] { p.Count, 0, 5 }, CancellationToken.None, ref results);
            Assert.Equal(new[] { 3, 0, 5 }, results);
        }
    }

    [Fact]
    public void CollisionsArePagedRankedAndDeduplicatedFromTheResultGraph()
    {
        var solver = new CollisionSolver();
        // Filter A holds 0 and 1, filter B 2 and 3; 0-2, 0-3 and 1-3 clash, stored in both rows
        // (3-1 with a negative weight: found apart on the other side).
        solver.CurrentResult = new AdjacencyGraph
        {
            RowStarts = new[] { 0, 2, 3, 4 },
            NeighborIds = new[] { 2, 3, 3, 0, 0, 1 },
            EdgeWeights = new short[] { 5, 4, 6, 5, 4, -6 },
        };

        // The first array marks nodes 0 and 1 as filter A, and the second marks nodes 2 and 3 as
        // filter B.
        solver.BuildSortedPairs(new uint[] { 1, 1, 0, 0 }, new uint[] { 0, 0, 1, 1 });
        Assert.Equal(new[] { 0, 2, 1, 1 }, solver.GetSortedIndices(0, 5));
        Assert.Equal(new[] { 1, 1 }, solver.GetSortedIndices(1, 1));

        var states = new uint[] { 254133495u, 0, 254133495u, 0 };
        var page = solver.GetCollisionsAt(0, 10, ref states);
        // The page flattens the pairs 0-2 and 0-3, and TotalCount counts pairs, not ints.
        Assert.Equal(new[] { 0, 2, 0, 3 }, page.Collisions);
        Assert.Equal(2, page.TotalCount);
        // A page size of 1 keeps only the first pair.
        Assert.Equal(new[] { 0, 2 }, solver.GetCollisionsAt(0, 1, ref states).Collisions);
        Assert.Equal(new[] { 2, 0 }, solver.GetCollisionsAt(2, 10, ref states).Collisions);
        // Row 3 lists only node 0; its edge to node 1 carries the negative weight.
        Assert.Equal(new[] { 0 }, solver.GetCollisionsForRow(3, 10).Collisions);
    }

    [Fact]
    public void ClashTasksOfAnUninitializedSolverFindNothing()
    {
        var solver = new CollisionSolver();
        var task = new Fingerprint("t", new uint[] { 1, 0 }, new uint[] { 0, 1 }, null, null, 0.01f, false);
        var messages = new List<string>();

        // CurrentResult is never set, so this solver has no result graph to search.
        var results = solver.FindCollisionGroups(null, new List<Fingerprint> { task }, messages.Add, 2, null, null, false, false);

        // The single task still produces a result, with TotalCount 0, and two messages are
        // reported.
        Assert.Equal(0, Assert.Single(results).TotalCount);
        Assert.Equal(2, messages.Count);
        Assert.Empty(solver.RunAndExtract(null, task, (stage, message) => { }, 2, null, null, false));
    }
}
