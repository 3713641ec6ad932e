using System.Collections.Generic;
using Xunit;

/// <summary>
/// The first commit's uncalled libraries that came into the build: plane polygon predicates and
/// the position filters.
/// </summary>
public class RestTests
{
    private static List<Vector2D> Ring(params double[] xy)
    {
        var ring = new List<Vector2D>();
        for (int i = 0; i < xy.Length; i += 2) ring.Add(new Vector2D(xy[i], xy[i + 1]));
        return ring;
    }

    [Fact]
    public void PolygonOrientationAndInsideTests()
    {
        // A U shape, counter-clockwise: the notch (1.5, 2) lies outside, the arms inside.
        var u = Ring(0, 0, 3, 0, 3, 3, 2, 3, 2, 1, 1, 1, 1, 3, 0, 3);
        Assert.Equal(-7, PolygonGeometry.SignedArea(u), 9);
        Assert.True(PolygonGeometry.IsCounterClockwise(u));
        u.Reverse();
        Assert.False(PolygonGeometry.IsCounterClockwise(u));
        Assert.False(PolygonGeometry.PointInRing(new Vector2D(1.5, 2), u));
        Assert.True(PolygonGeometry.PointInRing(new Vector2D(0.5, 2.5), u));
        Assert.False(PolygonGeometry.IsInsideRing(new Vector2D(1.5, 2), u));
        Assert.True(PolygonGeometry.IsInsideRing(new Vector2D(2.5, 0.5), u));
        Assert.True(PolygonGeometry.SegmentsCross(new Vector2D(0, 0), new Vector2D(2, 2), new Vector2D(0, 2), new Vector2D(2, 0)));
        Assert.False(PolygonGeometry.SegmentsCross(new Vector2D(0, 0), new Vector2D(1, 1), new Vector2D(0, 2), new Vector2D(2, 4)));
    }

    private static GeoPoint2 At(double latitude, double longitude) => new GeoPoint2(new Latitude(latitude), new Longitude(longitude), Altitude.FromMeters(100));

    [Fact]
    public void KalmanFilterWeighsTheFirstReadingAsMuchAsTheSeed()
    {
        var filter = new GeodesicSolver(At(45, 10), Altitude.FromMeters(5), DilutionOfPrecision.Good, DilutionOfPrecision.Good, ErrorCategory.Default);
        GeoPoint2 smoothed = filter.Transform(At(45, 10.002));
        Assert.Equal(10.001, smoothed.GetLongitude().GetDegrees(), 9);
        Assert.Equal(45, smoothed.GetLatitude().GetDegrees(), 6);
        Assert.Equal(10.002, filter.GetPrimary().GetLongitude().GetDegrees(), 9);
        Assert.Equal(1, filter.Precision());
    }

    [Fact]
    public void RollingAverageKeepsTheLastReadings()
    {
        var average = new RollingAverage(2);
        average.Transform(At(40, 10));
        Assert.False(average.IsEnabled());
        average.Transform(At(41, 11));
        GeoPoint2 mean = average.Transform(At(43, 13));
        Assert.True(average.IsEnabled());
        Assert.Equal(42, mean.GetLatitude().GetDegrees(), 9);
        Assert.Equal(12, mean.GetLongitude().GetDegrees(), 9);
        Assert.Equal(100, mean.GetHeight().GetValue(), 9);
    }

    [Fact]
    public void FloatOrArrayReadsAScalarAsOneItem()
    {
        var converter = new FloatOrArrayConverter();
        Assert.Equal(new[] { 3f }, Newtonsoft.Json.JsonConvert.DeserializeObject<float[]>("3", converter));
        Assert.Equal(new[] { 1f, 2.5f }, Newtonsoft.Json.JsonConvert.DeserializeObject<float[]>("[1, 2.5]", converter));
        Assert.Equal(new[] { "a" }, Newtonsoft.Json.JsonConvert.DeserializeObject<string[]>("\"a\"", converter));
    }

    [Fact]
    public void TileMapProjectsWorldToTileAndBack()
    {
        // 1024 units at 1 unit per pixel in 256-pixel tiles: 4 tiles a side at level 0, rows
        // counted down from the top edge.
        var map = new TileMap("m", 256, new Vector2D(0, 0), new Vector2D(1024, 1024), 1, 2, new Vector2D(1024, 1024));
        Vector2D tile = map.ProjectToLevel(new Vector2D(512, 256), 0);
        Assert.Equal(2, tile.X, 9);
        Assert.Equal(3, tile.Y, 9);
        Assert.Equal(2 * 2, map.ProjectToLevel(new Vector2D(512, 256), 1).X, 9);
        Vector2D world = map.UnprojectFromTile(new Vector3(tile.X, tile.Y, 0));
        Assert.Equal(512, world.X, 9);
        Assert.Equal(256, world.Y, 9);
    }

    [Fact]
    public void FixSentenceFieldsGiveTheFix()
    {
        // A fix as ServerReplyReader hands its fields on: time, latitude and longitude as degrees
        // and minutes with their hemisphere letters, fix code, satellites, dilution, altitude, separation.
        string north = StringResolver.GetString(1490369014), east = StringResolver.GetString(1490368724);
        string[] fields = { "123519.5", "4807.038", north, "01131.000", east, "1", "08", "0.9", "545.4", "M", "46.9", "M", "", "" };
        var fix = new GpsFixRecord("", "GPGGA", fields, "47");
        Assert.Equal(new System.TimeSpan(0, 12, 35, 19, 500), fix.Time());
        Assert.Equal(48.1173, fix.Source().GetLatitude().GetDegrees(), 9);
        Assert.Equal(11 + 31.0 / 60, fix.Source().GetLongitude().GetDegrees(), 9);
        Assert.Equal(Algorithm.ReceiverDifferential, fix.FixType());
        Assert.Equal(0.9f, fix.Quality().GetValue());
        Assert.Equal(545.4, fix.Primary().GetValue(), 9);
        Assert.Equal(8, fix.SatelliteCount());
        fields[2] = fields[4] = "x";
        fix = new GpsFixRecord("", "GPGGA", fields, "47");
        Assert.Equal(-48.1173, fix.Source().GetLatitude().GetDegrees(), 9);
        Assert.True(fix.Source().GetLongitude().GetDegrees() < 0);
    }

    [Fact]
    public void ClusterPositionsAreStepsFromTheirOrigin()
    {
        var origin = new ChunkCodec.QuantizedOrigin(new Vector34(1, 2, 3), 0.0005f);
        int[][] steps = MeshClusterWriter.QuantizePositions(new List<Vector34> { new Vector34(1.001f, 2, 2.9995f) }, origin);
        Assert.Equal(new[] { 2, 0, -1 }, steps[0]);
        Assert.Throws<System.ArgumentOutOfRangeException>(() => MeshClusterWriter.QuantizePositions(new List<Vector34> { new Vector34(1, 2, 600) }, origin));
    }
}
