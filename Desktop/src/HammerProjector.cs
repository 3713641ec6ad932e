/// <summary>
/// Projection that works on interleaved coordinate pairs, with index 2i holding the x value and
/// 2i+1 the y value, for i from RPos to RPos + Count − 1. The forward pass scales y by 0.94745 and
/// x by 1.8949 × (−0.5 + SafeSqrt(1 − 0.3039635509270133·y²)), and the inverse undoes both.
/// </summary>
internal sealed class HammerProjector : ProjectionBase
{
    public HammerProjector()
    {
        SetProjectionName(StringResolver.GetString(1490170894));
        SetProj4Name(StringResolver.GetString(1490170882));
    }

    protected override void OnForward(double[] In, double[] Out, int RPos, int Count)
    {
        for (int i = RPos; i < RPos + Count; i++)
        {
            Out[i * 2 + 1] = 0.94745 * In[i * 2 + 1];
            Out[i * 2] = 1.8949 * In[i * 2] * (-0.5 + MathUtil.SafeSqrt(1d - 0.3039635509270133 * In[i * 2 + 1] * In[i * 2 + 1]));
        }
    }

    protected override void OnInverse(double[] In, double[] Out, int RPos, int Count)
    {
        for (int i = RPos; i < RPos + Count; i++)
        {
            // y is recovered first because the x divisor is computed from the output y.
            Out[i * 2 + 1] = In[i * 2 + 1] / 0.94745;
            Out[i * 2] = In[i * 2] / (1.8949 * (-0.5 + MathUtil.SafeSqrt(1d - 0.3039635509270133 * Out[i * 2 + 1] * Out[i * 2 + 1])));
        }
    }
}
