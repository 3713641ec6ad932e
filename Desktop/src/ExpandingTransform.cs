/*
 * Maps interleaved coordinate pairs by scaling the first coordinate by the cosine of the standard
 * parallel and shifting the second by the base class's origin offset; OnInverse undoes both.
 * Initialize must set the scale first.
 */
using System;

internal class ExpandingTransform : ProjectionBase
{
    private double scale;

    public ExpandingTransform()
    {
        this.SetName(StringResolver.GetString(1490176282));
        this.SetIdentifier(StringResolver.GetString(1490176272));
    }

    protected override void OnForward(double[] source, double[] target, int offset, int count)
    {
        // offset and count are in points; point i sits at indices 2i and 2i+1.
        for (int i = offset; i < offset + count; i++)
        {
            target[i * 2] = this.scale * source[i * 2];
            target[i * 2 + 1] = source[i * 2 + 1] - this.GetOriginOffset();
        }
    }

    protected override void OnInverse(double[] source, double[] target, int offset, int count)
    {
        for (int i = offset; i < offset + count; i++)
        {
            target[i * 2] = source[i * 2] / this.scale;
            target[i * 2 + 1] = source[i * 2 + 1] + this.GetOriginOffset();
        }
    }

    protected override void Initialize(ResourceHandle2 parameters)
    {
        double latitude = 0d;
        if (parameters.GetStandardParallel().HasValue)
        {
            latitude = parameters.GetStandardParallel().Value * Math.PI / 180d;
        }

        // A 60 degree parallel gives 0.5; a missing parallel gives 1. A parallel of 120 degrees
        // gives -0.5 and is rejected below.
        this.scale = Math.Cos(latitude);
        if (this.scale <= 0d)
        {
            throw new ProjectionException(24);
        }
    }
}
