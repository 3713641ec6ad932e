/// <summary>
/// Builds named projection handles and converts points between a fixed source projection, a local
/// projection, and geodetic and Cartesian forms. SchedulerService creates twenty-seven handles from
/// resolved definition strings, several sharing one string, then names all but one of them.
/// RemoteClient turns a parsed definition into a local handle, pairs it with a handle from a static
/// definition, and wraps GeoTransformMath.Transform in both directions as CoordinateConverter
/// callbacks. ProjectForward and ProjectInverse pass points through those converters, while the
/// static helpers convert single points on WGS84 through DotSpatial.Positioning.
/// </summary>
internal sealed class SchedulerService : ReflectiveModel {
    /// <summary>
    /// Readonly, so each handle is fixed once the constructor finishes.
    /// </summary>
    public readonly ResourceHandle2 ResourceHandle01;
    public readonly ResourceHandle2 ResourceHandle02;
    public readonly ResourceHandle2 ResourceHandle03;
    public readonly ResourceHandle2 ResourceHandle04;
    public readonly ResourceHandle2 ResourceHandle05;
    public readonly ResourceHandle2 ResourceHandle06;
    public readonly ResourceHandle2 ResourceHandle07;
    public readonly ResourceHandle2 ResourceHandle08;
    public readonly ResourceHandle2 ResourceHandle09;
    public readonly ResourceHandle2 ResourceHandle10;
    public readonly ResourceHandle2 ResourceHandle11;
    public readonly ResourceHandle2 ResourceHandle12;
    public readonly ResourceHandle2 ResourceHandle13;
    public readonly ResourceHandle2 ResourceHandle14;
    public readonly ResourceHandle2 ResourceHandle15;
    public readonly ResourceHandle2 ResourceHandle16;
    public readonly ResourceHandle2 ResourceHandle17;
    public readonly ResourceHandle2 ResourceHandle18;
    public readonly ResourceHandle2 ResourceHandle19;
    public readonly ResourceHandle2 ResourceHandle20;
    public readonly ResourceHandle2 ResourceHandle21;
    public readonly ResourceHandle2 ResourceHandle22;
    public readonly ResourceHandle2 ResourceHandle23;
    public readonly ResourceHandle2 ResourceHandle24;
    public readonly ResourceHandle2 ResourceHandle25;
    public readonly ResourceHandle2 ResourceHandle26;
    public readonly ResourceHandle2 ResourceHandle27;
    public SchedulerService() {
        // Every handle is created with null and -1 as the trailing arguments; creation order
        // differs from field numbering, since handle 01 is made after 02 to 04.
        ResourceHandle02 = ResourceHandle2.Create(StringResolver.GetString(1490330707), null, -1);
        ResourceHandle03 = ResourceHandle2.Create(StringResolver.GetString(1490330707), null, -1);
        ResourceHandle04 = ResourceHandle2.Create(StringResolver.GetString(1490331032), null, -1);
        ResourceHandle01 = ResourceHandle2.Create(StringResolver.GetString(1490306239), null, -1);
        ResourceHandle05 = ResourceHandle2.Create(StringResolver.GetString(1490336333), null, -1);
        ResourceHandle06 = ResourceHandle2.Create(StringResolver.GetString(1490330707), null, -1);
        ResourceHandle07 = ResourceHandle2.Create(StringResolver.GetString(1490330761), null, -1);
        ResourceHandle08 = ResourceHandle2.Create(StringResolver.GetString(1490330707), null, -1);
        ResourceHandle09 = ResourceHandle2.Create(StringResolver.GetString(1490330707), null, -1);
        ResourceHandle10 = ResourceHandle2.Create(StringResolver.GetString(1490331032), null, -1);
        ResourceHandle11 = ResourceHandle2.Create(StringResolver.GetString(1490306145), null, -1);
        ResourceHandle12 = ResourceHandle2.Create(StringResolver.GetString(1490330707), null, -1);
        ResourceHandle13 = ResourceHandle2.Create(StringResolver.GetString(1490330707), null, -1);
        ResourceHandle14 = ResourceHandle2.Create(StringResolver.GetString(1490330707), null, -1);
        ResourceHandle15 = ResourceHandle2.Create(StringResolver.GetString(1490306111), null, -1);
        ResourceHandle16 = ResourceHandle2.Create(StringResolver.GetString(1490330814), null, -1);
        ResourceHandle17 = ResourceHandle2.Create(StringResolver.GetString(1490330814), null, -1);
        ResourceHandle18 = ResourceHandle2.Create(StringResolver.GetString(1490307069), null, -1);
        ResourceHandle19 = ResourceHandle2.Create(StringResolver.GetString(1490306980), null, -1);
        ResourceHandle20 = ResourceHandle2.Create(StringResolver.GetString(1490330707), null, -1);
        ResourceHandle21 = ResourceHandle2.Create(StringResolver.GetString(1490330707), null, -1);
        ResourceHandle22 = ResourceHandle2.Create(StringResolver.GetString(1490331032), null, -1);
        ResourceHandle23 = ResourceHandle2.Create(StringResolver.GetString(1490331032), null, -1);
        ResourceHandle24 = ResourceHandle2.Create(StringResolver.GetString(1490331032), null, -1);
        ResourceHandle25 = ResourceHandle2.Create(StringResolver.GetString(1490330707), null, -1);
        ResourceHandle26 = ResourceHandle2.Create(StringResolver.GetString(1490330707), null, -1);
        ResourceHandle27 = ResourceHandle2.Create(StringResolver.GetString(1490330707), null, -1);
        // Each name is written to both the handle and its geographic info, so both carry the same
        // text.
        ResourceHandle02.SetName(StringResolver.GetString(1490306924));
        ResourceHandle02.GetGeographicInfo().SetName(StringResolver.GetString(1490306924));
        ResourceHandle03.SetName(StringResolver.GetString(1490306930));
        ResourceHandle03.GetGeographicInfo().SetName(StringResolver.GetString(1490306930));
        ResourceHandle04.SetName(StringResolver.GetString(1490306836));
        ResourceHandle04.GetGeographicInfo().SetName(StringResolver.GetString(1490306836));
        ResourceHandle01.SetName(StringResolver.GetString(1490306874));
        ResourceHandle01.GetGeographicInfo().SetName(StringResolver.GetString(1490306874));
        ResourceHandle05.SetName(StringResolver.GetString(1490306759));
        ResourceHandle05.GetGeographicInfo().SetName(StringResolver.GetString(1490306759));
        ResourceHandle06.SetName(StringResolver.GetString(1490306772));
        ResourceHandle06.GetGeographicInfo().SetName(StringResolver.GetString(1490306772));
        ResourceHandle07.SetName(StringResolver.GetString(1490306813));
        ResourceHandle07.GetGeographicInfo().SetName(StringResolver.GetString(1490306813));
        ResourceHandle08.SetName(StringResolver.GetString(1490306694));
        ResourceHandle08.GetGeographicInfo().SetName(StringResolver.GetString(1490306694));
        ResourceHandle10.SetName(StringResolver.GetString(1490306733));
        ResourceHandle10.GetGeographicInfo().SetName(StringResolver.GetString(1490306733));
        ResourceHandle09.SetName(StringResolver.GetString(1490306744));
        ResourceHandle09.GetGeographicInfo().SetName(StringResolver.GetString(1490306744));
        ResourceHandle11.SetName(StringResolver.GetString(1490306628));
        ResourceHandle11.GetGeographicInfo().SetName(StringResolver.GetString(1490306628));
        ResourceHandle12.SetName(StringResolver.GetString(1490306669));
        ResourceHandle12.GetGeographicInfo().SetName(StringResolver.GetString(1490306669));
        ResourceHandle13.SetName(StringResolver.GetString(1490306678));
        ResourceHandle13.GetGeographicInfo().SetName(StringResolver.GetString(1490306678));
        ResourceHandle14.SetName(StringResolver.GetString(1490306589));
        ResourceHandle14.GetGeographicInfo().SetName(StringResolver.GetString(1490306589));
        ResourceHandle15.SetName(StringResolver.GetString(1490306618));
        ResourceHandle15.GetGeographicInfo().SetName(StringResolver.GetString(1490306618));
        ResourceHandle16.SetName(StringResolver.GetString(1490305496));
        ResourceHandle16.GetGeographicInfo().SetName(StringResolver.GetString(1490305496));
        ResourceHandle17.SetName(StringResolver.GetString(1490305523));
        ResourceHandle17.GetGeographicInfo().SetName(StringResolver.GetString(1490305523));
        ResourceHandle18.SetName(StringResolver.GetString(1490305424));
        ResourceHandle18.GetGeographicInfo().SetName(StringResolver.GetString(1490305424));
        ResourceHandle19.SetName(StringResolver.GetString(1490305458));
        ResourceHandle19.GetGeographicInfo().SetName(StringResolver.GetString(1490305458));
        ResourceHandle20.SetName(StringResolver.GetString(1490305364));
        ResourceHandle20.GetGeographicInfo().SetName(StringResolver.GetString(1490305364));
        ResourceHandle21.SetName(StringResolver.GetString(1490305405));
        ResourceHandle21.GetGeographicInfo().SetName(StringResolver.GetString(1490305405));
        // Handle 22 is the only one whose handle name is left as created; only its geographic info
        // name is set, and to an empty string.
        ResourceHandle22.GetGeographicInfo().SetName(string.Empty);
        ResourceHandle23.SetName(StringResolver.GetString(1490305287));
        ResourceHandle23.GetGeographicInfo().SetName(StringResolver.GetString(1490305287));
        ResourceHandle24.SetName(StringResolver.GetString(1490305297));
        ResourceHandle24.GetGeographicInfo().SetName(StringResolver.GetString(1490305297));
        ResourceHandle25.SetName(StringResolver.GetString(1490305333));
        ResourceHandle25.GetGeographicInfo().SetName(StringResolver.GetString(1490305333));
        ResourceHandle26.SetName(StringResolver.GetString(1490305242));
        ResourceHandle26.GetGeographicInfo().SetName(StringResolver.GetString(1490305242));
        ResourceHandle27.SetName(StringResolver.GetString(1490305277));
        ResourceHandle27.GetGeographicInfo().SetName(StringResolver.GetString(1490305277));
    }
}
/// <summary>
/// Holds one local and one source projection handle plus a converter for each direction, all
/// assigned only in the constructor.
/// </summary>
public sealed class RemoteClient {
    private string projectionName;
    private CoordinateConverter forwardConverter;
    private CoordinateConverter inverseConverter;
    private ResourceHandle2 localProjection;
    private ResourceHandle2 sourceProjection;
    public RemoteClient(string definition) {
        bool settingsFlag;
        // Only the parsed name is used; the out flag is ignored.
        LayoutSettings layoutSettings = new LayoutSettings(definition, out settingsFlag);
        projectionName = layoutSettings.GetName();
        localProjection = ResourceHandle2.Create(projectionName, null, -1);
        // SourceDefinition is static, so it is initialized before this constructor runs even
        // though it is declared further down.
        sourceProjection = ResourceHandle2.Create(SourceDefinition, null, -1);
        // Forward callback maps source to local projection; the lambda captures this and reads the
        // handles when called.
        forwardConverter = new CoordinateConverter(definition, delegate(double[] coordinates, string from, string to) {
            double[] xy = new double[] {
                coordinates[0],
                coordinates[1]
            };
            // A one-element height array makes Transform handle exactly one point; height enters
            // as 0 and its transformed value becomes the third result.
            double[] z = new double[1];
            GeoTransformMath.Transform(xy, z, sourceProjection, localProjection, 0, z.Length);
            double[] result = new double[] {
                xy[0],
                xy[1],
                z[0]
            };
            return result;
        }
        , (TrackRoute)null);
        // The inverse callback is the forward lambda with the two handles swapped.
        inverseConverter = new CoordinateConverter(definition, TransformToSource, (TrackRoute)null);
    }
    /// <summary>
    /// Used by the static conversions; ProjectForward names Wgs84 directly instead of reading this
    /// field.
    /// </summary>
    private static ErrorCategory DefaultDatum = ErrorCategory.Wgs84;
    private static string SourceDefinition = StringResolver.GetString(1490410821);
    /// <summary>
    /// coordinates needs at least two elements; any third value is ignored because the height
    /// always starts at 0.
    /// </summary>
    private double[] TransformToSource(double[] coordinates, string from, string to) {
        double[] xy = new double[] {
            coordinates[0],
            coordinates[1]
        };
        double[] z = new double[1];
        GeoTransformMath.Transform(xy, z, localProjection, sourceProjection, 0, z.Length);
        double[] result = new double[] {
            xy[0],
            xy[1],
            z[0]
        };
        return result;
    }
    /// <summary>
    /// X is read as latitude, Y as longitude and Z as height in meters; the result holds the X, Y,
    /// Z components of the coordinate ToCoordinate returns for DefaultDatum.
    /// </summary>
    public static Vector3 ToGeographic(Vector3 position) {
        GeoPoint2 geoPoint = new GeoPoint2(new Latitude(position.X), new Longitude(position.Y), new Altitude(position.Z, DotSpatial.Positioning.DistanceUnit.Meters));
        Vector32 cartesian = geoPoint.ToCoordinate(DefaultDatum);
        double x = cartesian.X().GetValue();
        double y = cartesian.Y().GetValue();
        Vector3 result = new Vector3(x, y, cartesian.Z().GetValue());
        return result;
    }
    /// <summary>
    /// Same conversion as the Vector3 overload with height fixed at 0 meters.
    /// </summary>
    public static Vector3 ToGeographic(Vector2D position) {
        GeoPoint2 geoPoint = new GeoPoint2(new Latitude(position.X), new Longitude(position.Y), new Altitude(0d, DotSpatial.Positioning.DistanceUnit.Meters));
        Vector32 cartesian = geoPoint.ToCoordinate(DefaultDatum);
        double x = cartesian.X().GetValue();
        double y = cartesian.Y().GetValue();
        Vector3 result = new Vector3(x, y, cartesian.Z().GetValue());
        return result;
    }
    /// <summary>
    /// Reverse direction: X, Y, Z in meters go through ToGeodetic, and the result packs latitude
    /// and longitude in degrees into X and Y and the height into Z.
    /// </summary>
    public static Vector3 ToGeocentric(Vector3 position) {
        Vector32 cartesian = new Vector32(new Altitude(position.X, DotSpatial.Positioning.DistanceUnit.Meters), new Altitude(position.Y, DotSpatial.Positioning.DistanceUnit.Meters), new Altitude(position.Z, DotSpatial.Positioning.DistanceUnit.Meters));
        GeoPoint2 geoPoint = cartesian.ToGeodetic(DefaultDatum);
        double latitude = geoPoint.GetLatitude().GetDegrees();
        double longitude = geoPoint.GetLongitude().GetDegrees();
        Vector3 result = new Vector3(latitude, longitude, geoPoint.GetHeight().GetValue());
        return result;
    }
    /// <summary>
    /// Returns ComputeGeoidHeight called with the point's Y as the first argument and X as the
    /// second.
    /// </summary>
    public static double ComputeBearing(Vector2D position) {
        return GeoidUndulation.ComputeGeoidHeight(position.Y, position.X);
    }
    /// <summary>
    /// Takes X, Y, Z in meters, converts them to WGS84 latitude, longitude and height, and passes
    /// longitude first to the forward converter.
    /// </summary>
    public Vector3 ProjectForward(Vector3 position) {
        Vector32 cartesian = new Vector32(new Altitude(position.X, DotSpatial.Positioning.DistanceUnit.Meters), new Altitude(position.Y, DotSpatial.Positioning.DistanceUnit.Meters), new Altitude(position.Z, DotSpatial.Positioning.DistanceUnit.Meters));
        GeoPoint2 geoPoint = cartesian.ToGeodetic(ErrorCategory.Wgs84);
        double longitude = geoPoint.GetLongitude().GetDegrees();
        Vector3 projected = forwardConverter.ProjectXY(longitude, geoPoint.GetLatitude().GetDegrees());
        // The converter's Z is negated into Y and the height becomes Z; ProjectInverse reverses
        // this sign flip, so the two methods must change together.
        Vector3 result = new Vector3(projected.X, -projected.Z, geoPoint.GetHeight().GetValue());
        return result;
    }
    public Vector3 ProjectInverse(Vector3 position) {
        // Rebuilds the converter's layout from ProjectForward output: Y goes back into the Z slot
        // with its sign undone and the middle component is 0.
        Vector3 planar = new Vector3(position.X, 0d, -position.Y);
        Vector2D unprojected = inverseConverter.Unproject(planar);
        // The input Z passes through unchanged as the third component.
        return new Vector3(unprojected.X, unprojected.Y, position.Z);
    }
}
