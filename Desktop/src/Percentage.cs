using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

/// <summary>
/// Represents a percentage (a number between 0 and 1).
/// </summary>
[TypeConverter("DotSpatial.Positioning.Design.PercentConverter, DotSpatial.Positioning.Design, Culture=neutral, Version=2.0.0.0, PublicKeyToken=d77afaeb30e3236a")]
internal struct Percentage : IFormattable, IComparable<Percentage>, IEquatable<Percentage>
{
    /// <summary>
    /// A percentage of zero (no value).
    /// </summary>
    public static readonly Percentage Zero = new Percentage(0f);

    /// <summary>
    /// A percentage of 1 (full value).
    /// </summary>
    public static readonly Percentage Full = new Percentage(1f);

    /// <summary>
    /// A percentage of 50%.
    /// </summary>
    public static readonly Percentage Half = new Percentage(.5f);

    /// <summary>
    /// A percentage of 10%.
    /// </summary>
    public static readonly Percentage TenPercent = new Percentage(0.1f);

    /// <summary>
    /// A percentage of 20%.
    /// </summary>
    public static readonly Percentage TwentyPercent = new Percentage(0.2f);

    /// <summary>
    /// A percentage of 30%.
    /// </summary>
    public static readonly Percentage ThirtyPercent = new Percentage(0.3f);

    /// <summary>
    /// A percentage of 40%.
    /// </summary>
    public static readonly Percentage FortyPercent = new Percentage(0.4f);

    /// <summary>
    /// A percentage of 60%.
    /// </summary>
    public static readonly Percentage SixtyPercent = new Percentage(0.6f);

    /// <summary>
    /// A percentage of 70%.
    /// </summary>
    public static readonly Percentage SeventyPercent = new Percentage(0.7f);

    /// <summary>
    /// A percentage of 80%.
    /// </summary>
    public static readonly Percentage EightyPercent = new Percentage(0.8f);

    /// <summary>
    /// A percentage of 90%.
    /// </summary>
    public static readonly Percentage NinetyPercent = new Percentage(0.9f);

    /// <summary>
    /// A percentage of 25%.
    /// </summary>
    public static readonly Percentage TwentyFivePercent = new Percentage(0.25f);

    /// <summary>
    /// The percentage.
    /// </summary>
    private readonly float percentage;

    /// <summary>
    /// Initializes a new instance of the <see cref="Percentage"/> structure.
    /// </summary>
    /// <param name="value">The percent in the form of a decimal (0.0 is 0%, 1.0 is 100%)</param>
    public Percentage(float value)
    {
        // Stored as a fraction with no range check, so negatives, values above 1 and NaN are kept
        // as given.
        this.percentage = value;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Percentage"/> structure using the
    /// percentage symbol of the specified <paramref name="culture"/>.
    /// </summary>
    /// <param name="value">The percentage to parse.</param>
    /// <param name="culture">The culture to use.</param>
    public Percentage(string value, System.Globalization.CultureInfo culture)
    {
        // The culture's percent symbol is removed and the number is always read as a percent, so
        // "25 %" and "25" both give 0.25. NumberStyles.Any also accepts group separators, currency
        // symbols and parentheses. A null string throws.
        value = value.Trim().Replace(culture.NumberFormat.PercentSymbol, string.Empty);
        this.percentage = float.Parse(value, System.Globalization.NumberStyles.Any, culture.NumberFormat) * 0.01F;
    }

    /// <summary>
    /// Returns the Percentage without the percent sign.
    /// </summary>
    /// <returns></returns>
    public float GetValue()
    {
        return this.percentage;
    }

    /// <summary>
    /// Returns true if the percent has a value of zero (but not null).
    /// </summary>
    /// <returns><c>true</c> if this instance is zero; otherwise, <c>false</c>.</returns>
    public bool IsZero()
    {
        // Exact comparison, so a tiny leftover such as 1e-8 does not count as zero.
        return this.percentage.Equals(0F);
    }

    /// <summary>
    /// Gets the portion of the given value using this <see cref="Percentage"/>.
    /// </summary>
    /// <param name="value">value.</param>
    /// <returns>double</returns>
    public double Scale(double value)
    {
        // The float fraction widens to double, so 100.0 * TenPercent is about 10.0000001, not 10.
        return value * this.percentage;
    }

    /// <summary>
    /// Gets the portion of the given value using this <see cref="Percentage"/>.
    /// </summary>
    /// <param name="value">value.</param>
    /// <returns>float</returns>
    public float Scale(float value)
    {
        return value * this.percentage;
    }

    /// <summary>
    /// Gets the portion of the given value using this <see cref="Percentage"/>.
    /// </summary>
    /// <param name="value">Int32.</param>
    /// <returns>float</returns>
    public float Scale(int value)
    {
        // The int is converted to float first, so values above 16,777,216 can lose precision.
        return value * this.percentage;
    }

    #region Overrides

    /// <summary>
    /// Indicates whether this instance and a specified object are equal.
    /// </summary>
    /// <param name="obj">Another object to compare to.</param>
    /// <returns><c>true</c> if <paramref name="obj"/> and this instance are the same type and represent the same value; otherwise, <c>false</c>.</returns>
    public override bool Equals(object obj)
    {
        if (obj == null)
            return false;

        if (!(obj is Percentage))
            return false;

        // float.Equals treats NaN as equal to NaN. The ==, != and Equals(Percentage) members use
        // it too, which keeps them consistent with GetHashCode.
        return ((Percentage)obj).GetValue().Equals(this.percentage);
    }

    /// <summary>
    /// Returns the hash code for this instance.
    /// </summary>
    /// <returns>A 32-bit signed integer hash code.</returns>
    public override int GetHashCode()
    {
        return this.percentage.GetHashCode();
    }

    /// <summary>
    /// Returns a System.String that represents this instance.
    /// </summary>
    /// <returns>A System.String that represents this instance.</returns>
    public override string ToString()
    {
        // "P" multiplies by 100 and the "%" is stripped afterwards, so 0.25 gives 25.00 as text.
        // Any space the culture's pattern puts beside the sign stays.
        return this.ToString("P", System.Globalization.CultureInfo.CurrentCulture);
    }

    #endregion Overrides

    #region Operators

    public static bool operator ==(Percentage left, Percentage right)
    {
        return left.GetValue().Equals(right.GetValue());
    }

    /// <summary>
    /// Compares the raw fraction: Half == 0.5f is true, Half == 50f is not.
    /// </summary>
    public static bool operator ==(Percentage left, float right)
    {
        return left.GetValue().Equals(right);
    }

    public static bool operator !=(Percentage left, Percentage right)
    {
        return !left.GetValue().Equals(right.GetValue());
    }

    public static bool operator !=(Percentage left, float right)
    {
        return !left.GetValue().Equals(right);
    }

    public static double operator *(Percentage left, double right)
    {
        return left.Scale(right);
    }

    public static float operator *(Percentage left, float right)
    {
        return left.Scale(right);
    }

    public static float operator *(Percentage left, int right)
    {
        return left.Scale(right);
    }

    /// <summary>
    /// Computes the portion of the specified value.
    /// </summary>
    public Percentage Multiply(double value)
    {
        // Convert.ToSingle rounds the double product to float precision.
        return new Percentage(Convert.ToSingle(this.percentage * value));
    }

    /// <summary>
    /// Computes the portion of the specified value.
    /// </summary>
    public Percentage Multiply(float value)
    {
        return new Percentage(this.percentage * value);
    }

    /// <summary>
    /// Computes the portion of the specified value.
    /// </summary>
    public Percentage Multiply(int value)
    {
        return new Percentage(this.percentage * value);
    }

    public static explicit operator Percentage(float value)
    {
        return new Percentage(value);
    }

    public static explicit operator Percentage(double value)
    {
        return new Percentage(Convert.ToSingle(value));
    }

    public static explicit operator Percentage(int value)
    {
        // The int is the fraction itself: (Percentage)1 is Full and (Percentage)50 is 5000%. The
        // string conversion differs, since "50" means 0.5.
        return new Percentage(Convert.ToSingle(value));
    }

    public static explicit operator Percentage(string value)
    {
        // Parsed with the current culture, so the same text can fail or differ under other
        // regional settings.
        return new Percentage(value, System.Globalization.CultureInfo.CurrentCulture);
    }

    #endregion Operators

    #region IFormattable Members

    /// <summary>
    /// Returns a System.String that represents this instance.
    /// </summary>
    /// <param name="format">The number format.</param>
    /// <param name="provider">A provider for number formatting.</param>
    /// <returns>A System.String that represents this instance.</returns>
    public string ToString(string format, IFormatProvider provider)
    {
        // Only the literal "%" is removed, whatever the format. A culture whose PercentSymbol
        // differs keeps its own sign, and reading the text back with the string constructor needs
        // that same culture.
        return (this.percentage).ToString(format, provider).Replace("%", string.Empty);
    }

    #endregion IFormattable Members

    #region IEquatable<Percentage> Members

    /// <summary>
    /// Indicates whether the current object is equal to another object of the same type.
    /// </summary>
    /// <param name="other">An object to compare with this object.</param>
    /// <returns></returns>
    public bool Equals(Percentage other)
    {
        return this.percentage.Equals(other.GetValue());
    }

    #endregion IEquatable<Percentage> Members

    #region IComparable<Percentage> Members

    /// <summary>
    /// Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance precedes, follows, or occurs in the same position in the sort order as the other object.
    /// </summary>
    /// <param name="other">An object to compare with this instance.</param>
    /// <returns></returns>
    public int CompareTo(Percentage other)
    {
        // float ordering puts NaN before every number.
        return this.percentage.CompareTo(other.GetValue());
    }

    #endregion IComparable<Percentage> Members
}
