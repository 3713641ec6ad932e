/*
 * Holds an immutable pair of coordinates and derives a midpoint, a nearest-point result and
 * formatted text from them. Bounds and extent are delegated to Coordinate2D helpers that are
 * called with the two ends.
 */
using System;
using System.ComponentModel;
using System.Globalization;

[TypeConverter(typeof(ExpandableObjectConverter))]
internal struct LineSegment : IFormattable
{
    private readonly Coordinate2D _start;
    private readonly Coordinate2D _end;

    public LineSegment(Coordinate2D start, Coordinate2D end)
    {
        _start = start;
        _end = end;
    }

    public static readonly LineSegment Zero = new LineSegment(Coordinate2D.Origin, Coordinate2D.Origin);

    public Altitude GetBounds()
    {
        return _start.hjq(_end);
    }

    public Altitude2 GetExtent()
    {
        return _start.hjj(_end);
    }

    public Coordinate2D Start() => _start;

    public Coordinate2D End() => _end;

    /// <summary>
    /// Averages the degree values of the two ends separately for longitude and latitude; for
    /// example, longitudes 10 and 20 give 15.
    /// </summary>
    public Coordinate2D Midpoint()
    {
        var longitude = _start.GetLon().AddDegrees(_end.GetLon().ToDegrees()).Scale(0.5);
        var latitude = _start.GetLat().Plus(_end.GetLat().ToDegrees()).Times(0.5);
        return new Coordinate2D(longitude, latitude);
    }

    /// <summary>
    /// Projects point onto the segment in plain degree space using the parameter t, clamps t to the
    /// ends, and returns point.hjq of the resulting segment point.
    /// </summary>
    public Altitude ClampTo(Coordinate2D point)
    {
        // A segment whose ends are equal has no direction to project onto, so the start is used.
        if (_start.Equals(_end))
        {
            return point.hjq(_start);
        }

        var direction = _end.hjx(_start);
        double numerator = (point.GetLat().ToDegrees() - _start.GetLat().ToDegrees()) * direction.GetLat().ToDegrees()
            + (point.GetLon().ToDegrees() - _start.GetLon().ToDegrees()) * direction.GetLon().ToDegrees();
        double denominator = direction.GetLat().ToDegrees() * direction.GetLat().ToDegrees()
            + direction.GetLon().ToDegrees() * direction.GetLon().ToDegrees();
        double t = numerator / denominator;

        // A t outside 0..1 means the foot of the perpendicular lies beyond one end; for example, t
        // = 1.4 selects the end.
        if (t < 0d)
        {
            return point.hjq(_start);
        }

        if (t > 1d)
        {
            return point.hjq(_end);
        }

        var longitude = new Longitude((1d - t) * _start.GetLon().ToDegrees() + t * _end.GetLon().ToDegrees());
        var latitude = new Latitude((1d - t) * _start.GetLat().ToDegrees() + t * _end.GetLat().ToDegrees());
        return point.hjq(new Coordinate2D(longitude, latitude));
    }

    public override string ToString() => ToString(StringResolver.GetString(1490367175), CultureInfo.CurrentCulture);

    public string ToString(string format, IFormatProvider provider)
    {
        // provider must be null or a CultureInfo, because any other IFormatProvider makes this
        // cast throw.
        CultureInfo culture = (CultureInfo)provider ?? CultureInfo.CurrentCulture;
        if (string.IsNullOrEmpty(format))
        {
            format = StringResolver.GetString(1490367175);
        }

        return _start.ToString(format, provider) +
            culture.TextInfo.ListSeparator +
            StringResolver.GetString(1490414976) +
            _end.ToString(format, provider);
    }
}
