/// <summary>
/// Converts interleaved coordinate pairs between distances and angles in the parameters' angle
/// unit: forward divides both coordinates by the radius and by the unit's radian factor, inverse
/// multiplies by both. Initialize must set the factors first.
/// </summary>
internal sealed class ScalingTransform : ProjectionBase
{
    private double inverseFactor;
    private double factor;

    public ScalingTransform()
    {
        this.SetName(StringResolver.GetString(1490181067));
        this.SetAliases(new string[] { StringResolver.GetString(1490176661), StringResolver.GetString(1490176680), StringResolver.GetString(1490176698) });
        this.SetIdentifier(StringResolver.GetString(1490337313));
    }

    protected override void OnForward(double[] source, double[] target, int offset, int count)
    {
        for (int i = offset; i < offset + count; i++)
        {
            target[i * 2] = source[i * 2] / this.GetRadius() * this.inverseFactor;
            target[i * 2 + 1] = source[i * 2 + 1] / this.GetRadius() * this.inverseFactor;
        }
    }

    protected override void OnInverse(double[] source, double[] target, int offset, int count)
    {
        for (int i = offset; i < offset + count; i++)
        {
            target[i * 2] = source[i * 2] * this.GetRadius() * this.factor;
            target[i * 2 + 1] = source[i * 2 + 1] * this.GetRadius() * this.factor;
        }
    }

    protected override void Initialize(ResourceHandle2 parameters)
    {
        this.factor = parameters.GetGeographicPart().GetAngleUnit().GetRadians();
        // The reciprocal is kept for the forward loop. With factor 0.25 and radius 2, forward maps
        // 10 to 20 and inverse maps 20 back to 10.
        this.inverseFactor = 1d / this.factor;
    }
}
