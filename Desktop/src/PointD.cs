using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

/// <summary>
/// <b>PointD</b> is a structure that represents a pair of floating-point numbers that store position and size information.
/// </summary>
/// <remarks>
/// <para>
/// <b>PointD</b> is the double-precision version of the <see cref="PointF"/> structure. <b>PointD</b> supports its own operators to make arithmetic easier.
/// </para>
/// </remarks>
[TypeConverter("DotSpatial.Positioning.Design.PointDConverter, DotSpatial.Positioning.Design, Culture=neutral, Version=1.0.0.0, PublicKeyToken=b4b0b185210c9dae")]
internal partial struct PointD : IFormattable, IEquatable<PointD>, IXmlSerializable
{
    #region Private Data Members

    private double m_X;
    private double m_Y;

    #endregion Private Data Members

    #region Constructors

    /// <summary>
    /// Creates a new <see cref="PointD"/> from the specified x- and y-coordinates.
    /// </summary>
    /// <param name="x">The x-coordinate of the new point.</param>
    /// <param name="y">The y-coordinate of the new point.</param>
    public PointD(double x, double y)
    {
        m_X = x; m_Y = y;
    }

    /// <summary>
    /// Creates a new <see cref="PointD"/> by parsing an <see cref="String"/> that describes the point.
    /// </summary>
    /// <param name="value">An <see cref="String"/> that contains two double-precision floating-point numbers separated by the list separator of <a>culture</a>.</param>
    /// <param name="culture">A <see cref="CultureInfo"/> to use when parsing the <a>value</a>.</param>
    /// <exception cref="FormatException">The x- or y-coordinate does not represent a valid floating-point number.</exception>
    public PointD(string value, CultureInfo culture)
    {
        value = value.Replace(StringResolver.GetString(1490367236), StringResolver.GetString(1490414976)).Trim();
        // Convert.ToChar needs the culture's list separator to be exactly one character and throws
        // FormatException otherwise.
        string[] values = value.Split(Convert.ToChar(culture.TextInfo.ListSeparator, culture));

        // Fewer than two parts throws IndexOutOfRangeException; parts after the second are
        // ignored. NumberStyles.Any also accepts signs, exponents, thousands separators and
        // currency symbols in each part.
        m_X = double.Parse(values[0], NumberStyles.Any, culture);
        m_Y = double.Parse(values[1], NumberStyles.Any, culture);
    }

    /// <summary>
    /// Creates a new instance of the <b>PointD</b> class by using the specified XmlReader.
    /// </summary>
    /// <param name="reader">An XmlReader that represents the point.</param>
    public PointD(XmlReader reader)
    {
        // A struct constructor must assign every field before it may call an instance method, so
        // both coordinates are zeroed before ReadXml runs.
        m_X = m_Y = 0;

        ReadXml(reader);
    }

    #endregion Constructors

    #region Public Static Members

    /// <summary>
    /// Represents a <see cref="PointD"/> whose x- and y- coordinates are zero.
    /// </summary>
    public static readonly PointD Zero = new PointD(0.0, 0.0);

    /// <summary>
    /// Represents an instance of <see cref="PointD"/> whose x- and y- coordinates are not a number.
    /// </summary>
    public static readonly PointD NaN = new PointD(double.NaN, double.NaN);

    #endregion Public Static Members

    #region Public Properties

    /// <summary>
    /// Gets the x-coordinate of this <see cref="PointD"/>.
    /// </summary>
    /// <returns>The x-coordinate of this <see cref="PointD"/>.</returns>
    public double GetX()
    {
        return m_X;
    }

    /// <summary>
    /// Sets the x-coordinate of this <see cref="PointD"/>.
    /// </summary>
    public void SetX(double value)
    {
        m_X = value;
    }

    /// <summary>
    /// Gets the x-coordinate of this <see cref="PointD"/>.
    /// </summary>
    /// <returns>The x-coordinate of this <see cref="PointD"/>.</returns>
    public double GetXValue()
    {
        return m_X;
    }

    /// <summary>
    /// Sets the x-coordinate of this <see cref="PointD"/>.
    /// </summary>
    public void SetXValue(double value)
    {
        m_X = value;
    }

    /// <summary>
    /// Gets the y-coordinate of this <see cref="PointD"/>.
    /// </summary>
    /// <returns>The y-coordinate of this <see cref="PointD"/>.</returns>
    public double GetY()
    {
        return m_Y;
    }

    /// <summary>
    /// Sets the y-coordinate of this <see cref="PointD"/>.
    /// </summary>
    public void SetY(double value)
    {
        m_Y = value;
    }

    /// <summary>
    /// Gets the y-coordinate of this <see cref="PointD"/>.
    /// </summary>
    /// <returns>The y-coordinate of this <see cref="PointD"/>.</returns>
    public double GetYValue()
    {
        return m_Y;
    }

    /// <summary>
    /// Sets the y-coordinate of this <see cref="PointD"/>.
    /// </summary>
    public void SetYValue(double value)
    {
        m_Y = value;
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="PointD"/> is zero.
    /// </summary>
    /// <returns>True if both coordinates are equal to zero, otherwise false.</returns>
    public bool IsZero()
    {
        // -0.0 equals 0.0, so (-0, 0) counts as zero; NaN coordinates never do.
        return (m_X == 0.0 && m_Y == 0.0);
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="PointD"/> structure is not a number or infinity.
    /// </summary>
    /// <returns>True if the product of both coordinates is not a number or infinity.</returns>
    public bool IsNonFinite()
    {
        // NaN or infinity in either coordinate makes the product NaN or infinite, including 0
        // times infinity, which is NaN. Two large finite values whose product overflows, such as
        // 1e200 and 1e200, also return true.
        double value = m_X * m_Y;

        return (double.IsNaN(value) || double.IsInfinity(value));
    }

    #endregion Public Properties

    #region Public Methods

    /// <summary>
    /// Calculates the euclidean distance between this <see cref="PointD"/> and the provided <see cref="PointD"/>.
    /// </summary>
    /// <param name="point">The <see cref="PointD"/> to calculate the distance to.</param>
    /// <returns>A <see cref="System.Double"/> representing the distance between this <see cref="PointD"/> and the provided <see cref="PointD"/>.</returns>
    public double DistanceTo(PointD point)
    {
        // Example: from (0, 0) to (3, 4) the distance is 5.
        double dx = Math.Abs(point.GetX() - m_X);
        double dy = Math.Abs(point.GetY() - m_Y);

        return Math.Sqrt((dx * dx) + (dy * dy));
    }

    /// <summary>
    /// Determines whether this instance is less than the specified <see cref="PointD"/> by looking only at y-coordinates.
    /// </summary>
    /// <param name="point">The <see cref="PointD"/> to compare.</param>
    /// <returns>True if this instance has a smaller y-coordinate than the specified <see cref="PointD"/>.</returns>
    public bool IsBelowY(PointD point)
    {
        // Strict comparison: equal y-coordinates give false for both IsBelowY and IsAboveY, as
        // does NaN.
        return m_Y < point.GetY();
    }

    /// <summary>
    /// Determines whether this instance is greater than the specified <see cref="PointD"/> by looking only at y-coordinates.
    /// </summary>
    /// <param name="point">The <see cref="PointD"/> to compare.</param>
    /// <returns>True if this instance has a greater y-coordinate than the specified <see cref="PointD"/>.</returns>
    public bool IsAboveY(PointD point)
    {
        return m_Y > point.GetY();
    }

    /// <summary>
    /// Determines whether this instance is less than the specified <see cref="PointD"/> by looking only at x-coordinates.
    /// </summary>
    /// <param name="point">The <see cref="PointD"/> to compare.</param>
    /// <returns>True if this instance has a smaller x-coordinate than the specified <see cref="PointD"/>.</returns>
    public bool IsLeftOfX(PointD point)
    {
        // Likewise for x: equal or NaN x-coordinates make IsLeftOfX and IsRightOfX both false.
        return m_X < point.GetX();
    }

    /// <summary>
    /// Determines whether this instance is greater than the specified <see cref="PointD"/> by looking only at x-coordinates.
    /// </summary>
    /// <param name="point">The <see cref="PointD"/> to compare.</param>
    /// <returns>True if this instance has a greater x-coordinate than the specified <see cref="PointD"/>.</returns>
    public bool IsRightOfX(PointD point)
    {
        return m_X > point.GetX();
    }

    /// <summary>
    /// Returns the negation of this <see cref="PointD"/>.
    /// </summary>
    /// <returns>A <see cref="PointD"/> equal to (x * -1, y * -1).</returns>
    public PointD Negate()
    {
        // Negating zero gives -0.0, which still compares equal to 0.0 and keeps IsZero true.
        return new PointD(-m_X, -m_Y);
    }

    /// <summary>
    /// Returns this <see cref="PointD"/> as a <see cref="String"/>.
    /// </summary>
    /// <param name="format">An <see cref="String"/> that represents the formats to use to format the coordinates when converting them to <see cref="String"/>s.</param>
    /// <returns>An <see cref="String"/> that represents this <see cref="PointD"/>.</returns>
    public string ToFormattedString(string format)
    {
        // Formats with the current culture, both for the numbers and for the list separator
        // between them.
        return ToString(format, CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// Returns this point rotated by the specified angle.
    /// </summary>
    /// <param name="angle">The amount to rotate this point.</param>
    /// <returns>A new <see cref="PointD"/> value.</returns>
    public PointD Rotate(Angle angle)
    {
        // Passes the angle on in degrees to the double overload.
        return Rotate(angle.GetDegrees());
    }

    /// <summary>
    /// Returns this point rotated by the specified amount.
    /// </summary>
    /// <param name="angle">The amount to rotate this point.</param>
    /// <returns>A new <see cref="PointD"/> value.</returns>
    public PointD Rotate(double angle)
    {
        // Rotation is about the origin, not about the point's own position; positive angles turn
        // the positive x-axis toward the positive y-axis.
        var radians = SceneNode3.FromDegrees(angle).GetValue();
        var cosAngle = Math.Cos(radians);
        var sinAngle = Math.Sin(radians);

        // Results carry floating-point rounding, so a quarter turn of (1, 0) need not give x
        // exactly 0; IsApproximatelyEqual suits such comparisons.
        return new PointD(
            cosAngle * m_X - sinAngle * m_Y,
            sinAngle * m_X + cosAngle * m_Y);
    }

    /// <summary>
    /// Rotates this point around the specified center by the specified angle.
    /// </summary>
    /// <param name="angle">The amount to rotate this point.</param>
    /// <param name="center">The point to rotate around.</param>
    /// <returns>A <see cref="PointD"/> value.</returns>
    public PointD RotateAround(Angle angle, PointD center)
    {
        return RotateAround(angle.GetDegrees(), center);
    }

    /// <summary>
    /// Rotates this point around the specified center by the specified amount.
    /// </summary>
    /// <param name="angle">The amount to rotate this point.</param>
    /// <param name="center">The point to rotate around.</param>
    /// <returns>A <see cref="PointD"/> value.</returns>
    public PointD RotateAround(double angle, PointD center)
    {
        // shortcut...
        if (angle == 0) return this;

        // Shifts the center to the origin, rotates there, then shifts back: (2, 1) around (1, 1)
        // by 90 lands near (1, 2). A zero angle has already returned this point unchanged and free
        // of rounding.
        PointD result = Subtract(center);
        result = result.Rotate(angle);

        return result.Add(center);
    }

    #endregion Public Methods

    #region Operators

    /// <summary>
    /// Compares two <see cref="PointD"/> instances for equality.
    /// </summary>
    /// <param name="left">The <see cref="PointD"/> to the left of the operator.</param>
    /// <param name="right">The <see cref="PointD"/> to the right of the operator.</param>
    /// <returns>True if both instances are equal (e.g. they have identical x and y values), otherwise false.</returns>
    public static bool operator ==(PointD left, PointD right)
    {
        // Goes through Equals, so the NaN rule applies: PointD.NaN == PointD.NaN is false.
        return left.Equals(right);
    }

    /// <summary>
    /// Compares two <see cref="PointD"/> instances for inequality.
    /// </summary>
    /// <param name="left">The <see cref="PointD"/> to the left of the operator.</param>
    /// <param name="right">The <see cref="PointD"/> to the right of the operator.</param>
    /// <returns>False if both instances are equal (e.g. they have identical x and y values), otherwise true.</returns>
    public static bool operator !=(PointD left, PointD right)
    {
        return !(left.Equals(right));
    }

    /// <summary>
    /// Adds two <see cref="PointD"/> instances together and returns the result as a new <see cref="PointD"/>.
    /// </summary>
    /// <param name="left">The <see cref="PointD"/> to the left of the operator.</param>
    /// <param name="right">The <see cref="PointD"/> to the right of the operator.</param>
    /// <returns>A <see cref="PointD"/> whose x and y values are both equal to the combined x and y values of both instances.</returns>
    public static PointD operator +(PointD left, PointD right)
    {
        return new PointD(left.GetX() + right.GetX(), left.GetY() + right.GetY());
    }

    /// <summary>
    /// Subtracts two <see cref="PointD"/> instances and returns the result as a new <see cref="PointD"/>.
    /// </summary>
    /// <param name="left">The <see cref="PointD"/> to the left of the operator.</param>
    /// <param name="right">The <see cref="PointD"/> to the right of the operator.</param>
    /// <returns>A <see cref="PointD"/> whose x and y values are both equal to the subtracted x and y values of both instances.</returns>
    public static PointD operator -(PointD left, PointD right)
    {
        return new PointD(left.GetX() - right.GetX(), left.GetY() - right.GetY());
    }

    /// <summary>
    /// Multiplies two <see cref="PointD"/> instances together and returns the result as a new <see cref="PointD"/>.
    /// </summary>
    /// <param name="left">The <see cref="PointD"/> to the left of the operator.</param>
    /// <param name="right">The <see cref="PointD"/> to the right of the operator.</param>
    /// <returns>A <see cref="PointD"/> whose x and y values are both equal to the multiplied x and y values of both instances.</returns>
    public static PointD operator *(PointD left, PointD right)
    {
        // Component-wise: (2, 3) * (4, 5) is (8, 15), not a dot or cross product.
        return new PointD(left.GetX() * right.GetX(), left.GetY() * right.GetY());
    }

    /// <summary>
    /// Divides a <see cref="PointD"/> by another instance and returns the result as a new <see cref="PointD"/>.
    /// </summary>
    /// <param name="left">The <see cref="PointD"/> to the left of the operator.</param>
    /// <param name="right">The <see cref="PointD"/> to the right of the operator.</param>
    /// <returns>A <see cref="PointD"/> whose x and y values are both equal to the divided x and y values of both instances.</returns>
    public static PointD operator /(PointD left, PointD right)
    {
        // Component-wise, not a vector quotient; a zero component gives infinity or NaN rather
        // than an exception, e.g. (6, 8) / (2, 0) is (3, +Infinity).
        return new PointD(left.GetX() / right.GetX(), left.GetY() / right.GetY());
    }

    /// <summary>
    /// Adds a <see cref="PointD"/> to this instance.
    /// </summary>
    /// <param name="value">The <see cref="PointD"/> to add.</param>
    /// <returns>A <see cref="PointD"/> representing the combined x- and y-coordinates of both instances.</returns>
    public PointD Add(PointD value)
    {
        return new PointD(m_X + value.GetX(), m_Y + value.GetY());
    }

    /// <summary>
    /// Adds an x- and y-value to this instance.
    /// </summary>
    /// <param name="x">The double-precision value to add to the x-coordinate.</param>
    /// <param name="y">The double-precision value to add to the y-coordinate.</param>
    /// <returns>A <see cref="PointD"/> representing the combined x- and y-coordinates of both instances.</returns>
    public PointD Add(double x, double y)
    {
        return new PointD(m_X + x, m_Y + y);
    }

    /// <summary>
    /// Subtracts a <see cref="PointD"/> from this instance.
    /// </summary>
    /// <param name="value">The <see cref="PointD"/> to subtract.</param>
    /// <returns>A <see cref="PointD"/> representing the subtracted x- and y-coordinates of both instances.</returns>
    public PointD Subtract(PointD value)
    {
        return new PointD(m_X - value.GetX(), m_Y - value.GetY());
    }

    /// <summary>
    /// Subtracts an x- and y-value from this instance.
    /// </summary>
    /// <param name="x">The double-precision value to subtract from the x-coordinate.</param>
    /// <param name="y">The double-precision value to subtract from the y-coordinate.</param>
    /// <returns>A <see cref="PointD"/> representing the subtracted x- and y-coordinates of both instances.</returns>
    public PointD Subtract(double x, double y)
    {
        return new PointD(m_X - x, m_Y - y);
    }

    /// <summary>
    /// Multiplies a <see cref="PointD"/> with this instance.
    /// </summary>
    /// <param name="value">The <see cref="PointD"/> to multiply.</param>
    /// <returns>A <see cref="PointD"/> representing the multiplied x- and y-coordinates of both instances.</returns>
    public PointD Multiply(PointD value)
    {
        return new PointD(m_X * value.GetX(), m_Y * value.GetY());
    }

    /// <summary>
    /// Multiplies an x- and y-value with this instance.
    /// </summary>
    /// <param name="x">The double-precision value to multiply with the x-coordinate.</param>
    /// <param name="y">The double-precision value to multiply with the y-coordinate.</param>
    /// <returns>A <see cref="PointD"/> representing the multiplied x- and y-coordinates of both instances.</returns>
    public PointD Multiply(double x, double y)
    {
        return new PointD(m_X * x, m_Y * y);
    }

    /// <summary>
    /// Divides a <see cref="PointD"/> by another instance.
    /// </summary>
    /// <param name="value">The <see cref="PointD"/> used for division.</param>
    /// <returns>A <see cref="PointD"/> representing the divided x- and y-coordinates of both instances.</returns>
    public PointD Divide(PointD value)
    {
        // Same rules as the / operator: division by a zero component yields infinity or NaN
        // without throwing.
        return new PointD(m_X / value.GetX(), m_Y / value.GetY());
    }

    /// <summary>
    /// Divides this instance by an x- and y-value.
    /// </summary>
    /// <param name="x">The double-precision value to divide the x-coordinate by.</param>
    /// <param name="y">The double-precision value to divide the y-coordinate by.</param>
    /// <returns>A <see cref="PointD"/> representing the divided x- and y-coordinates of both instances.</returns>
    public PointD Divide(double x, double y)
    {
        return new PointD(m_X / x, m_Y / y);
    }

    /// <summary>
    /// Converts a <see cref="PointD"/> to a <see cref="String"/>.
    /// </summary>
    /// <param name="point">The <see cref="PointD"/> to convert.</param>
    /// <returns>A <see cref="String"/> representing the <see cref="PointD"/> with the current culture defined list separator.</returns>
    public static explicit operator string(PointD point)
    {
        // Same text as ToString(), so it depends on the current culture.
        return point.ToString();
    }

    #endregion Operators

    #region IEquatable<PointD> Members

    /// <summary>
    /// Determines whether the specified <b>PointD</b> instance is equal to another.
    /// </summary>
    /// <param name="point">A <b>PointD</b> instance that represents an x- and y-coordinate.</param>
    /// <returns><b>true</b> if the <paramref name="point"/> consists of the same x and y values as this instance; otherwise, false.</returns>
    public bool Equals(PointD point)
    {
        // NaN compares unequal to everything, so a point holding NaN never equals any point, not
        // even itself or PointD.NaN.
        if (m_X != point.GetX()) return false;
        if (m_Y != point.GetY()) return false;

        return true;
    }

    /// <summary>
    /// Determines whether two <b>PointD</b> instances are equal by comparing the result of both points rounded to a specified number position.
    /// </summary>
    /// <param name="point">A <b>PointD</b> instance that represents an x- and y-coordinate.</param>
    /// <param name="decimals">The number of decimal places in the return value.</param>
    /// <returns><b>true</b> if the rounded point to the specified <paramref name="decimals"/> consists of the same x and y values as this instance; otherwise, false.</returns>
    public bool IsApproximatelyEqual(PointD point, int decimals)
    {
        // Math.Round rounds midpoints to even and accepts only 0 to 15 decimals. With 0 decimals,
        // 2.4 and 2.5 both round to 2 and match, while 0.49 and 0.51 round to 0 and 1 and do not.
        if (Math.Round(m_X, decimals) != Math.Round(point.GetX(), decimals)) return false;
        if (Math.Round(m_Y, decimals) != Math.Round(point.GetY(), decimals)) return false;

        return true;
    }

    #endregion IEquatable<PointD> Members

    #region Object Overrides

    /// <summary>
    /// Determines whether the specified <see cref="System.Object"/> is equal to this <see cref="PointD"/>.
    /// </summary>
    /// <param name="obj">The <see cref="System.Object"/> to compare with this instance.</param>
    /// <returns>True if the <a>obj</a> parameter is a <see cref="PointD"/> instance and represents the same point as this instance; otherwise, false.</returns>
    public override bool Equals(object obj)
    {
        // A boxed PointD is unboxed and compared by value; null or any other type returns false.
        if (!(obj is PointD)) return false;
        return Equals((PointD)obj);
    }

    /// <summary>
    /// Returns the hash code of this <see cref="PointD"/>.
    /// </summary>
    /// <returns>A 32-bit signed integer representing the hash code for this point.</returns>
    public override int GetHashCode()
    {
        // Equal points give equal hashes; XOR also makes (a, b) and (b, a) hash alike.
        return m_X.GetHashCode() ^ m_Y.GetHashCode();
    }

    /// <summary>
    /// Converts the value of this <see cref="PointD"/> to a <see cref="String"/>.
    /// </summary>
    /// <returns>A <see cref="String"/> containing the value of the current <see cref="PointD"/>.</returns>
    public override string ToString()
    {
        // Uses the current culture, so output differs between machines; WriteXml uses the
        // invariant culture for persisted values.
        return ToString(StringResolver.GetString(1490367175), CultureInfo.CurrentCulture);
    }

    #endregion Object Overrides

    #region Convert Methods

    /// <summary>
    /// Returns a new <see cref="PointD"/> by parsing an <see cref="String"/>.
    /// </summary>
    /// <param name="text">An <see cref="String"/> that represents a point.</param>
    /// <returns>A <see cref="PointD"/> created from parsing <i>text</i>.</returns>
    public static PointD Parse(string text)
    {
        return new PointD(text, CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// Returns a new <see cref="PointD"/> by parsing an <see cref="String"/>.
    /// </summary>
    /// <param name="text">An <see cref="String"/> that represents a point.</param>
    /// <param name="culture">A <see cref="CultureInfo"/> to use when parsing <i>text</i>.</param>
    /// <returns>A <see cref="PointD"/> created from parsing <i>text</i>.</returns>
    public static PointD Parse(string text, CultureInfo culture)
    {
        return new PointD(text, culture);
    }

    #endregion Convert Methods

    #region IFormattable Members

    /// <summary>
    /// Returns the string representation of this point by using a standard string format for the x- and y-coordinate values.
    /// </summary>
    /// <param name="format">An <see cref="String"/> that represents point format to convert to string.</param>
    /// <param name="formatProvider">The provider used to format the returned string.</param>
    /// <returns>A <see cref="String"/> representing this point.</returns>
    public string ToString(string format, IFormatProvider formatProvider)
    {
        // A null provider falls back to the current culture for the separator; the same null
        // reaches double.ToString, which also uses the current culture.
        CultureInfo cultureInfo = (CultureInfo)formatProvider ?? CultureInfo.CurrentCulture;

        // A null or empty format falls back to the same default that ToString() uses.
        if (string.IsNullOrEmpty(format)) format = StringResolver.GetString(1490367175);

        // The separator comes from the culture, so this text parses back through PointD(string,
        // CultureInfo) only under a culture with the same list separator and number format.
        return m_X.ToString(format, formatProvider) + cultureInfo.TextInfo.ListSeparator + m_Y.ToString(format, formatProvider);
    }

    #endregion IFormattable Members

    #region IXmlSerializable Members

    XmlSchema IXmlSerializable.GetSchema()
    {
        // XmlSerializer expects null here; the shape of the XML comes only from WriteXml and
        // ReadXml.
        return null;
    }

    /// <summary>
    /// Converts a <see cref="PointD"/> into its XML representation, in a given XmlWriter.
    /// </summary>
    /// <param name="writer">The XmlWriter to write the XML representation into.</param>
    public void WriteXml(XmlWriter writer)
    {
        // Both coordinates are written with the invariant culture, matching the invariant parse in
        // ReadXml, so the XML does not depend on the machine's culture.
        writer.WriteAttributeString(StringResolver.GetString(1490344588), m_X.ToString(StringResolver.GetString(1490367041), CultureInfo.InvariantCulture));
        writer.WriteAttributeString(StringResolver.GetString(1490344580), m_Y.ToString(StringResolver.GetString(1490367175), CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Recreates a <b>PointD</b> from its XML representation using an XmlReader.
    /// </summary>
    /// <param name="reader">An XmlReader that contains the XML representation.</param>
    public void ReadXml(XmlReader reader)
    {
        // TryParse sets the coordinate to 0 when the attribute is missing or not a number, so
        // malformed XML yields zeros instead of an exception, even over values the point held
        // before.
        double.TryParse(reader.GetAttribute(StringResolver.GetString(1490344588)), NumberStyles.Any, CultureInfo.InvariantCulture, out this.m_X);
        double.TryParse(reader.GetAttribute(StringResolver.GetString(1490344580)), NumberStyles.Any, CultureInfo.InvariantCulture, out this.m_Y);

        // Moves the reader on by one node so the caller does not read this element again.
        reader.Read();
    }

    #endregion IXmlSerializable Members
}
