/// <summary>
/// Projects points stored as interleaved pairs, longitude or x at even indices and latitude or y at
/// odd ones, for point indices start through start+count-1. Forward sets y = 0.94745·lat and x =
/// 0.94745·lon·√(1 − 0.3039635509270133·lat²); the inverse recovers latitude from y first, then
/// uses it to divide x back to longitude.
/// </summary>
internal sealed class EllipticMapping : ProjectionBase
{
    public EllipticMapping()
    {
        this.SetName(StringResolver.GetString(1490171578));
        this.SetDescription(StringResolver.GetString(1490171471));
    }

    protected override void OnForward(double[] input, double[] output, int start, int count)
    {
        int i = start;
        while (i < start + count)
        {
            int latIndex = i * 2 + 1;
            int lonIndex = i * 2;
            int xIndex = i * 2;
            int yIndex = i * 2 + 1;
            output[yIndex] = 0.94745 * input[latIndex];
            output[xIndex] = 0.94745 * input[lonIndex] * MathUtil.SafeSqrt(1.0 - 0.3039635509270133 * input[latIndex] * input[latIndex]);
            i++;
        }
    }

    protected override void OnInverse(double[] input, double[] output, int start, int count)
    {
        int i = start;
        while (i < start + count)
        {
            int latIndex = i * 2 + 1;
            int lonIndex = i * 2;
            int xIndex = i * 2;
            int yIndex = i * 2 + 1;
            output[latIndex] = input[yIndex] / 0.94745;
            output[lonIndex] = input[xIndex] / (0.94745 * MathUtil.SafeSqrt(1.0 - 0.3039635509270133 * output[latIndex] * output[latIndex]));
            i++;
        }
    }
}
