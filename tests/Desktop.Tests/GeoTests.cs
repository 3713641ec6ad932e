using System;
using Xunit;

/// <summary>
/// Coordinate-system conversions through ResourceHandle2.Create and GeoTransformMath.Transform,
/// called the way RemoteClient calls them for the map tiles. Projections are named by the names
/// their classes register.
/// </summary>
public class GeoTests
{
    private static readonly string Wgs84 = Proj(new ScalingTransform()) + " +datum=WGS84";

    private static string Proj(ProjectionBase projection) => "+proj=" + (projection.GetProj4Name() ?? projection.GetName());

    private static double Dms(double degrees, double minutes, double seconds) => Math.Sign(degrees) * (Math.Abs(degrees) + minutes / 60 + seconds / 3600);

    private static double[] Transform(string from, string to, double x, double y, double height)
    {
        double[] xy = { x, y };
        double[] z = { height };
        GeoTransformMath.Transform(xy, z, ResourceHandle2.Create(from, null, -1), ResourceHandle2.Create(to, null, -1), 0, z.Length);
        return new[] { xy[0], xy[1], z[0] };
    }

    private static void AssertPoint(double[] expected, double[] actual, double tolerance)
    {
        for (int i = 0; i < expected.Length; i++)
        {
            Assert.Equal(expected[i], actual[i], tolerance);
        }
    }

    [Fact]
    public void ProjectsToUtmAndBack()
    {
        // GDA94 Technical Manual (ICSM), worked example "Flinders Peak": 37°57'03.7203"S
        // 144°25'29.5244"E gives MGA zone 55 E 273741.297 N 5796489.777 (GRS80; WGS84 differs
        // there by under a millimetre).
        string utm = Proj(new UtmProjection()) + " +zone=55 +south +datum=WGS84 +units=m";
        double[] point = { Dms(144, 25, 29.5244), Dms(-37, 57, 3.7203), 0 };
        double[] projected = Transform(Wgs84, utm, point[0], point[1], 0);
        AssertPoint(new[] { 273741.297, 5796489.777 }, projected, 0.001);
        AssertPoint(point, Transform(utm, Wgs84, projected[0], projected[1], 0), 1e-9);
    }

    [Fact]
    public void ProjectsToHotineObliqueMercator()
    {
        // EPSG Guidance Note 7-2, Hotine Oblique Mercator (variant B) example, Timbalai 1948 / RSO Borneo:
        // 5°23'14.1129"N 115°48'19.8196"E gives E 679245.73 N 596562.78.
        string omerc = Proj(new ObliqueMercatorProjection2()) + " +lat_0=4 +lonc=115 +alpha=53.31582047 +k=0.99984 +x_0=590476.87 +y_0=442857.65 +a=6377298.556 +rf=300.8017 +units=m";
        string timbalai = Proj(new ScalingTransform()) + " +a=6377298.556 +rf=300.8017";
        AssertPoint(new[] { 679245.73, 596562.78 }, Transform(timbalai, omerc, Dms(115, 48, 19.8196), Dms(5, 23, 14.1129), 0), 0.01);
    }

    [Fact]
    public void ProjectsToKrovakAndBack()
    {
        // EPSG Guidance Note 7-2, Krovak example (Bessel 1841): 50°12'32.442"N 16°50'59.179"E gives
        // Southing 1050538.643 Westing 568990.997; with the axes kept (czech=0) they come as y and x.
        string bessel = " +a=6377397.155 +rf=299.1528128", geographic = Proj(new ScalingTransform()) + bessel;
        string krovak = Proj(new HotineObliqueProjection()) + " +lat_0=49.5 +lon_0=24.833333333333333 +k=0.9999 +czech=0" + bessel + " +units=m";
        double[] point = { Dms(16, 50, 59.179), Dms(50, 12, 32.442), 0 };
        double[] projected = Transform(geographic, krovak, point[0], point[1], 0);
        AssertPoint(new[] { 568990.997, 1050538.643 }, projected, 0.02);
        AssertPoint(point, Transform(krovak, geographic, projected[0], projected[1], 0), 1e-9);
    }

    [Fact]
    public void BipolarConicTakesARoundedCosineAtItsPoleAsZeroDistance()
    {
        // Two latitudes a few ulps apart at the first pole (about 20°W, 45°N): for the first the cosine of the
        // distance rounds to 1 + 2e-16, for the second it is exactly 1. Both are distance 0 and land on one point.
        double[] rounded = { -0.3489497672625068, 0.785398163397449 }, exact = { -0.3489497672625068, 0.7853981633974488 };
        new RotatedLifting().Forward(rounded, 0, 1);
        new RotatedLifting().Forward(exact, 0, 1);
        AssertPoint(exact, rounded, 1e-9);
    }

    [Fact]
    public void ProjectsToWebMercatorAndBack()
    {
        // EPSG Guidance Note 7-2, Popular Visualisation Pseudo Mercator example: 24°22'54.433"N
        // 100°20'00.000"W gives E -11169055.58 N 2800000.00.
        string webMercator = Proj(new MercatorProjection()) + " +a=6378137 +b=6378137 +lat_ts=0 +lon_0=0 +x_0=0 +y_0=0 +k=1 +units=m +nadgrids=@null";
        double[] point = { Dms(-100, 20, 0), Dms(24, 22, 54.433), 0 };
        double[] projected = Transform(Wgs84, webMercator, point[0], point[1], 0);
        AssertPoint(new[] { -11169055.58, 2800000.00 }, projected, 0.01);
        AssertPoint(point, Transform(webMercator, Wgs84, projected[0], projected[1], 0), 1e-9);
    }

    [Fact]
    public void ConvertsGeodeticToEcefAndBack()
    {
        // EPSG Guidance Note 7-2, geographic/geocentric conversions example (WGS 84):
        // 53°48'33.820"N 2°07'46.380"E h 73.000 gives X 3771793.968 Y 140253.342 Z 5124304.349.
        string ecef = "+proj=geocent +datum=WGS84 +units=m";
        double[] point = { Dms(2, 7, 46.38), Dms(53, 48, 33.82), 73 };
        double[] cartesian = Transform(Wgs84, ecef, point[0], point[1], point[2]);
        AssertPoint(new[] { 3771793.968, 140253.342, 5124304.349 }, cartesian, 0.001);
        AssertPoint(point, Transform(ecef, Wgs84, cartesian[0], cartesian[1], cartesian[2]), 1e-9);
    }

    [Fact]
    public void ChangesDatumWithSevenParameters()
    {
        // EPSG Guidance Note 7-2, position vector transformation example, WGS 72 to WGS 84
        // (tZ +4.5 m, rZ +0.554", dS +0.219 ppm): the WGS 72 point 55°N 4°E h 0 (X 3657660.66
        // Y 255768.55 Z 5201382.11) becomes X 3657660.78 Y 255778.43 Z 5201387.75.
        string wgs72 = Proj(new ScalingTransform()) + " +ellps=WGS72 +towgs84=0,0,4.5,0,0,0.554,0.219";
        AssertPoint(new[] { 3657660.78, 255778.43, 5201387.75 }, Transform(wgs72, "+proj=geocent +datum=WGS84", 4, 55, 0), 0.01);
    }

    [Fact]
    public void UnknownProjectionNameFails()
    {
        // The projections throw by the proj4 error numbers (35 bad UTM zone, 45 no z for an
        // earth-centred system); 5 is its unknown projection id.
        Assert.Equal(5, Assert.Throws<ProjectionException>(() => ResourceHandle2.Create("+proj=nosuch +datum=WGS84", null, -1)).ErrorCode());
    }

    private static string Georeference(string crs, double startLat, double startLon, double endX, double endY)
    {
        Func<int, double, string> attribute = (id, value) => " " + StringResolver.GetString(id) + "=\"" + value.ToString("R", System.Globalization.CultureInfo.InvariantCulture) + "\"";
        return "<r><" + StringResolver.GetString(1490408010) + " " + StringResolver.GetString(1490408025) + "=\"2\""
            + attribute(1490408040, startLat) + attribute(1490408062, startLon) + attribute(1490408051, endX) + attribute(1490407942, endY)
            + (crs == null ? "" : " " + StringResolver.GetString(1490410968) + "=\"" + crs + "\"") + " /></r>";
    }

    [Fact]
    public void TilesConvertGeodeticToEcefAndBack()
    {
        // The same EPSG Guidance Note 7-2 example, through RemoteClient as the tile loader calls it
        // (latitude, longitude, height in; earth-centred metres out, and back).
        Vector3 ecef = RemoteClient.ToGeographic(new Vector3(Dms(53, 48, 33.82), Dms(2, 7, 46.38), 73));
        AssertPoint(new[] { 3771793.968, 140253.342, 5124304.349 }, new[] { ecef.X, ecef.Y, ecef.Z }, 0.001);
        Vector3 back = RemoteClient.ToGeocentric(ecef);
        AssertPoint(new[] { Dms(53, 48, 33.82), Dms(2, 7, 46.38), 73 }, new[] { back.X, back.Y, back.Z }, 1e-6);
    }

    [Fact]
    public void ModelPointsFollowTheGeoreferenceCrs()
    {
        // A georeference naming UTM zone 55 south (unit scale, no rotation) puts the Flinders Peak
        // example at model X = easting, Z = -northing; converters are built as RemoteClient builds
        // them, one per direction.
        string utm = Proj(new UtmProjection()) + " +zone=55 +south +datum=WGS84 +units=m";
        Func<string, string, Func<double[], string, string, double[]>> through = (from, to) => (coordinates, a, b) =>
            Transform(from, to, coordinates[0], coordinates[1], 0);
        string xml = Georeference(utm, 0, 0, 0, 0);
        CoordinateConverter forward = new CoordinateConverter(xml, through(Wgs84, utm), null);
        CoordinateConverter inverse = new CoordinateConverter(xml, through(utm, Wgs84), null);
        double lat = Dms(-37, 57, 3.7203), lon = Dms(144, 25, 29.5244);
        Vector3 model = forward.ProjectXY(lat, lon);
        AssertPoint(new[] { 273741.297, 0, -5796489.777 }, new[] { model.X, model.Y, model.Z }, 0.001);
        Vector2D back = inverse.Unproject(model);
        AssertPoint(new[] { lat, lon }, new[] { back.X, back.Y }, 1e-9);
    }

    [Fact]
    public void ModelPointsWithoutCrsCentreOnTheGeoreference()
    {
        // Without a CRS the start point (latitude, longitude) lands on the end point (model X, Z),
        // and Unproject undoes ProjectXY.
        CoordinateConverter converter = new CoordinateConverter(Georeference(null, 47.5, 8.5, 100, 200), null, null);
        Vector3 origin = converter.ProjectXY(47.5, 8.5);
        AssertPoint(new[] { 100.0, 0, 200 }, new[] { origin.X, origin.Y, origin.Z }, 1e-6);
        Vector2D back = converter.Unproject(converter.ProjectXY(47.501, 8.502));
        AssertPoint(new[] { 47.501, 8.502 }, new[] { back.X, back.Y }, 1e-9);
    }
}
