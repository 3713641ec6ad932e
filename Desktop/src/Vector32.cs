using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

/// <summary>
/// Provides a point based on ECEF (Earth-Centered, Earth-Fixed) coordinates.
/// </summary>
[TypeConverter("DotSpatial.Positioning.Design.CartesianPointConverter, DotSpatial.Positioning.Design, Culture=neutral, Version=1.0.0.0, PublicKeyToken=b4b0b185210c9dae")]
internal struct Vector32 : IFormattable, IEquatable<Vector32>, IXmlSerializable
{
    /// <summary>
    /// The X position of the point.
    /// </summary>
    private Altitude _x;

    /// <summary>
    /// The Y position of the point.
    /// </summary>
    private Altitude _y;

    /// <summary>
    /// The Z position (elevation) of the point.
    /// </summary>
    private Altitude _z;

    /// <summary>
    /// Initializes a new instance of the <see cref="Vector32"/> structure using the specified X, Y, and Z values.
    /// </summary>
    /// <param name="x">The X position component.</param>
    /// <param name="y">The Y position component.</param>
    /// <param name="z">The Z position component.</param>
    public Vector32(Altitude x, Altitude y, Altitude z)
    {
        // Each component is converted to meters here, so a Vector32 built through this constructor
        // stores meter values whatever unit the caller passed. The operators below also build
        // their results through it.
        _x = x.ToMeters();
        _y = y.ToMeters();
        _z = z.ToMeters();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Vector32"/> structure using an <see cref="XmlReader"/>.
    /// </summary>
    /// <param name="reader">The <see cref="XmlReader"/> to create the <see cref="Vector32"/> from.</param>
    public Vector32(XmlReader reader)
    {
        // A struct constructor must assign every field before it can call an instance method such
        // as ReadXml. ReadXml overwrites these placeholders.
        _x = Altitude.Empty;
        _y = Altitude.Empty;
        _z = Altitude.Empty;

        ReadXml(reader);
    }

    /// <summary>
    /// Represents the minimum value for <see cref="Vector32"/>.
    /// This field is read-only.
    /// </summary>
    public static readonly Vector32 Minimum = new Vector32(Altitude.Minimum, Altitude.Minimum, Altitude.Minimum);

    /// <summary>
    /// Represents the maximum value for <see cref="Vector32"/>.
    /// This field is read-only.
    /// </summary>
    public static readonly Vector32 Maximum = new Vector32(Altitude.Maximum, Altitude.Maximum, Altitude.Maximum);

    /// <summary>
    /// Represents the empty value for <see cref="Vector32"/>.
    /// This field is read-only.
    /// </summary>
    public static readonly Vector32 Zero = new Vector32(Altitude.Empty, Altitude.Empty, Altitude.Empty);
    public static readonly Vector32 cdf = Zero;

    /// <summary>
    /// Gets the X position of the point in meters.
    /// </summary>
    /// <returns>The X position of the point in meters.</returns>
    public Altitude X()
    {
        return _x;
    }

    /// <summary>
    /// Gets the Y position of the point in meters.
    /// </summary>
    /// <returns>The Y position of the point in meters.</returns>
    public Altitude Y()
    {
        return _y;
    }

    /// <summary>
    /// Gets the Z position (elevation) of the point in meters.
    /// </summary>
    /// <returns>The Z position (elevation) of the point in meters.</returns>
    public Altitude Z()
    {
        return _z;
    }

    /// <summary>
    /// Gets a value that indicates whether the distances are all empty.
    /// </summary>
    /// <returns><b>True</b> if all distances are empty; otherwise, <b>false</b>.</returns>
    public Altitude GetX() => X();
    public Altitude GetY() => Y();
    public Altitude GetZ() => Z();
    public bool cdm() => HasValue();
    public GeoPoint2 ToGeodeticPoint(ErrorCategory ellipsoid) => ToGeodetic(ellipsoid);

    public bool HasValue()
    {
        if (_x.IsEmpty() && _y.IsEmpty() && _z.IsEmpty())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Gets a value that indicates whether the distances are all invalid.
    /// </summary>
    /// <returns><b>True</b> if all distances are invalid; otherwise, <b>false</b>.</returns>
    public bool IsNonNegative()
    {
        if (_x.IsInvalid() && _y.IsInvalid() && _z.IsInvalid())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Converts the <see cref="Vector32"/> to a <see cref="GeoPoint2"/> using the default ellipsoid.
    /// </summary>
    /// <returns>The 3D Cartesian point as a <see cref="GeoPoint2"/>.</returns>
    public GeoPoint2 ToGeodetic()
    {
        return ToGeodetic(ErrorCategory.Default);
    }

    /// <summary>
    /// Converts the <see cref="Vector32"/> to a <see cref="GeoPoint2"/> using a specified ellipsoid.
    /// </summary>
    /// <param name="ellipsoid">The ellipsoid used to calculate the <see cref="GeoPoint2"/>.</param>
    /// <returns>The 3D Cartesian point as a <see cref="GeoPoint2"/> using the specified ellipsoid.</returns>
    public GeoPoint2 ToGeodetic(ErrorCategory ellipsoid)
    {
        // Every later step depends on the ellipsoid's semi-major axis and eccentricity, so a null
        // ellipsoid is rejected before any arithmetic.
        if (ellipsoid == null)
            throw new ArgumentNullException(StringResolver.GetString(1490363353));

        double x = _x.ToMeters().Value();
        double y = _y.ToMeters().Value();
        double z = _z.ToMeters().Value();
        double semiMajorAxisMeters = ellipsoid.SemiMajorAxis().ToMeters().Value();
        double eccentricity = ellipsoid.Eccentricity();
        // b is the polar (semi-minor) radius, a·sqrt(1 − e²). For example, a = 6,378,137 m and e²
        // ≈ 0.00669438 give b ≈ 6,356,752 m.
        double b = Math.Sqrt(Math.Pow(semiMajorAxisMeters, 2) * (1 - Math.Pow(eccentricity, 2)));
        // The second eccentricity e' is sqrt((a² − b²) / b²). With the numbers above, e'² ≈
        // 0.0067395.
        double secondEccentricity = Math.Sqrt((Math.Pow(semiMajorAxisMeters, 2) - Math.Pow(b, 2)) / Math.Pow(b, 2));

        // Compute geographic point
        double p = Math.Sqrt((Math.Pow(x, 2) + Math.Pow(y, 2)));
        // This is a single-step closed-form estimate of latitude through an auxiliary angle. There
        // is no iteration, so the cost is fixed.
        double gpsT = Math.Atan2(semiMajorAxisMeters * z, b * p);
        double longitude = Math.Atan2(y, x);
        double latitude = Math.Atan2(z + (Math.Pow(secondEccentricity, 2) * b * Math.Pow(Math.Sin(gpsT), 3)),
                     p - (Math.Pow(eccentricity, 2) * semiMajorAxisMeters * Math.Pow(Math.Cos(gpsT), 3)));
        // n is the radius of curvature in the prime vertical at the computed latitude. It is the
        // distance used to turn p into a height above the ellipsoid.
        double n = semiMajorAxisMeters / Math.Sqrt(1 - (Math.Pow(eccentricity, 2) * Math.Pow(Math.Sin(latitude), 2)));
        // p / cos(latitude) grows without bound as latitude nears ±90°. The branch below replaces
        // this height near the polar axis.
        double elevation = (p / Math.Cos(latitude)) - n;
        longitude %= 2 * Math.PI;

        // Near the axis the elevation is taken from the polar radius
        if (Math.Abs(x) < 1 && Math.Abs(y) < 1)
        {
            // Within 1 m of the polar axis, the height is |z| minus the polar radius. For example,
            // z = 6,356,852 m with b = 6,356,752 m gives 100 m.
            elevation = Math.Abs(z) - b;
        }

        return new GeoPoint2(Altitude.FromMeters(elevation), Longitude.FromRadians(longitude), Latitude.FromRadians(latitude));
    }

    /// <summary>
    /// Calculates the two-dimensional distance between this point and another point.
    /// </summary>
    /// <param name="destination">The point to calculate the distance to.</param>
    /// <returns>The two-dimensional distance between this point and another point.</returns>
    public Altitude DistanceTo(Vector32 destination)
    {
        Altitude x = destination.X();
        // Only X and Y take part, so Z differences are ignored. Raw Value() results are labelled
        // as meters, which assumes both points store meters.
        double xDistance = Math.Pow(x.Value() - _x.Value(), 2);

        Altitude y = destination.Y();
        Altitude total = new Altitude(Math.Sqrt(xDistance + Math.Pow(y.Value() - _y.Value(), 2)), DotSpatial.Positioning.DistanceUnit.Meters);

        // The distance is computed in meters and then converted by ToLocalUnit before it is
        // returned.
        return total.ToLocalUnit();
    }

    /// <summary>
    /// Returns a <see cref="System.String"/> that represents the current <see cref="Vector32"/>.
    /// </summary>
    /// <param name="format">Format string.</param>
    /// <returns>A <see cref="System.String"/> that represents the current 
    /// <see cref="Vector32"/>, formatted according to <paramref name="format"/>.</returns>
    public string Format(string format)
    {
        return ToString(format, CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// Returns a <see cref="System.String"/> that represents the current <see cref="Vector32"/>.
    /// </summary>
    /// <returns>A <see cref="System.String"/> that represents the current 
    /// <see cref="Vector32"/>.</returns>
    public override string ToString()
    {
        return ToString(StringResolver.GetString(1490367175), CultureInfo.CurrentCulture);
    }

    #region IFormattable Members

    /// <summary>
    /// Returns a <see cref="System.String"/> that represents the current <see cref="Vector32"/>.
    /// </summary>
    /// <param name="format">Format string.</param>
    /// <param name="formatProvider">Format provider.</param>
    /// <returns>A <see cref="System.String"/> that represents the current <see cref="Vector32"/>, formatted according to <paramref name="format"/>.</returns>
    public string ToString(string format, IFormatProvider formatProvider)
    {
        // formatProvider must be null or a CultureInfo, because any other IFormatProvider makes
        // this cast throw InvalidCastException.
        var culture = (CultureInfo)formatProvider ?? CultureInfo.CurrentCulture;

        if (string.IsNullOrEmpty(format))
            format = StringResolver.GetString(1490367175);

        // Components are joined with the culture's list separator, so the output depends on
        // culture. For example, en-US uses "," and de-DE uses ";".
        return _x.ToString(format, culture) + culture.TextInfo.ListSeparator + _y.ToString(format, culture) + culture.TextInfo.ListSeparator + _z.ToString(format, culture);
    }

    #endregion

    #region IEquatable<Vector32> Members

    /// <summary>
    /// Determines whether the specified value is equal to the current <see cref="Vector32"/>.
    /// </summary>
    /// <param name="obj">The value to compare with the current <see cref="Vector32"/>.</param>
    /// <returns><b>true</b> if <paramref name="obj"/> is of type <see cref="Vector32"/> and is the same value as the current <see cref="Vector32"/>; otherwise, <b>false</b>.</returns>
    public override bool Equals(object obj)
    {
        if (obj is Vector32)
            return Equals((Vector32)obj);

        return false;
    }

    /// <summary>
    /// Serves as a hash function for a <see cref="Vector32"/> type for
    /// algorithms that require such as a hash table.
    /// </summary>
    /// <returns>A 32-bit signed integer hash code.</returns>
    public override int GetHashCode()
    {
        // XOR makes permuted components hash alike: (1, 2, 3) and (3, 2, 1) get the same code.
        // Equals still tells them apart.
        return _x.GetHashCode() ^ _y.GetHashCode() ^ _z.GetHashCode();
    }

    /// <summary>
    /// Determines whether the specified value is equal to the current <see cref="Vector32"/>.
    /// </summary>
    /// <param name="other">The value to compare with the current <see cref="Vector32"/>.</param>
    /// <returns><b>true</b> if <paramref name="other"/> is the same value as the current <see cref="Vector32"/>; otherwise, <b>false</b>.</returns>
    public bool Equals(Vector32 other)
    {
        // Equality is decided component by component, using Altitude's own Equals.
        if (_x.Equals(other.X()))
            if (_y.Equals(other.Y()))
                if (_z.Equals(other.Z()))
                    return true;

        return false;
    }

    #endregion

    #region IXmlSerializable Members

    /// <summary>
    /// Returns null; no schema is provided.
    /// </summary>
    /// <returns>null</returns>
    XmlSchema IXmlSerializable.GetSchema()
    {
        return null;
    }

    /// <summary>
    /// Converts an object into its XML representation.
    /// </summary>
    /// <param name="writer">The <see cref="XmlWriter"/> stream to which the object is serialized.</param>
    public void WriteXml(XmlWriter writer)
    {
        //> Start main tag...
        writer.WriteStartElement(StringResolver.GetString(1490367216), StringResolver.GetString(1490363374), StringResolver.GetString(1490367130));

        //> Write X...
        Altitude d = _x.ToMeters();
        // Values are written with the invariant culture so that the decimal mark does not depend
        // on the machine. ReadXml parses them back with the invariant culture as well.
        double v = d.Value();
        writer.WriteString(v.ToString(StringResolver.GetString(1490367041), CultureInfo.InvariantCulture));

        // ReadXml's text form splits on a single space, so this separator and the number format
        // decide whether the output reads back.
        writer.WriteString(StringResolver.GetString(1490414976));

        //> Write Y...
        d = _y.ToMeters();
        v = d.Value();
        writer.WriteString(v.ToString(StringResolver.GetString(1490367041), CultureInfo.InvariantCulture));

        writer.WriteString(StringResolver.GetString(1490414976));

        //> Write Z...
        d = _z.ToMeters();
        v = d.Value();
        writer.WriteString(v.ToString(StringResolver.GetString(1490367041), CultureInfo.InvariantCulture));

        //> Write end element...
        writer.WriteEndElement();
    }

    /// <summary>
    /// Reads the data from the XML stream and stores it in the current instance.
    /// </summary>
    /// <param name="reader">The <see cref="XmlReader"/> to read from.</param>
    public void ReadXml(XmlReader reader)
    {
        //> Clear fields...
        _x = Altitude.Minimum;
        // Any component absent from the input keeps Minimum, not the Empty value the XML
        // constructor set.
        _y = Altitude.Minimum;
        _z = Altitude.Minimum;

        //> Check if this is not the start element...
        if (!reader.IsStartElement(StringResolver.GetString(1490363374), StringResolver.GetString(1490367130)))
        {
            //> Check for the element notation...
            if (!reader.IsStartElement(StringResolver.GetString(1490363364), StringResolver.GetString(1490367130)))
            {
                //> Read past the element...
                reader.ReadStartElement();
            }
        }

        // The name is lower-cased before the comparison, so the branch choice below does not
        // depend on tag case.
        string localName = reader.LocalName.ToLower(CultureInfo.InvariantCulture);
        if (localName == StringResolver.GetString(1490363374))
        {
            //> Read content as text (simple format)...
            string[] coords = reader.ReadElementContentAsString().Split(' ');

            //> Check for a value...
            _x = Altitude.FromMeters(double.Parse(coords[0], CultureInfo.InvariantCulture));

            // The first value is required. Doubled spaces produce empty entries, and double.Parse
            // throws FormatException on those. Z is read only when there are exactly three values.
            if (coords.Length >= 2)
                _y = Altitude.FromMeters(double.Parse(coords[1], CultureInfo.InvariantCulture));

            if (coords.Length == 3)
                _z = Altitude.FromMeters(double.Parse(coords[2], CultureInfo.InvariantCulture));
        }
        else if (localName == StringResolver.GetString(1490363364))
        {
            //> Read past start tag...
            reader.ReadStartElement();

            //> Read each value...
            for (int i = 0; i < 3; i++)
            {
                // Child elements may come in any order. The loop stops at the parent's end tag or
                // after three passes.
                string valueName = reader.LocalName.ToLower(CultureInfo.InvariantCulture);
                if (valueName == StringResolver.GetString(1490418501))
                    _x = Altitude.FromMeters(reader.ReadElementContentAsDouble());
                else if (valueName == StringResolver.GetString(1490418525))
                    _y = Altitude.FromMeters(reader.ReadElementContentAsDouble());
                else if (valueName == StringResolver.GetString(1490363384))
                    _z = Altitude.FromMeters(reader.ReadElementContentAsDouble());

                //> Check if at end...
                if (reader.NodeType == XmlNodeType.EndElement)
                    break;
            }

            //> Read past end tag...
            reader.ReadEndElement();
        }

        //> Read last end...
        reader.Read();
    }

    #endregion

    #region Overloaded Operators

    /// <summary>
    /// Adds two <see cref="Vector32"/> objects.
    /// </summary>
    /// <param name="a">The left hand value to use.</param>
    /// <param name="b">The right hand value to use.</param>
    /// <returns>The sum of the two <see cref="Vector32"/> values.</returns>
    public static Vector32 operator +(Vector32 a, Vector32 b)
    {
        // Components are combined pairwise, X with X and so on. The result goes through the
        // constructor, which converts it to meters.
        var x = a.X();
        var aX = x.Add(b.X());

        var y = a.Y();
        var z = a.Z();

        return new Vector32(aX, y.Add(b.Y()), z.Add(b.Z()));
    }

    /// <summary>
    /// Subtracts two <see cref="Vector32"/> objects.
    /// </summary>
    /// <param name="a">The left hand value to use.</param>
    /// <param name="b">The right hand value to use.</param>
    /// <returns>The left value minus the right value.</returns>
    public static Vector32 operator -(Vector32 a, Vector32 b)
    {
        var x = a.X();
        var aX = x.Subtract(b.X());

        var y = a.Y();
        var z = a.Z();

        return new Vector32(aX, y.Subtract(b.Y()), z.Subtract(b.Z()));
    }

    /// <summary>
    /// Multiplies two <see cref="Vector32"/> objects.
    /// </summary>
    /// <param name="a">The left hand value to use.</param>
    /// <param name="b">The right hand value to use.</param>
    /// <returns>The product of the two values.</returns>
    public static Vector32 operator *(Vector32 a, Vector32 b)
    {
        var x = a.X();
        // This is element-wise multiplication, not a dot or cross product.
        var aX = x.Multiply(b.X());

        var y = a.Y();
        var z = a.Z();

        return new Vector32(aX, y.Multiply(b.Y()), z.Multiply(b.Z()));
    }

    /// <summary>
    /// Divides two <see cref="Vector32"/> objects.
    /// </summary>
    /// <param name="a">The left hand value to use.</param>
    /// <param name="b">The right hand value to use.</param>
    /// <returns>The left value divided by the right value.</returns>
    public static Vector32 operator /(Vector32 a, Vector32 b)
    {
        var x = a.X();
        // Each component is divided by the matching component of b.
        var aX = x.Divide(b.X());

        var y = a.Y();
        var z = a.Z();

        return new Vector32(aX, y.Divide(b.Y()), z.Divide(b.Z()));
    }

    /// <summary>
    /// Converts a <see cref="Coordinate2D"/> to a <see cref="Vector32"/>.
    /// </summary>
    /// <param name="p">The <see cref="Coordinate2D"/> to convert to a <see cref="Vector32"/>.</param>
    /// <returns>The <see cref="Coordinate2D"/> as a <see cref="Vector32"/>.</returns>
    public static explicit operator Vector32(Coordinate2D p)
    {
        return p.ToVector32();
    }

    /// <summary>
    /// Converts a <see cref="GeoPoint2"/> to a <see cref="Vector32"/>.
    /// </summary>
    /// <param name="p">The <see cref="GeoPoint2"/> to convert to a <see cref="Vector32"/>.</param>
    /// <returns>The <see cref="GeoPoint2"/> as a <see cref="Vector32"/>.</returns>
    public static explicit operator Vector32(GeoPoint2 p)
    {
        return p.ToCoordinate();
    }

    #endregion
}
