using System;
using System.Globalization;

/// <summary>
/// Reference ellipsoid: a name, the semi-major axis and the semi-minor axis, in metres. The
/// default is WGS 1984; a single radius makes a sphere.
/// </summary>
internal sealed class GeoPoint
{
    private string name;
    private double semiMajorAxis;
    private double semiMinorAxis;

    public GeoPoint() : this(Ellipsoids.WGS_1984)
    {
    }

    public GeoPoint(double radius)
    {
        name = "Sphere";
        semiMajorAxis = radius;
        semiMinorAxis = radius;
    }

    /// <summary>
    /// Published defining values (semi-major axis and inverse flattening, or both axes).
    /// </summary>
    public GeoPoint(Ellipsoids ellipsoid)
    {
        name = ellipsoid.ToString();
        switch (ellipsoid)
        {
            case Ellipsoids.GRS_1980: SetAxes(6378137.0, 298.257222101); break;
            case Ellipsoids.WGS_1972: SetAxes(6378135.0, 298.26); break;
            case Ellipsoids.International_1924: SetAxes(6378388.0, 297.0); break;
            case Ellipsoids.Bessel_1841: SetAxes(6377397.155, 299.1528128); break;
            case Ellipsoids.Clarke_1866: semiMajorAxis = 6378206.4; semiMinorAxis = 6356583.8; break;
            case Ellipsoids.Airy_1830: SetAxes(6377563.396, 299.3249646); break;
            case Ellipsoids.Krasovsky_1940: SetAxes(6378245.0, 298.3); break;
            default: SetAxes(6378137.0, 298.257223563); break;
        }
    }

    /// <summary>
    /// A zero inverse flattening gives a sphere.
    /// </summary>
    public void SetAxes(double semiMajor, double inverseFlattening)
    {
        semiMajorAxis = semiMajor;
        semiMinorAxis = inverseFlattening == 0 ? semiMajor : semiMajor * (1 - 1 / inverseFlattening);
    }

    public void SetSemiMinorAxis(double value) => semiMinorAxis = value;

    public string GetName() => name;
    public void SetName(string value) => name = value;

    public double GetSemiMajorAxis() => semiMajorAxis;
    public double SemiMajorAxis() => semiMajorAxis;

    public double GetSemiMinorAxis() => semiMinorAxis;
    public double SemiMinorAxis() => semiMinorAxis;

    /// <summary>
    /// e² = (a² − b²) / a².
    /// </summary>
    public double GetEccentricitySquared() => (semiMajorAxis * semiMajorAxis - semiMinorAxis * semiMinorAxis) / (semiMajorAxis * semiMajorAxis);
    public double uyo() => GetEccentricitySquared();

    public double GetEccentricity() => Math.Sqrt(GetEccentricitySquared());

    public double GetInverseFlattening() => semiMajorAxis == semiMinorAxis ? 0 : semiMajorAxis / (semiMajorAxis - semiMinorAxis);

    public bool IsEllipsoidal() => semiMajorAxis != semiMinorAxis;

    /// <summary>
    /// The name as Describe appends it after the datum kind.
    /// </summary>
    public string GetNameSuffix() => "_" + name;

    public string BuildSignature()
    {
        return "Spheroid[" + name + "," + semiMajorAxis.ToString("R", CultureInfo.InvariantCulture) + "," + GetInverseFlattening().ToString("R", CultureInfo.InvariantCulture) + "]";
    }

    /// <summary>
    /// Reads the form BuildSignature writes; text without it leaves the ellipsoid unchanged.
    /// </summary>
    public void LoadFromSpec(string str)
    {
        int start = str == null ? -1 : str.IndexOf("Spheroid[", StringComparison.Ordinal);
        int end = start < 0 ? -1 : str.IndexOf(']', start);
        if (end < 0)
        {
            return;
        }
        string[] parts = str.Substring(start + 9, end - start - 9).Split(',');
        name = parts[0];
        SetAxes(double.Parse(parts[1], CultureInfo.InvariantCulture), double.Parse(parts[2], CultureInfo.InvariantCulture));
    }
}

/// <summary>
/// Ellipsoids with defining values in GeoPoint.
/// </summary>
internal enum Ellipsoids
{
    WGS_1984,
    GRS_1980,
    WGS_1972,
    International_1924,
    Bessel_1841,
    Clarke_1866,
    Airy_1830,
    Krasovsky_1940
}
