/*
 * Wraps an OrbitFilter and exposes it through the CoderFactory overrides and a set of getters.
 * Every Apply and Configure overload ends in a five-argument Configure that replaces the filter.
 * Missing values default to GetDefaultUnit for the radius, DilutionOfPrecision.Good for the scale
 * and ErrorCategory.Default for the category, and a single scale is used for both axes. Transform
 * and Project overloads fill missing radius and scales from the current filter and route to the
 * GeoPoint2 Transform, which updates the filter in place and returns its projected position. All
 * getters read whichever filter is current, so their results depend on the last Configure or
 * Transform call.
 */
using System;

/// <summary>
/// Represents a data transformation factory maps coordinates from one reference to another. 
/// </summary>
internal sealed class GeodesicSolver : CoderFactory
{
    /// <summary>
    /// Replaced by each Configure call and mutated by each GeoPoint2 Transform, so it holds the
    /// most recent parameters.
    /// </summary>
    private OrbitFilter filter;

    public GeodesicSolver(GeoPoint2 point, Altitude radius, DilutionOfPrecision scaleX, DilutionOfPrecision scaleY, ErrorCategory category)
    {
        filter = new OrbitFilter(point, radius, scaleX, scaleY, category);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override GeoPoint2 GetSecondary()
    {
        // Reads the current filter's projected position, which the last Transform call updated.
        return filter.ProjectPosition();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override GeoPoint2 GetPrimary()
    {
        // Returns the filter's projected velocity, not its position.
        return filter.ProjectVelocity();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override System.TimeSpan GetTimeout()
    {
        return filter.ElapsedTime();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsEnabled()
    {
        return filter.IsStatic();
    }

    /// <summary>
    /// Each getter reads the current filter, so its value changes after any Configure or Transform.
    /// </summary>
    public DilutionOfPrecision PrimaryScale()
    {
        return filter.ScaleX();
    }

    public Altitude Unit()
    {
        return filter.BaseRadius();
    }

    public int Precision()
    {
        return filter.StepCount();
    }

    public Altitude Bearing()
    {
        return filter.AverageRadius();
    }

    public Altitude Azimuth()
    {
        return filter.DiagonalNorm();
    }

    public override void Apply(Coordinate2D coordinate)
    {
        Configure(coordinate, DilutionOfPrecision.GetDefaultUnit(), DilutionOfPrecision.Good, ErrorCategory.Default);
    }

    public void Configure(Coordinate2D coordinate, Altitude radius)
    {
        Configure(coordinate, radius, DilutionOfPrecision.Good, ErrorCategory.Default);
    }

    public void Configure(Coordinate2D coordinate, DilutionOfPrecision scale)
    {
        Configure(coordinate, DilutionOfPrecision.GetDefaultUnit(), scale, scale, ErrorCategory.Default);
    }

    public void Configure(Coordinate2D coordinate, Altitude radius, DilutionOfPrecision scale)
    {
        Configure(coordinate, radius, scale, scale, ErrorCategory.Default);
    }

    public void Configure(Coordinate2D coordinate, Altitude radius, DilutionOfPrecision scale, ErrorCategory category)
    {
        Configure(coordinate, radius, scale, scale, category);
    }

    public void Configure(Coordinate2D coordinate, Altitude radius, DilutionOfPrecision scaleX, DilutionOfPrecision scaleY, ErrorCategory category)
    {
        // Unlike the GeoPoint2 overload, this one builds the filter without checking the scale and
        // radius product.
        filter = new OrbitFilter(new GeoPoint2(coordinate), radius, scaleX, scaleY, category);
    }

    public override void Apply(GeoPoint2 point)
    {
        Configure(point, DilutionOfPrecision.GetDefaultUnit(), DilutionOfPrecision.Good, ErrorCategory.Default);
    }

    public void Configure(GeoPoint2 point, Altitude radius)
    {
        Configure(point, radius, DilutionOfPrecision.Good, ErrorCategory.Default);
    }

    public void Configure(GeoPoint2 point, DilutionOfPrecision scale)
    {
        Configure(point, DilutionOfPrecision.GetDefaultUnit(), scale, scale, ErrorCategory.Default);
    }

    public void Configure(GeoPoint2 point, Altitude radius, DilutionOfPrecision scale)
    {
        Configure(point, radius, scale, scale, ErrorCategory.Default);
    }

    public void Configure(GeoPoint2 point, Altitude radius, DilutionOfPrecision scale, ErrorCategory category)
    {
        Configure(point, radius, scale, scale, category);
    }

    /// <exception cref="ArgumentException">Thrown if the product of the scales and the radius is zero or not finite.</exception>
    public void Configure(GeoPoint2 point, Altitude radius, DilutionOfPrecision scaleX, DilutionOfPrecision scaleY, ErrorCategory category)
    {
        // Multiplying catches a zero, NaN or infinite value in any factor, and also an underflow
        // or overflow: scales of 1e-200 and 1e-200 with radius 1 give a product of 0 and are
        // rejected.
        double product = scaleX.GetValue() * scaleY.GetValue() * radius.GetValue();
        if (product == 0d || double.IsNaN(product) || double.IsInfinity(product))
        {
            throw new ArgumentException(StringResolver.GetString(1490345815));
        }

        filter = new OrbitFilter(point, radius, scaleX, scaleY, category);
    }

    public override Coordinate2D Transform(Coordinate2D coordinate)
    {
        // Reuses the current filter's radius and both of its scales, with the default altitude and
        // clock.
        return Transform(coordinate, filter.BaseRadius(), filter.ScaleX(), filter.ScaleY(), Altitude2.Default, Clock.Default);
    }

    public Coordinate2D Project(Coordinate2D coordinate, DilutionOfPrecision scale)
    {
        return Transform(coordinate, filter.BaseRadius(), scale, scale, Altitude2.Default, Clock.Default);
    }

    public Coordinate2D Project(Coordinate2D coordinate, DilutionOfPrecision scale, Altitude2 altitude, Clock clock)
    {
        return Transform(coordinate, filter.BaseRadius(), scale, scale, altitude, clock);
    }

    public override Coordinate2D Transform(Coordinate2D coordinate, Altitude radius, DilutionOfPrecision scaleX, DilutionOfPrecision scaleY, Altitude2 altitude, Clock clock)
    {
        // The result is unpacked as longitude then latitude into the Coordinate2D.
        GeoPoint2 result = Transform(new GeoPoint2(coordinate), radius, scaleX, scaleY, altitude, clock);
        return new Coordinate2D(result.GetLongitude(), result.GetLatitude());
    }

    public override GeoPoint2 Transform(GeoPoint2 point)
    {
        return Transform(point, filter.BaseRadius(), filter.ScaleX(), filter.ScaleY(), Altitude2.Default, Clock.Default);
    }

    public GeoPoint2 Project(GeoPoint2 point, DilutionOfPrecision scale)
    {
        return Transform(point, filter.BaseRadius(), scale, scale, Altitude2.Default, Clock.Default);
    }

    public GeoPoint2 Project(GeoPoint2 point, DilutionOfPrecision scale, Altitude2 altitude, Clock clock)
    {
        return Transform(point, filter.BaseRadius(), scale, scale, altitude, clock);
    }

    public override GeoPoint2 Transform(GeoPoint2 point, Altitude radius, DilutionOfPrecision scaleX, DilutionOfPrecision scaleY, Altitude2 altitude, Clock clock)
    {
        // The check runs before Update, so a rejected call leaves the filter unchanged.
        double product = scaleX.GetValue() * scaleY.GetValue() * radius.GetValue();
        if (product == 0d || double.IsNaN(product) || double.IsInfinity(product))
        {
            throw new ArgumentException(StringResolver.GetString(1490345815));
        }

        // Update changes the shared filter, so later getter calls reflect this call's radius,
        // scales, altitude and clock.
        filter.Update(radius, scaleX, scaleY, altitude, clock, point);

        return filter.ProjectPosition();
    }
}
