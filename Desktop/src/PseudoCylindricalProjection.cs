/// <summary>
/// Maps interleaved longitude/latitude pairs (longitude at 2i, latitude at 2i+1) to x/y with fixed
/// coefficients. y is proportional to latitude, and x to longitude times a latitude-dependent
/// factor, which OnInverse divides back out.
/// </summary>
internal sealed class PseudoCylindricalProjection : ProjectionBase
{
    public PseudoCylindricalProjection() {
        SetFreeParams(StringResolver.GetString(1490176393));
        SetOperationParams(StringResolver.GetString(1490176414));
    }

    protected override void OnForward(double[] input, double[] output, int offset, int count) {
        for (int i = offset; i < offset + count; ++i) {
            int j = i * 2 + 1;
            int k = i * 2;
            int mapId = i * 2;
            int mapIdY = i * 2 + 1;
            output[mapIdY] = 0.8444764006315424 * input[j];
            output[mapId] = 0.4222382003157712 * input[k] * (1 + MathUtil.SafeSqrt(1 - 0.4052847345693511 * input[j] * input[j]));
        }
    }

    protected override void OnInverse(double[] input, double[] output, int offset, int count) {
        for (int i = offset; i < offset + count; ++i) {
            int j = i * 2 + 1;
            int k = i * 2;
            int mapId = i * 2;
            int mapIdY = i * 2 + 1;
            output[j] = input[mapIdY] / 0.8444764006315424;
            // Latitude is recovered first because the divisor for x depends on it.
            output[k] = input[mapId] / (0.4222382003157712 * (1 + MathUtil.SafeSqrt(1 - 0.4052847345693511 * output[j] * output[j])));
        }
    }
}
