using System;

/// <summary>
/// An angle in radians (PointD.Rotate turns its degrees into one).
/// </summary>
internal struct SceneNode3
{
    private readonly double value;

    public SceneNode3(double radians)
    {
        value = radians;
    }

    public static SceneNode3 FromDegrees(double degrees) => new SceneNode3(degrees * Math.PI / 180);

    public double GetValue() => value;
}
