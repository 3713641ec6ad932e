/// <summary>
/// An elevation angle above the horizon, in degrees.
/// </summary>
internal struct Elevation
{
    private readonly double degrees;

    public Elevation(double degrees)
    {
        this.degrees = degrees;
    }

    public double GetDegrees() => degrees;
}
