/*
 * Holds a geographic point as a two-dimensional coordinate plus an altitude, and offers
 * construction from typed parts, text or XML, component-wise arithmetic, equality, formatting and
 * XML round-tripping. Every operation reads or rebuilds the two private fields, so instances
 * behave as values: arithmetic and Transform return new points instead of changing the receiver.
 * ReadXml accepts the single-element text form that WriteXml produces, with latitude first, and it
 * also accepts a form with one child element per component. Conversion to a cartesian vector goes
 * through the coordinate and needs the altitude passed along with it.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

/// <summary>
/// A geographic point made of latitude, longitude and height.
/// </summary>
internal struct GeoPoint2 : IFormattable, IEquatable<GeoPoint2>, IGeoValue<GeoPoint2>, IXmlSerializable
{
    /// <summary>
    /// Latitude and longitude live here; the getters below forward to it.
    /// </summary>
    private Coordinate2D m_Coordinate;
    private Altitude m_Altitude;

    public GeoPoint2(Altitude height, Coordinate2D coordinate)
    {
        m_Coordinate = coordinate;
        m_Altitude = height;
    }

    public GeoPoint2(Altitude height, Latitude latitude, Longitude longitude)
    {
        m_Coordinate = new Coordinate2D(latitude, longitude);
        m_Altitude = height;
    }

    public GeoPoint2(Altitude height, Longitude longitude, Latitude latitude)
    {
        m_Coordinate = new Coordinate2D(longitude, latitude);
        m_Altitude = height;
    }

    public GeoPoint2(Latitude latitude, Longitude longitude, Altitude height)
    {
        m_Coordinate = new Coordinate2D(longitude, latitude);
        m_Altitude = height;
    }

    public GeoPoint2(Longitude longitude, Latitude latitude, Altitude height)
    {
        m_Coordinate = new Coordinate2D(longitude, latitude);
        m_Altitude = height;
    }

    public GeoPoint2(string heightText, string firstText, string secondText, CultureInfo culture)
    {
        m_Coordinate = new Coordinate2D(firstText, secondText, culture);
        m_Altitude = new Altitude(heightText, culture);
    }

    public GeoPoint2(string heightText, string coordinateText, CultureInfo culture)
    {
        m_Coordinate = new Coordinate2D(coordinateText, culture);
        m_Altitude = new Altitude(heightText, culture);
    }

    /// <summary>
    /// Altitude defaults to Altitude.Zero, so the result is defined whenever the coordinate is.
    /// </summary>
    public GeoPoint2(Coordinate2D coordinate)
    {
        m_Coordinate = coordinate;
        m_Altitude = Altitude.Zero;
    }

    /// <summary>
    /// A struct constructor must assign every field before it can call an instance method, so both
    /// fields get placeholders before ReadXml replaces them.
    /// </summary>
    public GeoPoint2(XmlReader reader)
    {
        m_Coordinate = Coordinate2D.Undefined;
        m_Altitude = Altitude.Undefined;
        ReadXml(reader);
    }

    public Altitude GetHeight()
    {
        return m_Altitude;
    }

    public Longitude GetLongitude()
    {
        return m_Coordinate.GetLongitude();
    }

    public Latitude GetLatitude()
    {
        return m_Coordinate.GetLatitude();
    }

    public Vector32 ToCartesian() => ToCoordinate();
    public Vector32 ToCartesian(ErrorCategory category) => ToCoordinate(category);
    public bool IsUndefined() => !IsDefined();
    public GeoPoint2 MoveAlongBearing(Altitude2 system, Altitude altitude, ErrorCategory category) => Transform(system, altitude, category);

    public Vector32 ToCoordinate()
    {
        return ToCoordinate(ErrorCategory.Default);
    }

    public Vector32 ToCoordinate(ErrorCategory category)
    {
        // The coordinate performs the conversion and needs the altitude passed to it;
        // ToCoordinate() forwards here with ErrorCategory.Default.
        return m_Coordinate.ToVector(category, m_Altitude);
    }

    public static bool operator ==(GeoPoint2 left, GeoPoint2 right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(GeoPoint2 left, GeoPoint2 right)
    {
        return !left.Equals(right);
    }

    public static GeoPoint2 operator +(GeoPoint2 left, GeoPoint2 right)
    {
        return left.Add(right);
    }

    public static GeoPoint2 operator -(GeoPoint2 left, GeoPoint2 right)
    {
        return left.Subtract(right);
    }

    public static GeoPoint2 operator *(GeoPoint2 left, GeoPoint2 right)
    {
        return left.Multiply(right);
    }

    public static GeoPoint2 operator /(GeoPoint2 left, GeoPoint2 right)
    {
        return left.Divide(right);
    }

    /// <summary>
    /// Combines each component with the matching component of other: longitude with longitude,
    /// latitude with latitude, height with height. Subtract, Multiply and Divide follow the same
    /// pattern.
    /// </summary>
    public GeoPoint2 Add(GeoPoint2 other)
    {
        return new GeoPoint2(
            GetLongitude().Add(other.GetLongitude().GetValue()),
            GetLatitude().Add(other.GetLatitude().GetValue()),
            m_Altitude.Add(other.GetHeight()));
    }

    public GeoPoint2 Subtract(GeoPoint2 other)
    {
        return new GeoPoint2(
            GetLongitude().Subtract(other.GetLongitude().GetValue()),
            GetLatitude().Subtract(other.GetLatitude().GetValue()),
            m_Altitude.Subtract(other.GetHeight()));
    }

    public GeoPoint2 Multiply(GeoPoint2 other)
    {
        return new GeoPoint2(
            GetLongitude().Multiply(other.GetLongitude().GetValue()),
            GetLatitude().Multiply(other.GetLatitude().GetValue()),
            m_Altitude.Multiply(other.GetHeight()));
    }

    public GeoPoint2 Divide(GeoPoint2 other)
    {
        return new GeoPoint2(
            GetLongitude().Divide(other.GetLongitude().GetValue()),
            GetLatitude().Divide(other.GetLatitude().GetValue()),
            m_Altitude.Divide(other.GetHeight()));
    }

    /// <summary>
    /// Altitude is checked first; the coordinate is consulted only when the altitude is defined.
    /// </summary>
    public bool IsDefined()
    {
        if (!m_Altitude.IsDefined())
        {
            return false;
        }
        return m_Coordinate.IsDefined();
    }

    public override int GetHashCode()
    {
        return m_Coordinate.GetHashCode() ^ m_Altitude.GetHashCode();
    }

    /// <summary>
    /// A null or a boxed value of any other type returns false before the typed Equals is reached.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (!(obj is GeoPoint2))
        {
            return false;
        }
        return Equals((GeoPoint2)obj);
    }

    public static explicit operator GeoPoint2(Vector32 vector)
    {
        return vector.ToGeodetic();
    }

    public static explicit operator string(GeoPoint2 point)
    {
        return point.ToString();
    }

    XmlSchema IXmlSerializable.GetSchema()
    {
        return null;
    }

    public void WriteXml(XmlWriter writer)
    {
        // Emits one element whose text holds latitude, longitude and height in meters, joined by
        // the same separator. ReadXml's first branch reads exactly this order.
        writer.WriteStartElement(StringResolver.GetString(1490367216), StringResolver.GetString(1490363374), StringResolver.GetString(1490367130));
        // Invariant culture keeps the decimal mark fixed, so the text parses the same on any
        // machine.
        writer.WriteString(GetLatitude().GetValue().ToString(StringResolver.GetString(1490367041), CultureInfo.InvariantCulture));
        writer.WriteString(StringResolver.GetString(1490414976));
        writer.WriteString(GetLongitude().GetValue().ToString(StringResolver.GetString(1490367041), CultureInfo.InvariantCulture));
        writer.WriteString(StringResolver.GetString(1490414976));
        writer.WriteString(GetHeight().ToMeters().GetValue().ToString(StringResolver.GetString(1490367041), CultureInfo.InvariantCulture));
        writer.WriteEndElement();
    }

    public void ReadXml(XmlReader reader)
    {
        // Any component missing from the input stays zero instead of keeping an earlier value.
        m_Coordinate = Coordinate2D.Zero;
        m_Altitude = Altitude.Zero;
        Latitude latitude = Latitude.Zero;
        Longitude longitude = Longitude.Zero;

        // If the reader is not already on one of the two accepted element names, the current
        // element is treated as a wrapper and its start tag is consumed.
        if (!reader.IsStartElement(StringResolver.GetString(1490363374), StringResolver.GetString(1490367130))
            && !reader.IsStartElement(StringResolver.GetString(1490363364), StringResolver.GetString(1490367130)))
        {
            reader.ReadStartElement();
        }

        // The name is lowercased, so element names that differ only in case still match.
        string elementName = reader.LocalName.ToLower(CultureInfo.InvariantCulture);
        if (elementName == StringResolver.GetString(1490363374))
        {
            // Splitting on single spaces means consecutive spaces give empty entries, which count
            // toward parts.Length.
            string[] parts = reader.ReadElementContentAsString().Split(new char[] { ' ' });
            latitude = new Latitude(parts[0], CultureInfo.InvariantCulture);
            if (parts.Length >= 2)
            {
                longitude = new Longitude(parts[1], CultureInfo.InvariantCulture);
            }
            // Height is read only when there are exactly three parts. For example, latitude
            // followed by longitude gives two parts and leaves the altitude at zero.
            if (parts.Length == 3)
            {
                m_Altitude = Altitude.FromMeters(double.Parse(parts[2], CultureInfo.InvariantCulture));
            }
            m_Coordinate = new Coordinate2D(longitude, latitude);
        }
        else if (elementName == StringResolver.GetString(1490363364))
        {
            reader.ReadStartElement();
            // Reads at most three children in any order. A matching child is consumed by
            // ReadElementContentAsDouble, but an unrecognised name does not move the reader, so
            // the loop ends after three passes.
            for (int index = 0; index < 3; index++)
            {
                string childName = reader.LocalName.ToLower(CultureInfo.InvariantCulture);
                if (childName == StringResolver.GetString(1490418501))
                {
                    latitude = new Latitude(reader.ReadElementContentAsDouble());
                }
                else if (childName == StringResolver.GetString(1490418525))
                {
                    longitude = new Longitude(reader.ReadElementContentAsDouble());
                }
                else if (childName == StringResolver.GetString(1490363384))
                {
                    m_Altitude = Altitude.FromMeters(reader.ReadElementContentAsDouble());
                }

                // Stops early once the parent's end tag is reached, for example when only latitude
                // and longitude are present.
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    break;
                }
            }
            m_Coordinate = new Coordinate2D(longitude, latitude);
            reader.ReadEndElement();
        }

        // Moves past the element just handled so the caller's reader sits on the next node.
        reader.Read();
    }

    /// <summary>
    /// Compares longitude, then latitude, then height, stopping at the first mismatch.
    /// </summary>
    public bool Equals(GeoPoint2 other)
    {
        if (GetLongitude().Equals(other.GetLongitude()) && GetLatitude().Equals(other.GetLatitude()))
        {
            return m_Altitude.Equals(other.GetHeight());
        }
        return false;
    }

    /// <summary>
    /// Uses the same component order as Equals, but each component applies its own tolerance, given
    /// by precision.
    /// </summary>
    public bool IsNear(GeoPoint2 other, int precision)
    {
        if (GetLongitude().IsNear(other.GetLongitude(), precision) && GetLatitude().IsNear(other.GetLatitude(), precision))
        {
            return m_Altitude.IsNear(other.GetHeight(), precision);
        }
        return false;
    }

    public string ToString(string format, IFormatProvider formatProvider)
    {
        // A null provider falls back to the current culture; a provider that is not a CultureInfo
        // fails the cast.
        CultureInfo culture = (CultureInfo)formatProvider ?? CultureInfo.CurrentCulture;
        if (string.IsNullOrEmpty(format))
        {
            format = StringResolver.GetString(1490367175);
        }
        // Joins the coordinate and the altitude with the culture's list separator, so the
        // delimiter follows the chosen culture.
        return m_Coordinate.ToString(format, culture) + culture.TextInfo.ListSeparator + m_Altitude.ToString(format, culture);
    }

    public GeoPoint2 Transform(Altitude2 system, Altitude altitude, ErrorCategory category)
    {
        // Only the coordinate is transformed; the point's own altitude is carried over unchanged,
        // and the altitude argument is passed to the coordinate's Transform.
        return new GeoPoint2(m_Altitude, m_Coordinate.Transform(system, altitude, category));
    }

    public GeoPoint2 Clone()
    {
        // Rebuilds a point from the current fields.
        return new GeoPoint2(m_Altitude, m_Coordinate);
    }
}
