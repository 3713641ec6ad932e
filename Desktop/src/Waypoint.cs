/// <summary>
/// One node of a correction grid: the node's position (X, Y) and the correction there (Z, W).
/// </summary>
internal sealed class Waypoint
{
    public double X;
    public double Y;
    public double Z;
    public double W;
}
