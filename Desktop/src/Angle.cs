using System;
using System.Globalization;

/// <summary>
/// An angle in degrees.
/// </summary>
internal struct Angle
{
    private readonly double degrees;

    public Angle(double degrees)
    {
        this.degrees = degrees;
    }

    public double GetDegrees() => degrees;

    /// <summary>
    /// Reads decimal degrees or degrees, minutes and seconds ("12°30'15.5\"", "12 30 15.5"), with
    /// an optional leading minus or trailing hemisphere letter; S and W make the angle negative.
    /// </summary>
    internal static double ParseDegrees(string text, CultureInfo culture)
    {
        string value = text.Trim();
        char hemisphere = char.ToUpperInvariant(value[value.Length - 1]);
        bool negative = hemisphere == 'S' || hemisphere == 'W';
        if (negative || hemisphere == 'N' || hemisphere == 'E')
        {
            value = value.Substring(0, value.Length - 1);
        }
        string[] parts = value.Split(new[] { ' ', '°', '\'', '"', ':' }, StringSplitOptions.RemoveEmptyEntries);
        double degrees = 0;
        for (int i = 0; i < parts.Length; i++)
        {
            degrees += Math.Abs(double.Parse(parts[i], NumberStyles.Float, culture)) / Math.Pow(60, i);
        }
        return negative || parts[0].StartsWith(culture.NumberFormat.NegativeSign, StringComparison.Ordinal) ? -degrees : degrees;
    }
}
