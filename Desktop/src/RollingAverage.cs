using System;
using System.Collections.Generic;
internal sealed partial class RollingAverage : CoderFactory
{
    public RollingAverage(int capacity)
    {
        _positions = new List<GeoPoint2>(capacity);
        _capacity = capacity;
    }

    /// <summary>
    /// SetItems sets _capacity to the number of coordinates, and the next line then replaces that
    /// with the requested capacity. Swapping the two lines would leave the coordinate count as the
    /// capacity.
    /// </summary>
    public RollingAverage(IList<Coordinate2D> coordinates, int capacity)
    {
        SetItems(coordinates);
        _capacity = capacity;
    }
    /// <summary>
    /// Plain arithmetic mean of each component. For example, latitudes 10 and 12 give 11. An empty
    /// buffer makes every division 0/0, which is NaN.
    /// </summary>
    private void UpdateAverage()
    {
        int index;
        int count;
        double latitudeSum = 0.0D;
        double longitudeSum = 0.0D;
        double altitudeSum = 0.0D;
        count = _positions.Count;
        for (index = 0; index < count; index++)
        {
            latitudeSum += _positions[index].GetLatitude().ToDegrees();
            longitudeSum += _positions[index].GetLongitude().ToDegrees();
            altitudeSum += _positions[index].GetHeight().InMeters().ToDouble();
        }
        _average = new GeoPoint2(new Latitude(latitudeSum / count), new Longitude(longitudeSum / count), Altitude.pam(altitudeSum / count));
    }

    /// <summary>
    /// Retrieves the length of the queue.
    /// </summary>
    /// <remarks>
    /// If the queue is not yet full, the buffered length will be less than the queue length.
    /// </remarks>
    public int GetCapacity()
    {
        return _capacity;
    }

    /// <summary>
    /// Retrieves the buffered data.
    /// </summary>
    /// <remarks>
    /// If the queue is not yet full, the buffered length will be less than the queue length.
    /// </remarks>
    public GeoPoint2[] GetItems()
    {
        return _positions.ToArray();
    }

    /// <summary>
    /// Gets the current average position and elevation.
    /// </summary>
    public override GeoPoint2 GetSecondary()
    {
        return _average;
    }

    /// <summary>
    /// Gets whether the internal queue is full.
    /// </summary>
    public override bool IsEnabled()
    {
        // Once full, Transform keeps it full, because every add is followed by trimming back to
        // capacity.
        return _positions.Count == _capacity;
    }

    /// <summary>
    /// Retrieves the amount of time buffered data spans.
    /// </summary>
    public override TimeSpan GetTimeout()
    {
        // The span runs from the oldest kept timestamp to the newest. With a single timestamp it
        // is zero.
        TimeSpan span = TimeSpan.Zero;
        int count = _timestamps.Count;
        if (count > 0)
        {
            span = _timestamps[count - 1].Subtract(_timestamps[0]);
        }
        return span;
    }
    public void SetItems(IList<Coordinate2D> coordinates)
    {
        // One slot more than the count, because Transform appends before it trims.
        List<GeoPoint2> positions = new List<GeoPoint2>(coordinates.Count + 1);
        for (int index = 0; index < coordinates.Count; index++)
        {
            positions.Add(new GeoPoint2(coordinates[index]));
        }
        SetItems(positions);
    }
    /// <summary>
    /// A whole batch gets one timestamp, and the capacity becomes the batch size, so the buffer is
    /// full straight away. An empty batch gives capacity 0.
    /// </summary>
    public void SetItems(IList<GeoPoint2> positions)
    {
        // The extra slot makes room for the append in Transform that comes before the trim.
        _positions = new List<GeoPoint2>(_capacity + 1);
        _timestamps = new List<DateTime>(_capacity + 1);
        _positions.AddRange(positions);
        _timestamps.Add(DateTime.Now);
        _capacity = positions.Count;
        UpdateAverage();
    }

    /// <summary>
    /// Clears any existing values that may be in the queue and set them to the specified value.
    /// </summary>
    /// <param name="value">Value to set the queue to.</param>
    public override void Apply(Coordinate2D value)
    {
        Apply(new GeoPoint2(value));
    }

    /// <summary>
    /// Clears any existing values that may be in the queue and set them to the specified value.
    /// </summary>
    /// <param name="value">Value to set the queue to.</param>
    public override void Apply(GeoPoint2 value)
    {
        _positions = new List<GeoPoint2>(_capacity + 1);
        _timestamps = new List<DateTime>(_capacity + 1);
        _positions.Add(value);
        _timestamps.Add(DateTime.Now);
    }

    /// <summary>
    /// Smooths a coordinate by separately averaging its components with coordinates in the queue.
    /// </summary>
    /// <param name="coordinate">Coordinate to smooth.</param>
    /// <returns>A smoothed coordinate.</returns>
    public override Coordinate2D Transform(Coordinate2D coordinate)
    {
        GeoPoint2 smoothed = Transform(new GeoPoint2(coordinate));
        return new Coordinate2D(smoothed.GetLongitude(), smoothed.GetLatitude());
    }

    /// <summary>
    /// Smooths a coordinate and elevation by separately averaging its components with coordinates in the queue.
    /// </summary>
    /// <param name="horizontal">Coordinate to smooth.</param>
    /// <returns>A smoothed coordinate.</returns>
    public override Coordinate2D Transform(Coordinate2D horizontal, Altitude altitude, DilutionOfPrecision horizontalDop, DilutionOfPrecision verticalDop, Altitude2 altitude2, Clock clock)
    {
        GeoPoint2 smoothed = Transform(new GeoPoint2(horizontal), altitude, horizontalDop, verticalDop, altitude2, clock);
        return new Coordinate2D(smoothed.GetLongitude(), smoothed.GetLatitude());
    }

    /// <summary>
    /// Adds a position to the queue and returns the smoothed position.
    /// </summary>
    /// <param name="coordinate">Gps coordinate to smooth.</param>
    /// <returns>Returns a smoothed Gps coordinate.</returns>
    public override GeoPoint2 Transform(GeoPoint2 coordinate)
    {
        // The mean ignores the precision values, so the defaults GeodesicSolver's one-value form
        // uses are passed.
        return Transform(coordinate, DilutionOfPrecision.GetDefaultUnit(), DilutionOfPrecision.Good, DilutionOfPrecision.Good, Altitude2.Default, Clock.Default);
    }

    /// <summary>
    /// Smooths a GPS position by separately averaging its components with GPS positions in the queue.
    /// </summary>
    /// <param name="coordinate">GPS position to smooth.</param>
    /// <returns>A smoothed GPS position.</returns>
    public override GeoPoint2 Transform(GeoPoint2 coordinate, Altitude altitude, DilutionOfPrecision horizontalDop, DilutionOfPrecision verticalDop, Altitude2 altitude2, Clock clock)
    {
        // Append first, then drop the oldest entries until the count is back to capacity. For
        // example, with capacity 3, a fourth add removes one.
        _positions.Add(coordinate);
        _timestamps.Add(DateTime.Now);
        int positionCount = _positions.Count;
        int timeCount = _timestamps.Count;
        int removed = 0;
        while (positionCount > _capacity)
        {
            _positions.RemoveAt(0);
            positionCount -= 1;
            removed += 1;
        }

        // Drop as many timestamps as positions were removed, but always keep at least two so a
        // span can still be measured. After SetItems the two lists can therefore differ in length.
        for (; timeCount > 2 && removed > 0; timeCount -= 1, removed -= 1)
        {
            _timestamps.RemoveAt(0);
        }

        UpdateAverage();
        return _average;
    }
}
