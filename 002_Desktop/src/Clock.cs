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

    public Clock(double value, SpeedUnit unit)
    {
        this.value = value;
        this.unit = unit;
    }

    public double GetValue() => value;

    public SpeedUnit GetUnit() => unit;
}
