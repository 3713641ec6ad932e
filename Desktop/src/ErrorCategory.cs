/// <summary>
/// The reference ellipsoid of the positioning types: semi-major axis and first eccentricity.
/// </summary>
internal sealed class ErrorCategory
{
    private readonly Altitude semiMajorAxis;
    private readonly double eccentricity;

    public static readonly ErrorCategory Wgs84 = new ErrorCategory(new GeoPoint(Ellipsoids.WGS_1984));

    public static readonly ErrorCategory Default = Wgs84;
    public static readonly ErrorCategory ggt = Default;

    public ErrorCategory(GeoPoint spheroid)
    {
        semiMajorAxis = Altitude.FromMeters(spheroid.GetSemiMajorAxis());
        eccentricity = spheroid.GetEccentricity();
    }

    public Altitude SemiMajorAxis() => semiMajorAxis;

    public double Eccentricity() => eccentricity;
}
