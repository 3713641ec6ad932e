/*
 * Holds a latitude as one double of degrees in an immutable struct. The constructors and
 * FromRadians turn decimal degrees, degree-minute-side parts, culture-specific text or radians
 * into that value. Every arithmetic method returns a new Latitude instead of changing this one. No
 * member limits the value to a range, so 80 plus 20 gives 100.
 */
using System;
using System.Globalization;

/// <summary>
/// A latitude in degrees.
/// </summary>
internal struct Latitude : IFormattable, IEquatable<Latitude>
{
    private readonly double degrees;

    /// <summary>
    /// default(Latitude) also holds 0 degrees, so Zero, Default and an unassigned Latitude all
    /// compare equal.
    /// </summary>
    public static readonly Latitude Zero = new Latitude(0);
    public static readonly Latitude Default = Zero;

    public Latitude(double degrees)
    {
        this.degrees = degrees;
    }

    /// <summary>
    /// Whole degrees and minutes as a sentence carries them; the south side is negative.
    /// </summary>
    public Latitude(int degrees, double minutes, LatitudeSide side)
    {
        // Minutes are added before the sign is applied: 12, 30 and South give (12 + 30 / 60) × -1
        // = -12.5.
        this.degrees = (degrees + minutes / 60) * (side == LatitudeSide.South ? -1 : 1);
    }

    public Latitude(string text, CultureInfo culture)
    {
        degrees = Angle.ParseDegrees(text, culture);
    }

    public static Latitude FromRadians(double radians) => new Latitude(radians * 180 / Math.PI);

    public double GetValue() => degrees;

    public double GetDegrees() => degrees;
    public double ToDegrees() => degrees;

    public double ToRadians() => degrees * Math.PI / 180;

    public Latitude Add(double value) => new Latitude(degrees + value);
    public Latitude Plus(double value) => Add(value);

    public Latitude Subtract(double value) => new Latitude(degrees - value);

    public Latitude Multiply(double value) => new Latitude(degrees * value);
    public Latitude Times(double value) => Multiply(value);

    public Latitude Divide(double value) => new Latitude(degrees / value);

    /// <summary>
    /// Both values are rounded before they are compared, so 1.04 and 1.06 at one decimal become 1.0
    /// and 1.1 and are not near.
    /// </summary>
    public bool IsNear(Latitude other, int decimals) => Math.Round(degrees, decimals) == Math.Round(other.degrees, decimals);

    public bool Equals(Latitude other) => degrees.Equals(other.degrees);

    public override bool Equals(object obj) => obj is Latitude && Equals((Latitude)obj);

    public override int GetHashCode() => degrees.GetHashCode();

    public string ToString(string format, IFormatProvider formatProvider) => degrees.ToString(format, formatProvider) + "°";

    public override string ToString() => ToString(null, CultureInfo.CurrentCulture);
}
