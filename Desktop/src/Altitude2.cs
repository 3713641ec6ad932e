/*
 * Wraps a degree value in an immutable struct; Parse and jhu both read text through
 * Angle.ParseDegrees, and ToString prints the bare number.
 */
using System;
using System.Globalization;

/// <summary>
/// An azimuth: a bearing clockwise from north, in degrees.
/// </summary>
internal struct Altitude2
{
    private readonly double degrees;

    public static readonly Altitude2 Empty = new Altitude2(0);
    public static readonly Altitude2 Default = Empty;
    public static readonly Altitude2 North = Empty;

    public Altitude2(double degrees)
    {
        this.degrees = degrees;
    }

    public static Altitude2 Parse(string text, CultureInfo culture) => new Altitude2(Angle.ParseDegrees(text, culture));
    public static Altitude2 jhu(string text, CultureInfo culture) => Parse(text, culture);

    public double GetValue() => degrees;
    public double GetDegrees() => degrees;

    public string ToString(string format, IFormatProvider formatProvider) => degrees.ToString(format, formatProvider);

    /// <summary>
    /// Degrees to radians: 90 becomes π/2 ≈ 1.5708, the form Math's trigonometric functions expect.
    /// </summary>
    public double ToRadians() => degrees * Math.PI / 180;
}
