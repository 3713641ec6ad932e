/*
 * Holds a pair of Altitude values named latitude and longitude, with component-wise arithmetic,
 * comparison, ratio scaling and culture-aware text conversion. The text form is the latitude, the
 * culture's list separator, a resolved string and the longitude. Parsing splits on the list
 * separator and reads each part with Altitude.paq. Parse, the string constructor and the explicit
 * operator from string share one parsing path, so a round trip through text depends on using the
 * same culture at both ends.
 */
using System;
using System.ComponentModel;
using System.Globalization;

[TypeConverter("DotSpatial.Positioning.Design.GeographicSizeConverter, DotSpatial.Positioning.Design, Culture=neutral, Version=1.0.0.0, PublicKeyToken=b4b0b185210c9dae")]
internal struct GeographicSize : IFormattable, IEquatable<GeographicSize>
{
    private readonly Altitude latitude;
    private readonly Altitude longitude;

    public GeographicSize(Altitude latitudeValue, Altitude longitudeValue)
    {
        latitude = latitudeValue;
        longitude = longitudeValue;
    }

    public GeographicSize(string value, CultureInfo culture)
    {
        // Splits on every character of the culture's list separator and needs exactly two pieces.
        // Under a comma-separator culture, "5,10" gives latitude from "5" and longitude from "10".
        // One piece or three pieces throw ArgumentException.
        string[] parts = value.Split(culture.TextInfo.ListSeparator.ToCharArray());
        if (parts.Length == 2)
        {
            latitude = Altitude.paq(parts[0], culture);
            longitude = Altitude.paq(parts[1], culture);
            return;
        }
        throw new ArgumentException(StringResolver.GetString(1490343191));
    }

    /// <summary>
    /// Each preset pairs one Altitude constant with itself.
    /// </summary>
    public static readonly GeographicSize Empty = new GeographicSize(Altitude.oyw, Altitude.oyw);
    public static readonly GeographicSize Full = new GeographicSize(Altitude.oyz, Altitude.oyz);
    public static readonly GeographicSize Minimum = new GeographicSize(Altitude.oyy, Altitude.oyy);
    public static readonly GeographicSize Maximum = new GeographicSize(Altitude.oza, Altitude.oza);

    /// <summary>
    /// Returns the ratio of the two components as a float.
    /// </summary>
    public float ToSingle()
    {
        // Both components are converted with InMeters before dividing, so 200 and 100 give 2. A
        // zero longitude gives Infinity or NaN rather than an exception.
        Altitude current = latitude;
        current = current.InMeters();
        double numerator = current.ToDouble();
        current = longitude;
        current = current.InMeters();
        return Convert.ToSingle(numerator / current.ToDouble());
    }

    public Altitude GetLatitude()
    {
        return latitude;
    }

    public Altitude GetLongitude()
    {
        return longitude;
    }

    public bool IsLatitudeValid()
    {
        // True only when both components pass oze.
        if (latitude.oze())
        {
            return longitude.oze();
        }
        return false;
    }

    public bool IsLongitudeValid()
    {
        // True only when both components pass ozd.
        if (latitude.ozd())
        {
            return longitude.ozd();
        }
        return false;
    }

    public GeographicSize WithScaleAt(Altitude first, Altitude second)
    {
        // The Altitude from first.paa(second) is reduced to a double, converted to float and
        // handed to WithScale.
        return WithScale(Convert.ToSingle(first.paa(second).ToDouble()));
    }

    /// <summary>
    /// An exactly equal ratio returns this unchanged. Otherwise only one component changes:
    /// latitude when the requested ratio is above the current one, longitude when it is below. The
    /// other component takes its InMeters() form rather than the stored value.
    /// </summary>
    public GeographicSize WithScale(float ratio)
    {
        // The test is exact equality between float values, so a ratio that differs only by
        // rounding still rebuilds the size.
        float current = ToSingle();
        if ((double)current == (double)ratio)
        {
            return this;
        }
        Altitude temp = latitude;
        Altitude latitudeValue = temp.InMeters();
        temp = longitude;
        Altitude longitudeValue = temp.InMeters();
        // Above the current ratio, longitude stays and latitude is rebuilt from
        // longitudeValue.ozz(ratio). Otherwise latitude stays and longitude is rebuilt from
        // latitudeValue.paa(ratio).
        if ((double)ratio > (double)current)
        {
            temp = longitudeValue.ozz((double)ratio);
            return new GeographicSize(latitudeValue.ozx(temp.ozy(latitudeValue)), longitudeValue);
        }
        Altitude unchanged = latitudeValue;
        temp = latitudeValue.paa((double)ratio);
        return new GeographicSize(unchanged, longitudeValue.ozx(temp.ozy(longitudeValue)));
    }

    public GeographicSize Add(GeographicSize other)
    {
        // Each arithmetic method pairs latitude with latitude and longitude with longitude: Add
        // uses ozx, Subtract ozy, Multiply ozz and Divide paa.
        Altitude current = latitude;
        Altitude first = current.ozx(other.GetLatitude());
        Altitude second = longitude;
        return new GeographicSize(first, second.ozx(other.GetLongitude()));
    }

    public GeographicSize Subtract(GeographicSize other)
    {
        Altitude current = latitude;
        Altitude first = current.ozy(other.GetLatitude());
        Altitude second = longitude;
        return new GeographicSize(first, second.ozy(other.GetLongitude()));
    }

    public GeographicSize Multiply(GeographicSize other)
    {
        Altitude current = latitude;
        Altitude first = current.ozz(other.GetLatitude());
        Altitude second = longitude;
        return new GeographicSize(first, second.ozz(other.GetLongitude()));
    }

    public GeographicSize Divide(GeographicSize other)
    {
        Altitude current = latitude;
        Altitude first = current.paa(other.GetLatitude());
        Altitude second = longitude;
        return new GeographicSize(first, second.paa(other.GetLongitude()));
    }

    public string FormatWith(string format)
    {
        return ToString(format, CultureInfo.CurrentCulture);
    }

    public override bool Equals(object obj)
    {
        if (obj is GeographicSize)
        {
            return Equals((GeographicSize)obj);
        }
        return false;
    }

    public override int GetHashCode()
    {
        // XOR gives a size and its component-swapped counterpart the same hash. Equal sizes still
        // hash alike, because Equals compares both components.
        return latitude.GetHashCode() ^ longitude.GetHashCode();
    }

    public override string ToString()
    {
        return ToString(StringResolver.GetString(1490367175),
                        CultureInfo.CurrentCulture);
    }

    public static GeographicSize Parse(string value)
    {
        return Parse(value, CultureInfo.CurrentCulture);
    }

    public static GeographicSize Parse(string value, CultureInfo culture)
    {
        return new GeographicSize(value, culture);
    }

    public static explicit operator GeographicSize(string value)
    {
        return new GeographicSize(value, CultureInfo.CurrentCulture);
    }

    public static explicit operator string(GeographicSize value)
    {
        // Uses the current culture and the default format.
        return value.ToString();
    }

    public bool Equals(GeographicSize other)
    {
        if (GetLatitude().Equals(other.GetLatitude()))
        {
            return GetLongitude().Equals(other.GetLongitude());
        }
        return false;
    }

    public bool IsWithin(GeographicSize other, int decimals)
    {
        // Both components must match to decimals through par, and one failure is enough to return
        // false.
        if (latitude.par(other.GetLatitude(), decimals))
        {
            return longitude.par(other.GetLongitude(), decimals);
        }
        return false;
    }

    public string ToString(string format, IFormatProvider formatProvider)
    {
        // Use the culture passed, or the current culture if one was not provided.
        var culture = (CultureInfo)formatProvider ?? CultureInfo.CurrentCulture;

        // Use the format if one is specified, otherwise, set to a default value.
        if (string.IsNullOrEmpty(format))
        {
            // The fallback is the same resolved format that the parameterless ToString uses, so a
            // null or empty format gives identical output.
            format = StringResolver.GetString(1490367175);
        }

        //Format X and Y with the culture info.
        return latitude.ToString(format, culture)
               + culture.TextInfo.ListSeparator
               + StringResolver.GetString(1490414976)
               + longitude.ToString(format, culture);
    }
}
