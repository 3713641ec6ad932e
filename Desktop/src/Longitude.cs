/*
 * Stores a longitude as one double of degrees and builds every other form from it: radians, sums
 * and products that return new values, rounded nearness, exact equality, and text with a degree
 * sign appended. No member changes that field after construction.
 */
using System;
using System.Globalization;

/// <summary>
/// A longitude in degrees.
/// </summary>
internal struct Longitude : IFormattable, IEquatable<Longitude>
{
    private readonly double degrees;

    public static readonly Longitude Zero = new Longitude(0);

    public Longitude(double degrees)
    {
        this.degrees = degrees;
    }

    /// <summary>
    /// Whole degrees and minutes as a sentence carries them; the west side is negative.
    /// </summary>
    public Longitude(int degrees, double minutes, LongitudeSide side)
    {
        // Minutes are added before the sign is applied, so 12 degrees 30 minutes on the West side
        // gives (12 + 30 / 60) * -1 = -12.5.
        this.degrees = (degrees + minutes / 60) * (side == LongitudeSide.West ? -1 : 1);
    }

    public Longitude(string text, CultureInfo culture)
    {
        degrees = Angle.ParseDegrees(text, culture);
    }

    public static Longitude FromRadians(double radians) => new Longitude(radians * 180 / Math.PI);

    public double GetValue() => degrees;

    public double GetDegrees() => degrees;
    public double ToDegrees() => degrees;

    public double ToRadians() => degrees * Math.PI / 180;

    /// <summary>
    /// Each arithmetic helper returns a new value and leaves this one unchanged; AddDegrees and
    /// Scale just forward to Add and Multiply.
    /// </summary>
    public Longitude Add(double value) => new Longitude(degrees + value);
    public Longitude AddDegrees(double value) => Add(value);

    public Longitude Subtract(double value) => new Longitude(degrees - value);

    public Longitude Multiply(double value) => new Longitude(degrees * value);
    public Longitude Scale(double value) => Multiply(value);

    public Longitude Divide(double value) => new Longitude(degrees / value);

    /// <summary>
    /// Both values are rounded to the same number of decimals first, so 10.124 and 10.121 are near
    /// at 2 decimals (10.12 each) but not at 3.
    /// </summary>
    public bool IsNear(Longitude other, int decimals) => Math.Round(degrees, decimals) == Math.Round(other.degrees, decimals);

    /// <summary>
    /// Compares the raw doubles with no rounding, unlike IsNear; double.Equals also treats NaN as
    /// equal to NaN.
    /// </summary>
    public bool Equals(Longitude other) => degrees.Equals(other.degrees);

    public override bool Equals(object obj) => obj is Longitude && Equals((Longitude)obj);

    public override int GetHashCode() => degrees.GetHashCode();

    public string ToString(string format, IFormatProvider formatProvider) => degrees.ToString(format, formatProvider) + "°";

    public override string ToString() => ToString(null, CultureInfo.CurrentCulture);
}
