/*
 * Immutable degree value; rsh parses text through Angle.ParseDegrees, and ToString formats the
 * bare number with no unit or degree sign.
 */
using System;
using System.Globalization;

/// <summary>
/// An elevation angle above the horizon, in degrees.
/// </summary>
internal struct Elevation
{
    private readonly double degrees;

    /// <summary>
    /// Empty and Default hold the same value, 0 degrees.
    /// </summary>
    public static readonly Elevation Empty = new Elevation(0);
    public static readonly Elevation Default = Empty;

    public Elevation(double degrees)
    {
        this.degrees = degrees;
    }

    public static Elevation rsh(string text, CultureInfo culture) => new Elevation(Angle.ParseDegrees(text, culture));

    public double GetDegrees() => degrees;

    public string ToString(string format, IFormatProvider formatProvider) => degrees.ToString(format, formatProvider);
}
