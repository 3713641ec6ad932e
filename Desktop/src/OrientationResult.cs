/// <summary>
/// Holds a start and an end orientation together with a kind vector.
/// </summary>
public sealed class OrientationResult
{
    public Matrix4x4 Start;
    public Matrix4x4 End;
    public Vector4D Kind;

    /// <summary>
    /// Stores the three values as given, without any checks.
    /// </summary>
    public OrientationResult(Matrix4x4 start, Matrix4x4 end, Vector4D kind)
    {
        Start = start;
        End = end;
        Kind = kind;
    }
}
