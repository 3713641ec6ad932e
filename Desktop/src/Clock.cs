/*
 * Pairs a double with a DotSpatial SpeedUnit without converting it; only bot turns the speed into
 * a distance, through MetersPerSecond.
 */
using System;
using DotSpatial.Positioning;

/// <summary>
/// A speed with its unit; NaN is the invalid value.
/// </summary>
internal struct Clock
{
    private readonly double value;
    private readonly SpeedUnit unit;

    public static readonly Clock Zero = new Clock(0, SpeedUnit.MetersPerSecond);
    public static readonly Clock Empty = Zero;
    public static readonly Clock Invalid = new Clock(double.NaN, SpeedUnit.MetersPerSecond);
    public static readonly Clock Default = Zero;
    public static readonly Clock bnt = Default;
    public static readonly Clock bnz = Empty;

    public Clock(double value, SpeedUnit unit)
    {
        this.value = value;
        this.unit = unit;
    }

    public double GetValue() => value;
    public double boa() => value;

    /// <summary>
    /// The distance covered at this speed in the given time.
    /// </summary>
    public Altitude bot(TimeSpan time) => Altitude.FromMeters(value * MetersPerSecond(unit) * time.TotalSeconds);

    private static double MetersPerSecond(SpeedUnit speedUnit)
    {
        switch (speedUnit)
        {
            case SpeedUnit.Knots: return 1852.0 / 3600;
            case SpeedUnit.StatuteMilesPerHour: return 1609.344 / 3600;
            case SpeedUnit.KilometersPerHour: return 1000.0 / 3600;
            case SpeedUnit.KilometersPerSecond: return 1000;
            case SpeedUnit.FeetPerSecond: return 0.3048;
            // Metres per second and any unit not listed count as 1.
            default: return 1;
        }
    }

    /// <summary>
    /// Unlike Altitude, equality requires the same unit, so 3.6 km/h and 1 m/s compare unequal;
    /// double.Equals makes two Invalid values equal.
    /// </summary>
    public static bool operator ==(Clock left, Clock right) => left.value.Equals(right.value) && left.unit == right.unit;

    public static bool operator !=(Clock left, Clock right) => !(left == right);

    public override bool Equals(object obj) => obj is Clock && this == (Clock)obj;

    /// <summary>
    /// Hashes only the value, so values equal under == always hash alike.
    /// </summary>
    public override int GetHashCode() => value.GetHashCode();

    public SpeedUnit GetUnit() => unit;
}
