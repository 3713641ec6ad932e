using System;

/// <summary>
/// Base of the position filters (GeodesicSolver's Kalman filter, RollingAverage's mean): seeded
/// with Apply, fed readings through Transform, which returns the filtered position.
/// </summary>
internal abstract class CoderFactory
{
    /// <summary>The filtered position.</summary>
    public abstract GeoPoint2 GetSecondary();

    /// <summary>The latest reading.</summary>
    public abstract GeoPoint2 GetPrimary();

    /// <summary>The time the filtered readings span.</summary>
    public abstract TimeSpan GetTimeout();

    /// <summary>Whether the filter has enough readings to smooth.</summary>
    public abstract bool IsEnabled();

    public abstract void Apply(Coordinate2D coordinate);

    public abstract void Apply(GeoPoint2 point);

    public abstract Coordinate2D Transform(Coordinate2D coordinate);

    public abstract Coordinate2D Transform(Coordinate2D coordinate, Altitude radius, DilutionOfPrecision scaleX, DilutionOfPrecision scaleY, Altitude2 altitude, Clock clock);

    public abstract GeoPoint2 Transform(GeoPoint2 point);

    public abstract GeoPoint2 Transform(GeoPoint2 point, Altitude radius, DilutionOfPrecision scaleX, DilutionOfPrecision scaleY, Altitude2 altitude, Clock clock);
}
