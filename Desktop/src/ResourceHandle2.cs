using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// A coordinate system read from a proj4-style definition ("+proj=name +key=value +flag ..."):
/// the geographic part (datum with its ellipsoid, prime meridian, angular unit), the linear unit,
/// the projection parameters and the projection itself, made from the name after +proj (a name a
/// projection class registers) and initialised on these values. "+proj=geocent" is the
/// earth-centred system, which has no projection. Angles in a definition are in degrees.
/// </summary>
internal sealed class ResourceHandle2
{
    private readonly Dictionary<string, string> parameters = new Dictionary<string, string>(StringComparer.Ordinal);
    private ResourceRecord geographicInfo = new ResourceRecord();
    private UnitConversion unit = new UnitConversion();
    private ProjectionBase transform;
    private bool geocentric;
    private double centralMeridian;
    private double? falseEasting;
    private double? falseNorthing;
    private string name;
    private string authority;
    private int code;

    /// <summary>
    /// Parses the definition; a non-null authority and a code other than -1 are recorded with it.
    /// </summary>
    public static ResourceHandle2 Create(string definition, string authority, int code)
    {
        ResourceHandle2 handle = new ResourceHandle2();
        handle.ParseProj4String(definition);
        if (authority != null)
        {
            handle.SetAuthority(authority);
        }
        if (code != -1)
        {
            handle.SetCode(code);
        }
        return handle;
    }

    public static ResourceHandle2 FromDefinition(string definition, string authority, int code) => Create(definition, authority, code);
    public static ResourceHandle2 FromProj4String(string definition, string authority = null, int code = -1) => Create(definition, authority, code);
    public static ResourceHandle2 CreateExtendedProperty(string definition, string authority, int code) => Create(definition, authority, code);
    public static ResourceHandle2 Parse(string definition, string authority, int code) => Create(definition, authority, code);

    /// <summary>
    /// The built-in system with this code, from the catalog of definitions; null when unknown.
    /// </summary>
    public static ResourceHandle2 FromId(int code)
    {
        return SettingsCatalog.GetInstance()[string.Format(StringResolver.GetString(1490337667), StringResolver.GetString(1490337601), code)];
    }

    /// <summary>
    /// Replaces this system by the one the definition describes. No +proj throws
    /// ProjectionException(4), a name no projection registers 5, an unknown unit 7, an unknown
    /// ellipsoid or datum 9; the projection's own checks throw their codes.
    /// </summary>
    public void ParseProj4String(string definition)
    {
        parameters.Clear();
        foreach (string token in (definition ?? string.Empty).Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
        {
            string item = token.TrimStart('+');
            int equals = item.IndexOf('=');
            parameters[equals < 0 ? item : item.Substring(0, equals)] = equals < 0 ? null : item.Substring(equals + 1);
        }
        string projection;
        if (!parameters.TryGetValue("proj", out projection) || string.IsNullOrEmpty(projection))
        {
            throw new ProjectionException(4);
        }
        geographicInfo = new ResourceRecord();
        ReadDatum(geographicInfo.GetHeader());
        if (parameters.ContainsKey("pm"))
        {
            geographicInfo.GetBody().ParseLocation(parameters["pm"]);
        }
        unit = ReadUnit();
        falseEasting = Number("x_0");
        falseNorthing = Number("y_0");
        centralMeridian = ToRadians(GetOptionalCentralMeridian() ?? 0);
        geocentric = projection == "geocent";
        transform = null;
        if (!geocentric)
        {
            transform = ProjectionBase.Create(projection);
            if (transform == null)
            {
                throw new ProjectionException(5);
            }
            transform.Init(this);
        }
    }

    /// <summary>
    /// The ellipsoid comes from +R (a sphere), +a (with +rf, +b or the shape of +ellps), +ellps, or
    /// the datum, in that order, WGS 1984 by default. +datum sets WGS 1984 or NAD 1983; +towgs84 (three or seven
    /// values) and +nadgrids (grid names) override the datum's shift.
    /// </summary>
    private void ReadDatum(SectionHeader datum)
    {
        string datumName;
        Ellipsoids? datumEllipsoid = null;
        if (parameters.TryGetValue("datum", out datumName))
        {
            switch (datumName)
            {
                case "WGS84": datumEllipsoid = Ellipsoids.WGS_1984; break;
                case "NAD83": datumEllipsoid = Ellipsoids.GRS_1980; break;
                default: throw new ProjectionException(9);
            }
            datum.SetKind(ParamKind2.Identity);
            datum.SetName(datumName);
        }
        GeoPoint spheroid = new GeoPoint(ReadEllipsoid() ?? datumEllipsoid ?? Ellipsoids.WGS_1984);
        if (Number("R").HasValue)
        {
            spheroid = new GeoPoint(Number("R").Value);
        }
        else if (Number("a").HasValue)
        {
            // Without +rf or +b the shape is the named ellipsoid's, or a sphere when none is named.
            double ratio = parameters.ContainsKey("ellps") ? spheroid.GetSemiMinorAxis() / spheroid.GetSemiMajorAxis() : 1;
            spheroid.SetAxes(Number("a").Value, Number("rf") ?? 0);
            if (!Number("rf").HasValue)
            {
                spheroid.SetSemiMinorAxis(Number("b") ?? Number("a").Value * ratio);
            }
        }
        datum.SetReference(spheroid);
        if (parameters.ContainsKey("towgs84"))
        {
            datum.ParseParameters(parameters["towgs84"].Split(','));
        }
        if (parameters.ContainsKey("nadgrids"))
        {
            datum.SetKind(ParamKind2.GridShift);
            datum.SetNames(parameters["nadgrids"].Split(','));
        }
    }

    private Ellipsoids? ReadEllipsoid()
    {
        string ellipsoid;
        if (!parameters.TryGetValue("ellps", out ellipsoid))
        {
            return null;
        }
        switch (ellipsoid)
        {
            case "WGS84": return Ellipsoids.WGS_1984;
            case "GRS80": return Ellipsoids.GRS_1980;
            case "WGS72": return Ellipsoids.WGS_1972;
            case "intl": return Ellipsoids.International_1924;
            case "bessel": return Ellipsoids.Bessel_1841;
            case "clrk66": return Ellipsoids.Clarke_1866;
            case "airy": return Ellipsoids.Airy_1830;
            case "krass": return Ellipsoids.Krasovsky_1940;
            default: throw new ProjectionException(9);
        }
    }

    /// <summary>
    /// +to_meter gives the factor; +units names metre, kilometre, foot or US survey foot by their
    /// EPSG unit codes.
    /// </summary>
    private UnitConversion ReadUnit()
    {
        UnitConversion result = new UnitConversion();
        string units;
        if (Number("to_meter").HasValue)
        {
            result.SetFactor(Number("to_meter").Value);
        }
        else if (parameters.TryGetValue("units", out units))
        {
            switch (units)
            {
                case "m": result.ApplyUnitCode(9001); break;
                case "km": result.ApplyUnitCode(9036); break;
                case "ft": result.ApplyUnitCode(9002); break;
                case "us-ft": result.ApplyUnitCode(9003); break;
                default: throw new ProjectionException(7);
            }
        }
        return result;
    }

    private double? Number(string key)
    {
        string value;
        if (!parameters.TryGetValue(key, out value) || value == null)
        {
            return null;
        }
        return double.Parse(value, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Null when the key is absent, 1 for a bare flag, otherwise the value.
    /// </summary>
    private int? Flag(string key)
    {
        string value;
        if (!parameters.TryGetValue(key, out value))
        {
            return null;
        }
        return value == null ? 1 : int.Parse(value, CultureInfo.InvariantCulture);
    }

    private double ToRadians(double degrees) => degrees * geographicInfo.GetFooter().GetConversionFactor();

    public string GetName() => name;
    public void SetName(string value) => name = value;
    public void AssignName(string value) => SetName(value);
    public string GetAuthority() => authority;
    public void SetAuthority(string value) => authority = value;
    public int GetCode() => code;
    public void SetCode(int value) => code = value;

    public ResourceRecord GetGeographicInfo() => geographicInfo;
    public ResourceRecord GetGeographicPart() => geographicInfo;
    public ResourceRecord GetGeographicSystem() => geographicInfo;
    public ResourceRecord GetCoordinateSystem() => geographicInfo;

    /// <summary>
    /// Linear unit of x, y (and of earth-centred coordinates).
    /// </summary>
    public UnitConversion GetUnit() => unit;

    /// <summary>
    /// The projection, null for an earth-centred system.
    /// </summary>
    public ProjectionBase GetProjection() => transform;

    public bool IsGeocentric() => geocentric;
    public bool SkipsLongitudeWrap() => parameters.ContainsKey("over");
    public bool UsesGeocentricLatitude() => parameters.ContainsKey("geoc");
    public bool IsSouth() => parameters.ContainsKey("south");
    public int? GetZone() => Flag("zone");
    public ProjectionMode GetMode() => ProjectionMode.Default;

    public double? GetFalseEasting() => falseEasting;
    public void SetFalseEasting(double value) => falseEasting = value;
    public double? GetFalseNorthing() => falseNorthing;
    public void SetFalseNorthing(double value) => falseNorthing = value;

    /// <summary>
    /// Central meridian in radians; projections that move it write it back here.
    /// </summary>
    public double GetCentralMeridian() => centralMeridian;
    public void SetCentralMeridianRadians(double value) => centralMeridian = value;
    public void SetCentralMeridian(double value) => SetCentralMeridianRadians(value);
    public double? GetOptionalCentralMeridian() => Number("lon_0");

    public double? GetOptionalLatitudeOfOrigin() => Number("lat_0");
    public double GetLatitudeOfOriginRadians() => ToRadians(GetOptionalLatitudeOfOrigin() ?? 0);
    public double GetLatitudeOfOrigin() => GetLatitudeOfOriginRadians();

    public double GetScaleFactorOrDefault() => Number("k_0") ?? Number("k") ?? 1;
    public double GetScaleFactor() => GetScaleFactorOrDefault();

    /// <summary>
    /// Latitude of true scale in degrees; its radian form falls back on the first standard
    /// parallel, which is what the projections reading it for lat_1 (two-point, Winkel) take.
    /// </summary>
    public double? GetOptionalLatitudeOfTrueScale() => Number("lat_ts");
    public double? GetLatitudeOfTrueScale() => GetOptionalLatitudeOfTrueScale();
    public double? GetStandardParallel() => GetOptionalLatitudeOfTrueScale();
    public double GetTrueScaleLatitudeRadians() => ToRadians(GetOptionalLatitudeOfTrueScale() ?? GetOptionalStandardParallel1() ?? 0);
    public double GetLatitudeOfTrueScaleRadians() => GetTrueScaleLatitudeRadians();

    public double? GetOptionalStandardParallel1() => Number("lat_1");
    public double GetStandardParallel1() => ToRadians(GetOptionalStandardParallel1() ?? 0);
    public double GetLatitude1() => GetStandardParallel1();
    public double? GetOptionalStandardParallel2() => Number("lat_2");
    public double GetStandardParallel2() => ToRadians(GetOptionalStandardParallel2() ?? 0);
    public double GetLatitude2() => GetStandardParallel2();
    public double GetSecondPointLatitude() => GetStandardParallel2();
    public double GetLongitude1() => ToRadians(Number("lon_1") ?? 0);
    public double GetFirstPointLongitude() => GetLongitude1();
    public double GetLongitude2() => ToRadians(Number("lon_2") ?? 0);
    public double GetSecondPointLongitude() => GetLongitude2();

    public double? GetAzimuth() => Number("alpha");
    public double? GetOptionalAzimuth() => GetAzimuth();
    public double? GetLongitudeOfCenter() => Number("lonc");
    public double? GetOptionalLongitudeOfCenter() => GetLongitudeOfCenter();
    public int? GetNoRotation() => Flag("no_rot");
    public int? GetNoRotationFlag() => GetNoRotation();
    public int? GetUseAzimuthRotation() => Flag("rot_conv");

    /// <summary>
    /// The u offset to the projection centre applies unless +no_uoff is given.
    /// </summary>
    public int? GetOffsetAtCenter() => parameters.ContainsKey("no_uoff") ? (int?)null : 1;

    public bool? IsGuam() => parameters.ContainsKey("guam") ? true : (bool?)null;
    public int? GetCzechFlag() => Flag("czech");
    public double? GetShapeM() => Number("m");
    public double? GetShapeN() => Number("n");
    public int? ReadOptionalInt() => Flag("ns");
}
