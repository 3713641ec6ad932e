/*
 * Converts points stored as interleaved pairs, point i in slots 2i and 2i+1: OnForward copies the
 * second value and scales the first by a factor that depends on the second, and OnInverse divides
 * by the same factor to undo it.
 */
using System.Text;

internal sealed class HexagonalProjectionTransform : ProjectionBase
{
    public HexagonalProjectionTransform()
    {
        SetCode(StringResolver.GetString(1490176861));
        SetName(StringResolver.GetString(1490176850));
    }
    protected override void OnForward(double[] lamChn, double[] phiChn, int start, int count)
    {
        for (int i = start; i < start + count; i++)
        {
            int num2 = i * 2 + 1;
            int num3 = i * 2;
            int num4 = i * 2;
            int num5 = i * 2 + 1;
            phiChn[num5] = lamChn[num2];
            // Example: input (2, 1) gives the factor 0.8660254 × sqrt(1 − 0.30396) ≈ 0.72252, so
            // the output is (≈1.44503, 1).
            phiChn[num4] = 0.8660254037844 * lamChn[num3] * MathUtil.SafeSqrt(1.0 - 0.3039635509270133 * lamChn[num2] * lamChn[num2]);
        }
    }
    protected override void OnInverse(double[] phiChn, double[] lamChn, int start, int count)
    {
        for (int i = start; i < start + count; i++)
        {
            int num = i * 2 + 1;
            int num2 = i * 2;
            int num3 = i * 2;
            int num4 = i * 2 + 1;
            lamChn[num] = phiChn[num4] / 1.0;
            // The factor reads lamChn[num], which is written just above, so the second value has
            // to be copied before this line runs.
            lamChn[num2] = phiChn[num3] / (0.8660254037844 * MathUtil.SafeSqrt(1.0 - 0.3039635509270133 * lamChn[num] * lamChn[num]));
        }
    }
}
