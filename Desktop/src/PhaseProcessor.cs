/*
 * Forward map of a pseudocylindrical projection that reads interleaved radian x,y pairs from input
 * and writes projected pairs to output; Initialize caches the cosine of the true-scale latitude
 * for the x formula.
 */
using System;

internal sealed class PhaseProcessor : ProjectionBase
{
    private double cosine;
    public PhaseProcessor()
    {
        SetProjectionName(StringResolver.GetString(1490171492));
        SetProj4Name(StringResolver.GetString(1490171512));
    }
    protected override void Initialize(ResourceHandle2 handle) => cosine = Math.Cos(handle.GetTrueScaleLatitudeRadians());

    protected override void OnForward(double[] input, double[] output, int start, int count)
    {
        for (int point = start; point < start + count; point++)
        {
            // The input y slot is overwritten with the auxiliary angle, so callers see their input
            // altered.
            int yIn = point * 2 + 1;
            int xOut = point * 2, yOut = point * 2 + 1;

            // Saves 2φ/π in the output before the input latitude is overwritten.
            output[yOut] = input[yIn] * (2.0 / Math.PI);
            double target = Math.PI * Math.Sin(input[yIn]);
            input[yIn] *= 1.8;
            int iterations;
            // Newton iteration for t + sin t = π sin φ, starting from 1.8φ, with at most ten steps
            // and a stop once a step falls below 1E-07; for φ = 0 the first delta is 0 and t stays
            // 0.
            for (iterations = 10; iterations > 0; --iterations)
            {
                double delta;
                input[yIn] -= delta = (input[yIn] + Math.Sin(input[yIn]) - target) / (1.0 + Math.Cos(input[yIn]));
                if (Math.Abs(delta) < 1E-07)
                    break;
            }
            // If it never converges the angle is clamped to ±π/2 by sign; otherwise it is halved,
            // because the solved value is twice the angle.
            if(iterations == 0)
                input[yIn] = (input[yIn] < 0.0) ? -Math.PI / 2.0 : Math.PI / 2.0;
            else
                input[yIn] *= 0.5;
            output[xOut] = 0.5 * input[xOut] * (Math.Cos(input[yIn]) + cosine);
            output[yOut] = 0.7853981633974483 * (Math.Sin(input[yIn]) + output[yOut]);
        }
    }
}
