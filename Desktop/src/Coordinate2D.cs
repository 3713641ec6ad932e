/*
 * Immutable latitude/longitude pair with parsing, conversion to earth-centred vectors and geodesic
 * travel. The one-string constructor splits on the culture's list separator, so "52.5,13.4" under
 * a comma separator gives latitude 52.5 and longitude 13.4, extra parts are ignored and text
 * without a separator throws IndexOutOfRangeException. ToVector and Transform take semi-major axis
 * and eccentricity from the ErrorCategory argument and work internally in metres and radians,
 * converting Altitude inputs with ToMeters.
 */
using System;
using System.Globalization;

/// <summary>
/// A position on the earth's surface: latitude and longitude in degrees.
/// </summary>
internal struct Coordinate2D : IFormattable, IEquatable<Coordinate2D>
{
    private readonly Latitude latitude;
    private readonly Longitude longitude;

    public static readonly Coordinate2D Zero = new Coordinate2D(Latitude.Zero, Longitude.Zero);
    public static readonly Coordinate2D Empty = Zero;
    public static readonly Coordinate2D Origin = Zero;
    public static readonly Coordinate2D Undefined = new Coordinate2D(new Latitude(double.NaN), new Longitude(double.NaN));

    public Coordinate2D(Latitude latitude, Longitude longitude)
    {
        this.latitude = latitude;
        this.longitude = longitude;
    }

    /// <summary>
    /// Same fields with the arguments swapped, so callers may pass the longitude first.
    /// </summary>
    public Coordinate2D(Longitude longitude, Latitude latitude) : this(latitude, longitude)
    {
    }

    public Coordinate2D(string latitudeText, string longitudeText, CultureInfo culture)
        : this(new Latitude(latitudeText, culture), new Longitude(longitudeText, culture))
    {
    }

    /// <summary>
    /// Latitude and longitude separated by the culture's list separator.
    /// </summary>
    public Coordinate2D(string text, CultureInfo culture)
        : this(text.Split(new[] { culture.TextInfo.ListSeparator }, StringSplitOptions.None)[0], text.Split(new[] { culture.TextInfo.ListSeparator }, StringSplitOptions.None)[1], culture)
    {
    }

    public Latitude GetLatitude() => latitude;

    public Longitude GetLongitude() => longitude;
    public Longitude GetLon() => longitude;
    public Latitude GetLat() => latitude;

    public bool IsDefined() => !double.IsNaN(latitude.GetValue()) && !double.IsNaN(longitude.GetValue());

    /// <summary>
    /// Earth-centred coordinates of this position at the height above the ellipsoid.
    /// </summary>
    public Vector32 ToVector(ErrorCategory ellipsoid, Altitude height)
    {
        double a = ellipsoid.SemiMajorAxis().ToMeters().GetValue();
        double e2 = ellipsoid.Eccentricity() * ellipsoid.Eccentricity();
        double phi = latitude.ToRadians();
        double lambda = longitude.ToRadians();
        double h = height.ToMeters().GetValue();
        // N is the prime-vertical radius a/√(1−e² sin²φ); at the equator N = a, so X = (a+h)·cos
        // λ, Y = (a+h)·sin λ and Z = 0.
        double n = a / Math.Sqrt(1 - e2 * Math.Sin(phi) * Math.Sin(phi));
        return new Vector32(
            Altitude.FromMeters((n + h) * Math.Cos(phi) * Math.Cos(lambda)),
            Altitude.FromMeters((n + h) * Math.Cos(phi) * Math.Sin(lambda)),
            Altitude.FromMeters((n * (1 - e2) + h) * Math.Sin(phi)));
    }

    public Vector32 ToVector32() => ToVector(ErrorCategory.Default, Altitude.Zero);

    /// <summary>
    /// The position reached by going the distance along the geodesic that leaves this one at the
    /// bearing (Vincenty's direct solution on the ellipsoid).
    /// </summary>
    public Coordinate2D Transform(Altitude2 bearing, Altitude distance, ErrorCategory ellipsoid)
    {
        double a = ellipsoid.SemiMajorAxis().ToMeters().GetValue();
        // The semi-minor axis follows from b = a·√(1−e²), and f = (a−b)/a is the flattening used
        // throughout.
        double b = a * Math.Sqrt(1 - ellipsoid.Eccentricity() * ellipsoid.Eccentricity());
        double f = (a - b) / a;
        double s = distance.ToMeters().GetValue();
        double alpha1 = bearing.ToRadians();
        // tan U1 = (1−f)·tan φ1 gives the reduced latitude; its cosine and sine are derived
        // without calling Math.Atan.
        double tanU1 = (1 - f) * Math.Tan(latitude.ToRadians());
        double cosU1 = 1 / Math.Sqrt(1 + tanU1 * tanU1);
        double sinU1 = tanU1 * cosU1;
        double sigma1 = Math.Atan2(tanU1, Math.Cos(alpha1));
        double sinAlpha = cosU1 * Math.Sin(alpha1);
        double cos2Alpha = 1 - sinAlpha * sinAlpha;
        // u² and the series A and B depend only on the azimuth at the equator, so they are
        // computed once before the loop.
        double u2 = cos2Alpha * (a * a - b * b) / (b * b);
        double bigA = 1 + u2 / 16384 * (4096 + u2 * (-768 + u2 * (320 - 175 * u2)));
        double bigB = u2 / 1024 * (256 + u2 * (-128 + u2 * (74 - 47 * u2)));
        double sigma = s / (b * bigA);
        double previous;
        double cos2SigmaM;
        int iterations = 0;
        // Refines σ until two estimates differ by at most 1e-12 rad or 100 passes have run; after
        // 100 passes it stops without error and keeps the last estimate.
        do
        {
            cos2SigmaM = Math.Cos(2 * sigma1 + sigma);
            double deltaSigma = bigB * Math.Sin(sigma) * (cos2SigmaM + bigB / 4 * (Math.Cos(sigma) * (-1 + 2 * cos2SigmaM * cos2SigmaM)
                - bigB / 6 * cos2SigmaM * (-3 + 4 * Math.Sin(sigma) * Math.Sin(sigma)) * (-3 + 4 * cos2SigmaM * cos2SigmaM)));
            previous = sigma;
            sigma = s / (b * bigA) + deltaSigma;
        }
        while (Math.Abs(sigma - previous) > 1e-12 && ++iterations < 100);
        double sinSigma = Math.Sin(sigma);
        double cosSigma = Math.Cos(sigma);
        double tmp = sinU1 * sinSigma - cosU1 * cosSigma * Math.Cos(alpha1);
        // Distance 0 gives σ = 0, so φ2 equals the start latitude and λ = Atan2(0, cos U1) = 0,
        // leaving the position unchanged.
        double phi2 = Math.Atan2(sinU1 * cosSigma + cosU1 * sinSigma * Math.Cos(alpha1), (1 - f) * Math.Sqrt(sinAlpha * sinAlpha + tmp * tmp));
        double lambda = Math.Atan2(sinSigma * Math.Sin(alpha1), cosU1 * cosSigma - sinU1 * sinSigma * Math.Cos(alpha1));
        double c = f / 16 * cos2Alpha * (4 + f * (4 - 3 * cos2Alpha));
        // l is the longitude difference on the ellipsoid in radians; it is converted to degrees
        // before Longitude.Add.
        double l = lambda - (1 - c) * f * sinAlpha * (sigma + c * sinSigma * (cos2SigmaM + c * cosSigma * (-1 + 2 * cos2SigmaM * cos2SigmaM)));
        return new Coordinate2D(Latitude.FromRadians(phi2), longitude.Add(l * 180 / Math.PI));
    }

    public bool Equals(Coordinate2D other) => latitude.Equals(other.latitude) && longitude.Equals(other.longitude);

    public override bool Equals(object obj) => obj is Coordinate2D && Equals((Coordinate2D)obj);

    /// <summary>
    /// XOR of the two hashes, so equal positions always hash alike.
    /// </summary>
    public override int GetHashCode() => latitude.GetHashCode() ^ longitude.GetHashCode();

    public string ToString(string format, IFormatProvider formatProvider)
    {
        // A provider that is not a CultureInfo throws InvalidCastException; null falls back to the
        // current culture.
        CultureInfo culture = (CultureInfo)formatProvider ?? CultureInfo.CurrentCulture;
        // Joining with the list separator lets the output parse back through the one-string
        // constructor in the same culture.
        return latitude.ToString(format, culture) + culture.TextInfo.ListSeparator + longitude.ToString(format, culture);
    }

    public override string ToString() => ToString(null, CultureInfo.CurrentCulture);
}
