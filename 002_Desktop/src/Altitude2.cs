using System;

/// <summary>
/// An azimuth: a bearing clockwise from north, in degrees.
/// </summary>
internal struct Altitude2
{
    private readonly double degrees;

    public Altitude2(double degrees)
    {
        this.degrees = degrees;
    }

    public double GetValue() => degrees;

    public double ToRadians() => degrees * Math.PI / 180;
}
