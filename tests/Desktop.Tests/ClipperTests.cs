using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Desktop.Commands;
using Xunit;

public class ClipperTests
{
    static Line2 Ring(params double[] xy) => Metrics.MakeRing(xy);
    static TextLineList Rings(params Line2[] rings) { var r = new TextLineList(); r.AddRange(rings); return r; }
    static Contour Square(double x0, double y0, double x1, double y1, uint weight) => new Contour(Rings(Ring(x0, y0, x1, y0, x1, y1, x0, y1)), weight);

    [Fact]
    public void ContourHoldsPointsOfItsOuterRingOutsideItsHolesAndMeasuresItsOverlapWithABox()
    {
        // A 10 x 10 square with a 2 x 2 hole (clockwise) in the middle.
        var contour = new Contour(Rings(Ring(0, 0, 10, 0, 10, 10, 0, 10), Ring(4, 4, 4, 6, 6, 6, 6, 4)), 1);
        Assert.True(contour.ContainsPoint(new Vector2D(1, 1)));
        Assert.False(contour.ContainsPoint(new Vector2D(5, 5)));
        Assert.False(contour.ContainsPointWithinBounds(new Vector2D(11, 1)));

        Assert.True(contour.TryGetOverlapArea(new BoundingBox3(new Vector2D(8, -1), new Vector2D(12, 11)), out double area));
        Assert.Equal(20, area, 6);
        // A box holding the whole contour overlaps all of it, hole excepted.
        Assert.True(contour.TryGetOverlapArea(new BoundingBox3(new Vector2D(-1, -1), new Vector2D(11, 11)), out area));
        Assert.Equal(96, area, 6);
        Assert.False(contour.TryGetOverlapArea(new BoundingBox3(new Vector2D(20, 20), new Vector2D(30, 30)), out _));
    }

    static Space Room(uint color, double x0, double y0, double x1, double y1) => new Space
    {
        Color = color, MinElevation = 0, MaxElevation = 3, Indices = new List<int> { 0, 1, 2, 0, 2, 3 },
        Positions = new List<Vector2D> { new Vector2D(x0, y0), new Vector2D(x1, y0), new Vector2D(x1, y1), new Vector2D(x0, y1) }
    };

    [Fact]
    public void FloorPlanGivesTheAreaTwoSpacesShareToTheEarlierOne()
    {
        // Two 4 x 4 rooms overlapping by 2 x 4; each room's triangles are united and grown by 0.025.
        var spaces = new List<Space> { Room(0xff0000ffu, 0, 0, 4, 4), Room(0xff00ff00u, 2, 0, 6, 4) };
        var layers = new Dictionary<uint, int> { [0xff0000ffu] = 0, [0xff00ff00u] = 1 };
        var create = typeof(SunExposureRenderer).GetMethod("CreateFloorPlans", BindingFlags.NonPublic | BindingFlags.Instance, null,
            new[] { typeof(List<Space>), typeof(Vector3), typeof(Dictionary<uint, int>), typeof(double).MakeByRefType() }, null);
        var plans = (Dictionary<double, List<Contour>>)create.Invoke(new SunExposureRenderer(), new object[] { spaces, new Vector3(0, 0, 0), layers, null });

        Assert.Empty(plans[0]);
        var band = plans[3];
        Assert.Equal(new uint[] { 0, 1 }, band.Select(c => c.Weight));
        // The shared area is taken out at two decimals, so the grown edges land on whole hundredths.
        Assert.Equal(4.05 * 4.05, Metrics.gpk(band[0].Rings), 1);
        Assert.Equal(2 * 4.05, Metrics.gpk(band[1].Rings), 1);
    }

    /// <summary>The key index of the leaf cell holding p: the root splits 8 x 8, every node below 2 x 2.</summary>
    static int KeyAt(RegionTree tree, Vector2D p)
    {
        var nodes = tree.ExportNodes(0, 0);
        var box = tree.GetBounds();
        var node = nodes[0];
        for (int c = 8; node.ChildIndex >= 0; c = 2)
        {
            var size = box.Size() * (1.0 / c);
            int ix = (int)((p.X - box.Min.X) / size.X), iy = (int)((p.Y - box.Min.Y) / size.Y);
            box = new BoundingBox3(box.Min + new Vector2D(size.X * ix, size.Y * iy), box.Min + new Vector2D(size.X * (ix + 1), size.Y * (iy + 1)));
            node = nodes[node.ChildIndex + iy * c + ix];
        }
        return node.KeyIndex;
    }

    [Fact]
    public void RegionTreeLabelsCellsWithTheContourHoldingThem()
    {
        // Two tall rooms and a small one lying wholly inside one root cell (4..5 x 0..1) between them.
        var contours = new List<Contour> { Square(0, 0, 4, 8, 10), Square(6, 0, 8, 8, 11), Square(4.3, 0.3, 4.7, 0.7, 12) };
        contours.ForEach(c => c.BuildEdges());
        var tree = new RegionTree(0, 3, 99, 10, 4);
        tree.Build(contours);
        tree.BuildParallel();

        Assert.Equal(new uint[] { 10, 11, 12, 99 }, tree.GetKeys());
        Assert.Equal(0, KeyAt(tree, new Vector2D(2, 4)));
        Assert.Equal(1, KeyAt(tree, new Vector2D(7, 4)));
        Assert.Equal(2, KeyAt(tree, new Vector2D(4.5, 0.5)));
        Assert.Equal(3, KeyAt(tree, new Vector2D(5, 4)));
    }
}
