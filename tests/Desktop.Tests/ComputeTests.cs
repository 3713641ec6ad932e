using System;
using System.Collections.Generic;
using System.Linq;
using Vortice.Direct3D;
using Vortice.Direct3D11;
using Xunit;

[Collection("GraphicsDevice")]
public class ComputeTests : IDisposable
{
    private readonly GraphicsDevice device = new GraphicsDevice(0, null, DeviceCreationFlags.None, null, null, a => Vortice.Direct3D12.D3D12.IsSupported(a, FeatureLevel.Level_11_0));

    public void Dispose() => device.Dispose();

    // Three nodes: 0-1 (weight 5), 0-2 (6), 1-2 (7), each edge stored on its lower end.
    private static AdjacencyGraph Triangle() => new GraphFactory
    {
        NodeCount = 3,
        NeighborCount = 3,
        // Delta-coded row starts [0,2,3], then delta-coded neighbour ids [1,2,2].
        Offsets = new List<int> { 0, 2, 1, 1, 1, 0 },
        Weights = new List<int> { 5, 6, 7 },
    }.Build();

    [Fact]
    public void GraphIsBuiltFromDeltaCodedEdgesAndFilteredIntoBothRows()
    {
        var graph = Triangle();
        Assert.Equal(new[] { 0, 2, 3 }, graph.RowStarts);
        Assert.Equal(new[] { 1, 2, 2 }, graph.NeighborIds);
        Assert.Equal(new short[] { 5, 6, 7 }, graph.EdgeWeights);

        // Weights above 5 are kept and mirrored into both end rows.
        var filtered = CsrGraph.FilterAdjacency(graph, null, null, 5, null, 0u, false);
        Assert.Equal(new[] { 0, 1, 2 }, filtered.RowStarts);
        Assert.Equal(new[] { 2, 2, 0, 1 }, filtered.NeighborIds);
        Assert.Equal(new short[] { 6, 7, 6, 7 }, filtered.EdgeWeights);

        // An excluded pair is dropped in either direction.
        var excluded = new Dictionary<(int, int), bool> { [(2, 1)] = true };
        Assert.Equal(new[] { 2, 0 }, CsrGraph.FilterAdjacency(graph, null, null, 5, excluded, 0u, false).NeighborIds);

        // The second graph's weight wins where both hold an edge; zero weights are dropped.
        var other = new AdjacencyGraph { RowStarts = new[] { 0, 1, 1 }, NeighborIds = new[] { 2 }, EdgeWeights = new short[] { 9 } };
        var union = CsrGraph.Union(graph, other);
        Assert.Equal(new short[] { 5, 9, 7 }, union.EdgeWeights);
        Assert.Empty(CsrGraph.Union(graph, new AdjacencyGraph { RowStarts = new int[1], NeighborIds = new int[0], EdgeWeights = new short[0] }).NeighborIds);
    }

    [Fact]
    public void OverlappingBoxesBecomeWeightedEdgesOnTheirLowerEnd()
    {
        RotatedBox Box(double x) => new RotatedBox { Position = new Vector3(x, 0, 0), Size = new Vector34(2, 2, 2) };
        var boxes = new List<RotatedBox> { Box(0), Box(1.5), null, Box(10) };
        var area = new RotatedBox { Position = new Vector3(5, 0, 0), Size = new Vector34(14, 4, 4) };

        var factory = new GraphBuilder(boxes, area, double.MaxValue, 0.001, 1000, null, 0, null, null, false, null, null).Build();

        Assert.False(factory.HasError);
        Assert.Equal(1, factory.EdgeCount);
        var graph = GraphFactory.BuildFrom(factory);
        Assert.Equal(new[] { 0, 1, 1, 1 }, graph.RowStarts);
        Assert.Equal(new[] { 1 }, graph.NeighborIds);
        // The overlap in units of 1/2000.
        Assert.Equal(new short[] { 1000 }, graph.EdgeWeights);

        // More edges than allowed fail the build with a message instead of a graph.
        var refused = new GraphBuilder(boxes, area, double.MaxValue, 0.001, 0, null, 0, null, null, false, null, null).Build();
        Assert.True(refused.HasError);
        Assert.Empty(refused.Offsets);
    }

    [Fact]
    public void EdgesWithinTheThresholdMarkBothEnds()
    {
        // Within range: 0 < weight <= 5 marks the ends of 0-1; excluded node 2 gets -1.
        Assert.Equal(new[] { 1, 1, -1 }, CsrGraph.MarkEdges(Triangle(), 3, 5, true, new[] { false, false, true }));
        // Otherwise weight >= 7 marks only the ends of 1-2.
        Assert.Equal(new[] { 0, 1, 1 }, CsrGraph.MarkEdges(Triangle(), 3, 7, false, null));
    }

    [Fact]
    public void MutualContactsBecomeClashPairsAndTheRestStayForTheNextPass()
    {
        var graph = CsrGraph.FilterAdjacency(Triangle(), null, null, 5, null, 0u, false);
        // Slots 0: 0->2, 1: 1->2, 2: 2->0, 3: 2->1; 1->2 has no contacts, so 1-2 is not mutual.
        var contacts = new ContactMap
        {
            ContactCounts = new[] { 3, 0, 4, 2 },
            ContactBoxes = Enumerable.Range(0, 24).Select(i => (float)i).ToArray(),
            PairList = new uint[] { 1, 0, 0 },
        };
        var bundle = CsrGraph.ExtractPairs(graph, contacts, 20, out long product, out int pairs, out AdjacencyGraph remaining);

        Assert.Equal(1, pairs);
        Assert.Equal(12L, product);
        Assert.Equal(new[] { 0, 2 }, bundle.IntValues);
        Assert.Equal(new[] { 3, 4 }, bundle.IntIndices);
        Assert.Equal(new short[] { 6 }, bundle.ShortValues);
        Assert.Equal(new[] { 0, -1, 1, -1 }, bundle.IntOffsets);
        // Slot 0 of the pair takes the reverse edge's box (slot 2), slot 1 the forward edge's (slot 0).
        Assert.Equal(new float[] { 12, 13, 14, 15, 16, 17, 0, 1, 2, 3, 4, 5 }, bundle.FloatValues);
        Assert.Equal(7, bundle.SumOfValues());
        Assert.Equal(new[] { 2, 1 }, remaining.NeighborIds);
        Assert.Equal(new short[] { -20, -20 }, remaining.EdgeWeights);
    }

    [Fact]
    public void FingerprintsSharingAFilterAreRunOnceWithTheirMasksJoined()
    {
        var a = new Fingerprint("a", new uint[] { 1, 0 }, new uint[] { 0, 2 }, null, null, 0.01f, false);
        var b = new Fingerprint("b", new uint[] { 1, 0 }, new uint[] { 4, 0 }, null, null, 0.01f, false);
        var c = new Fingerprint("c", new uint[] { 8, 0 }, new uint[] { 0, 2 }, null, null, 0.02f, false);

        var groups = Fingerprint.GroupBySimilarity(new List<Fingerprint> { a, b, c }, false);

        Assert.Equal(new short[] { 20, 40 }, groups.Keys.OrderBy(k => k).ToArray());
        var merged = Assert.Single(groups[20]);
        Assert.Equal(new uint[] { 1, 0 }, merged.Bits);
        Assert.Equal(new uint[] { 4, 2 }, merged.Mask);
        Assert.Contains("a", merged.Partners);
        Assert.Contains("b", merged.Partners);

        // Thresholds closer than 1/4000 share one tick.
        var d = new Fingerprint("d", new uint[] { 8, 0 }, new uint[] { 0, 4 }, null, null, 0.01002f, false);
        Assert.Equal(2, Assert.Single(Fingerprint.GroupBySimilarity(new List<Fingerprint> { a, d }, false)).Value.Count);
    }

    [Fact]
    public void HistogramBinsComeBackFromTheGpuBufferAndAnswerRankQueries()
    {
        using (var histogram = new SampleHistogram())
        {
            var bins = new int[64];
            bins[16] = 10;      // primary values in [1, e)
            bins[17] = 30;      // primary values in [e, e^2)
            bins[32 + 15] = 5;  // secondary values in [1/e, 1)
            GraphicsDevice.Context11.UpdateSubresource(bins, histogram.histogramView.Resource);
            histogram.ClearBuffers();
            histogram.Reset();

            Assert.Equal(40, histogram.PrimaryCount);
            Assert.Equal(5, histogram.SecondaryCount);
            Assert.Equal(45, histogram.TotalCount());
            // A quarter into bin 16 counts three quarters of it.
            Assert.Equal(37, histogram.CountAbove((float)Math.Exp(0.25), false));
            Assert.Equal(Math.E, histogram.ValueAtCount(30, false), 4);
            Assert.Equal(5, histogram.CountAbove(0.1f, true));

            // The GPU buffer was cleared for the next frame.
            histogram.ClearBuffers();
            histogram.Reset();
            Assert.Equal(0, histogram.TotalCount());
        }
    }

    [Fact]
    public void ProbeHitsAreProjectedOntoTheFrameAndTheNearestIsKeptPerDirection()
    {
        var surface = new Desktop.Commands.HitInfo { ID = 7, Position = new Vector3(0, 0, 0), Normal = new Vector3(0, 0, 1) };
        List<(Vector3, Vector3)> probes = null;
        Func<List<(Vector3, Vector3)>, List<Desktop.Commands.HitInfo>> trace = segments =>
        {
            probes = segments;
            return new List<Desktop.Commands.HitInfo>
            {
                new Desktop.Commands.HitInfo { ID = 9, RayID = 2, Position = new Vector3(5, 0, 0) },
                new Desktop.Commands.HitInfo { ID = 0x1000008, RayID = 2, Position = new Vector3(3, 0, 0) },
                new Desktop.Commands.HitInfo { ID = 10, RayID = 0, Position = new Vector3(0.2, -4, 0.1) },
                new Desktop.Commands.HitInfo { ID = 11, RayID = 3, Position = new Vector3(-1, 0, 0) },
                null,
            };
        };

        var hits = HitDetection.CollectHits(trace, surface, new Vector3(0, 0, 1), new HitDetection.ProbeOptions(50, 0.1, false), 11);

        // Two probes per frame axis, offset either side of the surface and capped at 20 each way.
        Assert.Equal(4, probes.Count);
        Assert.Equal(-20, probes[0].Item1.Y);
        Assert.Equal(0.1, probes[0].Item1.Z);
        Assert.Same(surface, hits[0]);
        Assert.Null(hits[1]);
        Assert.Equal(8, hits[3].ID);
        Assert.Equal(3, hits[3].Position.X);
        Assert.Equal(-4, hits[2].Position.Y);
        Assert.Equal(0, hits[2].Position.X);
        Assert.Null(hits[4]);
    }

    [Fact]
    public void CutAndFillAreSummedPerCellAndDrawnAsAHeatmap()
    {
        var grid = new VolumeGrid(new BoundingBox2(new Vector3(0, 0, 0), new Vector3(4, 1, 2)), 2, 2);
        // Cells of 2 x 1: one 0.5 above the design, one 0.25 below, one level, one not measured.
        grid.Difference[0] = 0.5;
        grid.Difference[1] = -0.25;
        grid.Difference[2] = 0;

        var result = grid.GetResult();
        Assert.Equal(1.0, result.CutVolume, 9);
        Assert.Equal(0.5, result.FillVolume, 9);

        var view = grid.GetTextureView();
        Assert.Equal(new byte[] { 255, 0, 0, 255, 0, 0, 155, 255, 0, 0, 0, 255, 0, 0, 0, 0 }, view.Texture);
        // Texture (1, 1) is the area's far corner, on its top.
        var corner = view.Texture2World.TransformPoint(new Vector3(1, 1, 0));
        Assert.Equal((4.0, 1.0, 2.0), (corner.X, corner.Y, corner.Z));
    }

    [Fact]
    public void SceneBoundsStayEmptyWhereTheGpuWroteNothing()
    {
        var refiner = new BoundingBoxRefiner();
        var tile = new Containers.Triangle("t", new Vector34(1, 2, 3), 0, null);
        using (var scene = Containers.Create(new List<Containers.Triangle> { tile }, true))
        using (var items = new ItemStateBuilder.ItemStateBuffer(scene.GetItemCount()))
        {
            // Both passes run and the box comes back still inverted: no bounds.
            Assert.Null(refiner.Compute(scene, items));
        }
        using (var empty = Containers.Create(new List<Containers.Triangle>(), true))
        using (var none = new ItemStateBuilder.ItemStateBuffer(0))
            Assert.Null(refiner.Compute(empty, none));
    }
}
