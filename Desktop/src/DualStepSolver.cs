/// <summary>
/// Dispatches each direction to a core or fallback path depending on UsesEllipsoid(). All four hooks do
/// nothing by default, so target is left untouched unless a subclass overrides them.
/// </summary>
internal class DualStepSolver : ProjectionBase
{
    protected override void OnForward(double[] source, double[] target, int start, int count)
    {
        if (UsesEllipsoid())
            ApplyForwardCore(source, target, start, count);
        else
            ApplyForwardFallback(source, target, start, count);
    }

    protected virtual void ApplyForwardCore(double[] source, double[] target, int start, int count)
    {
    }

    protected virtual void ApplyForwardFallback(double[] source, double[] target, int start, int count)
    {
    }

    protected override void OnInverse(double[] source, double[] target, int start, int count)
    {
        if (UsesEllipsoid())
            ApplyInverseCore(source, target, start, count);
        else
            ApplyInverseFallback(source, target, start, count);
    }

    protected virtual void ApplyInverseCore(double[] source, double[] target, int start, int count)
    {
    }

    protected virtual void ApplyInverseFallback(double[] source, double[] target, int start, int count)
    {
    }
}
