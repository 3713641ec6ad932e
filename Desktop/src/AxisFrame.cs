/// <summary>
/// Holds three points and prints them in brackets as third, first, then second.
/// </summary>
public sealed class AxisFrame
{
    public Vector3 FirstPoint;

    public Vector3 SecondPoint;

    public Vector3 ThirdPoint;

    public override string ToString()
    {
        return "[" + ThirdPoint + "," + FirstPoint + "," + SecondPoint + "]";
    }
}
