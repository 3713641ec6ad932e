using System;
using System.ComponentModel;
using System.Globalization;

internal sealed class SourceEventArgs : System.EventArgs
{
    private readonly Kind source;

    public SourceEventArgs(Kind source)
    {
        this.source = source;
    }

    public Kind GetSource()
    {
        return source;
    }
}

/// <summary>
/// SignalToNoiseRatio is a value indicating the Signal Noise level received from each satellite.
/// </summary>
[TypeConverter("DotSpatial.Positioning.Design.SignalToNoiseRatioConverter, DotSpatial.Positioning.Design, Culture=neutral, Version=1.0.0.0, PublicKeyToken=b4b0b185210c9dae")]
internal struct Range : IFormattable, IComparable<Range>, IEquatable<Range>, IEquatable<QualityRating>
{
    /// <summary>
    /// Stored in whole units; the constructors cap it at 50.
    /// </summary>
    private readonly int ratio;

    /// <summary>
    /// Creates a new SignalToNoiseRatio instance.
    /// </summary>
    /// <param name="value">The int representing the SignalToNoiseRatio.</param>
    public Range(int value)
    {
        // Values above 50 are clamped to 50; negative values are kept unchanged.
        ratio = value > 50 ? 50 : value;
    }

    /// <summary>
    /// Creates a new SignalToNoiseRatio instance.
    /// </summary>
    /// <param name="value">The string representing the SignalToNoiseRatio.</param>
    /// <param name="culture">The CultureInfo to use for parsing.</param>
    public Range(string value, CultureInfo culture)
    {
        // The culture drives both the upper-casing here and the int.Parse below.
        value = value.ToUpper(culture).Replace(StringResolver.GetString(1490334663), string.Empty).Trim();
        if (value.IndexOf(StringResolver.GetString(1490410378), System.StringComparison.OrdinalIgnoreCase) != -1)
        {
            // The cut starts one character before the marker, dropping that character too; a
            // marker at index 0 makes Substring throw ArgumentOutOfRangeException.
            value = value.Substring(0, value.IndexOf(StringResolver.GetString(1490410378), System.StringComparison.OrdinalIgnoreCase) - 1).Trim();
        }
        // int.Parse throws FormatException on non-integer text and OverflowException outside the
        // int range; the cap is applied only after parsing.
        ratio = int.Parse(value, culture);
        ratio = ratio > 50 ? 50 : ratio;
    }

    /// <summary>
    /// Zero and Minimum hold the same value, and both rate as QualityRating.None.
    /// </summary>
    public static readonly Range Zero = new Range(0);
    public static readonly Range Minimum = new Range(0);
    public static readonly Range Typical = new Range(25);
    public static readonly Range Maximum = new Range(50);

    public int GetValue()
    {
        return ratio;
    }

    public bool IsZero()
    {
        return ratio == 0;
    }

    /// <summary>
    /// Bands: 1–15 Poor, 16–30 Moderate, 31–40 Good, 41–50 Excellent; 0 or below is None. For
    /// example, 25 rates Moderate.
    /// </summary>
    public QualityRating GetCategory()
    {
        if (ratio > 0)
        {
            if (ratio <= 15)
            {
                return QualityRating.Poor;
            }
            else if (ratio <= 30)
            {
                return QualityRating.Moderate;
            }
            else if (ratio <= 40)
            {
                return QualityRating.Good;
            }
            return QualityRating.Excellent;
        }
        return QualityRating.None;
    }

    public string Format(string format)
    {
        return ToString(format, CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// Compares two SignalToNoiseRatio objects. The result specifies whether the values
    /// of the two objects are equal.
    /// </summary>
    /// <param name="obj">The object to compare to this instance.</param>
    /// <returns>True if the two instances are equal, false if they are not.</returns>
    public override bool Equals(object obj)
    {
        // A boxed QualityRating is compared by category, so a Range can equal a rating as well as
        // another Range.
        if (obj is Range)
        {
            return Equals((Range)obj);
        }

        if (obj is QualityRating)
        {
            return Equals((QualityRating)obj);
        }

        return false;
    }

    /// <summary>
    /// Gets the hash code for this instance.
    /// </summary>
    /// <returns>The hash code for this instance.</returns>
    public override int GetHashCode()
    {
        // The hash uses the ratio alone, matching Equals(Range).
        return ratio.GetHashCode();
    }

    /// <summary>
    /// Converts this SignalToNoiseRatio to a string.
    /// </summary>
    /// <returns>A string representation of this SignalToNoiseRatio.</returns>
    public override string ToString()
    {
        return ToString(StringResolver.GetString(1490367183), CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// Returns a SignalToNoiseRatio instance within the range of 0dBHz and 50dBHz.
    /// </summary>
    public static Range Random()
    {
        // NextDouble lies in [0, 1), so truncation gives 0 to 49, and 50 is never produced.
        return new Range((int)(new System.Random().NextDouble() * 50d));
    }

    /// <summary>
    /// Creates a new SignalToNoiseRatio structure from the given string.
    /// </summary>
    /// <param name="value">The value string to convert to SignalToNoiseRatio format.</param>
    public static Range Parse(string value)
    {
        return new Range(value, CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// Creates a new SignalToNoiseRatio structure from the given string.
    /// </summary>
    /// <param name="value">The value string to convert to SignalToNoiseRatio format.</param>
    /// <param name="culture">The CultureInfo to help with conversion.</param>
    public static Range Parse(string value, CultureInfo culture)
    {
        return new Range(value, culture);
    }

    /// <summary>
    /// Compares two SignalToNoiseRatio objects. The result specifies whether the values
    /// of the two objects are equal.
    /// </summary>
    /// <param name="other">SignalToNoiseRatio to compare.</param>
    /// <returns>True if the two SignalToNoiseRatio are equal, false if they are not.</returns>
    public bool Equals(Range other)
    {
        return ratio == other.GetValue();
    }

    /// <summary>
    /// Compares the quality rating of this SignalToNoiseRatio with the given rating.
    /// </summary>
    /// <param name="other">Rating to compare.</param>
    /// <returns>True if the ratings are equal, false if they are not.</returns>
    public bool Equals(QualityRating other)
    {
        // Compares categories, not numbers: 20 and 30 both equal QualityRating.Moderate.
        return GetCategory() == other;
    }

    /// <summary>
    /// Converts the numeric value of this SignalToNoiseRatio to its equivalent string representation using
    /// the specified format and culture-specific format information.
    /// </summary>
    /// <param name="format">A numeric format string.</param>
    /// <param name="provider">An IFormatProvider that supplies culture-specific formatting information.</param>
    /// <returns>
    /// The string representation of the value of this instance as specified by format and provider.
    /// </returns>
    public string ToString(string format, IFormatProvider provider)
    {
        // A provider that is not a CultureInfo is ignored in favour of the current culture.
        CultureInfo ci = provider as CultureInfo ?? CultureInfo.CurrentCulture;

        // A null or empty format first becomes the default name, which the next step then swaps
        // for a concrete pattern; this order matters.
        if (string.IsNullOrEmpty(format))
        {
            format = StringResolver.GetString(1490367175);
        }

        if (format.Equals(StringResolver.GetString(1490367175), System.StringComparison.OrdinalIgnoreCase))
        {
            format = StringResolver.GetString(1490334685);
        }

        // Upper-casing with the invariant culture lets the marker search below run as an ordinal
        // match regardless of the caller's casing.
        format = format.ToUpper(CultureInfo.InvariantCulture);

        if (format.IndexOf(StringResolver.GetString(1490352956), System.StringComparison.Ordinal) != -1)
        {
            // The category name is inserted into the format string before int.ToString interprets
            // it.
            format = format.Replace(StringResolver.GetString(1490352956), GetCategory().ToString());
        }

        return ratio.ToString(format, ci);
    }

    /// <summary>
    /// Compares this instance to a specified SignalToNoiseRatio object and indicates whether this 
    /// instance is greater than, equal to, or less than the specified SignalToNoiseRatio.
    /// </summary>
    /// <param name="value">A SignalToNoiseRatio to compare.</param>
    /// <returns>
    /// A signed number indicating the relative values of this instance and the value parameter.
    /// </returns>
    public int CompareTo(Range value)
    {
        // Orders by the raw ratio, consistent with Equals(Range) and not with the category
        // comparison.
        return ratio.CompareTo(value.GetValue());
    }
}
